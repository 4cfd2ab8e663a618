/*
 * Adds a chosen or scanned product to the bill grid. BindSalesItem runs a chain of session, date
 * and cart checks, resolves the product into OriginalValue and checks it, then calls Liveproduct.
 * Liveproduct fetches the product either remotely in the background or from local data, and passes
 * the result to BindSalesItemInternel. Every rejection path, and the exception handler, calls
 * OnCompleteBindItemRunning before returning. The two methods share OriginalValue, while Qty,
 * isEanCode and TempskuDetails are set here for the later binding steps.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using System.Windows.Controls;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.Core.Common;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Platform.Sales.Helpers;
using System.Collections.Generic;
using System.Windows;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using System.Reflection;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// When isEanCode or isTouch is true, item must be the Product itself; otherwise item is
        /// read as a SpotLightLiveSearchTextBox and its list box selection is used.
        /// </summary>
        public async Task BindSalesItem(object item, bool isEanCode = false, bool isTouch = false, double qty = 0, bool isPerformingEancodeOptimization = false)
        {
            try
            {
                // Items cannot be added while an SO number is loaded under third-party login
                // access.
                if (!string.IsNullOrEmpty(SONoContent) && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    AlertHelper.RestrictItemAddForSotoINvoice();
                    OnCompleteBindItemRunning();
                    return;
                }

                Log.Info("BindSalesItem after product selection Step2", MethodBase.GetCurrentMethod(), "");
                ClosePopupWindow();
                Model.Model.SalesVerticalMediater.BindSaleItemInternalInitailCall();
                // Stores the requested quantity and the scan flag on the instance and starts an
                // empty SKU list for this item, so later binding steps read values for this item
                // only.
                this.Qty = qty;
                this.isEanCode = isEanCode;
                TempskuDetails = new List<SkuDetail>();

                // An invalid auth token always stops the add, but the application restarts only
                // when the logout call returns true.
                if (!Model.Model.SalesToClientBridge.ValidateAuthTokenStatus())
                {
                    if (await Model.Model.SalesToClientBridge.RegisterLibraryAccess.LogoutWithoutReset())
                    {
                        Model.Model.SalesToClientBridge.RestartApplication();
                    }

                    OnCompleteBindItemRunning();
                    return;
                }

                if (!await Model.Model.SalesToClientBridge.ValidateYearEndProcessCheck())
                {
                    OnCompleteBindItemRunning();
                    return;
                }
                // Here a true result stops the add, the reverse of the year-end check above, where
                // false stops it.
                if (await Model.Model.SalesToClientBridge.ValidateSameDaySettlement())
                {
                    OnCompleteBindItemRunning();
                    return;
                }
                if (!AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                {
                    // Outside the common sales order process, a kitchen order cart accepts an item
                    // only while the bill is still empty.
                    if (BillItem.Count > 0 && Model.CartSegment.CartType == CartType.KitchenOrderProcess)
                    {
                        AlertHelper.InvalidOperationsWarning();
                        OnCompleteBindItemRunning();
                        return;
                    }
                }
                //This code is common for both sale billing and salereturn bill grid

                if (!AppSettings.WebReporter.ConfigurationFactory.AllowBackDatedEntries && ((Model.CartSegment.BillDate.Date < DateTime.Now.Date) && !Model.CartSegment.IsBillEdit && !Model.CartSegment.IsOrderEdit))
                {
                    // For a new bill dated yesterday with back-dated entries disallowed, the date
                    // becomes today. Edited bills and orders keep their earlier date.
                    Model.CartSegment.BillDate = DateTime.Now.Date;
                }

                if (isEanCode || isTouch)
                {
                    OriginalValue = item as Product;
                }
                else
                {
                    // If the search list has no selection, OriginalValue becomes null and is
                    // reported as not found just below.
                    OriginalValue = ((item as SpotLightLiveSearchTextBox).Template.FindName("PART_ListBox", (item as SpotLightLiveSearchTextBox)) as ListBox).SelectedItem as Product;
                }


                if (OriginalValue == null)
                {
                    AlertHelper.ScannedItemNotFound();
                    OnCompleteBindItemRunning();
                    return;
                }
                // A product with Id 0 and this exact name is treated the same as no product.
                if (OriginalValue.Id == 0 && OriginalValue.Name == "Item not found.")
                {
                    AlertHelper.ScannedItemNotFound();
                    OnCompleteBindItemRunning();
                    return;
                }

                //Restrict Prepared item for salereturn
                if (Model.CartSegment.CartType == CartType.SalesReturn && (OriginalValue.IsOpenItem || OriginalValue.AllowUnit == "Y"))
                {
                    // Sales returns reject open items and items whose AllowUnit is "Y".
                    AlertHelper.InvalidSalereturnItemSelction();
                    OnCompleteBindItemRunning();
                    return;
                }
                //Check product Conversion for prepared items

                if (OriginalValue.PreparationStatus == "Child" && (OriginalValue.ParentItemConversion == 0 || OriginalValue.ChildItemConversion == 0))
                {
                    // A child prepared item needs both its parent and child conversion values to
                    // be non-zero.
                    AlertHelper.InvalidConversionMapping();
                    OnCompleteBindItemRunning();
                    return;
                }

                await Liveproduct(isPerformingEancodeOptimization);

            }
            catch (Exception ex)
            {
                // Any failure is turned into a business-logic error, logged and reported to the
                // client, and the completion callback still runs.
                var error = ExceptionHandler.Exception(ex, string.Empty, "", "", "", Core.Exceptions.InternalExceptionType.BusinessLogic, Core.Exceptions.ErrorCode.BindSalesItem, Core.Exceptions.ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(error, System.Reflection.MethodBase.GetCurrentMethod());
                Model.Model.ClientException(error);
                OnCompleteBindItemRunning();
                return;
            }
        }

        public async Task Liveproduct(bool isPerformingEancodeOptimization = false)
        {
            IsBusy = false;
            Log.Info("original Product Id in Liveproduct method :  " + OriginalValue?.Id, MethodBase.GetCurrentMethod(), "");
            // Checked again because Liveproduct is public and can be reached without the checks in
            // BindSalesItem.
            if (OriginalValue == null)
            {
                AlertHelper.InvalidItemSelction();
                OnCompleteBindItemRunning();
                return;
            }
            Log.Info("liveProduct Product Id in Liveproduct method :  " + OriginalValue?.Id, MethodBase.GetCurrentMethod(), "");
            /* For 3P SO based cloud service users can disable LiveProductFetching in cloud service provisioning
             */
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                       && AppSettings.WebReporter.AppType.LiveProductFetching 
                       && AppSettings.WebReporter.IsLiveStockEnabled
                       && Model.CartSegment.CartType != CartType.KitchenOrderProcess)
            {
                // The remote fetch runs on a worker thread with a cancellation token. Its result
                // goes to BindSalesItemInternel through ExecuteAsync, and because the call is not
                // awaited, this method returns before the fetch finishes.
                ExecuteAsync<OperationResult<Product>>((token) => Task.Run(() => GetLiveProduct(OriginalValue, isPerformingEancodeOptimization, token)), null, ShowWindowHelper.ShowError, null, BindSalesItemInternel, true, true, Resources.WPF_Shared_Task_InProgress);
            }
            else
            {
                // The local lookup is awaited with no cancellation, and its result is bound right
                // away in this same call.
                OperationResult<Product> localProductResult = await GetLiveProductLocal(OriginalValue, isPerformingEancodeOptimization, CancellationToken.None);
                BindSalesItemInternel(localProductResult);
            }
        }
    }
}
