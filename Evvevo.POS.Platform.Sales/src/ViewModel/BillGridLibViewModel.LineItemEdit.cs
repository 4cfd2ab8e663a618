/*
 * Prepares a product for the bill and, when needed, opens a line-item edit dialog for the current
 * cart line. GetProduct chooses a tax id from the product's tax preferences by comparing the
 * customer's state code with the location's. It loads the tax name, sets the conversion factor and
 * edited price, refreshes discounts and returns a converted copy. EditCartItem works on the shared
 * Value line: it fills a zero quantity, then uses view mode, weighing, open-item and config flags
 * to decide whether to open customization. If it does not, it moves grid focus to the Quantity
 * column. When it does, it builds customization extensions, shows them in one modal dialog, and
 * either applies each extension's result to Value or restores the saved copy.
 */
#region Reference
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.BillGridCustomization.View;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Product = Evvevo.POS.CoreHelper.DataBase.Models.Product;
using Customer = Evvevo.POS.CoreHelper.DataBase.Models.Customer;
using Organization = Evvevo.POS.CoreHelper.DataBase.Models.Organization;
using OrderType = Evvevo.POS.CoreHelper.DataBase.Models.OrderType;
using CartSegment = Evvevo.POS.Core.Domain.Models.CartSegment;
#endregion

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {

        #region new Version3.0 bill grid - Line Item Changing Method

        /// <summary>
        /// Changes the passed product in place (tax id, tax name, conversion factor, edited price)
        /// before returning product.ToModel(). Reprinted carts keep the product's own TaxId; only
        /// the tax name lookup, conversion and discount steps run for them.
        /// </summary>
        private async System.Threading.Tasks.Task<Product> GetProduct(Product product, Organization organization, TaxesRepositoryAccess taxesRepositoryAccess)
        {
            // Starts from the product's own tax id. Each branch below overrides it only when a
            // matching preference exists; otherwise it falls back to product.TaxId.
            long taxId = product.TaxId;
            CartSegment cartSeg = Model.CartSegment;
            if (!cartSeg.IsReprint)
            {
                // With no customer the "intra" preference is taken. For example, preferences
                // [inter id 5, intra id 7] give taxId 7, and a list without an intra entry leaves
                // product.TaxId.
                if (cartSeg.Customer == null && product.ItemTaxPreferences != null && product.ItemTaxPreferences.Count > 0)
                {
                    taxId = product.ItemTaxPreferences.FirstOrDefault(i => i.Specification == "intra")?.Id ??
                         product.TaxId;
                }
                else if (product.ItemTaxPreferences != null && cartSeg.Customer != null && cartSeg.Customer as Customer != null)
                {
                    // The configured location's state code wins when location details exist and
                    // their code is non-zero; otherwise the organization's state code is used.
                    int organizationLocationStateCode = AppSettings.WebReporter.ConfigurationFactory?.LocationDetails != null && AppSettings.WebReporter.ConfigurationFactory?.LocationDetails.StateCode != 0 ?
                         AppSettings.WebReporter.ConfigurationFactory?.LocationDetails?.StateCode ?? 0 : organization.StateCode;
                    int customerStateCode = (((cartSeg?.Customer as Customer).StateCode));
                    // A customer state code of 0 counts as the same state. Example: location 29
                    // and customer 33 select the "inter" preference; customer 29 or 0 selects
                    // "intra".
                    taxId = organizationLocationStateCode != customerStateCode && customerStateCode != 0 ?
                        product.ItemTaxPreferences.FirstOrDefault(i => i.Specification == "inter")?.Id ?? product.TaxId :
                        product.ItemTaxPreferences.FirstOrDefault(i => i.Specification == "intra")?.Id ?? product.TaxId;
                }
            }
            // The chosen id is written back before the lookup, so the fetched tax and the returned
            // product refer to the same tax.
            product.TaxId = taxId;
            // When the lookup returns null or a null Result, TaxName keeps its previous value.
            var tax = (await taxesRepositoryAccess.GetTaxByIdAsync(product.TaxId, Model.Model.SyncEngine, System.Threading.CancellationToken.None))?.Result;
            if (tax != null)
            {
                product.TaxName = tax.Name;
            }
            // The first matching branch wins. The order is: a selected and applied conversion;
            // then the default mapping when the DEFCONV flag is on; then a selected but
            // not-applied conversion; then edited-price or sales-order-loaded price-level lines;
            // otherwise the base price.
            if (product.ConversionApplicable && product.SelectedConversion != null && !product.NotAppliedConversion)
            {
                // The factor is Dividend / Divisor, rounded by DoubleHelper.RoundedMaxDouble, and
                // both being zero counts as 1. For example, Dividend 12 and Divisor 1 give 12.
                product.ConversionFactor = (product.SelectedConversion.Dividend == 0 && product.SelectedConversion.Divisor == 0) ? 1 :
                    DoubleHelper.RoundedMaxDouble(product.SelectedConversion.Dividend / product.SelectedConversion.Divisor);
                product.EditedPrice = GetConversionEditedPrice(product);
            }
            else if (product.ConversionApplicable && product.DefaultConversionId > 0 && product.ConversionMappings != null
                                 && product.ConversionMappings.Any(i => Convert.ToInt64(i.Id) == product.DefaultConversionId)
                                 && AppSettings.WebReporter.GetConfigBoolValues("DEFCONV") && !product.NotAppliedConversion)
            {
                // Mappings are matched by converting each Id to long. The Any check in the
                // condition guarantees that FirstOrDefault finds one here, so SelectedConversion
                // is not null on the next line.
                product.SelectedConversion = (product.ConversionMappings.FirstOrDefault(i => Convert.ToInt64(i.Id) == product.DefaultConversionId));
                product.ConversionFactor = (product.SelectedConversion.Dividend == 0 && product.SelectedConversion.Divisor == 0) ? 1 :
                        DoubleHelper.RoundedMaxDouble(product.SelectedConversion.Dividend / product.SelectedConversion.Divisor);
                product.EditedPrice = GetConversionEditedPrice(product);
            }
            else if (product.ConversionApplicable && product.SelectedConversion != null && product.NotAppliedConversion)
            {
                // A chosen conversion that is not applied updates only the factor; EditedPrice
                // keeps whatever value it already had.
                product.ConversionFactor = (product.SelectedConversion.Dividend == 0 && product.SelectedConversion.Divisor == 0) ? 1 :
                    DoubleHelper.RoundedMaxDouble(product.SelectedConversion.Dividend / product.SelectedConversion.Divisor);
            }
            else if (product.IsPriceEditApplied || (product.PriceLevelId > 0 && cartSeg.IsSoToSalesLoadingProcess))
            {
                // Manually edited prices, and price-level lines loaded during
                // sales-order-to-sales, keep their EditedPrice; only the factor is reset.
                product.ConversionFactor = 1;
            }
            else
            {
                product.ConversionFactor = 1;
                double sellingValue = 0;
                // Without conversion, the price is the selected variant's selling price, or the
                // product price when there is no variant. Factor 1 leaves it unchanged: Selling 45
                // gives EditedPrice 45.
                sellingValue = product.SelectedVariant == null ? product.Price : product.SelectedVariant.Selling;
                product.EditedPrice = product.ConversionFactor * sellingValue;
            }
            // A recall refreshes the discounts too: the bill discount it restored onto the sales
            // bridge is applied to the lines as a plain refresh applies it.
            DiscountAppliedRefresh(product);
            // Callers receive the ToModel result, not the instance that was changed above.
            Product updatedProduct = product.ToModel();
            return updatedProduct;
        }

        /// <summary>
        /// Returns false only when the dialog is cancelled, after Value is restored from the copy
        /// taken before editing. Every other path returns true, including missing available types,
        /// no redirect, or no LineItemEdit view model.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> EditCartItem(Product product, bool isWeighable = false)
        {
            // Without the customization view model's available types nothing is changed, not even
            // the quantity.
            if (Model?.BillGridCustomizationViewModel?.AvailableTypes != null)
            {
                // A zero quantity becomes the line's default billing quantity when that is
                // positive, otherwise 1. For example, a default of 0.5 gives quantity 0.5.
                if ((Value.Quantity == 0) && Value.DefaultBillingQuantityValue > 0)
                    Value.Quantity = Value.DefaultBillingQuantityValue;
                else if (Value.Quantity == 0)
                    Value.Quantity = 1;
                bool isRedirectToCustomize = false;
                // Redirect is set for reverse manage-cart verticals, or for weighable items when
                // no weighing scale is configured. It is not set during continuous item addition
                // or when the line came from a weighable barcode.
                if (!IsContinousItemAddition && Value.WeighableBarcodeResult == null && (AppSettings.WebReporter.CurrentVertical.IsReverseManageCartOrder || (Value.IsWeighableValue && !ConfigFileResolver.ConfigInfo.WeighingScale)))
                {
                    isRedirectToCustomize = true;
                }

                // This condition reduces to: not continuous addition, and either the call is for a
                // weighable item, the line is an open item, or it is a Child preparation line with
                // zero edited price.
                if (!IsContinousItemAddition && (!(!isWeighable && !Value.IsOpenItem) || Value.PreparationStatus == "Child" && Value.EditedPrice == 0))
                {
                    // Inside this block IsContinousItemAddition is false, so the terms
                    // !isWeighable and isWeighable together make this expression true whenever the
                    // block runs.
                    isRedirectToCustomize = !(!isRedirectToCustomize && !Value.IsOpenItem && !AppSettings.WebReporter.GetConfigBoolValues("ITEMSM")) ||
                                             !isWeighable && !IsContinousItemAddition || isWeighable || (Value.PreparationStatus == "Child" && Value.EditedPrice == 0);
                }
                // True when the line has no default billing quantity (value 0).
                bool IsDefaultQuantity = Value.DefaultBillingQuantityValue == 0;
                // Standard view, no redirect, no default quantity, a restaurant cart or
                // non-serialized product, auto batch selection off and not a next-added item: the
                // line stays inline and focus goes to its Quantity cell.
                if ((((ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Standard) && !isRedirectToCustomize) && (IsDefaultQuantity)) && (Model.CartSegment.CartType == CartType.Restaurant || Value.ProductType?.ConvertUpper() != "SERIALIZED") && (!AppSettings.WebReporter.ConfigurationFactory.AutoBatchSelection && !Value.IsNextAddedItem))
                {
                    Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus = false;
                    Model.BillGridCustomizationViewModel.SetFocusOnDataGrid = true;
                    Model.BillGridCustomizationViewModel.IsSetFocusOnsearch = false;
                    DataGridFocusColumnName = "Quantity";
                }
                else if ((ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch && IsDefaultQuantity) || AppSettings.WebReporter.ConfigurationFactory.AutoBatchSelection)
                {
                    // In touch view without a default quantity, redirect is turned on. Under auto
                    // batch selection redirect also turns on when there is no default quantity;
                    // with a default quantity the earlier decision stands.
                    isRedirectToCustomize = isRedirectToCustomize || IsDefaultQuantity;
                }
                if (isRedirectToCustomize)
                {
                    Model.BillGridCustomizationViewModel.IsMoveScrollLast = true;
                    // The dialog edits a ToModel copy of Value held as LineItemEdit, and that copy
                    // is also made the selected row.
                    Model.BillGridCustomizationViewModel.LineItemEdit = Value.ToModel();
                    Model.BillGridCustomizationViewModel.SelectedBillItem = Model.BillGridCustomizationViewModel.LineItemEdit;
                    // Filters the available types for this line before the loop below reads
                    // FilterAvailableTypes.
                    await Model.BillGridCustomizationViewModel.ToFilterAvailableTypesAsync(Model.BillGridCustomizationViewModel.LineItemEdit);
                    ExtensionViewModel billgrid = null;
                    BillGridCustomizationBase billGridCustomizationForLineItemEdit = null;
                    List<ViewModelBase<BillGridCustomizationBase>> CustomizationViewModel = new List<ViewModelBase<BillGridCustomizationBase>>();
                    ViewModelBase<BillGridCustomizationBase> lineItemEditViewModel = null;
                    List<BillGridCustomizationBase> billGridCustomizationBaseList = new List<BillGridCustomizationBase>();
                    // Snapshot of Value taken before editing, written back to Value if the dialog
                    // is cancelled.
                    Product editableProduct = Value.ToModel();
                    // OrderTypeId defaults to 1 when the cart has no order type.
                    Model.BillGridCustomizationViewModel.LineItemEdit.OrderTypeId = Model.Model.SalesViewModel.CartSegment.OrderType != null ? (Model.Model.SalesViewModel.CartSegment.OrderType as OrderType).Id : 1;
                    // Serialized products never open the dialog. A line with no product type
                    // is treated as not serialized.
                    if (isRedirectToCustomize && Value.ProductType?.ToUpper(CultureInfo.InvariantCulture) != "SERIALIZED") { 
                        // Only the LineItemEdit extension takes part, plus Variants when the
                        // vertical shows variants. Each one builds its own customization over the
                        // same LineItemEdit product.
                        foreach (var CartItem in Model.BillGridCustomizationViewModel.FilterAvailableTypes.Where(i => i.UniqueName == "LineItemEdit" || (AppSettings.WebReporter.CurrentVertical.ShowVariants && i.UniqueName == "Variants")))
                        {
                            billgrid = CartItem;
                            // The extension comes from the entry's Model when it implements the
                            // interface, otherwise from the configured WPF extensions with the
                            // same UniqueName.
                            IBillGridCustomizationExtension billGridCustomizationForVariants = (billgrid?.Model as IBillGridCustomizationExtension)
                              ?? CoreConfigurationHelper.GetBillGridCustomizationWPFExtensions()
                                   .FirstOrDefault(i => i.UniqueName == billgrid.UniqueName);
                            billGridCustomizationForLineItemEdit = billGridCustomizationForVariants.BuildNew(Model.BillGridCustomizationViewModel.LineItemEdit);
                            billGridCustomizationForLineItemEdit.SyncEngine = Model.Model.SyncEngine;
                            billGridCustomizationForLineItemEdit.Customer = Model.CartSegment.Customer;
                            billGridCustomizationForLineItemEdit.CartType = Model.CartSegment.CartType;
                            // CustomizationProduct ends up as the product of the last
                            // customization built in this loop.
                            Model.BillGridCustomizationViewModel.CustomizationProduct = (Product)billGridCustomizationForLineItemEdit.Product;
                            Model.BillGridCustomizationViewModel.CustomizationProduct.ProductProperty.ShowMoreDetailsButton = false;
                            Model.BillGridCustomizationViewModel.CustomizationProduct.ProductProperty.ShowWeighingMachineConfigured = true;
                            lineItemEditViewModel = Model.BillGridCustomizationViewModel.GetContent(billGridCustomizationForLineItemEdit, billgrid);
                            CustomizationViewModel.Add(lineItemEditViewModel);
                            billGridCustomizationBaseList.Add(billGridCustomizationForLineItemEdit);
                            // When a variant is selected, its discount value becomes the line's
                            // bill discount percentage.
                            if (Model.BillGridCustomizationViewModel.LineItemEdit.SelectedVariant != null)
                            {
                                Model.BillGridCustomizationViewModel.LineItemEdit.ItemBillDiscountPercentage = Model.BillGridCustomizationViewModel.LineItemEdit.SelectedVariant.DiscountValue;
                            }
                        }
                        // The dialog opens only if a LineItemEdit view model was built. A
                        // Variants-only set skips it, and the method returns true with Value
                        // unchanged.
                        lineItemEditViewModel = CustomizationViewModel.FirstOrDefault(i => i.Model.Name == "LineItemEdit");
                        if (lineItemEditViewModel != null)
                        {
                            // When both are present, each Variants view model gets the
                            // LineItemEdit view model as its HelpModel.
                            if (CustomizationViewModel.Count > 1){
                                foreach (var CustomizeModel in CustomizationViewModel){
                                    if (CustomizeModel != null && CustomizeModel.Model != null && CustomizeModel.Model.Name == "Variants")
                                    {
                                        CustomizeModel.HelpModel = lineItemEditViewModel;
                                    }
                                }
                            }
                            CustomizationEditViewModel customizationEditViewModel = new CustomizationEditViewModel(Value, lineItemEditViewModel, Model.BillGridCustomizationViewModel, Model.Model.SalesToClientBridge.IsVirtualKeyBoardRequired, true, CustomizationViewModel);
                            customizationEditViewModel.OkCaption = Core.Properties.Resources.Apply;
                            customizationEditViewModel.CancelCaption = Core.Properties.Resources.Discard;
                            if (AppSettings.WebReporter.ConfigurationFactory.ViewPreviousRates)
                            {
                                customizationEditViewModel.SetVisibilityForRateHistoryElements(customizationEditViewModel.SaleHistoryListView, true);
                            }
                            BillGridCustomEdit customEdit = new BillGridCustomEdit(customizationEditViewModel);
                            string focusPropertyName = string.Empty;
                            Type focusElementType = null;
                            // Fills the focus element type and property name through ref
                            // parameters; the view receives them for its initial focus.
                            Model.BillGridCustomizationViewModel.SetFocusProperties(Value, null, ref focusPropertyName, ref focusElementType);
                            customEdit.FocusElementType = focusElementType;
                            customEdit.FocusPropertyName = focusPropertyName;
                            customizationEditViewModel.BillGridCustomEditView = customEdit;
                            bool result = true;
                            if (isRedirectToCustomize)
                            {
                                // The virtual keyboard is disabled while the modal dialog is open
                                // and re-enabled after it closes. Size comes from the last
                                // customization built, using its touch dimensions when the
                                // keyboard is required.
                                Model.Model.SalesToClientBridge.DisableVirtualKeyBoard();
                                result = ShowWindowHelper.ShowDialog(Core.Properties.Resources.Manage_Cart, customEdit, Model.Model.SalesToClientBridge.IsVirtualKeyBoardRequired ? billGridCustomizationForLineItemEdit.TouchViewWidth : billGridCustomizationForLineItemEdit.Width, Model.Model.SalesToClientBridge.IsVirtualKeyBoardRequired ? billGridCustomizationForLineItemEdit.TouchViewHeight : billGridCustomizationForLineItemEdit.Height) == DialogResult.OK;
                                Model.Model.SalesToClientBridge.EnableVirtualKeyBoard();
                            }
                            if (result)
                            {
                                foreach (BillGridCustomizationBase customizationProduct in billGridCustomizationBaseList)
                                {
                                    // Each customization's OnCustomization result replaces Value
                                    // in turn, so with both extensions the last one's product
                                    // becomes the final line.
                                    Value = ((OperationResult<object>)customizationProduct.OnCustomization(Model.BillGridCustomizationViewModel.LineItemEdit)).Result as Product;
                                }
                            }
                            else
                            {
                                Value = editableProduct;
                                return false;
                            }
                            customizationEditViewModel = null;
                            customEdit = null;
                            focusPropertyName = null;
                            focusElementType = null;
                        }
                    }
                    billgrid = null;
                    billGridCustomizationForLineItemEdit = null;
                    CustomizationViewModel = null;
                    lineItemEditViewModel = null;
                    billGridCustomizationBaseList = null;
                    editableProduct = null;
                }
            }
            return true;
        }       

        #endregion
    }
}
