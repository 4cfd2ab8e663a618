/*
 * Applies an item's price policy using its price-master records, turns weighable-barcode outcomes
 * into a proceed or stop answer, and clears the flags that describe the current grid update.
 * OverRideByPricePolicy loads the item's price masters and picks one record. It then calls
 * AssignItemData when the policy accepts that record's rate, which overwrites the item's pricing
 * fields. ProcessWeiableBarcode shows an alert for each failed outcome.
 * ResetUpdateProcessProperties sets the update-mode flags back to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Platform.BillGridCustomization;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// Result always holds the same Product instance passed in, changed or not; when billing is
        /// blocked, an InternalException with PriceMasterNotFound is also set.
        /// </summary>
        private async Task<OperationResult<Product>> OverRideByPricePolicy(Product item)
        {
            OperationResult<Product> result = new OperationResult<Product>();
            result.Result = item;
            PriceMasterAccess priceMasterAccess = new PriceMasterAccess();
            OperationResult<List<PriceMaster>> operationResult =await priceMasterAccess.GetPriceMasterByItemIdAsync(item.Id, Model.Model.SyncEngine, System.Threading.CancellationToken.None);
            // If the lookup fails or finds no records, the item is returned unchanged with no
            // error set.
            if (operationResult != null && !operationResult.HasError && operationResult.Result != null && operationResult.Result.Count > 0)
            {
                List<PriceMaster> priceMasters = new List<PriceMaster>();
                priceMasters = operationResult.Result;
                // Only records whose EffectiveFrom is strictly before now count, and the highest
                // Id wins rather than the latest EffectiveFrom. Example: Id 5 effective yesterday
                // and Id 7 effective tomorrow gives Id 5.
                PriceMaster priceMaster = priceMasters.Where(i => i.EffectiveFrom < DateTime.Now).OrderByDescending(j => j.Id).FirstOrDefault();
                // The block applies only to the PriceMaster policy; under the high or low policies
                // a missing record just keeps item.Price.
                if (AppSettings.WebReporter.ConfigurationFactory.DontAllowBillingPriceMaster && priceMaster == null && item.PricePolicyType == PricePolicy.PriceMaster)
                {
                    result.InternalException = new InternalException
                    {
                        ExceptionErrorCode = ErrorCode.PriceMasterNotFound
                    };
                    return result;
                }
                switch (item.PricePolicyType)
                {
                    case PricePolicy.PriceMaster:
                        if (priceMaster != null)
                        {
                            result.Result = AssignItemData(item, priceMaster);
                        }
                        break;
                    case PricePolicy.PickWhichEverRateIsHigh:
                        // Example: item.Price 100 with SellingRate 120 overrides; SellingRate 90
                        // or 100 leaves the item as it is.
                        if (priceMaster != null && priceMaster.SellingRate > item.Price)
                        {
                            result.Result = AssignItemData(item, priceMaster);
                        }
                        break;
                    case PricePolicy.PickWhichEverRateIsLow:
                        // Mirror of the high case: with item.Price 100, SellingRate 80 overrides,
                        // while 100 or above is ignored.
                        if (priceMaster != null && priceMaster.SellingRate < item.Price)
                        {
                            result.Result = AssignItemData(item, priceMaster);
                        }
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true only for Success; any result not listed here shows the
        /// inventory-not-available alert.
        /// </summary>
        private bool ProcessWeiableBarcode(WeighableResult weighableResult)
        {
            if (weighableResult == WeighableResult.InvalidRate)
            {
                AlertHelper.InvalidEmbeddedBarcodeAlert(Core.Properties.Resources.Amount_Smallcase);
                return false;
            }
            else if (weighableResult == WeighableResult.InvalidQuantity)
            {
                AlertHelper.InvalidEmbeddedBarcodeAlert(Core.Properties.Resources.Weight_Smallcase);
                return false;
            }
            else if (weighableResult == WeighableResult.Success)
            {
                return true;
            }
            else
            {
                AlertHelper.InventoryNotAvaiable();
                return false;
            }
        }

        /// <summary>
        /// Mutates and returns the same Product, copying the record's selling rate into EditedPrice
        /// and setting IsPriceEditApplied alongside it.
        /// </summary>
        private Product AssignItemData(Product item,PriceMaster priceMaster)
        {
            item.EditedPrice = priceMaster.SellingRate;
            item.IsPriceEditApplied = true;
            item.PurchasePrice = priceMaster.PurchaseRate;
            item.Mrp = priceMaster.Mrp;
            return item;
        }

        /// <summary>
        /// Clears every update-mode flag, including the cart's reprint flag, so the next grid
        /// update starts from the default state.
        /// </summary>
        private void ResetUpdateProcessProperties()
        {
            IsDirectBillGridUpdate = false;
            isRemoveItem = false;
            isCustomerAddAction = false;
            isRecallProcess = false;
            isSalesCustomProcss = false;
            Model.CartSegment.IsReprint = false;
        }
    }
}
