/*
 * Reacts to the result of loading a sales order into the sale cart, picking one follow-up per load
 * state. Most failure states show an alert and then reset to a new sale screen through
 * LoadSaleCartNewScreen. A sales order that is already on hold can either be recalled from hold or
 * loaded again. On success the cart, customer panel and conflict counters are refreshed. If stock
 * discrepancies are found, the user may then resolve them product by product.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.SalesCustomization.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Hold = Evvevo.POS.CoreHelper.DataBase.Models.Hold;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderCommonLoadViewModel : OkCancelViewModel<SalesViewModel>
    {
        /// <summary>
        /// Takes the outcome computed by the load step; window is the loading window, and only the
        /// success branch closes it.
        /// </summary>
        public async Task LoadSaleCartSuccessTask(SOLoadState sOLoadState, Window window = null)
        {
            switch (sOLoadState)
            {
                // A conversion failure leaves the cart as it is and only returns focus to search,
                // without resetting the screen.
                case SOLoadState.Fail:
                    AlertHelper.SoToSalesConversionFailed();
                    Model.SearchViewModel.Focus();
                    break;

                case SOLoadState.SoFetchingFail:
                    AlertHelper.SOFetchingFailed();
                    await LoadSaleCartNewScreen();
                    break;

                case SOLoadState.WarehouseRestriction:
                    AlertHelper.WarehouseRestriction();
                    await LoadSaleCartNewScreen();
                    break;

                case SOLoadState.SoToSalesVoidProducts:
                    AlertHelper.SoToSalesVoidProducts();
                    // The bill grid is marked for the stock mismatch before the screen is reset.
                    Model.BillGridViewModel.SOToSalesStockMismatch();
                    await LoadSaleCartNewScreen();
                    break;

                case SOLoadState.SoToSalesStockValidationFailed:
                    AlertHelper.SoToSalesStockValidationFailed();
                    await LoadSaleCartNewScreen();
                    break;

                case SOLoadState.ServerConnectionFailed:
                    AlertHelper.ServerConnectionFailed();
                    await LoadSaleCartNewScreen();
                    break;

                case SOLoadState.YetToSyncProduct:
                    // The new screen is loaded before the prompt, so a Yes starts an incremental
                    // sync from an empty cart.
                    await LoadSaleCartNewScreen();
                    if (AlertHelper.UnableToLoadProduct() == DialogResult.Yes)
                    {
                        Model.Model.SyncProcessViewModel.IncrementalSync(false);
                    }

                    break;

                case SOLoadState.SoAlreadyLoadedInHold:
                    var messageRes = AlertHelper.ShowSalesOrderAlreadyLoadedInHold();
                    if (messageRes == DialogResult.Yes)
                    {
                        var holdRepo = new HoldRepositry();
                        // The hold is looked up by order number: without third-party login access,
                        // the OrderNo is formatted through the SO_No resource; otherwise the
                        // prefixed order number is used.
                        var holds = await holdRepo.GetHoldsByIdAsync(
                            !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                ? string.Format(CultureInfo.InvariantCulture,
                                    Resources.SO_No, SelectedSalesOrderItem.OrderNo)
                                : SelectedSalesOrderItem.OrderNoWithPrefix,
                            Model.Model.SyncHelper.SyncEngine);
                        var model = holds;
                        var viewModel = new HoldViewModel(Model.SalesCustmizationViewModel);
                        // The holds found are handed to a fresh HoldViewModel, and the first one
                        // is selected as the hold to recall.
                        viewModel.HoldModels = model.Result;
                        viewModel.SelectedHoldItem = viewModel?.HoldModels?.ToList().First();
                        // The recall result is passed to RecallAsyncSuccess, and then the hold
                        // item count is refreshed.
                        var recallResult = Model.SalesCustmizationViewModel.ReCallAsync(viewModel);
                        Model.SalesCustmizationViewModel.RecallAsyncSuccess(recallResult.Result);
                        Model.SalesCustmizationViewModel.SetHoldItemCount();
                    }
                    else if (messageRes == DialogResult.No)
                    {
                        // No loads the sales order again, passing false; any other answer leaves
                        // the screen unchanged.
                        Model.SalesCustmizationViewModel.LoadSalesOrder(false);
                    }

                    break;

                case SOLoadState.InActiveCustomer:
                    AlertHelper.SalesOrderInActiveCustomer();
                    await LoadSaleCartNewScreen();
                    break;

                // Success path: clears the search tag, refreshes the other-charges binding,
                // updates the bill grid and closes the loading window.
                default:
                    Model.SearchViewModel.ClearTagItem();
                    Model.SalesCustmizationViewModel.OnPropertyChanged(nameof(Model.SalesCustmizationViewModel.IsOtherChargesApplied));
                    Model.BillGridViewModel.UpdateProductItem(false, false, true, true, true, true, true, "");
                    Model.SearchViewModel.Focus();
                    ShowWindowHelper.ShowLoadingClose(window, false);
                    Model.CustomerViewViewModel.Model.ShowCustomerRemoveButton = Visibility.Collapsed;
                    // The edit option stays hidden when the loaded customer is the configured
                    // walk-in customer.
                    if (AppSettings.WebReporter.ConfigurationFactory.WalkInCustomerID ==
                        Model.CustomerViewViewModel.Customer.Id)
                    {
                        Model.CustomerViewViewModel.Model.CustomerEditVisibility = Visibility.Collapsed;
                    }

                    if (Model.BillGridViewModel?.ModelBillItem != null)
                    {
                        // Collects the price levels of rows whose conflict marker is visible and
                        // that have a PriceLevelId above zero.
                        var ispriceLevelConflict =
                            Model.BillGridViewModel?.ModelBillItem
                                .Where(i => i.SaleCartProductPriceLevelConflictVisiblity ==
                                    Visibility.Visible && i.PriceLevelId > 0).Select(i => i.PriceLevelId.ToString()).ToList();
                        // Each distinct price level counts once, for example levels 3, 3 and 5
                        // count as 2.
                        var loginterminalConflict = ispriceLevelConflict?.Distinct().Count();

                        // The total adds the bill items that have any discrepancy to the distinct
                        // price-level count. For example, 2 discrepant items plus 2 levels gives 4
                        // and a label of the ClearConflict text followed by "(4)".
                        Model.SalesCustmizationViewModel.ConflictCount =
                            Model.BillGridViewModel.BillItem.Where(i => i.SODiscrepancyDetail != SODiscrepancyDetails.None)
                                .Count() + loginterminalConflict.GetValueOrDefault();
                        Model.SalesCustmizationViewModel.Conflicts = Resources.ClearConflict + ' ' + '(' +
                                                                           Model.SalesCustmizationViewModel.ConflictCount +
                                                                           ')';
                        // The clear-conflict option is shown only when at least one conflict was
                        // counted.
                        Model.SalesCustmizationViewModel.ShowClearConflictOption =
                            Model.SalesCustmizationViewModel.ConflictCount > 0
                                ? Visibility.Visible
                                : Visibility.Collapsed;
                    }

                    // Only Higher or insufficient-stock discrepancies trigger the batch prompt,
                    // and any open dialog window is closed first.
                    if (Model.BillGridViewModel.BillItem.Any(i => i.SODiscrepancyDetail == SODiscrepancyDetails.Higher || i.SODiscrepancyDetail == SODiscrepancyDetails.SODiscrepancyInsufficientStock))
                    {
                        if (ShowWindowHelper.DialogWindow != null && ShowWindowHelper.DialogWindow != null)
                        {
                            ShowWindowHelper.DialogWindow.Close();
                            ShowWindowHelper.DialogWindow = null;
                        }

                        if (AlertHelper.SODiscrepencyBatch() == DialogResult.Yes)
                        {
                            // On Yes, every product with a discrepancy other than MissedProduct is
                            // processed, not only the ones that triggered the prompt. The list is
                            // built once before the loop.
                            var products = new List<Product>(Model.BillGridViewModel.BillItem.Where(i =>
                                i.SODiscrepancyDetail != SODiscrepancyDetails.None &&
                                i.SODiscrepancyDetail != SODiscrepancyDetails.MissedProduct));
                            foreach (var product in products)
                            {
                                // If the user closed the auto-load discrepancy flow, the loop
                                // stops. The flag is reset so the next load starts again.
                                if (Model.BillGridCustomizationViewModel.BillGridToSalesBridge
                                    .IsAutoLoadDiscrepencyClosed)
                                {
                                    Model.BillGridCustomizationViewModel.BillGridToSalesBridge
                                        .IsAutoLoadDiscrepencyClosed = false;
                                    break;
                                }

                                // Each product is selected first, because ProcessSODiscrepency
                                // works on the selected bill item.
                                Model.BillGridViewModel.SelectedBillItem = product;
                                Model.BillGridCustomizationViewModel.ProcessSODiscrepency(Model.BillGridViewModel
                                    .SelectedBillItem);
                                Model.SearchViewModel.StandardSearchViewFocus();
                            }
                        }
                    }

                    // Focus goes back to the sales view after the success path has finished.
                    Model?.SalesCustmizationViewModel?.SalesViewFocus(false);
                    break;
            }
        }
    }
}
