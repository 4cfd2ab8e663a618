/*
 * Adds a product to the bill and settles which stock batch it sells from and what rate it carries.
 * AddNewItemByProduct first narrows the product's batches into the shared TempskuDetails field, by
 * parent item, back-dated stock and easy barcode. It then hands the product to the sales mediator
 * and applies any weighable-barcode result. When batch rates apply and no batch is preset, it
 * builds a SkuViewModel, takes the first batch or shows a batch selection dialog, and applies the
 * chosen batch before an optional price-policy override. Each rejection returns false and success
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    /// <summary>
    /// Expose Sales Module Features
    /// </summary>
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// Returns false as soon as any step rejects the item: the mediator, the weighable check,
        /// an empty batch view, an invalid or cancelled batch choice, or a failed price policy.
        /// Later steps then never run. TempskuDetails is reset first, so batches from a previous
        /// item are not reused.
        /// </summary>
        internal async Task<bool> AddNewItemByProduct(Product item, int skuPosition)
        {
            TempskuDetails = new List<SkuDetail>();
            OperationResult<Product> productByID = new OperationResult<Product>();
            // A child item, under a base product with child items enabled, takes its
            // negative-stock rule and batch list from its parent. This happens only when the
            // parent's ProductType is Standard, compared without case; any other parent type
            // leaves the child's own batches in place.
            if (item.PreparationStatus == "Child" && AppSettings.WebReporter.CurrentBaseProduct.IsChildItem)
            {
                var getParentItem = await Model.ProductAccess.GetProuctByIdAsync(item.ParentItemCode, Model.Model.SyncEngine, System.Threading.CancellationToken.None);
                if(getParentItem != null && "Standard".Equals(getParentItem.Result?.ProductType, StringComparison.OrdinalIgnoreCase))
                {
                    item.AllowNegativeStock = getParentItem.Result.AllowNegativeStock;
                    item.SkuDetails = getParentItem.Result.SkuDetails.ToList();
                }
            }
            // With back-dated stock on and a bill date not after now, only batches purchased up
            // to the bill date with positive StockQuantity stay. Otherwise every batch is kept.
            if (AppSettings.WebReporter.ConfigurationFactory.ConsiderStockUptoBackDatedEntry && Model.CartSegment.BillDate.ToLocalTime() <= DateTime.Now.ToLocalTime())
                TempskuDetails = item?.SkuDetails?.Where(_ => _.PurchaseDate.ToLocalTime() <= Model.CartSegment.BillDate.ToLocalTime() && _.StockQuantity > 0)?.ToList();
            else
                TempskuDetails = item?.SkuDetails?.ToList();

            // The easy barcode replaces the batches only when the lookup succeeds with a non-empty
            // list. An error or an empty result keeps the batches already chosen.
            if (item.EasyBarcode != null && TempskuDetails.Count > 0)
            {
                var getFilteredSkuDetails = await new EasyBarcodeRepositryAccess().GetSkuDetailsFilterByEasyBarcode(TempskuDetails, item?.EasyBarcode, Model.Model.SyncEngine, System.Threading.CancellationToken.None);
                if (!getFilteredSkuDetails.HasError && !ListHelper.IsNullOrEmpty(getFilteredSkuDetails.Result))
                    TempskuDetails = getFilteredSkuDetails.Result;
            }

            // The mediator receives the filtered batches and the isEanCode state. A false result
            // stops the add before any weighable or rate handling.
            bool success = await Model.Model.SalesVerticalMediater.AddAdditionalProductModels(item, skuPosition, isEanCode, TempskuDetails);

            if (!success)
                return success;

            if (item.WeighableBarcodeResult != null)
            {
                WeighableResult result = await new WeighableBarcodeAccess().AssignWeighableProduct(item, System.Threading.CancellationToken.None);
                success = ProcessWeiableBarcode(result);
                if (!success)
                    return success;
            }
            // Batch rates are resolved only while DoNotConsiderRatesInBatches is off. A product
            // that arrives with SkuDetail already set skips selection and uses that batch in the
            // else-if branch below. With the setting on, neither branch runs and the item keeps
            // its own rates.
            if (AppSettings.WebReporter.ConfigurationFactory.DoNotConsiderRatesInBatches == false && item.SkuDetail == null)
            {
                // True for a null status or any status other than ASSEMBLY in any letter case, so
                // only assembly products drop out of batch selection.
                var isAssemblyProduct = item.PreparationStatus == null || (item.PreparationStatus != null && item.PreparationStatus.ToUpper() != "ASSEMBLY");
                // Batch selection needs an item that is not open, is inventory tracked and still
                // has batches. It must also sit outside a restaurant retail cart, unless the
                // lubricant vertical is on. Anything else takes the item-master rate path below.
                if ((!item.IsOpenItem && isAssemblyProduct && (AppSettings.WebReporter.CurrentBaseProduct.LubricantVertical || Model.CartSegment.CartType != CartType.RestaurantRetail)) && item.IsInventoryTracking && TempskuDetails.Count > 0)
                {
                    // For an SO discrepancy, the batch selection column is shown and the batch
                    // name hidden; otherwise it is the reverse.
                    var model = new SkuViewModel(Model) { ExpiryFormat = item.ExpiryFormat, Product = item, Quantity = item.Quantity, SelectedQuantity = 0, BatchSelectionVisibility = item.IsSODiscrepancy || item.SODiscrepancyDetail != SODiscrepancyDetails.None ? Visibility.Visible : Visibility.Collapsed
                        , BatchNameVisibility = item.IsSODiscrepancy || item.SODiscrepancyDetail != SODiscrepancyDetails.None ? Visibility.Collapsed : Visibility.Visible
                    };
                    model.AssignBatchItemImage();
                    LayoutRepositry uiLayout = new LayoutRepositry();
                    // Both layout calls block on .Result, so the batch grid fields are loaded
                    // before SetSkuDetailsView builds the groups.
                    var batchLayout = uiLayout.FindUILayountNameAsync(Model.Model.SyncEngine, "batchSelection", System.Threading.CancellationToken.None).Result.Result;
                    List<LayoutField> batchFields = uiLayout.SortedLayoutFieldsAsync(batchLayout, System.Threading.CancellationToken.None).Result.Result; 
                    model.SetSkuDetailsView(item, TempskuDetails, batchFields);
                    // An empty group list means no sellable batch is left, so the user is told
                    // inventory is unavailable.
                    if (model.SkuDetailGroupViews == null || model.SkuDetailGroupViews.Count == 0)
                    {
                        AlertHelper.InventoryNotAvaiable();
                        return false;
                    }
                    // The first group is preselected so skuDetail has a value even when no dialog
                    // is shown.
                    model.SelectedSkuDetailView = model.SkuDetailGroupViews?.FirstOrDefault();
                    var skuDetail = model.SelectedSkuItem;

                    //Child items addition should not be considered
                    List<Product> applicableProductModal = null;
                    //reduce stock of items already in the bill
                    if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !AppSettings.WebReporter.IsLiveStockEnabled)
                    {
                        // Only bill lines with the same batch and item count, and child lines are
                        // left out. Example: a batch with StockQuantity 10 that is already billed
                        // with quantity 3 shows 7.
                        applicableProductModal = BillItem.Where(i => i.SkuNo == skuDetail.SkuNo && i.Id == skuDetail.ItemId && i.PreparationStatus != "Child").ToList();
                        foreach (var billedLine in applicableProductModal)
                        {
                            var skuItem = model.SkuDetailGroupViews.FirstOrDefault(i => i.SkuNo == billedLine.SkuNo);
                            skuItem.StockQuantity -= billedLine.Quantity;
                            skuItem.DisplayStock = skuItem.StockQuantity.ToString();
                        }
                    }
                    // A single-batch item skips this block unless its batch has
                    // AllowBatchForBilling set to 1.
                    if (TempskuDetails.Count() > 1 || model.SelectedSkuItem.AllowBatchForBilling == 1)
                    {
                        var skuView = new SkuView(model);
                        // The dialog is skipped when dontShowConfig is set, or when the one group
                        // has AllowBatchForBilling 0. A non-empty SONOContent always forces the
                        // dialog.
                        if ((dontShowConfig || (model.SkuDetailGroupViews != null && model.SkuDetailGroupViews.Count == 1 && model.SelectedSkuItem.AllowBatchForBilling == 0)) && string.IsNullOrEmpty(Model.CartSegment.SONOContent))
                        {
                            skuDetail = model.SelectedSkuItem;
                        }
                        else
                        {
                            // The virtual keyboard is disabled while the modal dialog is open and
                            // re-enabled after both OK and cancel.
                            Model.BillGridCustomizationViewModel.SalesToClientBridge.DisableVirtualKeyBoard();
                            var result = ShowWindowHelper.ShowDialog(Evvevo.POS.Core.Properties.Resources.Batch_Number_Header, skuView,
                                    550, 490, 550, 490,
                                         sizeToContent: SizeToContent.WidthAndHeight, resizeMode: ResizeMode.NoResize,
                                    hasVirtualKeypad: model.HasVirtualKeypad == Visibility.Visible);
                            if (result == DialogResult.OK)
                            {
                                if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess &&
                                    !AppSettings.WebReporter.IsLiveStockEnabled)
                                {
                                    // The earlier subtraction is added back after OK, so the
                                    // groups return to full stock before the chosen batch's
                                    // StockQuantity becomes SelectedBatchQty. Example: the
                                    // displayed 7 returns to 10.
                                    foreach (var billedLine in applicableProductModal)
                                    {
                                        var skuItem = model.SkuDetailGroupViews.FirstOrDefault(i => i.SkuNo == billedLine.SkuNo);
                                        skuItem.StockQuantity += billedLine.Quantity;
                                        skuItem.DisplayStock = skuItem.StockQuantity.ToString();
                                    }
                                }
                                Model.BillGridCustomizationViewModel.SalesToClientBridge.EnableVirtualKeyBoard();
                                // The chosen batch must be one of the filtered batches, or the
                                // input is rejected.
                                if (item.SkuDetails != null && model.SelectedSkuItem != null && TempskuDetails.Any(i => i.SkuNo == model.SelectedSkuItem.SkuNo))
                                {
                                    skuDetail = model.SelectedSkuItem;
                                    item.SelectedBatchQty = skuDetail.StockQuantity;
                                }
                                else
                                {
                                    AlertHelper.InvalidUserInput();
                                    return false;
                                }
                                // Marks the checked batches and their quantities on the product's
                                // own batch list, matched by SkuNo.
                                var selectedSkuGroupDetails = model.SkuDetailBindingDetails.Where(i => i.IsChecked).ToList();
                                foreach (var items in selectedSkuGroupDetails)
                                {
                                    // Each checked batch needs a matching SkuNo in
                                    // item.SkuDetails, because First expects a match.
                                    item.SkuDetails.Where(_ => _.SkuNo == items.SkuNo).First().IsChecked = true;
                                    item.SkuDetails.Where(_ => _.SkuNo == items.SkuNo).First().SelectedQty = items.SelectedQty;
                                }
                            }
                            else
                            {
                                // Cancelling marks the auto-loaded discrepancy as closed and
                                // abandons the add.
                                Model.BillGridCustomizationViewModel.BillGridToSalesBridge.IsAutoLoadDiscrepencyClosed = true;
                                Model.BillGridCustomizationViewModel.SalesToClientBridge.EnableVirtualKeyBoard();
                                return false;
                            }
                        }
                    }

                    // The chosen batch, either preselected or picked in the dialog, is applied to
                    // the product before any price policy runs.
                    AssignSkuValues(skuDetail, item);

                    // For only Overriding the latest rate policy
                    if (AppSettings.WebReporter.ConfigurationFactory.IsPricePolicyEnabled)
                    {
                        OperationResult<Product> productResult = new OperationResult<Product>();
                        // With a price policy on, its result replaces the item. An error aborts
                        // the add with a price master alert.
                        productResult = await OverRideByPricePolicy(item);
                        if (!productResult.HasError)
                        {
                            item = productResult.Result;
                        }
                        else
                        {
                            AlertHelper.PriceMasterValidation();
                            return false;
                        }
                    }
                }
                else
                {
                    if (item != null)
                    {
                        // Open items start at zero price, MRP and cost, and EditedPrice starts
                        // from the resulting price.
                        item.Price = item.IsOpenItem ? 0 : item.Price;
                        item.Mrp = item.IsOpenItem ? 0 : item.Mrp;
                        item.Cost = item.IsOpenItem ? 0 : item.Cost;
                        item.MinSellingPrice = item.MinSellingPrice;
                        item.CostWithoutTax = item.CostWithoutTax;
                        item.EditedPrice = item.Price;
                        // A nonzero master rate overrides EditedPrice when item-master selling
                        // rates are configured, and it marks the price as edited. A zero master
                        // rate leaves the price unchanged.
                        if (AppSettings.WebReporter.ConfigurationFactory.SellingRateFromItemMaster && item.MasterRate != 0)
                        {
                            item.EditedPrice = item.MasterRate;
                            item.IsPriceEditApplied = true;
                        }
                    }
                }
            }
            else if(!AppSettings.WebReporter.ConfigurationFactory.DoNotConsiderRatesInBatches)
            {
                // A preset batch is applied directly with no dialog, then goes through the same
                // price policy check.
                var skuDetail = item.SkuDetail;
                AssignSkuValues(skuDetail, item);
                if (AppSettings.WebReporter.ConfigurationFactory.IsPricePolicyEnabled)
                {
                    OperationResult<Product> productResult = new OperationResult<Product>();
                    productResult = await OverRideByPricePolicy(item);
                    if (!productResult.HasError)
                    {
                        item = productResult.Result;
                    }
                    else
                    {
                        AlertHelper.PriceMasterValidation();
                        return false;
                    }
                }
            }

            // Reached when every step passes, including when DoNotConsiderRatesInBatches skipped
            // all rate handling.
            return true;
        }
    }
}
