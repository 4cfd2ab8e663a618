/*
 * Holds the sales screen's helpers for search tags, for choosing a customer, doctor or
 * salesperson, for clearing bill fields, and for print preview. Doctor and salesperson selection
 * run the same guards in order: open session, auth token, year-end check, saved view, then the
 * Janta sales restriction; only then does the spotlight search open. Print output goes through
 * GetHelperSale, which fills organization, tax summaries and header names on the passed object
 * itself. ExportOptionViewModel then turns that object into flow documents. GetDefaultTags and
 * EnableDefaultSmartSerach block on asynchronous lookups through .Result.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Sales;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using Evvevo.POS.Core.Exceptions;
using System.Windows;
using System.Windows.Documents;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesViewModel : ViewModelBase<MainViewModel>
    {
        /// <summary>
        /// Clears the delivery bill in the customization library and selects the delivery type
        /// whose Id is 2. If DeliveryTypes is null, the selection becomes null. The customer border
        /// shows again and the delivery address is hidden.
        /// </summary>
        public async void RemoveDeliveryBill()
        {
            SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearDeliveryBill();
            SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryType = SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryTypes?.FirstOrDefault(i => i.Id == 2);
            CustomerBorderVisibility = Visibility.Visible;
            SalesCustmizationViewModel.ShowDeliveryAddress = Visibility.Collapsed;
            // Search gets focus back only while the settings flyout is closed, so an open flyout
            // keeps its focus.
            if (SalesCustmizationViewModel.FlyoutSettingClose)
            {
                SearchViewModel.Focus();


            }
        }

        /// <summary>
        /// Clears the bill date in the customization library, then returns focus to the search box.
        /// </summary>
        public async void RemoveBillDate()
        {
            SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearBillDate();
            SearchViewModel.Focus();
        }

        /// <summary>
        /// Works synchronously because it waits on .Result. The search switches to item mode and
        /// gains a tag only when both the operation result and its Result are non-null. Focus is
        /// set in every case.
        /// </summary>
        public void GetDefaultTags()
        {
            OperationResult<SmartSearch> operationResult = new OperationResult<SmartSearch>();
            operationResult = AppSettings.WebReporter.CurrentVertical.GetDefalultTagValue(CancellationToken.None).Result;
            if (operationResult != null && operationResult.Result != null)
            {
                SearchViewModel.CurrentSearchModule = SearchModule.ItemSearch;
                SearchViewModel.CurrentsmartSearch = operationResult.Result;
                SearchViewModel.AddNewTagItem(operationResult.Result.Name);
            }
            SearchViewModel.Focus();
        }

        public void SetCustomerSearchTag()
        {
            // First throws when SmartSearches has no entry named "Customer". The null-conditional
            // operators only cover a null view model or a null list.
            var smartSearch = SearchViewModel?.SmartSearches?.First(i => i.Name == "Customer");
            if (smartSearch != null)
            {
                SearchViewModel.CurrentSearchModule = SearchModule.Customer;
                SearchViewModel.CurrentsmartSearch = smartSearch;
                SearchViewModel.Model.CustomerClick();
            }
            SearchViewModel.Focus();
        }

        /// <summary>
        /// Puts the search into EditCustomer mode with a smart search named after
        /// SearchOption.Customer, focuses it, and only then awaits the edit action for the given
        /// customer.
        /// </summary>
        public async void CustomerEditClick(Customer customer)
        {
            SearchViewModel.CurrentSearchModule = SearchModule.EditCustomer;
            SearchViewModel.CurrentsmartSearch = new SmartSearch() { Name = SearchOption.Customer.ToString() };
            SearchViewModel.Focus();
            await SearchViewModel.EditCustomerAction(customer);
        }

        /// <summary>
        /// Each guard ends the method early. With an open session, the user is asked whether to
        /// create one. An invalid token logs out and restarts only if logout succeeds. A failed
        /// year-end check, a saved-sales view, or Janta sales with a non-zero order number also
        /// stops here.
        /// </summary>
        public async void DoctorClick()
        {
            if (IsSessionAvialble)
            {
                var dialog = AlertHelper.OpenSessionMessage();
                if (dialog == DialogResult.Yes)
                {
                    InvokeSessionCreation();
                }
                return;
            }
            if (!ValidationHelper.ValidateAuthTokenStatus())
            {
                if (await Model.RegisterLibraryAccess.LogoutWithoutReset())
                {
                    ValidationHelper.RestartApplication();
                }

                return;
            }
            if (!await ValidationHelper.ValidateYearEndProcessCheck(CartSegment.CartType == CartType.Invoice, false))
                return;
            if (IsSaveSalesView)
                return;

            if (AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && CartSegment.SalesOrderNumber != 0)
            {
                SalesLibraryInstance.SalesToClientBridge.ShowAlertToast(Core.Properties.Resources.JantaSales_RestrictionMessage);
                return;
            }

            // Opens the doctor spotlight search in VerticalBase mode with the doctor title and
            // watermark. The trailing arguments are null, false, false and 0.
            InvokeSpotLightSearch(Core.Properties.Resources.Associate_Doctor, Core.Properties.Resources.Associate_Docter_Watermark_Content, SearchOption.Doctor.ToString(), SearchModule.VerticalBase, null, false, false, 0);
            SearchViewModel.Focus();
            // The space and then the empty string are two separate changes, so the text ends empty
            // and a change is seen even when it was already empty.
            SearchViewModel.SearchText = " ";
            SearchViewModel.SearchText = string.Empty;
        }
        /// <summary>
        /// Runs the same guard chain as DoctorClick before opening the salesperson search.
        /// </summary>
        public async void SalesManClick()
        {
            if (IsSessionAvialble)
            {
                var dialog = AlertHelper.OpenSessionMessage();
                if (dialog == DialogResult.Yes)
                {
                    InvokeSessionCreation();
                }
                return;
            }
            if (!ValidationHelper.ValidateAuthTokenStatus())
            {
                if (await Model.RegisterLibraryAccess.LogoutWithoutReset())
                {
                    ValidationHelper.RestartApplication();
                }

                return;
            }
            if (!await ValidationHelper.ValidateYearEndProcessCheck(CartSegment.CartType == CartType.Invoice, false))
                return;
            if (IsSaveSalesView)
                return;

            if (AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && CartSegment.SalesOrderNumber != 0)
            {
                SalesLibraryInstance.SalesToClientBridge.ShowAlertToast(Core.Properties.Resources.JantaSales_RestrictionMessage);
                return;
            }


            // This condition reduces to: cart type is Invoice, ReSales, OrderSales or SalesOrder.
            // For example, a SalesOrder cart opens the search. A cart of any other type passes
            // every guard and then does nothing.
            if (!(CartSegment.CartType != CartType.Invoice && CartSegment.CartType != CartType.ReSales && CartSegment.CartType != CartType.OrderSales) || CartSegment.CartType == CartType.SalesOrder)
            {
                InvokeSpotLightSearch(Core.Properties.Resources.Associate_Salesperson, Core.Properties.Resources.Salesperson_Watermarkcontent, SearchOption.SalesPerson.ToString(), SearchModule.SalesPerson, null, false, false, 0);
                SearchViewModel.Focus();
                SearchViewModel.SearchText = " ";
                SearchViewModel.SearchText = string.Empty;
            }
        }

        /// <summary>
        /// Asks the current vertical for a default smart search, passing the bill items, the cart
        /// and the available searches. It blocks on the result. A null vertical, result or smart
        /// search changes nothing.
        /// </summary>
        public void EnableDefaultSmartSerach()
        {
            var operationResult = this.Model.CurrentVertical?.OnDefaultSmartSearch(this.BillGridViewModel.BillItem, this.CartSegment, this.SearchViewModel.SmartSearches, CancellationToken.None).Result;
            var smartSearch = operationResult?.Result;
            // A search named "Customer" goes through the customer click flow. Any other search
            // becomes the default in item search mode.
            if (smartSearch != null && smartSearch.Name != "Customer")
            {
                SetDefaultSmartSearch(smartSearch, SearchModule.ItemSearch);
            }
            else if (smartSearch != null && smartSearch.Name == "Customer")
            {
                CustomerClick();
            }
        }

        /// <summary>
        /// Delegates to the configuration view model reached through the settings menu.
        /// Model.SettingsBasicViewModel must already exist.
        /// </summary>
        public void AssignPrintConfiguration()
        {
            Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.AssignPrintConfiguration();
        }

        /// <summary>
        /// Applies the default print profiles through the same configuration view model chain.
        /// </summary>
        public void AssignDefaultPrintSettings()
        {
            Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.AssignDefaultPrintProfiles();
        }

        /// <summary>
        /// A null list returns without showing anything. Any exception while building or showing
        /// the dialog is logged and shown to the user instead of being thrown.
        /// </summary>
        public void ShowPrintPreview(List<FlowDocument> flowDocuments, string headerContent = "")
        {
            try
            {
                if (flowDocuments == null)
                {
                    return;
                }

                // The preview view gets this view model and all documents in the list before the
                // modal dialog opens.
                PrintPreviewView printPreviewView = new PrintPreviewView(this);
                printPreviewView.SetContent(flowDocuments);

                ShowWindowHelper.ShowDialog(Core.Properties.Resources.Print_Preview, printPreviewView, 50, 50, 550, 490);

            }
            catch (Exception e)
            {
                InternalException ex = ExceptionHandler.Exception(e, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.CL_PrintPreviewProcessError, ExceptionType.ERROR, true);
                Log.Error(ex, System.Reflection.MethodBase.GetCurrentMethod());
                ClientException.ShowError(ex);
            }
        }


        /// <summary>
        /// Converts the sale through GetHelperSale, then lets a new ExportOptionViewModel build the
        /// documents. An exception is not thrown: the result comes back with InternalException set
        /// and Result left empty, so callers must check InternalException.
        /// </summary>
        public async Task<OperationResult<List<FlowDocument>>> GetFlowDocument(object sale, CancellationToken token, string invoiceTypeName = "Retail Invoice", CartType cartType = CartType.Invoice, bool isDueBill = false, bool isCollectionPreview = false)
        {
            OperationResult<List<FlowDocument>> result = new OperationResult<List<FlowDocument>>();
            try
            {
                var exportOptionViewModel = new ExportOptionViewModel(this);
                var flowResult = await exportOptionViewModel.GetFlowDocument(GetHelperSale(sale, invoiceTypeName), cartType, token, isDueBill, isCollectionPreview);
                // Only the export call's Result is copied into the returned operation result.
                result.Result = flowResult.Result;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.PrintFormat, ExceptionType.ERROR, true);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// The type checks run in order: SalesOrder, SaleReturn, SalesOrderCommon, Receipts,
        /// CollectionEntry, and otherwise Sale; the first match wins. Each branch changes the
        /// passed object itself, because the local variables all refer to it, and returns that same
        /// reference.
        /// </summary>
        public object GetHelperSale(object sale, string invoiceTypeName = "Retail Invoice")
        {
            if (sale is SalesOrder)
            {
                SalesOrder helperSale = sale as SalesOrder;
                var helperSalesOrder = helperSale;
                helperSalesOrder.OrderDate = helperSale.OrderDate;
                helperSalesOrder.OrderNo = helperSale.OrderNo;
                helperSalesOrder.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
                helperSalesOrder.PrescriptionDtls = helperSale.PrescriptionDtls;
                // Unlike the SalesOrderCommon and Sale branches, this uses the configured tax
                // type, not one from the order. The total summary comes from Taxes and the
                // per-product summary from ProductTaxes.
                helperSalesOrder.TotalSaleTaxSummary = ConstructTotalSaleTaxSummary(helperSalesOrder.Taxes, AppSettings.WebReporter.ConfigurationFactory?.TaxType);
                helperSalesOrder.SaleTaxSummary = ConstructSaleTaxSummary(helperSale.ProductTaxes?.ToList(), AppSettings.WebReporter.ConfigurationFactory?.TaxType);
                return helperSalesOrder;
            }
            else if (sale is SaleReturn)
            {
                SaleReturn helperSale = sale as SaleReturn;
                var helperSaleReturn = helperSale;
                // Taxes are replaced with the output of GetSaleTaxes. BillDate takes SaleDate
                // unformatted, and the tax summary is built from the products.
                helperSaleReturn.Taxes = GetSaleTaxes(helperSale.Taxes?.ToList());
                helperSaleReturn.BillDate = helperSale.SaleDate;
                helperSaleReturn.SaleId = helperSale.SaleId;
                helperSaleReturn.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
                helperSaleReturn.SaleTaxSummary = BuildSaleTaxSummary(helperSale.Products, helperSale.TaxType);
                // Return documents set BillTypeName, while the other branches set
                // HeaderBillTypeName.
                helperSaleReturn.BillTypeName = invoiceTypeName;
                return helperSaleReturn;
            }
            else if (sale is SalesOrderCommon)
            {
                SalesOrderCommon helperSale = sale as SalesOrderCommon;
                var saleorder = helperSale;
                // Taxes are normalised first, because the total summary on the next lines is built
                // from the replaced Taxes.
                saleorder.Taxes = GetSaleTaxes(helperSale.Taxes?.ToList());
                saleorder.OrderDate = helperSale.OrderDate;
                saleorder.OrderNo = helperSale.OrderNo;
                saleorder.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
                saleorder.TotalSaleTaxSummary = ConstructTotalSaleTaxSummary(saleorder.Taxes, helperSale.TaxType);
                saleorder.SaleTaxSummary = ConstructSaleTaxSummary(helperSale.ProductTaxes?.ToList(), helperSale.TaxType);
                saleorder.HeaderBillTypeName = invoiceTypeName;
                return saleorder;
            }
            else if (sale is Receipts)
            {
                // Receipts get only the organization and header bill type name; no tax summaries
                // are built.
                Receipts helperSale = sale as Receipts;
                var receipts = helperSale;
                receipts.Date = helperSale.Date;
                receipts.Id = helperSale.Id;
                receipts.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
                receipts.HeaderBillTypeName = invoiceTypeName;
                return receipts;
            }
            else if (sale is CollectionEntry)
            {
                // Collection entries, like receipts, get only the organization and the header
                // name.
                var collectionEntry = sale as CollectionEntry;
                var helperSale = collectionEntry;
                helperSale.TranDate = collectionEntry.TranDate;
                helperSale.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
                helperSale.HeaderBillTypeName = invoiceTypeName;
                return collectionEntry;
            }
            else
            {

                // A null sale, or any object not matched above, reaches this branch. The cast then
                // yields null, and reading Taxes throws.
                Sale helperSale = sale as Sale;
                var helperSales = helperSale;
                helperSales.Taxes = GetSaleTaxes(helperSale.Taxes?.ToList());
                // SaleDate is parsed by DateHelper.ToDate with an empty format and written back as
                // a yyyy-MM-dd string.
                helperSales.BillDate = DateHelper.ToDate(helperSale.SaleDate, string.Empty).ToString("yyyy-MM-dd");
                helperSales.SaleId = helperSale.SaleId;
                helperSales.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
                // Built after Taxes is replaced, so the total summary reflects the processed tax
                // list.
                helperSales.TotalSaleTaxSummary = ConstructTotalSaleTaxSummary(helperSales.Taxes, helperSale.TaxType);
                helperSales.SaleTaxSummary = ConstructSaleTaxSummary(helperSale.ProductTaxes?.ToList(), helperSale.TaxType);
                helperSales.HeaderBillTypeName = invoiceTypeName;
                return helperSales;
            }
        }






        /// <summary>
        /// Shows a loading window while the header menu process runs synchronously, then closes it.
        /// </summary>
        public void HeaderMenuSelection()
        {
            Window loadingViewWindow = null;
            try
            {
                loadingViewWindow = ShowWindowHelper.ShowLoadingWindow("Load View", null);
                HeaderMenuSelectionProcess();
                ShowWindowHelper.ShowLoadingClose(loadingViewWindow);
            }
            catch (Exception ex)
            {
                // On failure the window is closed only if it still exists and is visible. The
                // error is logged but not shown or rethrown.
                if (loadingViewWindow != null && loadingViewWindow.IsVisible)
                {
                    ShowWindowHelper.ShowLoadingClose(loadingViewWindow);
                }
                var internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.HeaderWindowInitilization, ExceptionType.ERROR, true);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Acts only when the keypad is both enabled and visible. The visibility is derived from
        /// the flag, and isKeyboardHiddenAutomatically records that this method hid it.
        /// </summary>
        public void DisableVirtualKeyBoard()
        {
            if (HasVirtualKeypad && HasVirtualKeypadVisibility == Visibility.Visible)
            {
                HasVirtualKeypad = false;
                HasVirtualKeypadVisibility = BoolHelper.ToVisibility(HasVirtualKeypad);
                isKeyboardHiddenAutomatically = true;
            }
        }

        /// <summary>
        /// Has no awaits, so it runs synchronously. AssignPrintConfiguration reaches through
        /// Model.SettingsBasicViewModel, so it must run after that model is recreated here.
        /// </summary>
        public async Task Sales(CartType cartType = CartType.Invoice)
        {
            Model.POS = new POSViewModel(new POSContainer());
            Model.CreateNewSalesModel(false, cartType);
            Model.SettingsBasicViewModel = new SettingsBasicViewModel(Model);
            Model.AssignNewContent(Model.GetView(null));
            AssignPrintConfiguration();
        }


        /// <summary>
        /// Returns true, after showing the existing-customer alert, when the operation is blocked.
        /// That is the case for a ReSales cart with products and a customer, where any bill item
        /// has sub-products. Otherwise it returns false.
        /// </summary>
        public bool ValidateCustomerOperation()
        {
            if (CartSegment.CartType == CartType.ReSales && IsProductAvailable && CartSegment?.Customer != null && BillGridViewModel.BillItem.Any(i => i.SubProducts != null && i.SubProducts.Count > 0))
            {
                AlertHelper.ExistingCustomerRemoveMessage();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Pushes the current model to the snap view only when both the snap window and its view
        /// model exist.
        /// </summary>
        public void SnapBillViewChanges()
        {
            if (Model.SnapWindowViewModel?.SnapViewModel != null)
            {
                Model.SnapWindowViewModel.SnapViewModel.ContenChange(Model);
            }
        }

        public void SetHeaderLogo()
        {
            // Third-party login uses the fixed dark logo. Otherwise the product's header logo name
            // is used, with the fallback image when the product or the name is null.
            string productCompanyLogo = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? "\\Images\\AboutLogoDark.png" : AppSettings.WebReporter.CurrentBaseProduct?.HeaderComapanyLogoName ?? "\\Images\\RetailEasyGobillLogo.png";
            // Third-party login gets a top margin of 2 instead of 10.
            HeaderLogoMargin = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? new Thickness(3, 10, 3, 4) : new Thickness(3, 2, 3, 4);
            CompanyLogo = GetExecutablePath(productCompanyLogo);
        }

        /// <summary>
        /// Raises change notifications so bindings recompute enablement and visibility. The
        /// customization ones are skipped when that view model is null, but IsHeaderSelectionEnable
        /// is always raised.
        /// </summary>
        public void RefreshSalesUI()
        {
            SalesCustmizationViewModel?.OnPropertyChanged("IsClearCartEnable");
            SalesCustmizationViewModel?.OnPropertyChanged("IsRecallEnable");
            OnPropertyChanged("IsHeaderSelectionEnable");
            SalesCustmizationViewModel?.OnPropertyChanged("IsSOToSalesEnable");
            SalesCustmizationViewModel?.OnPropertyChanged("HideSalesManViewVisibility");
        }

        /// <summary>
        /// Clears the remarks in the library and in the bound property, so the screen matches the
        /// cleared state.
        /// </summary>
        public async void RemoveBillRemarks()
        {
            SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearBillRemarks();
            BillRemarks = string.Empty;
        }
        /// <summary>
        /// Also resets IsDOValidated, so any new DO number has to be validated again.
        /// </summary>
        public async void RemoveDONumber()
        {
            SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearDONumber();
            DONumber = string.Empty;
            SalesCustmizationViewModel.IsDOValidated = false;
        }
    }
}
