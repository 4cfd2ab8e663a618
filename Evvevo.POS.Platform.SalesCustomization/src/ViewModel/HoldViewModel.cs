/*
 * View model for the held-carts dialog: it lists held carts, filters them by search text, sizes
 * the list, and deletes a hold after the user confirms. The full list lives in HoldModels and the
 * shown list in HoldModelBindingDetails, so assigning HoldModels resets any filter. Deleting runs
 * through RemoveHoldBill in this order: remove the customer if needed, remove the hold, free
 * serial numbers, write a delete audit, then restore stock. ClearResult then reloads the holds,
 * reselects the first one, and closes the dialog once none are left.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    /// <summary>
    /// Wraps SalesCustomizationViewModel as Content, whose SyncEngine and repository accessors
    /// every data call below goes through.
    /// </summary>
    public class HoldViewModel :OkCancelViewModel<SalesCustomizationViewModel>
    {
        #region Fields
        private IEnumerable<Hold> holdModels;
        private IEnumerable<Hold> holdModelBindingDetails;
        private Hold selectedHoldItem;
        private ICommand holdClickCommand;
        private ICommand deleteCloseCommand;
        private string holdSearchText;
        private Visibility showHoldSearch;
        private Visibility showHoldSearchEmptyText = Visibility.Collapsed;
        private Visibility hasVirtualKeypad = Visibility.Collapsed;
        private double holdlViewHeight;
        private double holdViewMinHeight;
        private double holdlViewWidth;
        #endregion

        #region Constructor
        public HoldViewModel(SalesCustomizationViewModel model) : base(model, null, null, true, null, false, true)
        {
            Content = model;
            // The watermark is the search resource text followed by the key bound to the "search"
            // shortcut, in square brackets.
            HoldSearchWatermark = Resources.HeldCart_SearchText + " [" + new ShortcutRepositryAccess().GetKey(model.SyncEngine, "search") + "]";
        }
        #endregion Constructor

        #region Commands
        /// <summary>
        /// Created lazily on first access. It routes to the base class's Validate and CanValidate
        /// with the window as parameter.
        /// </summary>
        public ICommand HoldClickCommand => holdClickCommand ?? (holdClickCommand = new RelayCommand<Window>(Validate, CanValidate));

        /// <summary>
        /// The bound Hold may be null; DeleteHold then falls back to SelectedHoldItem.
        /// </summary>
        public ICommand DeleteCloseCommand => deleteCloseCommand ?? (deleteCloseCommand = new RelayCommand<Hold>(DeleteHold));
        #endregion commands

        #region Get/Set
        /// <summary>
        /// Set from outside. HoldFirstItemFocus and DeleteHold cast it to HoldView to move keyboard
        /// focus.
        /// </summary>
        public object ContentView { get; set; }
        /// <summary>
        /// Captured by DeleteHold so that ClearResult can close the dialog after the last hold is
        /// removed.
        /// </summary>
        public Window HoldDialogWindow { get; set; }
        public string HoldSearchWatermark { get; set; }
        public IEnumerable<Hold> HoldModels
        {
            get
            {
                return holdModels;
            }
            set
            {
                holdModels = value;
                // A new list also becomes the shown list, which drops any earlier filter result.
                HoldModelBindingDetails = value;
                OnPropertyChanged("HoldModels");
            }
        }

        public IEnumerable<Hold> HoldModelBindingDetails
        {
            get
            {
                return holdModelBindingDetails;
            }
            set
            {
                holdModelBindingDetails = value;
                // Each change of the shown list recomputes the search visibility and the list size
                // from the full HoldModels count.
                SetVisibilityForSearch();
                OnPropertyChanged("HoldModelBindingDetails");
            }
        }
        public Visibility ShowHoldSearchEmptyText
        {
            get
            {
                return showHoldSearchEmptyText;
            }
            set
            {
                showHoldSearchEmptyText = value;
                OnPropertyChanged("ShowHoldSearchEmptyText");
            }
        }

        public Visibility HasVirtualKeypad
        {
            get
            {
                return hasVirtualKeypad;
            }
            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged("HasVirtualKeypad");
            }
        }
        public Visibility ShowHoldSearch
        {
            get
            {
                return showHoldSearch;
            }
            set
            {
                showHoldSearch = value;
                OnPropertyChanged("ShowHoldSearch");
            }
        }

        public double HoldlViewHeight
        {
            get
            {
                return holdlViewHeight;
            }
            set
            {
                holdlViewHeight = value;
                OnPropertyChanged("HoldlViewHeight");
            }
        }

        public double HoldlViewWidth
        {
            get
            {
                return holdlViewWidth;
            }
            set
            {
                holdlViewWidth = value;
                OnPropertyChanged("HoldlViewWidth");
            }
        }

        public double HoldViewMinHeight
        {
            get
            {
                return holdViewMinHeight;
            }
            set
            {
                holdViewMinHeight = value;
                OnPropertyChanged("HoldViewMinHeight");
            }
        }

        public Hold SelectedHoldItem
        {
            get
            {
                return selectedHoldItem;
            }
            set
            {
                selectedHoldItem = value;
                OnPropertyChanged("SelectedHoldItem");
            }
        }
        public string HoldSearchText
        {
            get
            {
                return holdSearchText;
            }
            set
            {
                holdSearchText = value;
                // A hold matches if its TotalAmount contains the text with or without commas, or
                // its non-empty CustomerName contains it, all case-insensitively. For example,
                // "1250" matches "1,250.00" through the comma-stripped form, and "1,25" matches
                // the raw form.
                HoldModelBindingDetails =
                        string.IsNullOrEmpty(value) ? HoldModels : HoldModels.Where(i => (i.TotalAmount.Replace(",", string.Empty).ToUpper().Contains(value.ToUpper()) || i.TotalAmount.ToUpper().Contains(value.ToUpper())) || (!string.IsNullOrEmpty(i.CustomerName) && i.CustomerName.ToUpper().Contains(value.ToUpper())));
                // A null list compares as false, so it takes the empty-result branch.
                if (HoldModelBindingDetails?.Count() > 0)
                {
                    HoldFirstItemFocus();
                    ShowHoldSearchEmptyText = Visibility.Collapsed;
                }
                else
                {
                    // With nothing shown, the selection is cleared and the "no results" text
                    // appears. The minimum height is 266 with the built-in keyboard and 374
                    // without it.
                    SelectedHoldItem = null;
                    ShowHoldSearchEmptyText = Visibility.Visible;
                    HoldViewMinHeight = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? 240 + 26 : 348 + 26;
                }
            }
        }

        /// <summary>
        /// Computes search visibility, keypad visibility, minimum height and the list's height and
        /// width. It reads the full HoldModels, not the filtered list.
        /// </summary>
        public void SetVisibilityForSearch()
        {
            // Set search control Visibility when count 
            if (HoldModels.Count() >= 5)
            {
                // The search box appears only once five or more holds exist. Below that, the
                // keypad is also hidden.
                ShowHoldSearch = Visibility.Visible;

                // Check virtual key pad visibility and set Min Height of view
                if (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
                {
                    HasVirtualKeypad = Visibility.Visible;
                    HoldViewMinHeight = 240 + 26;
                }
                else
                {
                    HasVirtualKeypad = Visibility.Collapsed;
                    HoldViewMinHeight = 348 + 26;
                }
            }
            else
            {
                ShowHoldSearch = Visibility.Collapsed;
                HasVirtualKeypad = Visibility.Collapsed;
                HoldViewMinHeight = 348 + 26;
            }

            //title and footer and margin with scroll and search
            double heldViewHeight = AppSettings.WebReporter.CalculateScrollHeight() - (!ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? 50 : 0); ;
            // The height is cut to whole 54-unit rows. For example, a scroll height of 600 without
            // the built-in keyboard gives 550 / 54 = 10.18, so 10 rows and a height of 540.
            double holdViewItems = heldViewHeight / 54;
            HoldlViewHeight = Math.Truncate(holdViewItems) * 54;
            // The width is 62% of the main window, so a window 1000 wide gives 620.
            HoldlViewWidth = Application.Current.MainWindow.ActualWidth * 62 / 100;
        }

        public async void RemoveHoldBill(Hold hold)
        {
            // The hold's Id is parsed as a Guid. The segment's CartType and the segment itself are
            // used later for the stock update.
            CartSegment segment = new CartSegment(new System.Guid(hold.Id));

            // This selection matters for ClearResult: on a failed result it saves the cart id of
            // SelectedHoldItem, which is therefore this hold.
            SelectedHoldItem = hold;

            // A customer id of zero or below is removed through RemoveTempCustomerAsync. This
            // happens only when this hold is the only one in the list that references that id.
            if (hold.CustomerId <= 0 && HoldModels.Count(i => i.CustomerId == hold.CustomerId) == 1)
            {
                await new CustomerRepositryAccess().RemoveTempCustomerAsync(hold.CustomerId, Content.SyncEngine, System.Threading.CancellationToken.None);
            }

            var removeResult = await Content.HoldRepositryAccess.RemoveHoldAsync(hold, Content.SyncEngine);
            // If the hold could not be removed, the serial, audit and stock steps are skipped.
            // ClearResult still reloads the list.
            if (removeResult == null || removeResult.HasError)
            {
                ClearResult(removeResult);
                return;
            }

            //Clear Serial number table
            await CommitSerialNumberClearSale(hold);

            AuditBuilderAccess auditBuilderAccess = new AuditBuilderAccess();
            var result = await auditBuilderAccess.GetAuditBuilderAsync(hold, AuditType.Delete, System.Threading.CancellationToken.None);
            var audit = result.Result;
            AuditRepositryAccess repositryAccess = new AuditRepositryAccess();
            repositryAccess.SaveAuditsAsync(audit, Content.SyncEngine, false, System.Threading.CancellationToken.None);

            
            //Hold stock update
            if (!AppSettings.WebReporter.IsLiveStockEnabled)
            {
                // Without live stock, the hold's products are passed to the local stock update.
                _ = await new ProductRepositryAccess().UpdateProductStockAsync(null, Content.SyncEngine, segment.CartType, System.Threading.CancellationToken.None, 0, 0, true, hold.Products);
                // A successful result is passed in, so ClearResult only reloads the list.
                ClearResult(new OperationResult<bool>() { Result = true });
                return;
            }

            // With live stock, the segment is cleared through the stock service.
            // ShowWindowHelper.ShowError and ClearResult are handed to the base ExecuteAsync as
            // callbacks.
            ExecuteAsync(token => Content.StockServiceAccess.LiveStockRegisterDirectClearAsync(segment, Content.SyncEngine, token),
                    null, ShowWindowHelper.ShowError, null, ClearResult);
        }

        private async Task CommitSerialNumberClearSale(Hold hold)
        {
            // Only products with a positive SerialAId have a serial record to reset.
            if (hold.Products?.Where(i => i.SerialAId > 0).Count() > 0)
            {
                foreach (var item in hold.Products.Where(i => i.SerialAId > 0))
                {
                    var serialResult = await new SerialItemRepositryAccess().GetSerialNumberDataAsync(item.SerialAId, Content.SyncEngine, System.Threading.CancellationToken.None);

                    if (!serialResult.HasError && serialResult?.Result != null)
                    {
                        SerialNumberDetail serial = serialResult?.Result.ToModel();
                        // The serial number is marked unused so it can be sold again, then written
                        // back.
                        serial.Used = false;

                        var response = await new SerialItemRepositryAccess().CommitSerialNumberDataAsync(serial, Content.SyncEngine, System.Threading.CancellationToken.None);
                    }
                }
            }
        }

        private async void DeleteHold(Hold hold)
        {
            try
            {
                // Command invocations without a parameter delete the currently selected hold.
                if (hold == null && SelectedHoldItem != null)
                {
                    hold = SelectedHoldItem;
                }

                // The dialog is recorded only when the open dialog's title is the held-carts
                // resource. Otherwise ClearResult never closes it.
                if (ShowWindowHelper.DialogWindow.Title == Resources.Held_Carts)
                {
                    HoldDialogWindow = ShowWindowHelper.DialogWindow;
                }

                // Nothing changes unless the user answers Yes to the warning.
                if (AlertHelper.RemoveHoldBillWarning() == DialogResult.Yes)
                {
                    // Called without awaiting, so focus moves to the search box before the removal
                    // finishes.
                    RemoveHoldBill(hold);

                    HoldView view = ContentView as HoldView;
                    view.SetFocusOnSearch();
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Content.ClientException(internalException);
            }
        }

        private async void ClearResult(OperationResult<bool> removeResult)
        {
            try
            {
                // A null result skips this alert. An error or a false result shows the stock-clear
                // alert and saves the selected cart's id through the client bridge.
                if (removeResult != null && (removeResult.HasError || !removeResult.Result))
                {
                    AlertHelper.StockClearInternertExceptionInHold();
                    await Content.SalesCustomizationToClientBridge.SaveCartId(System.Threading.CancellationToken.None, SelectedHoldItem.Id);
                }

                // The full hold list is reloaded in every case, including after a failure.
                var result = await Content.HoldRepositryAccess.GeAllHoldsAsync(Content.SyncEngine);

                if (removeResult != null && result != null && result.HasError)
                {
                    Content.ClientException(removeResult.InternalException);
                }

                // Going through the property setter also resets the filtered list and recomputes
                // sizes.
                HoldModels = result?.Result;

                // The first remaining hold is reselected, or null when there are none.
                SelectedHoldItem = HoldModels?.FirstOrDefault();
                // The dialog closes when the reload returns an empty list. A null list leaves it
                // open.
                if (HoldModels?.Count() == 0 && HoldDialogWindow != null)
                {
                    HoldDialogWindow.Close();
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Content.ClientException(internalException);
            }
        }

        /// <summary>
        /// Called from the search setter when the filter still shows at least one hold.
        /// </summary>
        private void HoldFirstItemFocus()
        {
            HoldView view = ContentView as HoldView;
            view.SetFirstFocusOnGrid();
        }
        #endregion Methods
    }
}
