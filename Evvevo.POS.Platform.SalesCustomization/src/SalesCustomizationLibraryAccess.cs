/*
 * Exposes the sales customization view model through ISalesCustomizationLibrary, and most members
 * pass straight through to it. The constructor stores the view model, and all later calls work on
 * whatever instance the property holds at the time. The crashed-sale recall is the one member with
 * its own logic. It looks up crashed holds through the view model's SyncEngine and asks the
 * cashier what to do. It then recalls the bill or deletes the first entry and refreshes the hold
 * count. Failures are wrapped, logged and reported to the view model rather than thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SalesCustomization.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.TextFormatting;
using static SQLite.SQLite3;

namespace Evvevo.POS.Platform.SalesCustomization
{
    /// <summary>
    /// Thin facade that lets other modules drive the sales customization view model without
    /// referencing it directly.
    /// </summary>
    public class SalesCustomizationLibraryAccess : ISalesCustomizationLibrary
    {
        /// <summary>
        /// The argument is stored without a null check, and every forwarding member except the two
        /// notification methods dereferences it directly.
        /// </summary>
        public SalesCustomizationLibraryAccess(SalesCustomizationViewModel salesCustomizationViewModel)
        {
            SalesCustomizationViewModel = salesCustomizationViewModel;
        }

        /// <summary>
        /// Nothing is cached here, so reads always reflect the view model's current flag and writes
        /// take effect there at once.
        /// </summary>
        public bool IsDeliveryBill
        {
            get
            {
                return SalesCustomizationViewModel.IsDeliveryBill;
            }

            set
            {
                SalesCustomizationViewModel.IsDeliveryBill = value;
            }
        }

       /// <summary>
       /// The setter is internal, so code in this assembly can swap the view model, and later calls
       /// then go to the new instance.
       /// </summary>
       internal SalesCustomizationViewModel SalesCustomizationViewModel { get; set; }

        public void ClearDeliveryBill()
        {
            SalesCustomizationViewModel.ClearDeliveryBill();
        }
        /// <summary>
        /// Only runs on startup recall, not on manual sync; the cashier either reloads the crashed
        /// bill or discards it.
        /// </summary>
        public async Task PerformRecallCrashedSaleAsync(bool isNotManualSync)
        {
            // When the flag is false, the method returns a completed task without touching the
            // repository or the view model.
            if (isNotManualSync)
            {
                try
                {
                    // A new repository is created on every call, and the lookup runs against the
                    // view model's sync engine.
                    var OperationResult = await new HoldRepositry().GetCrashedHoldAsync(SalesCustomizationViewModel.SyncEngine);
                    // A failed lookup or an empty result skips the prompt, and the hold count is
                    // then left untouched.
                    if (!OperationResult.HasError && OperationResult.Result != null && OperationResult.Result.Count > 0)
                    {
                        // Any dialog result other than Yes, not just an explicit No, falls through
                        // to the removal branch.
                        if (AlertHelper.LoadCrashedSaleMessage() == WPF.Shared.Helpers.DialogResult.Yes)
                        {
                            // The recall is awaited before the hold count is refreshed below.
                            await SalesCustomizationViewModel.PerformRecallBill(true);
                        }
                        else if (OperationResult.Result?.FirstOrDefault() != null && !string.IsNullOrEmpty(OperationResult.Result?.FirstOrDefault()?.Id))
                        {
                            // A temporary hold view model is built just to reuse its removal logic
                            // on the crashed entry.
                            HoldViewModel holdViewModel = new HoldViewModel(SalesCustomizationViewModel)
                            {
                                HoldModels = OperationResult.Result,
                            };
                            // Only the first crashed entry is selected and removed, even when the
                            // lookup returned several.
                            holdViewModel.SelectedHoldItem = holdViewModel.HoldModels?.FirstOrDefault();
                            holdViewModel.RemoveHoldBill(holdViewModel.SelectedHoldItem);
                        }
                        // Runs after either choice so the hold badge matches the store after a
                        // recall or removal.
                        SalesCustomizationViewModel.SetHoldItemCount();
                    }
                }
                catch (Exception exception)
                {
                    // The exception is not rethrown, so the caller's await finishes normally after
                    // the warning is logged and passed to the client handler.
                    var internalException = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty, "", "", "", Core.Exceptions.InternalExceptionType.Application, Core.Exceptions.ErrorCode.Retrieving, Core.Exceptions.ExceptionType.WARNING, true);
                    Core.Exceptions.Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                    SalesCustomizationViewModel.ClientException(internalException, string.Empty);
                }
            }
        }

        public void KeepExistingAppliedPriceLevel()
        {
            SalesCustomizationViewModel.KeepExistingAppliedPriceLevel();
        }
        /// <summary>
        /// The optional flag defaults to false and is forwarded unchanged.
        /// </summary>
        public void ResetAppliedPriceLevel(bool checkInactivePricelist = false)
        {
            SalesCustomizationViewModel.ResetAppliedPriceLevel(checkInactivePricelist);
        }

        public async Task PerformHoldBill(bool crashHold = false)
        {
            // Awaiting here means the caller's task completes only after the view model has
            // finished holding the bill.
            await SalesCustomizationViewModel.PerformHoldBill(crashHold);
        }

        public void RefreshPriceLevelUI()
        {
            SalesCustomizationViewModel.RefreshPriceLevelUI();
        }
        public void SetHoldItemCount()
        {
            SalesCustomizationViewModel.SetHoldItemCount();
        }
        public void RefreshUI()
        {
            SalesCustomizationViewModel.RefreshUI();
        }
        public void ClearBillRemarks()
        {
            SalesCustomizationViewModel.ClearBillRemarks();
        }
        public void ClearDONumber()
        {
            SalesCustomizationViewModel.ClearDONumber();
        }
        public void ClearPrescription()
        {
            SalesCustomizationViewModel.ClearPrescription();
        }
        public void ClearBillDate()
        {
            SalesCustomizationViewModel.ClearBillDate();
        }
        public void SalesCustomizationClearCartRefreshUI()
        {
            // Raises change notices only, so bindings recheck whether clear-cart is enabled;
            // nothing happens when no view model is attached.
            SalesCustomizationViewModel?.OnPropertyChanged(nameof(SalesCustomizationViewModel.IsClearCartEnable));
        }
        
        public void SalesCustomizationClearOtherCharges()
        {
            // Like the clear-cart refresh above, this only re-raises a change notice for the
            // other-charges flag and clears no data itself.
            SalesCustomizationViewModel?.OnPropertyChanged(nameof(SalesCustomizationViewModel.IsOtherChargesApplied));
        }
        public void BillDiscountRefresh()
        {
            // The facade name differs from the view model method it calls, which refreshes the
            // bill discount display.
            SalesCustomizationViewModel.RefreshBillDiscountUI();
        }
    }
}
