/*
 * Manages price-level state on the bill items held by the sales view model, along with a few
 * bridge calls for bill-edit flows. ResetAppliedPriceLevel clears applied levels from either the
 * whole bill or the items sharing the selected item's price list. KeepExistingAppliedPriceLevel
 * stamps unassigned items with the cart's level. SetPriceLeveDiscMode loads one price level and
 * writes its discount onto matching items. The bill items and CartSegment are shared state that
 * these methods read and mutate directly.
 */
#region Using
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic; 
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
#endregion

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        #region Methods

        /// <summary>
        /// Because this is async void, a failure from the bridge cannot reach any caller, so it is
        /// caught here, shown as a bill-edit load alert and logged with the
        /// AlertForBillEditLoadFailure code.
        /// </summary>
        private async void BillEditBackSuccess(OperationResult<bool> result)
        {
            try
            {
                await this.SalesCustomizationToClientBridge.AssignReprintView(result);
            }
            catch (Exception er)
            {
                AlertHelper.BillEditLoadFailure();
                var internalException = ExceptionHandler.Exception(er, er.Message, "", "", "",
                InternalExceptionType.Application, Evvevo.POS.Core.Exceptions.ErrorCode.AlertForBillEditLoadFailure,
                ExceptionType.ERROR);
                Evvevo.POS.Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        private async Task<OperationResult<bool>> BillEditBackStockTransferChanges(CancellationToken token)
        {
            return await this.SalesCustomizationToClientBridge.BillEditBackStockTransferChanges(token);
        }

        /// <summary>
        /// Drops the repository and parent references and suppresses finalization for this
        /// instance.
        /// </summary>
        public override void OnDispose()
        {
            HoldRepositryAccess = null;
            productRepositryAccess = null;
            ParentModel = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Works on the items that share the selected item's price list when one is selected, the
        /// call is not for payment, and that item has a price list; otherwise it works on every
        /// bill item.
        /// </summary>
        public void ResetAppliedPriceLevel(bool checkInactivePricelist = false, bool isPayment = false)
        {
            List<Product> items = new List<Product>();
            if (BillGridModelItems.SelectedBillItem != null && !isPayment && BillGridModelItems.SelectedBillItem.ProductProperty.PriceList != null)
            {
                items = BillGridModelItems.BillItem.Where(i => i.ProductProperty.PriceList?.Id == BillGridModelItems.SelectedBillItem.ProductProperty.PriceList.Id).ToList();
            }
            else
            {
                items = BillGridModelItems.BillItem;
            }

            foreach (Product item in items)
            {
                // With checkInactivePricelist set, items whose price list has status "A"
                // (case-insensitive) keep their level. Items with no price list, or with any other
                // status, are still reset.
                if (checkInactivePricelist && item.ProductProperty.PriceList != null && item.ProductProperty.PriceList.Status.Equals("A", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // A discount that came from the price list is kept on the item but becomes a
                // manual discount.
                if (item.ItemPLDiscMode == ItemDiscMode.PriceListDiscount)
                {
                    item.ItemPLDiscMode = ItemDiscMode.ManualDiscount;
                }

                item.PriceLevelId = 0;
                item.IsItemWisePriceLevelApplied = false;

                // When price edit and price list may both apply, an edited item also has its
                // offer, tax, UI-assigned and price-edit flags cleared.
                if (AppSettings.WebReporter.AppType.ToAllowBothPriceEditAndPriceList && item.IsPriceEditApplied)
                {
                    item.IsOfferApplied = false;
                    item.IsTaxCalculated = false;
                    item.IsUiPropertiesAssigned = false;
                    item.IsPriceEditApplied = false;
                }
            }
        }

        /// <summary>
        /// This is async void, so callers cannot await it, and the bill items are updated only
        /// after the lookup completes.
        /// </summary>
        public async void SetPriceLeveDiscMode(long priceLevelId)
        {
            OperationResult<PriceLevel> priceLevel = await new PriceLevelRepositry().GetPriceLevelByIdAsync(priceLevelId, SyncEngine, System.Threading.CancellationToken.None);
            if (priceLevel != null && priceLevel.Result != null)
            {
                foreach (Product product in BillGridModelItems.BillItem)
                {
                    List<PriceLevelDetail> priceLevelDetails = priceLevel.Result.PriceLevelDetail;
                    // A value of -1 marks "no detail row", meaning nothing matched both the item
                    // id and the conversion id. A missing conversion is matched as conversion 0.
                    double priceLevelDisc = priceLevelDetails?.FirstOrDefault(i => i.Id == product.Id && i.ConversionId == (product.SelectedConversion?.ConversionId ?? 0))?.Discount ?? -1;
                    // Quantity slabs for an item take precedence over its detail discount. If
                    // slabs exist but none covers the quantity, the item is left unchanged.
                    List<PriceSlabs> priceSlabs = priceLevel.Result.PriceSlabs?.Where(i => i.ItemId == product.Id).ToList();
                    if (priceSlabs != null && priceSlabs.Count > 0)
                    {
                        double quantity = product.Quantity;
                        // Both range ends are inclusive, and the first match wins. For example,
                        // quantity 5 against slabs 1–4 and 5–10 selects 5–10.
                        PriceSlabs priceSlab = priceSlabs.FirstOrDefault(i => i.StartValue <= quantity && i.EndValue >= quantity);
                        if (priceSlab != null && priceSlab.Discount != -1)
                        {
                            product.ItemPLDiscMode = ItemDiscMode.PriceListDiscount;
                            product.PriceListDiscount = priceSlab.Discount;
                        }
                    }
                    else if (priceLevelDisc != -1)
                    {
                        product.ItemPLDiscMode = ItemDiscMode.PriceListDiscount;
                        product.PriceListDiscount = priceLevelDisc;
                    }
                }
            }
        }

        /// <summary>
        /// Items whose level is 0 get the cart's level, or -1 when the cart has none. In the mode
        /// where both options are allowed, price-edited items are not given a level.
        /// </summary>
        public void KeepExistingAppliedPriceLevel()
        {
            foreach (Product item in BillGridModelItems.BillItem)
            {
                if (item.PriceLevelId == 0 && (!AppSettings.WebReporter.AppType.ToAllowBothPriceEditAndPriceList || (AppSettings.WebReporter.AppType.ToAllowBothPriceEditAndPriceList && !item.IsPriceEditApplied)))
                {
                    if (CartSegment.PriceLevelId == 0)
                    {
                        item.PriceLevelId = -1;
                    }
                    else
                    {
                        item.PriceLevelId = CartSegment.PriceLevelId;
                    }
                }

                // Any nonzero level, including -1, marks the item as having an item-wise price
                // level.
                if (item.PriceLevelId != 0)
                {
                    item.IsItemWisePriceLevelApplied = true;
                }
            }
        }

        /// <summary>
        /// Clears the manual bill number and amount, resets its date to today, stores that date as
        /// dd/MM/yy in invariant culture, then refreshes manual-bill visibility.
        /// </summary>
        public void RemoveManualBill()
        {
            CartSegment.ManualBillNumber = string.Empty;
            CartSegment.ManualBillAmount = 0;
            CartSegment.ManualBillDate = DateTime.Now.Date;
            this.ManualBillDateCheck = this.CartSegment.ManualBillDate.ToString("dd/MM/yy", CultureInfo.InvariantCulture);
            SetManualBillVisibility();
        }

        private Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine GetSyncEngine() => this.SyncEngine;

        async Task RemoveInactivePriceListAsync()
        {
            await SalesCustomizationToClientBridge.RemoveInactivePriceLevel(true, false);
        }
        #endregion
    }
}
