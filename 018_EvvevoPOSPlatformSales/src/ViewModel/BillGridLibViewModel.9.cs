using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.Core.Settings.BillPrint;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Sales.Helpers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Platform.SyncEngine.BusinessHelper;
using Evvevo.POS.Core.Domain.Models;
using static Evvevo.POS.Core.Settings.AppSettings;
using Evvevo.POS.DataAccess.BusinessAccess;
using System.Globalization;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Core.Settings.Template;
using System.Windows.Input;
using System.Windows;
using Evvevo.POS.WPF.Shared.PropertyInfo;
using Evvevo.POS.Platform.Sales.Enum;
using Evvevo.POS.Core.Domain.Resolver;
using Evvevo.POS.WPF.Shared.View.Extension_Views;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.View.DialogBox;
using Evvevo.POS.Core.Domain.Models.API.Model;
using Evvevo.POS.WPF.Shared.Settings.AppSettings;
using Evvevo.POS.DomainHelper.BusinessHelper;
using System.Windows.Controls.Primitives;
using Evvevo.POS.WPF.Shared.ExtensionViewModels;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.View;
using Evvevo.POS.CoreHelper.Helpers;
using Evvevo.POS.WPF.Shared.Constants;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows.Controls;
using Evvevo.POS.WPF.Shared.View.DSMMode;
using Evvevo.POS.Core.Settings.Orders;
using System.Resources;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess.EndlinkDataAccess;
using Evvevo.POS.DomainHelper.BusinessHelper.Reason;
using Evvevo.POS.Detail_Page_CommonUserControls;
using Evvevo.POS.Core.Constants;
using Evvevo.POS.DataAccess.BusinessAccess.HelperApis;
using Evvevo.POS.Core.Busines_Access;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess.EndLinkDataAccess;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        #region Methods

        /// <summary>
        /// Runs only once the bill is empty: price level, bill discount and delivery settings that
        /// were applied are cleared only after the user confirms.
        /// </summary>
        private void PerformCustomizationValidations()
        {
            if (BillItem.Count == 0)
            {
                bool ispriceLevelDefault = (Model.CartSegment.PriceLevelId == 0);
                // A discount counts as untouched when it equals the configured default or is zero.
                bool isDefaultBillDiscount = (Model.Model.SalesToClientBridge.BillDiscount == AppSettings.WebReporter.ConfigurationFactory.DefaultBillDiscount || Model.Model.SalesToClientBridge.BillDiscount == 0);
                bool isDeliveryBill = (Model.Model.SalesToClientBridge.IsDeliveryBill);
                // The offer list is reset on every empty bill, whether or not the user keeps the
                // customizations.
                Model.BillGridViewModel.MultipleOfferList = new List<MultipleOffersResult>();

                // The prompt appears only when some customization is actually active; otherwise
                // nothing is asked.
                if ((!ispriceLevelDefault || !isDefaultBillDiscount) || isDeliveryBill)
                {
                    // If the user answers No, every customization stays in place on the empty
                    // bill.
                    if (AlertHelper.RemoveAppliedCustomizations() == DialogResult.Yes) 
                    {
                        // The charges are cleared before the price level is reset and before the
                        // UI refresh, so the refresh shows the cleared values.
                        Model.Model.SalesToClientBridge.BillDiscount = AppSettings.WebReporter.ConfigurationFactory.DefaultBillDiscount;
                        Model.Model.SalesToClientBridge.BillDiscountMode = DiscountMode.Percentage;
                        Model.CartSegment.PriceLevelId = 0;
                        Model.CartSegment.PackingCharge = 0;
                        Model.CartSegment.DeliveryCharge = 0;
                        Model.CartSegment.MiscCharges = 0;
                        Model.CartSegment.FreightCharges = 0;
                        Model.Model.SalesToClientBridge.SalesCustomizationClearOtherCharges();
                        Model.Model.SalesToClientBridge.SalesCustomizationClearCartRefreshUI();
                        Model.Model.SalesToClientBridge.SetDefaultPriceLevel();
                        Model.Model.SalesToClientBridge.SalesCustomizationClearDeliveryBill();  
                        Model.Model.SalesToClientBridge.SalesCustomizationRefreshUI();
                    }
                }
                else if (Model.CartSegment.PriceLevelId == 0)
                {
                    Model.Model.SalesToClientBridge.SetDefaultPriceLevel();
                }
            }
        }

        /// <summary>
        /// To get the item next to the selected bill item
        /// </summary>
        /// <param name="listItem"></param>
        /// <returns></returns>
        private Product GetItem(List<Product> listItem)
        {
            try
            {
                // First throws when no key matches; that case is caught below and returns null, so
                // the IndexOf check against -1 never fires.
                var item = listItem.First(i => i.Key == SelectedBillItem.Key);
                int index = listItem.IndexOf(item);
                var lstItem = new List<Product>(listItem);
                // Prefers the next item and falls back to the previous one; a list with a single
                // item returns null. Example: with 3 items and the selection at index 2, the item
                // at index 1 is returned.
                return index == -1 ? null : index < lstItem.Count - 1 ? lstItem[index + 1] : index > 0 ? lstItem[index - 1] : null;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.DataBaseException, ErrorCode.CoreDbErrorDeleteOfferPerformCheck, ExceptionType.Program_Exit);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return null;
            }
        }

        #endregion

        #region GetResult

        /// <summary>
        /// Wrapper with a callback signature that always uses the default empty title.
        /// </summary>
        private void GetResultAsync(OperationResult<bool> operationResult)
        {
            GetResult(operationResult);
        }

        /// <summary>
        /// To End Of Async Operation 
        /// </summary>
        /// <param name="operationResult">Common Object Bool</param>
        /// <param name="title">title of the error message</param>
        private void GetResult(OperationResult<bool> operationResult, string title = "")
        {
            bool result = operationResult.Result;

            if (result)
            {
                // The product input dialog appears only when the config enables an input field;
                // cancelling it or entering invalid parameters stops the bind and adds no line.
                if (ProductInputTypes != null && ConfigFileResolver.ConfigInfo.HasProductInputField)
                {
                    var productInputViewModel = ProductInputTypes?.ToList()?.Find(i => i.Name == ConfigFileResolver.ConfigInfo.ProductInputType);
                    // If no extension matches the configured input type, the first registered
                    // extension is used.
                    var model = ((productInputViewModel?.Model as IProductInputWPFExtension) ?? CoreConfigurationHelper.GetProductInputWPFExtensions().FirstOrDefault()).BuildNew(Value);

                    var content = GetContent(model, productInputViewModel);
                    if (content != null)
                    {
                        ProductInputEditViewModel productInputView = new ProductInputEditViewModel(content);
                        if (ShowWindowHelper.ShowDialog(title: productInputViewModel.Name, productInputView, width: 300, minWidth: 250, maxWidth: 550, maxHeight: 490,
                            sizeToContent: SizeToContent.WidthAndHeight, resizeMode: ResizeMode.NoResize) == DialogResult.Yes)
                        {
                            if (!model.AreParametersOk())
                            {
                                AlertHelper.ParameterValidation();
                                OnCompleteBindItemRunning();
                                return;
                            }
                            Product product = (model.OnPerformProductCustomization() as OperationResult<object>)?.Result as Product;
                            Value = product;
                        }
                        else
                        {
                            OnCompleteBindItemRunning();
                            return;
                        }
                    }
                }

                // Validation specific to the vertical can veto the bind; a null result means no
                // check was made, so the bind continues.
                OperationResult<bool> operationResultProductCartBindValidations = Settings.AppSettings.WebReporter.CurrentVertical.OnProductCartBindValidations(Value, Model.CartSegment)?.Result;
                if (operationResultProductCartBindValidations != null)
                {
                    if (operationResultProductCartBindValidations.HasError)
                    {
                        Model.Model.ClientException(operationResultProductCartBindValidations.InternalException);
                        OnCompleteBindItemRunning();
                        return;
                    }
                }

                // A scanned product merges into an existing line only if it is the same product
                // and matches that line on every flag, edited price, item discount and rep code;
                // any difference starts a new line.
                Product productGroup = list.FirstOrDefault(i => i.Id == Value.Id &&
                        (Model.CartSegment.CartType == CartType.Restaurant || (Value.SkuDetail != null
                        && i.SkuDetail != null && i.SkuDetail.Id == Value.SkuDetail.Id) ||
                        Value.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERVICE"
                        || (Value.ProductType.ToUpper(CultureInfo.InvariantCulture) == "STANDARD"
                        && Value.SkuDetail == null && !i.IsInventoryTracking) || (!(StringHelper.ConvertUpper(Value.ProductType) == "STANDARD"
                        && Value.SkuDetails.Count() <= 1) && AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled && Model.CartSegment.HomeDeliveryAttribute != null
                        && (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != 2
                        && (AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) && Value.SkuDetail == i.SkuDetail))
                        && i.IsEanCodeBasedConversion == Value.IsEanCodeBasedConversion && i.IsFree == Value.IsFree && i.IsReturn == Value.IsReturn && i.IsAutoLoadItemForEdit == Value.IsAutoLoadItemForEdit
                        && i.IsAutoLoadForSo == Value.IsAutoLoadForSo && (i.EditedPrice == Value.EditedPrice || (!(StringHelper.ConvertUpper(Value.ProductType) == "STANDARD" && Value.SkuDetails.Count() <= 1)
                        && AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled && Model.CartSegment.HomeDeliveryAttribute != null
                        && (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != 2
                        && (AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) && (Value.SkuDetail == i.SkuDetail)))
                        && (i.ItemDiscountAmount == Value.ItemDiscountAmount && i.ItemDiscountPercentage == Value.ItemDiscountPercentage && i.ItemDiscountAmountPerLitre == Value.ItemDiscountAmountPerLitre)
                        && i.RepCode == Value.RepCode);

                // Even when a match is found, serialized, per-unit, converted, weighable, returned
                // and child lines stay separate, and grouping is skipped when item grouping is
                // disabled in configuration.
                if (productGroup != null && productGroup.AllowUnit != "Y" && (StringHelper.ConvertUpper(productGroup.ProductType) != "SERIALIZED" ||
                        (!(StringHelper.ConvertUpper(productGroup.ProductType) == "STANDARD" && productGroup.SkuDetails.Count() <= 1) &&
                        (AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled && Model.CartSegment.HomeDeliveryAttribute != null && (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != 2 ||
                        Model.CartSegment.CartType == CartType.Restaurant) && (AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)))
                        && productGroup.SelectedConversion == null && !productGroup.IsWeighableValue && !AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping
                        && !productGroup.IsReturn && productGroup.PreparationStatus != "Child")
                {
                    // Both flags are cleared so that the next tax pass recalculates the grouped
                    // line instead of reusing its cached result.
                    if (ModelBillItem != null)
                    {
                        // This throws if the grouped product has no entry in ModelBillItem,
                        // because FirstOrDefault then returns null.
                        ModelBillItem.FirstOrDefault(i => i.Key == productGroup.Key).IsTaxCalculated = false;
                        ModelBillItem.FirstOrDefault(i => i.Key == productGroup.Key).IsUiPropertiesAssigned = false;
                    }
                    // The quantity is replaced, not added; CreateModelBillItemAsync adds the
                    // existing line's quantity to the new one later.
                    productGroup.Quantity = Value.Quantity;
                    productGroup.FreeQuantity = Value.FreeQuantity;
                    if (AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable && productGroup.PriceLevelId > 0)
                    {
                        SetPriceLevelDiscMode(productGroup);
                    }
                }
                else
                {
                    // A copy is added when the quantity differs from OriginalValue so that the
                    // list holds an object separate from the one being edited.
                    if (OriginalValue?.Quantity != Value?.Quantity)
                    {
                        list.Add(Value.ToModel());
                    }
                    else
                    {
                        list.Add(Value);
                    }
                }

                // Reassigning the whole list, rather than only mutating it, is what lets the
                // property setter run for the change.
                BillItem = list;
                UpdateProductItem(false, true, false, false, false, false, true, "");
            }
            else
            {
                // A database lock error gets the "unable to connect" help link before it is shown,
                // so the user is pointed to connection guidance.
                if (operationResult.InternalException.ExceptionHandlerType == InternalExceptionType.DataBaseLockException)
                {
                    HelpInfo helpInfo = AlertHelper.GetHelpInfo("UnableToConnectServerWarning");
                    operationResult.InternalException.HelpLink = helpInfo.HyperLink;
                    operationResult.InternalException.HelpLinkCaption = helpInfo.HelpLinkCaption;
                }

                Model.Model.ClientException(operationResult.InternalException, title);
                OnCompleteBindItemRunning();
            }
        }

        /// <summary>
        /// Cached tax results are discarded whenever a customer, recall, customization or any
        /// bill-level discount or offer applies, because each of these can change every line's
        /// figures.
        /// </summary>
        private void RefreshProductItem()
        {
            if (isCustomerAddAction || isRecallProcess || isSalesCustomProcss || Model.Model.SalesToClientBridge.BillDiscount > 0 ||
                                    Model.TotalViewModel.TotalSchemeBillDiscount != 0 || Model.TotalViewModel.TotalSpecialBillDiscount != 0 ||
                                    Model.TotalViewModel.SchemeOfferResult != 0 || Model.TotalViewModel.SpecialOfferResult != 0)
            {
                ModelBillItem = new List<Product>();

            }
        }
        #region CreateModelBillItem

        //method created to update list with parallel loop and improve taxation performance
        private void CreateModelBillItem()
        {
            // Builds ModelBillItem from BillItem, recalculating tax only for lines that are new,
            // offer-affected or changed in quantity; the rest keep their cached results.
            Organization organization = Settings.AppSettings.WebReporter.ConfigurationFactory?.Organization as Organization;
            TaxesRepositoryAccess taxesRepositoryAccess = new TaxesRepositoryAccess();
            Log.Info(" Inside CreateModelBillItem ", MethodBase.GetCurrentMethod());
            ConcurrentBag<Task<Product>> tasks = new ConcurrentBag<Task<Product>>();
            ConcurrentBag<Task<Product>> tasks2 = new ConcurrentBag<Task<Product>>();
            // An empty bill resets the cache, so every later line counts as new.
            if (BillItem.Count == 0)
            {
                ModelBillItem = null;
                ModelBillItem = new List<Product>();
            }
            // A configured value of 0 or less falls back to -1, which means no limit for
            // Parallel.ForEach.
            int degreeOfParallelism = ConfigFileResolver.ConfigInfo?.TaxCalculationParallelism > 0 ? ConfigFileResolver.ConfigInfo.TaxCalculationParallelism : -1;
            //Set the MaxDegreeOfParallelism value
            Parallel.ForEach(BillItem, new ParallelOptions { MaxDegreeOfParallelism = degreeOfParallelism }, (product) =>
            {
                // ModelBillItem is only read inside the loop; new and changed tasks are gathered
                // in separate bags so the list is modified only after the loop finishes.
                if (ModelBillItem.Count == 0 || ModelBillItem.All(i => i.Key != product.Key))
                {
                    product.IsTaxCalculated = false;
                    product.IsUiPropertiesAssigned = false;
                    var task = CreateModelBillItemAsync(product, organization, taxesRepositoryAccess);
                    tasks.Add(task);
                }
                else if (!(!product.IsOfferApplied && ModelBillItem.FirstOrDefault(i => i.Key == product.Key).IsTaxCalculated &&
                    !ModelBillItem.FirstOrDefault(i => i.Key == product.Key).IsOfferApplied) ||
                    product.Quantity != ModelBillItem.FirstOrDefault(i => i.Key == product.Key).Quantity)
                {
                    product.IsTaxCalculated = false;
                    product.IsUiPropertiesAssigned = false;
                    var task = CreateModelBillItemAsync(product, organization, taxesRepositoryAccess);
                    tasks2.Add(task);
                }
            });

            // Reading .Result blocks until each task finishes; new lines are then sorted by RowNo,
            // because the bag loses the order in which they were added.
            var results = new List<Product>();
            foreach (var task in tasks)
            {
                results.Add(task.Result);
            }
            ModelBillItem.AddRange(results.OrderBy(i => i.RowNo));

            // Changed lines replace their cached entry in place, matched by Key, so their position
            // in the list is kept.
            foreach (var task in tasks2)
            {
                for (int i = 0; i < ModelBillItem.ToList().Count; i++)
                {
                    if (ModelBillItem[i].Key == task.Result.Key)
                    {
                        ModelBillItem[i] = task.Result;
                        break;
                    }
                }
            }

            //To release taxation tasks and free up memory
            tasks = null;
            tasks2 = null;

            // ToList takes a copy so that entries can be removed while looping; cached lines whose
            // key is gone from the bill are dropped, and key 0 entries are always kept.
            foreach (Product product in ModelBillItem.ToList())
            {
                // RowNo and RowSeQ are copied back from the bill so that the cache follows any
                // renumbering.
                if (BillItem.Any(i => i.Key != 0 && i.Key == product.Key))
                {
                    Product billProduct = BillItem.FirstOrDefault(i => i.Key == product.Key);
                    product.RowNo = billProduct.RowNo;
                    product.RowSeQ = billProduct.RowSeQ;
                }
                else if (product.Key != 0)
                {
                    ModelBillItem.Remove(product);
                }
            }

            taxesRepositoryAccess = null;
            organization = null;
            Log.Info(" End CreateModelBillItem ", MethodBase.GetCurrentMethod());
        }


        // For Modal Item Based On Click Item
        private async Task<Product> CreateModelBillItemAsync(Product product, Organization organization, TaxesRepositoryAccess taxesRepositoryAccess)
        {
            try
            {
                double price = 0;
                double price2 = 0;
                double price3 = 0;
                double convertionFactor = 1;
                double unitMRP = 0;
                double ProductMRP = 0;
                double discountMRP = 0;
                // Throws if the cart segment has no product with the same id and conversion
                // factor; the catch below then returns the product unchanged.
                price2 = Convert.ToDouble(Model.CartSegment.Products.FirstOrDefault(x => x.Id == product.Id && x.ConversionFactor == product.ConversionFactor).UNITMRP);
                if (price2 > 0)
                {
                    // UNITMRP keeps the cart's unit MRP only when it equals MRP exactly. Example:
                    // 50 / 50 = 1 keeps 50, while 50 / 100 = 0.5 uses MRP instead.
                    double conFactor = price2 / Convert.ToDouble(product.MRP);
                    if (conFactor == 1)
                        product.UNITMRP = price2.ToString();
                    else
                        product.UNITMRP = product.MRP.ToString();
                }
                if (product.RestaurantTableTaken != null)
                {
                    product.RestaurantTableTaken = product.RestaurantTableTaken;
                }
                if (product.ProductCategories.Count() == 0)
                {
                    product.ProductCategories = Model.Model.ProductRepositoryAccess.GetProductCategories(Convert.ToString(product.ProductCategoryCode));
                }
                double runningQty = 0;
                // In ECOM bill mode the running quantity is only this line's quantity; otherwise
                // it also includes quantities of the same product already on the bill.
                if(Model.Model.SalesToClientBridge.BillByModeSetup.Count>0 && Model.Model.SalesToClientBridge.BillByModeSetup.Where(x=>x.MenuId=="ECOM").Any())
                {
                    runningQty = product.Quantity;
                }
                else
                {
                    // A lone EAN-converted line that is this same item is not counted twice.
                    if (BillItem.Select(x => x.IsEanCodeBasedConversion).FirstOrDefault() && BillItem.Count == 1 && BillItem.FirstOrDefault().Key == product.Key)
                        runningQty = product.Quantity;

                    else
                        runningQty = Model.BillGridViewModel.BillItem.Where(item => item.Id == product.Id).Sum(item => item.Quantity) + product.Quantity;
                }
               
                product.AlertForStockIfQtyBelow = false;
                if ((AppSettings.WebReporter.ConfigurationFactory.AlertForStockIfQtyBelow == true) && (product.Quantity > 0 && Model.CartSegment.CartType != CartType.Return))
                {
                    product.NewQuantity = runningQty;
                    if (BillItem.FirstOrDefault(item => item.Id == product.Id && item.Quantity > 0 && item.SkuDetail != null) != null)
                    {
                        double cartQty = BillItem.FirstOrDefault(item => item.Id == product.Id && item.Quantity > 0).Quantity;
                        // The cart quantity is divided by the conversion factor to give base
                        // units. Example: 12 in the cart with a factor of 6 removes 2 from
                        // NewQuantity.
                        double qty = cartQty /= product.ConversionFactor;
                        product.NewQuantity -= qty;

                    }
                    ReasonInfo reasonInfo = await ReasonHandler.GetStockQtyReasonInfoParameters(product, runningQty, product.StockQuantity, true);

                    // If the user declines the low-stock alert, the quantity goes back to the
                    // line's existing bill quantity, or to 0 for a new line, and pricing is
                    // skipped.
                    if (reasonInfo.IsUserConfirmed == true)
                        product.AlertForStockIfQtyBelow = true;
                    else
                    {
                        Product product1 = BillItem.Where(item => item.Key == product.Key).FirstOrDefault();
                        product.Quantity = 0;
                        if (product1 != null)
                            product.Quantity = product1.Quantity;

                        return product;
                    }
                }

                if (Settings.AppSettings.WebReporter.AppType.IsPriceBookRuleApplied)
                {
                    if (product.SelectedConversion == null)
                    {
                        var productInfo = Model.Model.ProductRepositoryAccess.GetProductInfo(product.Id, 1, product.ProductType);
                        if (productInfo?.ProductCategories.Count > 0)
                            product.ProductCategories = productInfo.ProductCategories;
                    }

                    // The product is replaced by the category entry for the cart's segment; if
                    // none matches, FirstOrDefault returns null and ToModel runs on null.
                    if (Model.CartSegment.IsPriceFromSegmentBased && (product.ProductCategories != null && product.ProductCategories.Count > 0))
                    {
                        product = product.ProductCategories.Where(i => i.Id == Model.CartSegment?.SegmentInfo?.Id).FirstOrDefault();
                        product = product.ToModel();
                    }
                    if (product.IsEanCodeBasedConversion && product.SelectedEanCodeDetail != null && product.SelectedEanCodeDetail.ConversionPrice > 0)
                    {
                        if (product.SelectedConversion != null && product.SelectedConversion.Name == product.SelectedEanCodeDetail.ConversionName)
                        {
                            // The EAN conversion price overrides the conversion rate and sets
                            // price3, which then blocks price book rules below.
                            product.SelectedConversion.Rate = product.SelectedConversion.EanCodeBasedConversionRate = product.SelectedEanCodeDetail.ConversionPrice;
                            price3 = product.SelectedEanCodeDetail.ConversionPrice;

                        }
                    }
                    // Price books, price levels and segment rules apply only when no EAN
                    // conversion price was set; otherwise the line is marked with
                    // IsSegmentPriceAppliedForPrice2.
                    if (price3 == 0 || price3 == 0.0)
                    {
                        product = product.ApplyPriceBookRules(product, Model.Model.SalesToClientBridge.SalePricebook, Model.Model.SalesToClientBridge.PurchasePricebook, Model.Model.SalesToClientBridge.BillPriceLevel);
                    }
                    else
                    {
                        product.IsSegmentPriceAppliedForPrice2 = true;
                    }
                }
                else if (Settings.AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable)
                {
                    if (product.PriceLevelId > 0)
                    {
                        if (price3 == 0 || price3 == 0.0)
                        {
                            product = await GetPriceLevelItemDetails(product);
                        }
                        else
                        {
                            product.IsSegmentPriceAppliedForPrice2 = true;
                        }
                        SetPriceLevelDiscMode(product);
                    }
                }
                else if (Settings.AppSettings.WebReporter.AppType.IsPriceFromSegmentBased && Model.CartSegment.IsPriceFromSegmentBased)
                {
                    if (product.ProductCategories != null && product.ProductCategories.Count > 0)
                    {
                        product = product.ProductCategories.Where(i => i.Id == Model.CartSegment?.SegmentInfo?.Id).FirstOrDefault();
                        product = product.ToModel();
                    }

                    if (price3 == 0 || price3 == 0.0) { product.ApplyCustomerSegmentPriceRule(Model.CartSegment, product, null); }
                    else { product.IsSegmentPriceAppliedForPrice2 = true; }
                }

                // The running quantity is recomputed because segment replacement may have changed
                // the product object.
                runningQty = Model.BillGridViewModel.BillItem.Where(item => item.Id == product.Id).Sum(item => item.Quantity) + product.Quantity;
                if ((product.MaintainStock == "Y" || product.ChildMaintainStock == "Y") && (product.Quantity > 0) && (Model.CartSegment.CartType != CartType.Return))
                {
                    string Status = taxesRepositoryAccess.CheckProductStock(product, runningQty);
                }


                // Blocking stock checks run only for stock-maintained, non-service,
                // non-discontinued items when out-of-stock sales are not allowed; a failure shows
                // the error and returns the product without tax.
                if ((product.MaintainStock == "Y" || product.ChildMaintainStock == "Y") && (AppSettings.WebReporter.ConfigurationFactory.AllowToSellOutOfStockQty != true)
                               && StringHelper.ConvertUpper(product.ProductType) != ProductType.Service.ToString().ToUpper() && (product.Status.ToUpper() != "DISC"))
                {


                    if (Model.CartSegment.CartType == CartType.Return)
                    {
                        string returnProductWithOutSalesStatus = taxesRepositoryAccess.CheckReturnProductWithOutSales(product, runningQty);
                        if (returnProductWithOutSalesStatus == EndlinkConstant.STATUS_ERROR)
                        {
                            Model.Model.ClientException(EndlinkConstant.GetInternalException(Model.ProductRepositoryAccess.ValidationConfigInfo, returnProductWithOutSalesStatus, product));

                            return product;
                        }
                        string returnProductWithoutStockStatus = "";
                        returnProductWithoutStockStatus = taxesRepositoryAccess.CheckReturnProductStock(product, runningQty, Model.CartSegment.CartType);
                        if (returnProductWithoutStockStatus == EndlinkConstant.STATUS_ERROR)
                        {
                            Model.Model.ClientException(EndlinkConstant.GetInternalException(Model.ProductRepositoryAccess.ValidationConfigInfo, returnProductWithoutStockStatus, product));

                            return product;
                        }
                    }
                    else
                    {
                        string status;

                        // FIFO batch-wise stock is checked per batch; otherwise the total stock is
                        // checked.
                        if (AppSettings.WebReporter.ConfigurationFactory.IsFIFOBatchWise)
                        {
                            status = taxesRepositoryAccess.CheckProductStockForBatch(product, runningQty, Model.CartSegment.CartType);
                            if (status == EndlinkConstant.STATUS_ERROR)
                            {
                                Model.Model.ClientException(EndlinkConstant.GetInternalException(Model.ProductRepositoryAccess.ValidationConfigInfo, status, product));
                                return product;

                            }
                        }
                        else
                        {
                            status = taxesRepositoryAccess.CheckProductStock(product, runningQty, Model.CartSegment.CartType);
                            if (status == EndlinkConstant.STATUS_ERROR)
                            {
                                Model.Model.ClientException(EndlinkConstant.GetInternalException(Model.ProductRepositoryAccess.ValidationConfigInfo, status, product));

                                return product;

                            }
                        }
                    }
                }

                product.CoulumnIndex = 1;

                product.Status = ConfigFileResolver.ConfigInfo.SalesStatus;
                // With user-assigned tax, the organization's tax rule class is set first, and for
                // items that are not self-charged it is then replaced by the cart's class after
                // the taxes for the location are resolved.
                if (AppSettings.WebReporter.AppType.AllowUserAssignedTax)
                {
                    product.TaxRuleClassId = organization?.TaxRuleClassId;

                    if (!product.IsSelfChargedTax)
                    {
                        product.TaxSettingsIds = Evvevo.POS.DomainHelper.BusinessHelper.TaxHelper.GetConfiguredTaxForLocation(product.TaxRuleClassId.ToString(), Model.CartSegment.CartType, "", product.InvoiceId, organization?.Id);
                        // The tax location is set only for lines that have no invoice.
                        if (string.IsNullOrEmpty(product.InvoiceId))
                        {
                            product.TaxLocationKey = Model.CartSegment.SelectedLocationId;
                        }
                        product.CompanyPos = Model.CartSegment.CompanyPOS;
                        product.TaxRuleClassId = Model.CartSegment.TaxRuleClassId;
                    }
                }

                if (ConfigFileResolver.ConfigInfo.CommercialModeEnabled && product.IsCommercialItem && !product.AreCommercialInputsFilled)
                {
                    PopUpDialogBox dialogBox = new PopUpDialogBox();
                    dialogBox.MoreInfo = product.CommercialTaxPopUpInfo;
                    Model.BillGridViewModel.IsCommercialInvoice = true;

                    // Declining the commercial invoice prompt turns off the commercial invoice
                    // flag for the whole bill, not only for this line.
                    if (!OperationResult.ConvertTo<bool>(await dialogBox.AskDiscardCommercialInvoice(true)).Result)
                    {
                        Model.BillGridViewModel.IsCommercialInvoice = false;
                    }
                }

                if (ConfigFileResolver.ConfigInfo.DentalModeEnabled && product.IsProsthodontics)
                {
                    DentalToothItemDetail dentalToothItemDetail = new DentalToothItemDetail();
                    bool hasSavedTreatmentPlan = true;
                    // Multiple treatment plans match the first detail that still has quantity left
                    // to assign; a single plan requires a saved plan for the customer.
                    if (ConfigFileResolver.ConfigInfo.AllowMultipleDentalTreatmentPlan)
                    {
                        dentalToothItemDetail = product.DentalToothItemDetails.FirstOrDefault(i => i.ItemId == product.Id && i.AssignedQty < i.Qty);
                    }
                    else
                    {
                        hasSavedTreatmentPlan = Model.Model.DentalToothItemDetailRepositoryAccess.CountDentalToothItemDetailByCustomer(product.CustomerId) > 0;

                        if (!hasSavedTreatmentPlan)
                        {
                            Model.Model.ClientException(new Core.Exceptions.InternalException(
                                internalExceptionType: InternalExceptionType.BusinessException, errorCode: ErrorCode.NoSavedTreatmentPlan));

                            product.Quantity = 0;
                            return product;
                        }

                        dentalToothItemDetail = product.DentalToothItemDetails.FirstOrDefault(i => i.ItemId == product.Id);
                    }

                    // Without a matching dental detail the quantity becomes 0, so the line is not
                    // billed.
                    if (dentalToothItemDetail == null)
                    {
                        if (hasSavedTreatmentPlan)
                        {
                            Model.Model.ClientException(new Core.Exceptions.InternalException(
                                internalExceptionType: InternalExceptionType.BusinessException, errorCode: ErrorCode.InvalidDentalItemSelected, customData: product.Name));
                        }

                        product.Quantity = 0;
                        return product;
                    }
                    else
                    {
                        product.RowSeQ = dentalToothItemDetail.RowSeq;
                        product.AssignedQty = dentalToothItemDetail.AssignedQty;
                        product.AssignedSeq = dentalToothItemDetail.CartSeq;
                    }
                }
                // A pending bill-wise discount goes onto the first item added as an item
                // percentage, and MiscIncorporateId is set to -1 so it is applied only once.
                if (ConfigFileResolver.ConfigInfo.AllowBillwiseManualDiscount && Model.Model.SalesToClientBridge.BillDiscount > 0 &&
                     Model.CartSegment.MiscIncorporateId == MiscOptionConstants.BillWiseDiscount && BillItem.Count == 0)
                {
                    product.ItemDiscountPercentage = Model.Model.SalesToClientBridge.BillDiscount;
                    product.ItemDiscountAmount = 0;
                    Model.Model.SalesToClientBridge.BillDiscountMode = DiscountMode.Percentage;
                    Model.CartSegment.MiscIncorporateId = -1;
                }
                else
                {
                    // A default discount amount is used only when the percent is zero, because a
                    // nonzero percent takes priority.
                    if (AppSettings.WebReporter.ConfigurationFactory.UseDefaultDiscount && product.DiscountAmount > 0)
                    {
                        product.ItemDiscountPercentage = product.DiscountPercent;
                        if (product.DiscountPercent == 0)
                        {
                            product.ItemDiscountAmount = product.DiscountAmount;
                        }
                    }
                }
                DateTime newdate = DateAndTimeHelper.CurrentDateTime;
                if (product.ExpiryDays > 0)
                {
                    // The manufacturing date is set back from now by ExpiryDays. Example: with 30
                    // days, it becomes today minus 30 days.
                    product.ManufacturingDate = newdate.AddDays(-(product.ExpiryDays));
                }

                if (AppSettings.WebReporter.ConfigurationFactory.ShowMacroForItemInBillGrid)
                    product.Macro = product.SkuDetail != null ? product.SkuDetail.Macro : product.Macro;
                else
                    product.Macro = null;

                product.IsCommonTax = false;

                product.UnitMrpOfSelectedConversion = ((product.SelectedConversion?.MRP ?? 0) > 0) ? product.SelectedConversion.MRP : product.UnitMrpOfSelectedConversion;
                runningQty = Model.BillGridViewModel.BillItem.Where(item => item.Id == product.Id).Sum(item => item.Quantity) + product.Quantity;

                // ApplyAndSetPrice can change convertionFactor through ref; the price depends on
                // the running quantity.
                price = product.ApplyAndSetPrice(runningQty, Model.CartSegment.IsIncludeTax, Model.CartSegment.IsVATBill, Model.CartSegment.IsExportBill, ref convertionFactor);

                // Finds an existing bill line of the same product so its quantities can be added
                // to this line.
                Product productGroup = Model.BillGridViewModel.BillItem.FirstOrDefault(i => i.Id == product.Id && (Model.CartSegment.CartType == CartType.Restaurant || (product.SkuDetail != null && i.SkuDetail != null &&
                        i.SkuDetail.Id == product.SkuDetail.Id && (!product.IsOfferApplied && !product.IsFree && product.FreeQuantity == 0 || product.IsOfferApplied && product.IsFree)))
                        && i.IsEanCodeBasedConversion == product.IsEanCodeBasedConversion && i.IsReturn == product.IsReturn && i.PriceLevelId == product.PriceLevelId);
                int settingId = Model.CartSegment.CartId > 0 ? AppSettings.WebReporter.ConfigurationFactory.SettingsIdForInvoice : AppSettings.WebReporter.ConfigurationFactory.SettingsId;

                // Vertical sales processing is skipped when a bill-wise price level is already
                // applied, so that the price is not overwritten.
                if (!(ConfigFileResolver.ConfigInfo.AllowBillWisePriceLevel && product.IsPriceLevelApplied))
                {
                    AppSettings.WebReporter.CurrentVertical.SetProduct(product);
                    AppSettings.WebReporter.CurrentVertical.ProcessSalesChange(product, product.PriceLevelId, settingId);
                }

                AppSettings.WebReporter.CurrentVertical.ProcessSalesDiscountChanged(product, settingId);
                if (Settings.AppSettings.WebReporter.AppType.EnableVariationPrice)
                {
                    if (productGroup != null && productGroup.SkuDetail != null)
                    {
                        double variationPrice = productGroup.VariationPrice;
                        // For variation pricing the group line is copied with ToModel before its
                        // price is set, so the bill line itself is left unchanged.
                        productGroup = productGroup.ToModel();
                        productGroup.Price = variationPrice;
                    }
                }
                if (productGroup != null && AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled && productGroup.HomeDeliveryAttribute != null && ConfigFileResolver.ConfigInfo.AllowRecallIssuedOrder)
                {
                    productGroup.ResultAllItemPendingDelDateQty = Model.Model.SalesToClientBridge.GetResultOnAllItemPendingDelDateQty(productGroup);
                }
                // Both branches add the existing line's quantities, so any matched group is
                // merged.
                if (productGroup != null && StringHelper.ConvertUpper(productGroup.ProductType) != ProductType.Serialized.ToString().ToUpper() &&
                        (!(StringHelper.ConvertUpper(productGroup.ProductType) == ProductType.Standard.ToString().ToUpper() && productGroup.SkuDetails.Count() <= 1) &&
                        (AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled && Model.CartSegment.HomeDeliveryAttribute != null && (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != (int)OrderDeliveryType.PickUpAtStore ||
                        Model.CartSegment.CartType == CartType.Restaurant) && (AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess))
                        && productGroup.SelectedConversion == null && !productGroup.IsWeighableValue && !AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping
                        && !product.IsReturn && productGroup.PreparationStatus != Preparation_Status.Child.ToString())
                {
                    product.Quantity = (productGroup.Quantity) + product.Quantity;
                    product.FreeQuantity = productGroup.FreeQuantity + product.FreeQuantity;
                    product.SuggestedRowSeq = null;
                }
                else
                {
                    if (productGroup != null)
                    {
                        product.Quantity = (productGroup.Quantity) + product.Quantity;
                        product.FreeQuantity = productGroup.FreeQuantity + product.FreeQuantity;
                        product.SuggestedRowSeq = null;
                    }
                }

                double mrp = 0;
                // The HigherMRP path compares against a recomputed product group.
                if (ConfigFileResolver.ConfigInfo.HigherMRP)
                {
                    if(Settings.AppSettings.WebReporter.AppType.ProductMrpByConversion==true)
                    {
                        mrp = product.SkuDetail != null && product.SkuDetail.ExternalProductId > 0 ? product.SkuDetail.MRP : Convert.ToDouble(product.UNITMRP);
                    }
                    else
                    {
                         mrp = product.SkuDetail != null && product.SkuDetail.ExternalProductId > 0 ? product.SkuDetail.MRP : Convert.ToDouble(product.MRP);
                    }

                   
                    // UnitMrp is the MRP per base unit. Example: an MRP of 120 with a factor of 12
                    // gives 10.
                    product.UnitMrp = mrp / product.ConversionFactor;
                    // When lowering MRP is allowed and the change is not LOWER, the MRP is
                    // overwritten; otherwise it can only go up.
                    if (AppSettings.WebReporter.ConfigurationFactory.AllowToLowerMRP && product.MRPChange != MRPChange.LOWER)
                    {
                        product.MRP = mrp;
                    }
                    else if (product.MRP < mrp)
                    {
                        product.MRP = mrp;
                    }
                    productGroup = Model.BillGridViewModel.BillItem.FirstOrDefault(i => i.Id == product.Id && (Model.CartSegment.CartType == CartType.Restaurant ||
                        (product.SkuDetail != null && i.SkuDetail != null && i.SkuDetail.Id == product.SkuDetail.Id)) &&
                        i.IsEanCodeBasedConversion == product.IsEanCodeBasedConversion && i.IsFree == product.IsFree && i.IsReturn == product.IsReturn &&
                        i.IsAutoLoadItemForEdit == product.IsAutoLoadItemForEdit && i.IsAutoLoadForSo == product.IsAutoLoadForSo && (i.EditedPrice == product.EditedPrice &&
                        i.ItemDiscountAmount == product.ItemDiscountAmount && i.ItemDiscountPercentage == product.ItemDiscountPercentage &&
                        i.ItemDiscountAmountPerLitre == product.ItemDiscountAmountPerLitre) && i.RepCode == product.RepCode);

                    if (productGroup != null && StringHelper.ConvertUpper(productGroup.ProductType) != ProductType.Serialized.ToString().ToUpper() && productGroup.PreparationStatus != Preparation_Status.Child.ToString())
                    {
                        product.Quantity = (productGroup.Quantity) + product.Quantity;
                        product.FreeQuantity = productGroup.FreeQuantity + product.FreeQuantity;
                        product.SuggestedRowSeq = null;
                    }
                }
                else
                {
                    mrp = product.SkuDetail != null && product.SkuDetail.ExternalProductId > 0 ? product.SkuDetail.MRP : Convert.ToDouble(product.UNITMRP);
                    ProductMRP = Convert.ToDouble(product.MRP);
                    unitMRP = mrp / product.ConversionFactor;
                    // For standard items with MRP above 1, a price above unit MRP rejects the
                    // line; a lower price becomes the item discount amount unless the rate is
                    // defined. Example: a unit MRP of 10 and a price of 12 give -2, so the line is
                    // rejected.
                    if (StringHelper.ConvertUpper(product.ProductType) == ProductType.Standard.ToString().ToUpper() && mrp > 1)
                    {
                        if (Model.BillGridViewModel.BillItem.Any(i => i.Id == product.Id && i.IsEanCodeBasedConversion && i.SelectedEanCodeDetail.EanCode != null && product.SelectedEanCodeDetail.EanCode !=
                        i.SelectedEanCodeDetail.EanCode && i.UnitMrp != unitMRP) || (!product.IsEanCodeBasedConversion && !product.IsOutOfStock))
                        {
                            discountMRP = price - unitMRP;
                            if (discountMRP < 0)
                            {
                                Model.Model.ClientException(ConfigFileResolver.ConfigInfo.GetInternalException(validationType: "HigherMRP"));
                                product.Quantity = 0;
                                return product;
                            }
                            if (!product.IsRateDefined)
                            {
                                product.ItemDiscountPercentage = 0;
                                product.ItemDiscountAmount = discountMRP;
                            }
                        }
                    }
                    product.UnitMrp = unitMRP;
                    if (AppSettings.WebReporter.ConfigurationFactory.AllowToLowerMRP && product.MRPChange != MRPChange.LOWER)
                    {
                        product.MRP = mrp;
                    }
                    else if (ProductMRP < mrp)
                    {
                        product.MRP = mrp;
                    }
                }
                // A zero MRP falls back to the SKU's MRP, or to 0.
                product.MRP = product.MRP > 0 ? product.MRP : product.SkuDetail != null ? product.SkuDetail.MRP : 0;
                product.Price = price;
                SetHsnValue(product, fromLpopupHsnTextBox: false);

                Settings.AppSettings.WebReporter.CurrentVertical.ProcessTaxation(product, taxesRepositoryAccess);
                // New lines take the bridge's LastRow; lines that already have a row number keep
                // it.
                product.RowNo = (product.RowNo != 0) ? product.RowNo : Model.Model.SalesToClientBridge.LastRow;


                Settings.AppSettings.WebReporter.CurrentVertical.ProcessTotalCalculationRelatedChanges(product);

                SetVariationName(product);
                // For the third-party order status, SKU tracking takes the SKU status; otherwise
                // the status is set only for the first occurrence of the product on the bill.
                if (ConfigFileResolver.ConfigInfo.EnableThirdpartyOrderStatus)
                {
                        if (ConfigFileResolver.ConfigInfo.OrderStatusReferenceBy == "Sku" && (AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking || AppSettings.WebReporter.ConfigurationFactory.IsWeightBasedOrder))
                        {
                            product.ProductTrackingStatusName = product.SkuDetail != null ? product.SkuDetail.OrderStatusName : product.ProductTrackingStatusName;
                        }
                        else
                        {
                            var itemExistsInBill = BillItem.FirstOrDefault(x => x.Id == product.Id);
                            if (itemExistsInBill == null)
                                product.ProductTrackingStatusName = product.SkuDetail != null ? product.SkuDetail.OrderStatusName : product.ProductTrackingStatusName;
                        }
                }

                return product;

            }
            catch (Exception e)
            {
                // Any failure is logged and the product is returned only partly processed.
                var internalException = ExceptionHandler.Exception(e, e.Message, "Sales:GetProductTax", "Tax", "Build Bill Item", InternalExceptionType.DataBaseException, ErrorCode.SalesGetProductTaxError);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return product;
            }


        }
        #endregion

        /// <summary>
        /// To modify price if promotion scheme is applicable based on conversion
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private double GetConversionEditedPrice(Product product)
        {
            // Priority order: the edited price, then the EAN conversion price, then the conversion
            // master rate, and finally factor × price.
            if (product.IsPriceEditApplied)
            {
                return product.EditedPrice;
            }
            else if (product.IsEanCodeBasedConversion && product.SelectedConversion != null && product.SelectedEanCodeDetail != null
                        && product.SelectedConversion.Name == product.SelectedEanCodeDetail.ConversionName && product.SelectedEanCodeDetail.ConversionPrice > 0)
            {
                product.SelectedConversion.Rate = product.SelectedEanCodeDetail.ConversionPrice;
                return product.SelectedEanCodeDetail.ConversionPrice;
            }
            else if (Settings.AppSettings.WebReporter.ConfigurationFactory.ApplySellingRateFromConversionMaster && product.SelectedConversion.Rate != 0)
            {
                return product.SelectedConversion.Rate;
            }
            else
            {
                return product.ConversionFactor * product.Price;
            }
        }

        private void PostCartSummaryPoleDisplay()
        {
            // Bulk orders never post to the pole display.
            if (Model.CartSegment.IsBulkOrder) return;
            string uiTotalAmount = PeripheralsHelper.DisplayCurrencyInPoleDisplay ? Model.TotalViewModel.UITotalAmount : Model.TotalViewModel.TotalAmount.ToString(CultureInfo.InvariantCulture);
            // Example output: "QTY:3,TOT:150.5".
            string message = string.Format("QTY:{0},TOT:{1}", Model.TotalViewModel.TotalQuantity, uiTotalAmount);
            PoleDisplayContentConfig poleDisplayContentConfig = new PoleDisplayContentConfig
            {
                Message = message,
                DisplayContentType = DisplayContentType.CheckoutDisplay
            };
            PoleDisplayHelper.PostPoleDisplay(poleDisplayContentConfig);
        }
        #endregion
    }
}
