namespace Evvevo.POS.Platform.Sales.ViewModel
{
    using BillGridCustomization.ViewModel;
    using Port;
    using Core.Entities;
    using Core.Common;
    using Core.Domain.Models;
    using Core.Enums;
    using Core.Events;
    using Core.Exceptions;
    using Core.Extensions;
    using Core.Helpers;
    using Core.Settings;
    using Core.Messaging;
    using CoreHelper.Cache;
    using CoreHelper.DataBase.Models;
    using DataAccess.BAL;
    using DataAccess.DataBaseAccess;
    using DataAccess.DBAccess;
    using DataAccess.DBAccess.CommonDataAccess;
    using DataAccess.DBAccess.DataAccess;
    using DataAccess.Model;
    using Domain.Helper;
    using SyncEngine.ViewModel;
    using Helpers;
    using Mappers;
    using Platform.Sales.Helpers;
    using Sales.CacheEngine.Settings;
    using Settings;
    using WPF.Shared;
    using WPF.Shared.Constants;
    using WPF.Shared.Converter;
    using WPF.Shared.Helpers;
    using WPF.Shared.ViewModel;
    using View;
    using View.Payment;
    using View.Rules;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// Defines the <see cref="BillGridLibViewModel" />.
    /// </summary>
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// The AddProductToCart.
        /// </summary>
        /// <param name="item">The item<see cref="Product"/>.</param>
        /// <param name="skuPosition">The skuPosition<see cref="int"/>.</param>
        /// <param name="isEanCode">The isEanCode<see cref="bool"/>.</param>
        /// <returns>The <see cref="Task{bool}"/>.</returns>
        public async Task<bool> AddProductToCart(Product item, int skuPosition, bool isEanCode = false)
        {
            // The result stays false on every early exit, so the caller sees false whenever batch
            // selection is skipped or abandoned.
            var result = false;

            var openPrescriptionResult =
                await AppSettings.WebReporter.CurrentVertical.ToOpenPrescriptionMode(item, CancellationToken.None);
            // A null result from the vertical leaves the existing prescription flag as it was.
            if (openPrescriptionResult != null) item.OpticalDetail.IsPrescriptionAvilable = openPrescriptionResult.Result;
            // All conditions must hold together. Such an item is then left out without batch
            // selection, and false is returned.
            if ((StringHelper.ConvertUpper(item.ProductType) != "STANDARD" ||
                 item.SkuDetails.Count() > 1) &&
                        AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled &&
                Model.CartSegment.HomeDeliveryAttribute != null &&
                        (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != 2 &&
                        AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking &&
                AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                return result;
            // When batch selection reports false, PostSkuProcess and the completion callback are
            // skipped entirely.
            var selectProcess = await BatchSelectionProcess(item, skuPosition);
            if (!selectProcess) return result;
            result = await Model.Model.SalesVerticalMediater.PostSkuProcess(Value, skuPosition);
            // ModelId is set after PostSkuProcess and combines the product Id with the SKU
            // position, e.g. Id 15 at position 2 gives "15_2".
            item.ModelId = $"{item.Id}_{skuPosition}";
            Model.Model.SalesVerticalMediater.OnCompleteAddAdditionalProductCall(this.Value);
            return result;
        }

        /// <summary>
        /// The BatchSelectionProcess.
        /// </summary>
        /// <param name="item">The item<see cref="Product"/>.</param>
        /// <param name="skuPosition">The skuPosition<see cref="int"/>.</param>
        /// <returns>The <see cref="Task{bool}"/>.</returns>
        public async Task<bool> BatchSelectionProcess(Product item, int skuPosition)
        {
            // Position zero goes through full batch selection. Any other position takes the
            // edit-batch path below.
            if (skuPosition == 0)
            {

                // With exactly one SKU, and cheap-batch auto-selection not disabled, the batch is
                // picked without asking the user.
                if (item.SkuDetails.Count() == 1 && !AppSettings.WebReporter.ConfigurationFactory.DoNotAutoSelectedForCheapBatch)
                {
                    // Remove Prime Products that are not in valid period
                    if (item.IsPrime)
                    {
                        // A prime batch is kept only when its purchase day is on or before the
                        // bill day, both compared as local calendar dates with time ignored. A
                        // purchase at 23:00 on the 10th still qualifies for a bill at 09:00 on the
                        // 10th.
                        item.SkuDetails.RemoveAll(i => !(i.PurchaseDate.ToLocalTime().Date <= Model.CartSegment.BillDate.ToLocalTime().Date));

                        // If no prime batch survives, selection fails and the product is not
                        // added.
                        if (!item.SkuDetails.Any())
                        {
                            return false;
                        }
                    }

                    SetSkuDetailModel(item.SkuDetail, item);
                    return true;
                }

                // The quantity stays zero when UOM conversion yields no row.
                var skuQuantity = 0m;
                if (!item.UOMConversionEnabled)
                {
                    skuQuantity = item.ActualQty;
                }
                else
                {
                    // Only the first converted row is used for the quantity and the conversion
                    // factor fields.
                    var productUnitConverted =
                        (await DataAccessFactory.DataAccess.UomService.GetUomConvertedData(item, item.ActualQty,
                                                                                           item.UnitOfMeasurement,
                                                                                           item.BaseUOM,
                                                                                           item.UomConversion))
                        .FirstOrDefault();

                    if (productUnitConverted != null) skuQuantity = productUnitConverted.Quantity;

                    item.IsCFactorChecked = true;
                    item.CFactor = productUnitConverted.CFactor;
                    item.CFactorQuantity = productUnitConverted.Quantity;
                    item.CFromQuantity = productUnitConverted.FromQuantity;
                    item.CToQuantity = productUnitConverted.ToQuantity;
                }

                // The batch lookup uses the quantity in base units when conversion is enabled,
                // otherwise the entered quantity.
                var skuBatchDetailsResult = await GetSkuBatchDetails(item, skuQuantity).ConfigureAwait(false);

                switch (skuBatchDetailsResult.OperationResultStatus)
                {
                    case OperationResultStatus.Successful:
                        // This is the same single-batch shortcut as above, but it is decided on
                        // the count returned by the lookup.
                        if (skuBatchDetailsResult.Result.SkuDetails.Count == 1 && !AppSettings.WebReporter.ConfigurationFactory.DoNotAutoSelectedForCheapBatch)
                        {
                            // Remove Prime Products that are not in valid period
                            if (item.IsPrime)
                            {
                                // The prime validity check is repeated here, since this path
                                // bypasses the earlier shortcut.
                                item.SkuDetails.RemoveAll(i => !(i.PurchaseDate.ToLocalTime().Date <= Model.CartSegment.BillDate.ToLocalTime().Date));

                                if (!item.SkuDetails.Any())
                                {
                                    return false;
                                }
                            }

                            SetSkuDetailModel(item.SkuDetails.First(), item);
                            break;
                        }
                        // Entries with Id zero are removed before grouping so they cannot reach
                        // the batch filter or the chooser.
                        item.SkuDetails.RemoveAll(i => i.Id == 0);
                        var isChildItemAvailable = false;
                        if (skuBatchDetailsResult.Result.SkuDetailGroupViews.Any())
                        {
                            // This locates the group that holds the item's current SKU.
                            var itemGroupView = skuBatchDetailsResult.Result.SkuDetailGroupViews.FirstOrDefault(i => i.SkuDetailList.Any(j => j.Id == item.SkuDetail.Id));
                            if (itemGroupView != null)
                            {
                                // The matching group is removed from the list so it is not offered
                                // again. Its presence also widens the SKU filter below to every
                                // batch.
                                var itemParentGroupView = skuBatchDetailsResult.Result.SkuDetailGroupViews.FirstOrDefault(i => itemGroupView.SkuNo == i.SkuNo);
                                if (itemParentGroupView != null)
                                {
                                    isChildItemAvailable = true;
                                    skuBatchDetailsResult.Result.SkuDetailGroupViews.Remove(itemParentGroupView);
                                }
                            }
                        }

                        SkuModel model;
                        // A separate model lookup by SKU numbers is needed only when more than one
                        // group remains outside the optical vertical. Otherwise the first group is
                        // used.
                        if (skuBatchDetailsResult.Result.SkuDetailGroupViews.Count > 1 &&
                            (AppSettings.WebReporter.CurrentVertical == null || !AppSettings.WebReporter.CurrentVertical.IsOpticalVertical))
                        {
                            // The filter keeps the current SKU, or every SKU when a child group
                            // was found. It also requires a nested SkuDetail and excludes returns.
                            // Entries sharing the item's key are dropped unless batch grouping is
                            // disabled.
                            var result = await DataAccessFactory.DataAccess.SkuService.GetModelsBySku(item.SkuDetails.Where(i =>
                                (i.Id == item.SkuDetail.Id || isChildItemAvailable)
                                && i.SkuDetail != null && !i.IsReturn
                                && (i.Key != item.Key || AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches))
                                .Select(i => i.SkuNo)).ConfigureAwait(false);

                            if (result.Result != null && result.Result.Any())
                            {
                                model = result.Result.First();
                            }
                            else
                            {
                                // With no model found, the failure is logged and shown, and the
                                // product is not added.
                                Logger.LogValidation($"Failed to get Models by Sku (Count: {item.SkuDetails.Count()})", $"RefDocID:{Model.CartSegment.RefDocID}, has ProductId_{item.Id}");
                                MessageService.Handle(result.Messages, isBoxingView: true, messageBoxImage: MessageBoxImage.Information);
                                return false;
                            }
                        }
                        else
                        {
                            model = skuBatchDetailsResult.Result.SkuDetailGroupViews.First();
                        }

                        // The optical vertical shows a layout instead of the batch chooser. The
                        // break then returns true with the layout pending on Value.
                        if (AppSettings.WebReporter.CurrentVertical?.IsOpticalVertical ?? false)
                        {
                            var layoutDataAccess = new LayoutRepositry();
                            var result = layoutDataAccess.GetLayoutByCode("OPTICAL_BOXING");
                            UiLayout layout = result?.Result;

                            if (layout != null)
                            {
                                var layoutFields = new List<LayoutField>();
                                // Each field's parameters are tied to this product's key,
                                // overwriting any earlier key so the layout cannot point at a
                                // previous item.
                                layout.Fields.ForEach(i =>
                                {
                                    if (i.Params.ContainsKey(Contants.PRODUCT_KEY))
                                    {
                                        i.Params[Contants.PRODUCT_KEY] = item.Key;
                                    }
                                    else
                                    {
                                        i.Params.Add(Contants.PRODUCT_KEY, item.Key);
                                    }

                                    i.ProductKey = item.Key;
                                    layoutFields.Add(i);
                                });

                                // An extra object field passes the full SKU list to the optical
                                // layout.
                                layoutFields.Add(new LayoutField
                                {
                                    Code = Contants.SKUS_LIST_DTO_CODE,
                                    DefaultValue = item.SkuDetails,
                                    ProductKey = item.Key,
                                    Params = new Dictionary<string, object>
                                    {
                                        { Contants.PRODUCT_KEY, item.Key }
                                    },
                                    Label = Contants.SKUS_LIST_DTO_CODE,
                                    Value = item.SkuDetails,
                                    Type = FieldType.Object
                                });

                                // The existing field objects were already copied into
                                // layoutFields, so clearing the old list does not drop them.
                                layout.Fields.Clear();
                                layout.Fields = layoutFields;
                                layout.ProductKey = item.Key;
                            }

                            // The remaining groups are stored before the layout is selected, so
                            // they are in place when the layout is assigned.
                            Value.SalesOptical.SkuDetailGroupViews = skuBatchDetailsResult.Result.SkuDetailGroupViews;

                            Value.SelectedLayout = layout;
                            break;
                        }

                        var view = new SkuView
                        {
                            DataContext = new SkuViewModel
                            {
                                Model = model,
                                MergeSku = skuBatchDetailsResult.Result.MergeSku,
                                IsCombinedSkuAllowed = skuBatchDetailsResult.Result.IsCombinedSkuAllowed,
                                DoNotSortByExpiry = AppSettings.WebReporter.ConfigurationFactory.DoNotGroupSkusByExpiry,
                                ActionButtonVisibility = Visibility.Hidden
                            }
                        };

                        var skuViewModel = view.DataContext as SkuViewModel;
                        // A click selects the item's current SKU and closes the chooser.
                        skuViewModel.ModelClicked = clickedModel =>
                        {
                            skuViewModel.Value.SelectedSkuItem = item.SkuDetail;
                            skuViewModel.IsDone = true;
                            skuViewModel.Value.IsOpen = false;
                        };

                        // Expiry grouping is shown only when it is not disabled, matching the
                        // DoNotSortByExpiry flag given to the view model.
                        if (!AppSettings.WebReporter.ConfigurationFactory.DoNotGroupSkusByExpiry)
                        {
                            DisplaySkuGroupView(item, skuViewModel.Model);
                        }

                        // The chooser result is requested here, and the method still returns true
                        // after it.
                        skuViewModel.GetResult(true);

                        break;
                    // An invalid batch does not stop the add. The item is marked invalid with a
                    // reason, its SKU and conversion factor are reset, and true is returned.
                    case OperationResultStatus.Invalid:
                        switch (skuBatchDetailsResult.Messages.Exception)
                        {
                            case UomConversionException _:
                                item.ReportedReason = Contants.UOM_CONVERSION_MSG;
                                break;
                            default:
                                // An info message supplies the reason text. Otherwise a generic
                                // invalid-batch reason is used.
                                item.ReportedReason =
                                    skuBatchDetailsResult.Messages.FirstOrDefault() is InfoMessage
                                        ? skuBatchDetailsResult.Messages.FirstOrDefault().Message
                                        : Contants.ALTERNATE_INVALID_BATCHES_FOUND;
                                break;
                        }

                        item.IsValidBatch = false;

                        item.SkuDetail = new SkuDetail();
                        item.CFactor = 0m;
                        item.IsCFactorChecked = false;
                        // For Schedule 1 pharmacy items outside a house move, this reason replaces
                        // whatever was set above, unless the check is disabled.
                        if (!Model.CartSegment.IsHouseMove && Model.CartSegment.IsPharmacy && item.IsSchedule1 &&
                            !AppSettings.WebReporter.ConfigurationFactory.DisableSchedule1Check)
                            item.ReportedReason = "Check with Pharmacist";
                        MessageService.Handle(skuBatchDetailsResult.Messages, true, MessageBoxImage.Warning);
                        break;
                    // InvalidData is treated as success and leaves the item untouched.
                    case OperationResultStatus.InvalidData:
                        return true;
                    // Error outcomes are raised to the caller instead of being returned as false.
                    case OperationResultStatus.Error:
                        throw new ProductNotFoundException(skuBatchDetailsResult.Messages);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                // A key of zero means no existing cart line, so the edit-batch settings are not
                // copied. Missing edit-batch values fall back to false or an empty list.
                if (item.Key != 0)
                {
                    item.UOMConversionEnabled = Value.SelectedProductEditBatch?.DetailItem?.UOMConversionEnabled ?? false;
                    item.IsEditBatch = Value.SelectedProductEditBatch?.DetailItem?.IsEditBatch ?? false;
                    item.EnableQuantitySelection = Value.SelectedProductEditBatch?.DetailItem?.EnableQuantitySelection ?? false;
                    item.OpticalDetail.IsOpticalEnabled = Value.SelectedProductEditBatch?.DetailItem?.OpticalDetail?.IsOpticalEnabled ?? false;
                    item.SkuMasters = Value.SelectedProductEditBatch?.DetailItem?.SkuMasters ?? new List<SkuMaster>();
                }

                // On this path, the outcome of the UOM update alone decides success.
                return await DataAccessFactory.DataAccess.ProductService.SetProductUom(item, item.SkuDetail).ConfigureAwait(false);
            }
            return true;
        }
    }
}
