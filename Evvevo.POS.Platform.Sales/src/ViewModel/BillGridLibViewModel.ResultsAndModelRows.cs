/*
 * Keeps a sales bill's two product lists in step: BillItem holds the lines as entered, and
 * ModelBillItem holds the tax-calculated copies. When a product-binding operation succeeds,
 * GetResult may open a product input dialog and runs the vertical's cart-bind validations. It then
 * either merges the incoming Value into a matching existing line or appends it, and calls
 * UpdateProductItem. CreateModelBillItem recalculates only new or changed lines in parallel,
 * copies row order from BillItem, and drops cached lines that are no longer billed. Smaller
 * helpers reset customizations on an empty bill, pick a neighbouring line, work out a conversion
 * price and post the cart summary to the pole display.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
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
using Evvevo.POS.Core.Domain.Models;
using static Evvevo.POS.Core.Settings.AppSettings;
using Evvevo.POS.DataAccess.BusinessAccess;
using System.Globalization;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows.Input;
using System.Windows;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Windows.Controls.Primitives;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows.Controls;
using System.Resources;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        #region Methods

        /// <summary>
        /// Acts only while the bill is empty. If the cart has a non-default price level, a bill
        /// discount other than the configured default or zero, or is a delivery bill, the user is
        /// asked whether to remove these customizations. When nothing is customized, only the
        /// default price level is set.
        /// </summary>
        private void PerformCustomizationValidations()
        {
            if (BillItem.Count == 0)
            {
                bool ispriceLevelDefault = (Model.CartSegment.PriceLevelId == 0);
                bool isDefaultBillDiscount = (Model.Model.SalesToClientBridge.BillDiscount == AppSettings.WebReporter.ConfigurationFactory.DefaultBillDiscount || Model.Model.SalesToClientBridge.BillDiscount == 0);
                bool isDeliveryBill = (Model.Model.SalesToClientBridge.IsDeliveryBill);
                // The multiple-offer list is replaced with an empty one on every empty bill,
                // before the user is asked anything and whatever the answer.
                Model.BillGridViewModel.MultipleOfferList = new List<MultipleOffersResult>();

                if ((!ispriceLevelDefault || !isDefaultBillDiscount) || isDeliveryBill)
                {
                    // On any answer other than Yes the customizations stay as they are and nothing
                    // below runs.
                    if (AlertHelper.RemoveAppliedCustomizations() == DialogResult.Yes) 
                    {
                        // Yes resets the discount to the configured default as a percentage and
                        // zeroes the price level and all four charges before the bridge refreshes
                        // run, so those refreshes see the cleared values.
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
                // First throws when no line has the selected key. The catch below logs that and
                // returns null.
                var item = listItem.First(i => i.Key == SelectedBillItem.Key);
                int index = listItem.IndexOf(item);
                var lstItem = new List<Product>(listItem);
                // Returns the next line, or the previous one when the selection is last, or null
                // when it is the only line. Example: with keys [5, 7, 9] and 9 selected, index is
                // 2 and 2 < 2 fails, so the line with key 7 comes back; with 7 selected, key 9
                // comes back.
                return index == -1 ? null : index < lstItem.Count - 1 ? lstItem[index + 1] : index > 0 ? lstItem[index - 1] : null;
            }
            catch (Exception ex)
            {
                // Errors are wrapped as a Data exception and logged rather than rethrown, so
                // callers only see a null result.
                var internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.Data, ErrorCode.CoreDbErrorDeleteOfferPerformCheck, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return null;
            }
        }

        #endregion

        #region GetResult

        private void GetResultAsync(OperationResult<bool> operationResult)
        {
            // Forwards with the default empty title, so any error dialog raised from this path has
            // no caption text.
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
                // The input dialog is offered only when input types are loaded and the
                // configuration enables a product input field; otherwise Value goes straight to
                // validation.
                if (ProductInputTypes != null && ConfigFileResolver.ConfigInfo.HasProductInputField)
                {
                    // Picks the input type whose Name matches the configured type. If the view
                    // model has none, the first registered WPF extension builds the model from the
                    // current Value instead.
                    var productInputViewModel = ProductInputTypes?.ToList()?.Find(i => i.Name == ConfigFileResolver.ConfigInfo.ProductInputType);
                    var model = ((productInputViewModel?.Model as IProductInputWPFExtension) ?? CoreConfigurationHelper.GetProductInputWPFExtensions().FirstOrDefault()).BuildNew(Value);

                    // A null content skips the dialog, and Value continues unchanged.
                    var content = GetContent(model, productInputViewModel);
                    if (content != null)
                    {
                        ProductInputEditViewModel productInputView = new ProductInputEditViewModel(content);
                        if (ShowWindowHelper.ShowDialog(title: productInputViewModel.Name, new ProductInputEditView(productInputView), width: 300, minWidth: 250, maxWidth: 550, maxHeight: 490,
                            sizeToContent: SizeToContent.WidthAndHeight, resizeMode: ResizeMode.NoResize) == DialogResult.OK)
                        {
                            // Invalid parameters after OK end the bind through
                            // OnCompleteBindItemRunning, and the product is not added.
                            if (!model.AreParametersOk())
                            {
                                AlertHelper.ParameterValidation();
                                OnCompleteBindItemRunning();
                                return;
                            }
                            // The customized product replaces Value. If the call does not return
                            // an OperationResult<object> holding a Product, Value becomes null.
                            Product product = (model.OnPerformProductCustomization() as OperationResult<object>)?.Result as Product;
                            Value = product;
                        }
                        else
                        {
                            // Cancelling the dialog ends the bind without adding anything.
                            OnCompleteBindItemRunning();
                            return;
                        }
                    }
                }

                // The vertical's validation task is waited on synchronously through .Result, with
                // no cancellation. A null task or null result means no validation is applied.
                OperationResult<bool> operationResultProductCartBindValidations = AppSettings.WebReporter.CurrentVertical.OnProductCartBindValidations(Value, Model.CartSegment, System.Threading.CancellationToken.None)?.Result;
                if (operationResultProductCartBindValidations != null)
                {
                    if (operationResultProductCartBindValidations.HasError)
                    {
                        Model.Model.ClientException(operationResultProductCartBindValidations.InternalException);
                        OnCompleteBindItemRunning();
                        return;
                    }
                }

                // Looks for an existing line to merge into. It must have the same Id and meet one
                // grouping case: a restaurant cart, matching SKU ids, a service product, an
                // untracked standard product without SKU, or the auto-SO home-delivery case
                // (DeliveryId not 2, package tracking with third-party login) with the same SKU
                // reference. Its flags, edited price, three discount values and rep code must also
                // match.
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

                // Even with a match, lines are merged only when units are not allowed and no
                // conversion is selected. The line must also not be serialized (unless the auto-SO
                // or restaurant exception holds), weighable, a return or a "Child" preparation
                // line, and item grouping must not be disabled.
                if (productGroup != null && productGroup.AllowUnit != "Y" && (StringHelper.ConvertUpper(productGroup.ProductType) != "SERIALIZED" ||
                        (!(StringHelper.ConvertUpper(productGroup.ProductType) == "STANDARD" && productGroup.SkuDetails.Count() <= 1) &&
                        (AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled && Model.CartSegment.HomeDeliveryAttribute != null && (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != 2 ||
                        Model.CartSegment.CartType == CartType.Restaurant) && (AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)))
                        && productGroup.SelectedConversion == null && !productGroup.IsWeighableValue && !AppSettings.WebReporter.ConfigurationFactory.DisableItemGrouping
                        && !productGroup.IsReturn && productGroup.PreparationStatus != "Child")
                {
                    if (ModelBillItem != null)
                    {
                        // Clearing these flags on the cached copy makes CreateModelBillItem treat
                        // the merged line as changed and recalculate its tax.
                        ModelBillItem.FirstOrDefault(i => i.Key == productGroup.Key).IsTaxCalculated = false;
                        ModelBillItem.FirstOrDefault(i => i.Key == productGroup.Key).IsUiPropertiesAssigned = false;
                    }
                    // The quantity is replaced, not added.
                    productGroup.Quantity = Value.Quantity;
                    productGroup.FreeQuantity = Value.FreeQuantity;
                    // Item-wise price-list discount mode is reapplied only when that option is on
                    // and the line carries a price level.
                    if (AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable && productGroup.PriceLevelId > 0)
                    {
                        SetPriceLevelDiscMode(productGroup);
                    }
                }
                else
                {
                    // A line whose quantity differs from OriginalValue is added as the ToModel()
                    // conversion; otherwise Value itself is added.
                    if (OriginalValue?.Quantity != Value?.Quantity)
                    {
                        list.Add(Value.ToModel());
                    }
                    else
                    {
                        list.Add(Value);
                    }
                }

                // The whole list is reassigned to BillItem before UpdateProductItem runs with
                // these flags.
                BillItem = list;
                UpdateProductItem(false, true, false, false, false, false, true, "");
            }
            else
            {
                // Data-type failures get the help link and caption from the
                // "UnableToConnectServerWarning" help entry before being shown.
                if (operationResult.InternalException.ExceptionHandlerType == InternalExceptionType.Data)
                {
                    HelpInfo helpInfo = AlertHelper.GetHelpInfo("UnableToConnectServerWarning");
                    operationResult.InternalException.HelpLink = helpInfo.HyperLink;
                    operationResult.InternalException.HelpLinkCaption = helpInfo.HelpLinkCaption;
                }

                // The failure is reported with the given title, and the bind is marked complete so
                // another item can be bound.
                Model.Model.ClientException(operationResult.InternalException, title);
                OnCompleteBindItemRunning();
            }
        }

        /// <summary>
        /// Empties the cached list after a customer add, a recall or a custom sales process, or
        /// when any bill discount or offer total is non-zero. CreateModelBillItem then treats every
        /// line as new and recalculates them all.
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
            // Organization is null when the factory is missing or its Organization is not of this
            // type. One repository instance is shared by all tax tasks.
            Organization organization = AppSettings.WebReporter.ConfigurationFactory?.Organization as Organization;
            TaxesRepositoryAccess taxesRepositoryAccess = new TaxesRepositoryAccess();
            Log.Info(" Inside CreateModelBillItem ", MethodBase.GetCurrentMethod());
            // Concurrent bags are used because the loop body below runs on several threads at
            // once.
            ConcurrentBag<Task<Product>> newLineTasks = new ConcurrentBag<Task<Product>>();
            ConcurrentBag<Task<Product>> changedLineTasks = new ConcurrentBag<Task<Product>>();
            // An empty bill also empties the cache, so no stale tax lines survive.
            if (BillItem.Count == 0)
            {
                ModelBillItem = null;
                ModelBillItem = new List<Product>();
            }
            // -1 tells Parallel.ForEach to set no limit. Example: a TaxCalculationParallelism of 4
            // allows four lines at a time, while 0 or a missing setting gives -1.
            int degreeOfParallelism = ConfigFileResolver.ConfigInfo?.TaxCalculationParallelism > 0 ? ConfigFileResolver.ConfigInfo.TaxCalculationParallelism : -1;
            //Set the MaxDegreeOfParallelism value
            Parallel.ForEach(BillItem, new ParallelOptions { MaxDegreeOfParallelism = degreeOfParallelism }, (product) =>
            {
                // A line whose key is not in the cache is new and gets a fresh tax calculation.
                if (ModelBillItem.Count == 0 || ModelBillItem.All(i => i.Key != product.Key))
                {
                    product.IsTaxCalculated = false;
                    product.IsUiPropertiesAssigned = false;
                    // GetProduct returns a task that is only waited on after the loop, through
                    // Result.
                    var task = GetProduct(product, organization, taxesRepositoryAccess);
                    newLineTasks.Add(task);
                }
                else if (!(!product.IsOfferApplied && ModelBillItem.FirstOrDefault(i => i.Key == product.Key).IsTaxCalculated &&
                    !ModelBillItem.FirstOrDefault(i => i.Key == product.Key).IsOfferApplied) ||
                    product.Quantity != ModelBillItem.FirstOrDefault(i => i.Key == product.Key).Quantity)
                {
                    // A cached line is recalculated when the bill line has an offer, or its cached
                    // copy is not tax-calculated or carries an offer, or the quantity differs.
                    // Example: a cached quantity of 2 against a bill quantity of 3 triggers
                    // recalculation.
                    product.IsTaxCalculated = false;
                    product.IsUiPropertiesAssigned = false;
                    var task = GetProduct(product, organization, taxesRepositoryAccess);
                    changedLineTasks.Add(task);
                }
            });

            var results = new List<Product>();
            // Result blocks until each new line's tax task finishes. The new lines are appended in
            // RowNo order because the bag gives no ordering.
            foreach (var task in newLineTasks)
            {
                results.Add(task.Result);
            }
            ModelBillItem.AddRange(results.OrderBy(i => i.RowNo));

            // Each changed result replaces the first cached entry with the same key; a result
            // whose key is not cached is dropped.
            foreach (var task in changedLineTasks)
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
            newLineTasks = null;
            changedLineTasks = null;

            // A copy is iterated so that entries can be removed from ModelBillItem during the
            // loop.
            foreach (Product product in ModelBillItem.ToList())
            {
                // Cached lines still on the bill take RowNo and RowSeQ from it. Lines with a
                // non-zero key that are no longer billed are removed, and key 0 entries are kept.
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
        #endregion

        /// <summary>
        /// To modify price if promotion scheme is applicable based on conversion
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private double GetConversionEditedPrice(Product product)
        {
            // Price priority is an edited price first, then a positive EAN conversion price, then
            // the conversion master rate when that setting is on and non-zero, and otherwise
            // factor times price. Example: Price 10 and ConversionFactor 12 give 120.
            if (product.IsPriceEditApplied)
            {
                return product.EditedPrice;
            }
            else if (product.IsEanCodeBasedConversion && product.SelectedConversion != null && product.SelectedEanCodeDetail != null
                        && product.SelectedConversion.Name == product.SelectedEanCodeDetail.ConversionName && product.SelectedEanCodeDetail.ConversionPrice > 0)
            {
                // The EAN price is also written into the selected conversion's rate, so later
                // reads of that rate see it.
                product.SelectedConversion.Rate = product.SelectedEanCodeDetail.ConversionPrice;
                return product.SelectedEanCodeDetail.ConversionPrice;
            }
            else if (AppSettings.WebReporter.ConfigurationFactory.ApplySellingRateFromConversionMaster && product.SelectedConversion.Rate != 0)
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
            // Bulk orders never update the pole display.
            if (Model.CartSegment.IsBulkOrder) return;
            // Either the UI-formatted total or the raw total in invariant culture is used,
            // depending on the peripheral currency setting.
            string uiTotalAmount = PeripheralsHelper.DisplayCurrencyInPoleDisplay ? Model.TotalViewModel.UITotalAmount : Model.TotalViewModel.TotalAmount.ToString(CultureInfo.InvariantCulture);
            // Example: 3 items totalling 150.5 without currency display produce "QTY:3,TOT:150.5".
            string message = string.Format("QTY:{0},TOT:{1}", Model.TotalViewModel.TotalQuantity, uiTotalAmount);
            PoleDisplayContentConfig poleDisplayContentConfig = new PoleDisplayContentConfig
            {
                Message = message,
                DisplayContentType = DisplayContentType.CartSummaryDisplay
            };
            PoleDisplayHelper.PostPoleDisplay(poleDisplayContentConfig);
        }
        #endregion
    }
}
