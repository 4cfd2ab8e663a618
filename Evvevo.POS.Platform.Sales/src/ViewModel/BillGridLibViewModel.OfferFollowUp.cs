/*
 * Handles the outcome of an offer evaluation for the sales bill grid by picking one follow-up path
 * from what the result holds: an error, offers that need confirming, groups of competing offers,
 * suggested next products, or a product whose stock must be checked before it is auto-loaded. Each
 * path asks the cashier through modal dialogs. It then records the answer in shared view-model
 * state (ConfirmationOfferList, MultipleOfferList, NextProductListResult, BillItem). After that it
 * either calls UpdateProductItem so the evaluation runs again with those choices, or passes the
 * result to OnUpdateOfferResult. The branches form an if/else chain, so only the first one that
 * matches runs on each call. Exceptions are wrapped, update state is reset and the client is
 * notified, just as for a result that carries an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.BillGridCustomization.View;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Product = Evvevo.POS.CoreHelper.DataBase.Models.Product;
namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// Tests the result in a fixed order: error, confirmation, competing offers, next products,
        /// stock check, and finally plain forwarding. The confirmation branch runs only while
        /// IsConfirmationAccepted is false, so it comes before the others and is skipped on the
        /// rerun it starts.
        /// </summary>
        private async Task updateProductItemAfterAction(OperationResult<OfferResult> result, bool ConfirmOfferVal, bool MultiOfferVal, bool AutoLoadVal)
        {
            try
            {
                if (result.HasError)
                {
                    // Update-process state is reset before the exception reaches the client, so no
                    // half-finished update state is left behind when the method returns here.
                    ResetUpdateProcessProperties();
                    Model.Model.ClientException(result.InternalException, null);
                    return;
                }
                else if (!IsConfirmationAccepted && result.Result.ConfirmOffersList != null && result.Result.ConfirmOffersList.Any<Offer>())
                {
                    // Distinct uses Offer's own equality, so repeated entries for the same offer
                    // show up only once in the confirmation dialog.
                    OfferLibViewModel offerLibViewModel = new OfferLibViewModel(Model, result.Result.ConfirmOffersList.Distinct<Offer>());
                    offerLibViewModel.OkCaption = Resources.Done;
                    View.OfferLibView offerLibView = new View.OfferLibView(offerLibViewModel);
                    // Set before the dialog opens and whatever the answer, so both OK and Cancel
                    // lead to a rerun that no longer enters this branch while the flag stays true.
                    // The list is created again so it holds only this round's ticks.
                    IsConfirmationAccepted = true;
                    ConfirmationOfferList = new List<Offer>();
                    DialogResult dialogResult = ShowWindowHelper.ShowDialog(Resources.Confirm_Offers_List, offerLibView, 550.0, 490.0, 550.0, 490.0, SizeToContent.WidthAndHeight, ResizeMode.NoResize, false, true, false, true, false, false, false, false, false);
                    if (dialogResult == DialogResult.OK)
                    {
                        // Only offers the cashier ticked are copied, and only on OK. Cancelling
                        // leaves ConfirmationOfferList empty for the rerun.
                        if (offerLibViewModel.OfferDetails != null && offerLibViewModel.OfferDetails.Any((Offer i) => i.CheckStatus))
                        {
                            foreach (Offer item in offerLibViewModel.OfferDetails.Where((Offer i) => i.CheckStatus))
                            {
                                ConfirmationOfferList.Add(item);
                            }
                        }
                    }
                    // The ticks are cleared after copying. The objects in ConfirmationOfferList
                    // are these same instances, so their CheckStatus is cleared too.
                    ObservableCollection<Offer> offerDetails = offerLibViewModel.OfferDetails;
                    if (offerDetails != null)
                    {
                        offerDetails.ToList<Offer>().ForEach(delegate (Offer i)
                        {
                            i.CheckStatus = false;
                        });
                    }
                    // Runs the product update again so the offers are evaluated with
                    // ConfirmationOfferList filled in. IsConfirmationAccepted sends that pass past
                    // this branch.
                    UpdateProductItem(false, true, false, false, false, false, true, "");
                }
                else if (result?.Result?.MultipleOfferList != null && result.Result.MultipleOfferList.Any<MultipleOffers>())
                {
                    // Each group pairs a product (multipleOffers.Product) with its competing
                    // offers and gets its own dialog. Choices from all groups build up in
                    // MultipleOfferList before the single rerun below.
                    foreach (MultipleOffers multipleOffers in result.Result.MultipleOfferList)
                    {
                        // hasOneGlobalOffer is true only when exactly one global offer is present.
                        // With zero or two or more, the cashier has to choose.
                        bool hasOneGlobalOffer;
                        List<Offer> offerList = multipleOffers.OfferList;
                        if (offerList == null)
                        {
                            hasOneGlobalOffer = false;
                        }
                        else
                        {
                            IEnumerable<Offer> globalOffers = offerList.Where((Offer i) => i.IsOfferGlobal);
                            int? globalOfferCount = (globalOffers != null) ? new int?(globalOffers.Count<Offer>()) : null;
                            hasOneGlobalOffer = globalOfferCount == 1;
                        }
                        // The local counterpart of the global check. For example, offers [global
                        // G, local L1, local L2] give hasOneGlobalOffer true and hasOneLocalOffer
                        // false, so only G is picked without asking.
                        bool hasOneLocalOffer;
                        if (offerList == null)
                        {
                            hasOneLocalOffer = false;
                        }
                        else
                        {
                            IEnumerable<Offer> localOffers = offerList.Where((Offer i) => !i.IsOfferGlobal);
                            int? localOfferCount = (localOffers != null) ? new int?(localOffers.Count<Offer>()) : null;
                            hasOneLocalOffer = localOfferCount == 1;
                        }
                        // An offer that is alone of its kind is ticked and picked without asking.
                        // Ticking it also removes it from the dialog list built next, because that
                        // list keeps only unticked offers.
                        List<Offer> autoPickedOffers = new List<Offer>();
                        if (hasOneGlobalOffer)
                        {
                            Offer globalOffer = multipleOffers.OfferList.FirstOrDefault((Offer i) => i.IsOfferGlobal);
                            globalOffer.CheckStatus = true;
                            autoPickedOffers.Add(globalOffer);
                        }
                        if (hasOneLocalOffer)
                        {
                            Offer localOffer = multipleOffers.OfferList.FirstOrDefault((Offer i) => !i.IsOfferGlobal);
                            localOffer.CheckStatus = true;
                            autoPickedOffers.Add(localOffer);
                        }
                        // The filter reads CheckStatus, so the auto-picks above must be ticked
                        // before this line. With [G, L1, L2], the dialog shows L1 and L2 while G
                        // stays picked.
                        IEnumerable<Offer> offersToShow = multipleOffers.OfferList?.Where((Offer i) => !i.CheckStatus).Distinct();
                        OfferLibViewModel viewModel = new OfferLibViewModel(Model, offersToShow);
                        viewModel.OkCaption = Resources.Done;
                        View.OfferLibView offerLibView = new View.OfferLibView(viewModel);
                        // For bulk orders the title includes the sales order number, so the
                        // cashier can tell which order the offers belong to.
                        string dialogTitle = Model.CartSegment.IsBulkOrder ? string.Format(CultureInfo.InvariantCulture, Resources.Offers_For_Order_No, new object[] { Model.CartSegment.SalesOrderNumber }) : Resources.Offers;
                        bool hasNoOffersToShow;
                        if (offersToShow == null)
                        {
                            hasNoOffersToShow = false;
                        }
                        else
                        {
                            // hasNoOffersToShow is true only when the list exists but is empty; then
                            // the dialog is skipped and handled as OK. A null list gives false, so the
                            // dialog opens.
                            hasNoOffersToShow = offersToShow.Count<Offer>() == 0;
                        }
                        // The || short-circuits: if nothing is left to choose, the dialog is never
                        // opened and the group is handled as if OK were pressed.
                        if (hasNoOffersToShow || ShowWindowHelper.ShowDialog(dialogTitle, offerLibView, 550.0, 490.0, 550.0, 490.0, SizeToContent.WidthAndHeight, ResizeMode.NoResize, false, true, false, true, false, false, false, false, false) == DialogResult.OK)
                        {
                            // Auto-picked offers are added back to the dialog's list while still
                            // ticked. MultipleOffersCheckStatus then sees them together with the
                            // cashier's own ticks.
                            if (autoPickedOffers?.Count > 0)
                            {
                                viewModel.OfferDetails.AddRange(autoPickedOffers);
                            }
                            // The last argument is true only when no offer in the list is ticked
                            // at all. That happens, for example, when nothing was auto-picked and
                            // the cashier pressed OK without ticking anything.
                            if (viewModel.OfferDetails != null && viewModel.OfferDetails.Any((Offer i) => i.CheckStatus))
                            {
                                MultipleOfferList.AddRange(MultipleOffersCheckStatus(viewModel.OfferDetails, multipleOffers, false));
                            }
                            else
                            {
                                MultipleOfferList.AddRange(MultipleOffersCheckStatus(viewModel.OfferDetails, multipleOffers, true));
                            }
                        }
                        else
                        {
                            // On cancel, the cashier's ticks are cleared first. Auto-picked offers
                            // are added afterwards, so they stay ticked and are still recorded.
                            ObservableCollection<Offer> offerDetails = viewModel.OfferDetails;
                            if (offerDetails != null)
                            {
                                offerDetails.ToList<Offer>().ForEach(delegate (Offer i)
                                {
                                    i.CheckStatus = false;
                                });
                            }
                            if (autoPickedOffers?.Count > 0)
                            {
                                viewModel.OfferDetails.AddRange(autoPickedOffers);
                            }
                            // On cancel, the offer already applied to the product (its OfferId
                            // equals the product's OfferCode) is kept, provided the OfferCode is
                            // greater than zero.
                            if (multipleOffers != null && multipleOffers.Product != null && multipleOffers.Product.OfferCode > 0 && viewModel.OfferDetails != null && viewModel.OfferDetails.Any((Offer x) => x.OfferId == multipleOffers.Product.OfferCode))
                            {
                                // For example, if Product.OfferCode is 7 and the list has an offer
                                // whose OfferId is 7, that offer is ticked again before the group
                                // is recorded. Both cancel paths pass false.
                                viewModel.OfferDetails.FirstOrDefault((Offer x) => x.OfferId == multipleOffers.Product.OfferCode).CheckStatus = true;
                                MultipleOfferList.AddRange(MultipleOffersCheckStatus(viewModel.OfferDetails, multipleOffers, false));
                            }
                            else
                            {
                                MultipleOfferList.AddRange(MultipleOffersCheckStatus(viewModel.OfferDetails, multipleOffers, false));
                            }
                        }
                        // After a group is recorded, every offer in its list is unticked,
                        // auto-picks included. This way the next group and later evaluations start
                        // with no ticks carried over.
                        viewModel.OfferDetails.ToList<Offer>().ForEach(delegate (Offer i)
                        {
                            i.CheckStatus = false;
                        });
                    }
                    // A single rerun after all groups are recorded, so the evaluation sees every
                    // group's choice at once.
                    UpdateProductItem(false, true, false, false, false, false, true, "");
                }
                else if (result?.Result?.AutoProductCodeList != null && result.Result.AutoProductCodeList.Any<NextProductList>())
                {
                    // The suggested item ids are fetched as products through the repository in one
                    // call. The CancellationToken is None, so the fetch cannot be cancelled.
                    List<long> itemIds = result.Result.AutoProductCodeList.Select((NextProductList i) => i.ItemId)?.ToList<long>();
                    OperationResult<IEnumerable<Product>> operationResult = await new ProductRepositryAccess().GetMatrixProductsAsync(itemIds, Model.Model.SyncEngine, CancellationToken.None);
                    // If no product comes back, nothing is shown and the result is forwarded
                    // unchanged.
                    if (operationResult?.Result != null && operationResult.Result.Any<Product>())
                    {
                        ProductLibViewModel model = new ProductLibViewModel(Model.BillGridCustomizationViewModel, operationResult.Result);
                        ProductLibView productLibView = new ProductLibView(model);
                        DialogResult dialogResult = ShowWindowHelper.ShowDialog(Resources.Auto_Product_list, productLibView, 550.0, 490.0, 550.0, 490.0, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, false, false);
                        if (dialogResult == DialogResult.OK)
                        {
                            if (model.ProductDetails != null && model.SelectedProductItem != null)
                            {
                                // The quantity comes from the suggestion entry for the chosen
                                // item, or else from the product itself. For example, an entry
                                // with Quantity 2 adds 2; with no matching entry,
                                // SelectedProductItem.Quantity is used.
                                double? suggestedQuantity = result.Result.AutoProductCodeList.FirstOrDefault((NextProductList i) => i.ItemId == model.SelectedProductItem.Id)?.Quantity;
                                double quantity = suggestedQuantity ?? model.SelectedProductItem.Quantity;
                                // The chosen product is marked as a next-added item, and the bill
                                // items are rebound to the result's product list before the
                                // product is added as a sales item.
                                model.SelectedProductItem.IsNextAddedItem = true;
                                BindBillItemWithUpdatedProducts(result?.Result?.ProductList);
                                await BindSalesItem(model.SelectedProductItem, false, true, quantity, false);
                            }
                            // Runs on every OK, even when no product was selected, so the offer
                            // result still reaches the view models and segments.
                            ToOfferResultInViewModelsAndSegments(result);
                        }
                        else
                        {
                            // When the cashier declines, a DontApply entry is recorded for every
                            // suggested item, carrying its offer, before the result is forwarded.
                            foreach (NextProductList nextProduct in result.Result.AutoProductCodeList)
                            {
                                NextProductListResult declinedProduct = new NextProductListResult
                                {
                                    ItemId = nextProduct.ItemId,
                                    DontApply = true,
                                    Offer = nextProduct.Offer
                                };
                                NextProductListResult.Add(declinedProduct);
                            }
                            OnUpdateOfferResult(result);
                            // This return also skips the closing log entry.
                            return;
                        }
                    }
                    else
                    {
                        OnUpdateOfferResult(result);
                    }
                }
                else if (result?.Result?.ProductList != null && result.Result.ProductList.Count<Product>() > 0 && result.Result.ProductList.Any((Product j) => j.ValidateStockForAutoLoadItem))
                {
                    // Only the first product flagged for stock validation is handled on each call.
                    Product product = result.Result.ProductList.FirstOrDefault((Product i) => i.ValidateStockForAutoLoadItem);
                    OperationResult<bool> stockValidation = await CustomStockValidation(product, false);
                    if (!stockValidation.Result)
                    {
                        // Starts as No, so a failed validation with no exception removes the
                        // item without asking.
                        DialogResult dialogResult = DialogResult.No;
                        if (stockValidation.HasError && stockValidation.InternalException != null)
                        {
                            // The Yes button is captioned with the OK text and the No button with
                            // Remove. Any answer other than No leads to the quantity edit.
                            dialogResult = ShowWindowHelper.ShowMessage(Resources.Information, stockValidation.InternalException.InnerException.Message, MessageBoxImage.Hand, MessageBoxButton.YesNo, Resources.WPF_Shared_OkCancel_OkCaption, Resources.Remove, "", false, true, false, false, false);
                        }
                        OfferResult offerResult = result.Result;
                        // The product list is worked on as a copy. Removals take effect only when
                        // the copy is written back to offerResult below.
                        List<Product> remainingProducts = offerResult.ProductList.ToList<Product>();
                        // The cart line is matched by product Id. It may be the same object as
                        // product, or another entry for the same item.
                        Product cartProduct = result.Result.ProductList.FirstOrDefault((Product i) => i.Id == product.Id);
                        if (dialogResult == DialogResult.No)
                        {
                            // List.Remove removes the first equal element and returns false when
                            // there is none. So when product and cartProduct are the same object,
                            // the second call removes a further occurrence only if one exists.
                            remainingProducts.Remove(product);
                            remainingProducts.Remove(cartProduct);
                            // On removal, the product goes from both the offer result and the bill
                            // grid. Both the validated object and the one matched by product Id are
                            // removed.
                            BillItem.Remove(product);
                            BillItem.Remove(cartProduct);
                        }
                        else
                        {
                            // Only the validated object leaves the result list. The line matched
                            // by product Id stays so its quantity can be edited.
                            remainingProducts.Remove(product);
                            if (cartProduct != null)
                            {
                                // The quantity customization is found by its unique name. If it is
                                // missing, the first registered WPF bill grid extension is used
                                // instead.
                                ExtensionViewModel extensionViewModel = Model.BillGridCustomizationViewModel.AvailableTypes?.ToList<ExtensionViewModel>().Find((ExtensionViewModel i) => i.UniqueName == "Quantity");
                                IBillGridCustomizationExtension billGridCustomizationExtension = (extensionViewModel?.Model as IBillGridCustomizationExtension) ?? CoreConfigurationHelper.GetBillGridCustomizationWPFExtensions().FirstOrDefault<IBillGridCustomizationWPFExtension>();
                                BillGridCustomizationBase billGridCustomization = billGridCustomizationExtension.BuildNew(cartProduct);
                                ViewModelBase<BillGridCustomizationBase> content = Model.BillGridCustomizationViewModel.GetContent(billGridCustomization, extensionViewModel);
                                // The edit dialog opens only when there is content, configuration
                                // is not disabled, and the product type is not "SERIALIZED"
                                // (compared in upper case, invariant culture).
                                if (content != null && !billGridCustomization.IsDisableConfiguration && product.ProductType.ToUpper(CultureInfo.InvariantCulture) != "SERIALIZED")
                                {
                                    List<ViewModelBase<BillGridCustomizationBase>> contents = new List<ViewModelBase<BillGridCustomizationBase>>();
                                    contents.Add(content);
                                    CustomizationEditViewModel customizationEditViewModel = new CustomizationEditViewModel(Value, content, Model.BillGridCustomizationViewModel, Model.Model.SalesToClientBridge.IsVirtualKeyBoardRequired, true, contents, true);
                                    customizationEditViewModel.OkCaption = Resources.Done;
                                    // Sales history is loaded only when all of these hold: the
                                    // user configuration flag, rate editing and previous-rate
                                    // viewing are enabled, the line allows rate edit ("Y"),
                                    // LineItemEdit exists, and the cart is an invoice.
                                    if (AppSettings.WebReporter.GetUserConfigBoolValues("REDTT") && AppSettings.WebReporter.ConfigurationFactory.AllowRateEditInSales && AppSettings.WebReporter.ConfigurationFactory.ViewPreviousRates && Value != null && Value.AllowRateEdit == "Y" && Model.BillGridCustomizationViewModel.LineItemEdit != null && Model.CartSegment.CartType == CartType.Invoice)
                                    {
                                        LoadingWindow loadingProgressBar = ShowWindowHelper.ShowLoadingWindow(Resources.Loading_Sales_History, null, false, null, false, false, false);
                                        // The loading window stays open while the line's sales
                                        // history is fetched. After it closes, the history list is
                                        // attached to the edit view model.
                                        await Model.BillGridCustomizationViewModel.LineItemSaleHistoryInfoAction(Value);
                                        ShowWindowHelper.ShowLoadingClose(loadingProgressBar, false);
                                        customizationEditViewModel.SaleHistoryListView = Model.BillGridCustomizationViewModel.SaleHistoryViewModel.SaleHistoryListView;
                                        customizationEditViewModel.SetVisibilityForRateHistoryElements(customizationEditViewModel.SaleHistoryListView, false);
                                    }
                                    BillGridCustomEdit billGridCustomEdit = new BillGridCustomEdit(customizationEditViewModel);
                                    string focusPropertyName = string.Empty;
                                    Type elementTypeEnum = null;
                                    // The element and property that get focus are found from the
                                    // current line through ref parameters and then handed to the
                                    // edit view.
                                    Model.BillGridCustomizationViewModel.SetFocusProperties(Value, null, ref focusPropertyName, ref elementTypeEnum);
                                    billGridCustomEdit.FocusElementType = elementTypeEnum;
                                    billGridCustomEdit.FocusPropertyName = focusPropertyName;
                                    customizationEditViewModel.BillGridCustomEditView = billGridCustomEdit;
                                    // On touch terminals the customization's touch width and
                                    // height are used; otherwise its normal size is used.
                                    if (ShowWindowHelper.ShowDialog(billGridCustomization.Name, billGridCustomEdit, Model.Model.SalesToClientBridge.IsVirtualKeyBoardRequired ? billGridCustomization.TouchViewWidth : billGridCustomization.Width, Model.Model.SalesToClientBridge.IsVirtualKeyBoardRequired ? billGridCustomization.TouchViewHeight : billGridCustomization.Height, 550.0, 490.0, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, true, false, false) == DialogResult.OK)
                                    {
                                        // On OK, the cart line is passed to OnCustomization and
                                        // the Product it returns is kept in cartProduct.
                                        cartProduct = ((OperationResult<object>)billGridCustomization.OnCustomization(cartProduct)).Result as Product;
                                    }
                                }
                            }
                        }
                        // The shortened list is written back into the result, then the product
                        // update runs again.
                        offerResult.ProductList = remainingProducts;
                        result.Result = offerResult;
                        UpdateProductItem(false, true, false, false, false, false, true, "");
                    }
                    else
                    {
                        // The flag is cleared so this product no longer matches the stock-check
                        // branch before the result is forwarded.
                        product.ValidateStockForAutoLoadItem = false;
                        OnUpdateOfferResult(result);
                    }
                }
                else
                {
                    // No follow-up dialog is needed, so the result is forwarded as it is.
                    OnUpdateOfferResult(result);
                }
                // Reached by every branch except the early returns in the error and
                // declined-suggestion cases.
                Log.Info(" End of Product Selection step last", MethodBase.GetCurrentMethod(), "");
            }
            catch (Exception ex)
            {
                // Any exception is wrapped as a business-logic warning with E_END_TRANSACTION. The
                // same reset and client notification as the error branch follow.
                InternalException publishException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.E_END_TRANSACTION, ExceptionType.WARNING, true, false, false, false, false);
                ResetUpdateProcessProperties();
                Model.Model.ClientException(publishException, null);
            }
        }
    }
}
