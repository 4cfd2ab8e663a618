/*
 * Sales-screen view-model helpers for a point-of-sale client: a password gate for configured
 * actions on invoice and expense carts, lookup and display of a customer's past rates for a bill
 * item, toast messages, opening the cash drawer, toggling the category panel, and barcode scanner
 * item entry. The rate-history path starts in SaleHistoryInfo, which stores the item and query in
 * shared properties and starts a background fetch. DisplayRateHistory receives the fetched result,
 * filters the rows and hands off to SaleHistoryDisplay, which fills and opens the dialog. The
 * remaining members are separate entry points that mostly set properties bound by the views.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Evvevo.POS.Platform.BillGridCustomization.View;
using Evvevo.POS.DomainHelper.BusinessEngine;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesViewModel : ViewModelBase<MainViewModel>
    {
        /// <summary>
        /// Decides whether the action identified by tagId may go ahead, and never throws: any
        /// exception becomes Error with the wrapped exception attached. Only Invoice and Expense
        /// carts are checked, and every other cart type succeeds at once. For those carts the first
        /// configuration entry whose TagId matches decides the result. A missing entry gives
        /// ConfigurationUnAvailable, a ConfigValue other than "1" gives ConfigurationDisabled, and
        /// "1" without PasswordRequired succeeds. Only "1" together with PasswordRequired opens the
        /// credentials dialog.
        /// </summary>
        public async Task<OperationResult<PasswordAuthenticationResult>> PerformPasswordAuthentication(string tagId, CancellationToken cancellationToken)
        {
            var result = new OperationResult<PasswordAuthenticationResult>();
            // Declared outside the try so the catch block can close the loading window if the
            // credential check throws while the window is open.
            Window loadingWindow = null;
            try
            {
                if (CartSegment.CartType == Core.Domain.Models.CartType.Invoice || CartSegment.CartType == Core.Domain.Models.CartType.Expense)
                {
                    // FirstOrDefault means that when a tag has duplicate entries, only the first
                    // is used.
                    var userConfiguration = AppSettings.WebReporter.ConfigurationFactory.UserConfiguration.FirstOrDefault(i => i.TagId == tagId);

                    if (userConfiguration != null)
                    {
                        if (userConfiguration.ConfigValue == "1" && userConfiguration.PasswordRequired)
                        {
                            var username = string.Empty;
                            var password = string.Empty;

                            PasswordAuthenticationViewModel passwordAuthenticationViewModel = new PasswordAuthenticationViewModel(this);
                            var passwordAuthenticationView = new Platform.CommonClient.View.PasswordAuthenticationView(passwordAuthenticationViewModel);
                            passwordAuthenticationViewModel.PasswordAuthenticationView = passwordAuthenticationView;

                            // Any dialog result other than OK is reported as Cancelled, and no
                            // credentials are checked.
                            if (ShowWindowHelper.ShowDialog(Resources.AuthenticationRequired, passwordAuthenticationView, 450, 400, 450, 400, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, true, false) == WPF.Shared.Helpers.DialogResult.OK)
                            {
                                username = passwordAuthenticationViewModel.UserName;
                                // The password is read straight from the view's password box, not
                                // from the view model.
                                password = passwordAuthenticationView.Password.Password;

                                loadingWindow = ShowWindowHelper.ShowLoadingWindow("Authenticating credentials..");
                                var authResult = await new PasswordAuthenticationProcessorAccess().CheckPermissionForUser(username, password, tagId, cancellationToken);
                                // Closed before the result is inspected; if CheckPermissionForUser
                                // throws, this line is skipped and the catch block closes the
                                // window instead.
                                ShowWindowHelper.ShowLoadingClose(loadingWindow);

                                // An error from the check outranks its boolean result, and only an
                                // explicit true counts as success, so false maps to
                                // AuthenticationFailure.
                                if (authResult.HasError)
                                {
                                    result.Result = PasswordAuthenticationResult.Error;
                                    result.InternalException = authResult.InternalException;
                                }
                                else if (authResult.Result == true)
                                {
                                    result.Result = PasswordAuthenticationResult.AuthenticationSuccess;
                                }
                                else
                                {
                                    result.Result = PasswordAuthenticationResult.AuthenticationFailure;
                                }
                            }
                            else
                            {
                                // Leaving the dialog without OK ends here as ManualExit, and the
                                // permission check is never called.
                                result.Result = PasswordAuthenticationResult.ManualExit;
                            }
                        }
                        else if (userConfiguration.ConfigValue == "1")
                        {
                            result.Result = PasswordAuthenticationResult.AuthenticationSuccess;
                        }
                        else
                        {
                            result.Result = PasswordAuthenticationResult.ConfigurationDisabled;
                        }
                    }
                    else
                    {
                        result.Result = PasswordAuthenticationResult.ConfigurationUnAvailable;
                    }
                }
                else
                {
                    result.Result = PasswordAuthenticationResult.AuthenticationSuccess;
                }
            }
            catch (Exception ex)
            {
                if (loadingWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                }
                result.Result = PasswordAuthenticationResult.Error;
                var internalException = Core.Exceptions.ExceptionHandler.Exception(ex);
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Hides the footer of the bill grid's customization edit view, and does nothing while that
        /// edit view model is null; SetRateHistoryVisibilityToTrue is the matching show call.
        /// </summary>
        public void SetRateHistoryVisibilityToFalse()
        {
            if (BillGridCustomizationViewModel.CustomizationEditViewModel != null)
            {
                BillGridCustomizationViewModel.CustomizationEditViewModel.FooterVisibility = Visibility.Collapsed;
            }
        }

        public void SetRateHistoryVisibilityToTrue()
        {
            if (BillGridCustomizationViewModel.CustomizationEditViewModel != null)
            {
                BillGridCustomizationViewModel.CustomizationEditViewModel.FooterVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Starts the rate-history lookup for one bill item. ExecuteAsync is called without await,
        /// and DisplayRateHistory is handed to it to receive the fetched list, so this method does
        /// not see the results itself.
        /// </summary>
        public async Task SaleHistoryInfo(Product selectedBillItem)
        {
            // The item goes into SelectedBillItem because the background lambda and
            // DisplayRateHistory read the shared properties, not this parameter.
            SaleHistoryAction = null;
            SelectedBillItem = selectedBillItem;
            try
            {
                if (selectedBillItem != null)
                {
                    var customer = (Customer)BillGridCustomizationViewModel.SalesToClientBridge.CartSegment.Customer;
                    if (customer != null)
                    {
                        // Example: customer Id 42 gives ",code==42&limit=10". With no customer on
                        // the cart, RateHistoryQueryParam keeps the value from an earlier call.
                        RateHistoryQueryParam = string.Format(",code=={0}&limit=10", customer.Id);
                    }

                    // A new SaleHistoryViewModel is built on each call, so state from the previous
                    // lookup is not reused.
                    SaleHistoryViewModel = new BillGridCustomization.ViewModel.SaleHistoryViewModel(BillGridCustomizationViewModel);
                    IsBusy = false;
                    ExecuteAsync(async token => await Task.Run(async () =>
                    {
                        // The using block disposes the access object once the awaited fetch
                        // finishes, and the token supplied by ExecuteAsync is passed on to the
                        // fetch.
                        using (var saleHistoryBuilderAccess = new SaleHistoryBuilderAccess())
                        {
                            return await saleHistoryBuilderAccess.GetSaleHistoryBuilderAsync(SelectedBillItem, token, RateHistoryQueryParam);
                        }
                    }), null, ShowWindowHelper.ShowError, null, DisplayRateHistory, true, true, Resources.Loading_Sales_History);
                }
            }
            catch (Exception ex)
            {
                // Failures here are logged only; they are neither shown nor rethrown.
                var internalException = Core.Exceptions.ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Returns true only when both the result and its list are present and the list is
        /// non-empty; DisplayRateHistory treats false as a signal to stop without showing anything.
        /// </summary>
        private bool CheckEmptyRateHistory(OperationResult<List<SaleHistory>> result)
        {
            if (result == null || Core.Helpers.ListHelper.IsNullOrEmpty(result.Result))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows nothing unless CustomerViewViewModel has a customer, the list is non-empty and
        /// error-free, and at least one row survives both filters below.
        /// </summary>
        private void DisplayRateHistory(OperationResult<List<SaleHistory>> operationResult)
        {
            SaleHistoryAction = null;
            var customer = CustomerViewViewModel?.Customer;
            if (customer == null)
            {
                return;
            }
            if (!CheckEmptyRateHistory(operationResult))
            {
                return;
            }
            if (operationResult != null && !operationResult.HasError)
            {
                // Keeps only rows for the selected item. ItemId is converted with the invariant
                // culture, so a non-numeric ItemId makes Convert throw. Example: ItemId "105" is
                // kept when SelectedBillItem.Id is 105.
                operationResult.Result = operationResult.Result.Where(i => Convert.ToInt64(i.ItemId, CultureInfo.InvariantCulture) == SelectedBillItem.Id).ToList();
                SaleHistoryViewModel.SaleHistoryList = SaleHistoryViewModel.GetSalesHistory(operationResult.Result);
                // A second filter runs after GetSalesHistory converts the rows and keeps entries
                // whose Code equals the customer Id.
                SaleHistoryViewModel.SaleHistoryList = SaleHistoryViewModel.SaleHistoryList.Where(i => i.Code == customer.Id).ToList();
                // TotalCount is set even when the count is zero and the dialog is skipped.
                SaleHistoryViewModel.TotalCount = SaleHistoryViewModel.SaleHistoryList.Count;
                if (SaleHistoryViewModel.SaleHistoryList.Count == 0)
                {
                    return;
                }
                SaleHistoryDisplay();
            }
        }

        /// <summary>
        /// Copies the filtered list into the bound list view and fills the customer header before
        /// opening the modal history dialog. The customer here comes from the cart, not from
        /// CustomerViewViewModel as in DisplayRateHistory.
        /// </summary>
        private void SaleHistoryDisplay()
        {
            SaleHistoryViewModel.SaleHistoryListView = SaleHistoryViewModel.SaleHistoryList;
            var customer = (Customer)BillGridCustomizationViewModel.SalesToClientBridge.CartSegment.Customer;
            SaleHistoryViewModel.CustomerNameInSearchText = customer?.Name;
            if (customer == null)
            {
                return;
            }
            // The two address lines are joined with a comma only when both are non-empty. Example:
            // "A" and "B" give "A,  B", while an empty Address1 gives just Address2.
            SaleHistoryViewModel.CustomerAddressInSearchText = (customer?.Address1 ?? string.Empty) + (string.IsNullOrEmpty(customer.Address1) || string.IsNullOrEmpty(customer.Address2) ? string.Empty : ",  ") + customer.Address2;
            SaleHistoryViewModel.CustomerSearchText = customer?.Name;
            // The customer appears as a removable tag, so the name, place and add-customer
            // controls are hidden.
            SaleHistoryViewModel.CustomerNameVisibility = Visibility.Collapsed;
            SaleHistoryViewModel.CustomerPlaceVisibility = Visibility.Collapsed;
            SaleHistoryViewModel.AddCustomerVisibility = Visibility.Collapsed;
            SaleHistoryViewModel.RemoveCustomerVisibility = Visibility.Visible;
            SaleHistoryViewModel.RemoveButtonVisibility = Visibility.Hidden;
            SaleHistoryViewModel.WaterMarkText = string.Empty;
            if (customer != null)
            {
                SaleHistoryViewModel.TagItems?.Add(Resources.CustomerAt);
            }


            var historyView = new SaleHistoryView(SaleHistoryViewModel);

            // The last-but-one flag turns on only when the configuration requires the built-in
            // keyboard and the history view model reports its keypad as Visible.
            ShowWindowHelper.ShowDialog(Resources.Item_Rate_History, historyView, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired && SaleHistoryViewModel.HasVirtualKeypad == Visibility.Visible, false);
        }

        /// <summary>
        /// Setting ShowToastMsg to Collapsed before Visible makes the value change on every call,
        /// so the toast can show again even if it was already Visible.
        /// </summary>
        public void SetToastMessage(string message)
        {
            PaymentViewModel.PaymentLibViewModel.ToastAlertMessage = message;
            PaymentViewModel.PaymentLibViewModel.ShowToastMsg = Visibility.Collapsed;
            PaymentViewModel.PaymentLibViewModel.ShowToastMsg = Visibility.Visible;
        }


        /// <summary>
        /// Uses the same collapse-then-show pattern as SetToastMessage, applied to the alert toast
        /// flag.
        /// </summary>
        public void SetAlertToastMessage(string message)
        {
            PaymentViewModel.PaymentLibViewModel.ToastAlertMessage = message;
            PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Collapsed;
            PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Visible;
        }


        /// <summary>
        /// When a cash drawer is configured, opens it with no cancellation. Otherwise shows the
        /// drawer error on the payment alert toast, and also on the receipts and collection-entry
        /// toasts when those view models exist.
        /// </summary>
        public async void OpenCashDrawer()
        {
            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
            }

            else
            {
                PaymentViewModel.PaymentLibViewModel.ToastAlertMessage  = Resources.Cash_Drawer_Err_msg;
                PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Collapsed;
                PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Visible;
            
            
            if (ReceiptsViewModel != null)
            {
                ReceiptsViewModel.ToastAlertMessage = Resources.Cash_Drawer_Err_msg;
                ReceiptsViewModel.ShowToastMsg = Visibility.Collapsed;
                ReceiptsViewModel.ShowToastMsg = Visibility.Visible;
            }
            if (CollectionEntryViewModel!=null)
            {
                CollectionEntryViewModel.ToastAlertMessage = Resources.Cash_Drawer_Err_msg;
                CollectionEntryViewModel.ShowToastMsg = Visibility.Collapsed;
                CollectionEntryViewModel.ShowToastMsg = Visibility.Visible;
            }
            }
        }

        /// <summary>
        /// Toggles the category panel according to the current CategoryVisibility. Each direction
        /// saves the choice in IsCategorySearchCollapseManually and writes the configuration file,
        /// then sets the visibilities, brushes and toggle icon.
        /// </summary>
        public void CollapseCategory()
        {
            if (CategoryVisibility == Visibility.Visible)
            {
                IsAvailableCategorySearch = false;
                ConfigFileResolver.ConfigInfo.IsCategorySearchCollapseManually = true;
                ConfigFileResolver.WriteConfigurationFile();
                CategoryVisibility = Visibility.Collapsed;
                CategoryProductsViewModel.CategoryVisibility = Visibility.Collapsed;
                CategoryProductsViewModel.NoCategoryVisibility = Visibility.Collapsed;
                Foreground = (SolidColorBrush)Application.Current.Resources["CatCollapseBackgroundBrush"];
                FillColor = (SolidColorBrush)Application.Current.Resources["CatButtonFillBackgroundBrush"];
                // The icon geometry depends on both the new state and EnableRightHandOption, and
                // only the left-hand layout changes the button margin.
                if (ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                {
                    CollapseIconPath = "M8.33216 17.6653C8.48793 17.6656 8.63889 17.6114 8.75883 17.512C8.82633 17.456 8.88213 17.3873 8.92303 17.3097C8.96394 17.2322 8.98913 17.1473 8.99718 17.06C9.00524 16.9727 8.99598 16.8846 8.96995 16.8009C8.94392 16.7171 8.90163 16.6394 8.84549 16.572L5.85883 12.9987L8.73883 9.41866C8.7942 9.35047 8.83556 9.272 8.86051 9.18778C8.88547 9.10355 8.89353 9.01522 8.88424 8.92787C8.87494 8.84052 8.84848 8.75586 8.80636 8.67877C8.76425 8.60168 8.70731 8.53367 8.63883 8.47866C8.56985 8.41797 8.48907 8.37219 8.40156 8.3442C8.31406 8.3162 8.22171 8.3066 8.13031 8.31599C8.03891 8.32538 7.95045 8.35356 7.87046 8.39876C7.79047 8.44396 7.72069 8.50521 7.66549 8.57866L4.44549 12.5787C4.34744 12.6979 4.29384 12.8476 4.29384 13.002C4.29384 13.1564 4.34744 13.306 4.44549 13.4253L7.77883 17.4253C7.8457 17.506 7.93066 17.5698 8.0268 17.6115C8.12294 17.6532 8.22756 17.6716 8.33216 17.6653Z M0 0.999999C0 0.447715 0.447715 0 1 0C1.55228 0 2 0.447715 2 1V26C2 26.5523 1.55228 27 1 27C0.447715 27 0 26.5523 0 26V0.999999Z";
                }
                else
                {
                    CategoryCollapseButtonMargin = new Thickness(0, 2, 0, 2);
                    CollapseIconPath = "M0.66784 17.6653C0.512072 17.6656 0.361115 17.6114 0.241173 17.512C0.173668 17.456 0.117866 17.3873 0.0769651 17.3097C0.0360637 17.2322 0.0108662 17.1473 0.00281562 17.06C-0.00523496 16.9727 0.00401972 16.8846 0.0300494 16.8009C0.056079 16.7171 0.0983718 16.6394 0.154506 16.572L3.14117 12.9987L0.261174 9.41866C0.205796 9.35047 0.164442 9.272 0.139487 9.18778C0.114533 9.10355 0.10647 9.01522 0.115763 8.92787C0.125056 8.84052 0.15152 8.75586 0.193636 8.67877C0.235752 8.60168 0.292689 8.53367 0.361173 8.47866C0.430151 8.41797 0.510928 8.37219 0.598436 8.3442C0.685944 8.3162 0.778294 8.3066 0.86969 8.31599C0.961085 8.32538 1.04955 8.35356 1.12954 8.39876C1.20953 8.44396 1.27931 8.50521 1.33451 8.57866L4.55451 12.5787C4.65256 12.6979 4.70616 12.8476 4.70616 13.002C4.70616 13.1564 4.65256 13.306 4.55451 13.4253L1.22117 17.4253C1.1543 17.506 1.06934 17.5698 0.9732 17.6115C0.87706 17.6532 0.772444 17.6716 0.66784 17.6653Z M9 0.999999C9 0.447715 8.55228 0 8 0C7.44772 0 7 0.447715 7 1V26C7 26.5523 7.44772 27 8 27C8.55228 27 9 26.5523 9 26V0.999999Z";
                }
            }
            else
            {
                IsAvailableCategorySearch = true;
                ConfigFileResolver.ConfigInfo.IsCategorySearchCollapseManually = false;
                ConfigFileResolver.WriteConfigurationFile();
                CategoryVisibility = Visibility.Visible;
                CategoryProductsViewModel.CategoryVisibility = Visibility.Visible;
                // NoCategoryVisibility is shown on expand only when there are no category items,
                // and is always hidden on collapse.
                if (!CategoryProductsViewModel.CategoryItem.Any())
                {
                    CategoryProductsViewModel.NoCategoryVisibility = Visibility.Visible;
                }
                if (ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                {
                    CollapseIconPath = "M0.66784 17.6653C0.512072 17.6656 0.361115 17.6114 0.241173 17.512C0.173668 17.456 0.117866 17.3873 0.0769651 17.3097C0.0360637 17.2322 0.0108662 17.1473 0.00281562 17.06C-0.00523496 16.9727 0.00401972 16.8846 0.0300494 16.8009C0.056079 16.7171 0.0983718 16.6394 0.154506 16.572L3.14117 12.9987L0.261174 9.41866C0.205796 9.35047 0.164442 9.272 0.139487 9.18778C0.114533 9.10355 0.10647 9.01522 0.115763 8.92787C0.125056 8.84052 0.15152 8.75586 0.193636 8.67877C0.235752 8.60168 0.292689 8.53367 0.361173 8.47866C0.430151 8.41797 0.510928 8.37219 0.598436 8.3442C0.685944 8.3162 0.778294 8.3066 0.86969 8.31599C0.961085 8.32538 1.04955 8.35356 1.12954 8.39876C1.20953 8.44396 1.27931 8.50521 1.33451 8.57866L4.55451 12.5787C4.65256 12.6979 4.70616 12.8476 4.70616 13.002C4.70616 13.1564 4.65256 13.306 4.55451 13.4253L1.22117 17.4253C1.1543 17.506 1.06934 17.5698 0.9732 17.6115C0.87706 17.6532 0.772444 17.6716 0.66784 17.6653Z M9 0.999999C9 0.447715 8.55228 0 8 0C7.44772 0 7 0.447715 7 1V26C7 26.5523 7.44772 27 8 27C8.55228 27 9 26.5523 9 26V0.999999Z";
                }
                else
                {
                    CategoryCollapseButtonMargin = new Thickness(-11, 2, 0, 2);
                    CollapseIconPath = "M8.33216 17.6653C8.48793 17.6656 8.63889 17.6114 8.75883 17.512C8.82633 17.456 8.88213 17.3873 8.92303 17.3097C8.96394 17.2322 8.98913 17.1473 8.99718 17.06C9.00524 16.9727 8.99598 16.8846 8.96995 16.8009C8.94392 16.7171 8.90163 16.6394 8.84549 16.572L5.85883 12.9987L8.73883 9.41866C8.7942 9.35047 8.83556 9.272 8.86051 9.18778C8.88547 9.10355 8.89353 9.01522 8.88424 8.92787C8.87494 8.84052 8.84848 8.75586 8.80636 8.67877C8.76425 8.60168 8.70731 8.53367 8.63883 8.47866C8.56985 8.41797 8.48907 8.37219 8.40156 8.3442C8.31406 8.3162 8.22171 8.3066 8.13031 8.31599C8.03891 8.32538 7.95045 8.35356 7.87046 8.39876C7.79047 8.44396 7.72069 8.50521 7.66549 8.57866L4.44549 12.5787C4.34744 12.6979 4.29384 12.8476 4.29384 13.002C4.29384 13.1564 4.34744 13.306 4.44549 13.4253L7.77883 17.4253C7.8457 17.506 7.93066 17.5698 8.0268 17.6115C8.12294 17.6532 8.22756 17.6716 8.33216 17.6653Z M0 0.999999C0 0.447715 0.447715 0 1 0C1.55228 0 2 0.447715 2 1V26C2 26.5523 1.55228 27 1 27C0.447715 27 0 26.5523 0 26V0.999999Z";
                }
                Foreground = (SolidColorBrush)Application.Current.Resources["LiveSearchBackgroundColorBrush"];
                FillColor = (SolidColorBrush)Application.Current.Resources["CatCollapsedButtonBackgroundBrush"];
            }
            // Runs after either branch so the scroll viewer margin matches the new panel state.
            CategoryProductsViewModel.SetCategoryScrollViewerMargin();
        }

        public async void MinimizeButtonAction()
        {
            // SetFocus runs before the main window is minimized.
            SetFocus();
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }
        public async void RemovePrescription()
        {
            // The prescription is cleared in the customization library first, then in the bound
            // text.
            SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearPrescription();
            Prescription = string.Empty;
        }

        public async void RemoveSalesMan()
        {
            // Does nothing on the save-sales view; otherwise removes the salesman and hides the
            // name tag.
            if (IsSaveSalesView) return;
            SalesManViewModel.SalesManRemove();
            SalesManName = string.Empty;
            SalesManTagVisibility = Visibility.Collapsed;
        }

        public void LoadSalesOrder()
        {
            SalesCustmizationViewModel.LoadSalesOrder(false);
        }

        /// <summary>
        /// Returns the first run of digits in keyString, or -1 when there is none or the run does
        /// not fit in an int. Example: "Key12a34" gives 12, and "abc" gives -1 because the failed
        /// match has an empty Value. A null keyString throws from Regex.Match.
        /// </summary>
        public static int ExtractNumericValue(string keyString)
        {
            Match match = Regex.Match(keyString, @"\d+");
            if(int.TryParse(match.Value,out int number))
            {
                return number;
            }
            return -1;
        }

        /// <summary>
        /// Item addition Using Barcode Scanner
        /// This method is to add the item automatically after the scanner input ends with \r \n and clearing the search text.
        /// First we will check whether the barcode search text ends with "\r\n" and then we will execute the search query to fetch the Product details.
        /// If no item or exactly one item is fetched, the search is executed; the barcode search text is then cleared.
        /// </summary>
        public void ItemAdditionUsingBarcodeScanner()
        {
            Log.Info($"ItemAdditionUsingBarcodeScanner - 1", null, "");
            // While IsSessionAvialble is true, scanner input is not processed: the user is offered
            // session creation, and the method returns without touching the buffer or the focus.
            if (IsSessionAvialble)
            {
                var openSessionResult = AlertHelper.OpenSessionMessage();
                if (openSessionResult == WPF.Shared.Helpers.DialogResult.Yes)
                {
                    InvokeSessionCreation();
                }
                return;
            }
            // Scanner characters build up in BarcodeItemSearchText across calls until a CRLF
            // arrives.
            BarcodeItemSearchText += itemSearchText; 
            if (BarcodeItemSearchText.EndsWith("\r\n", StringComparison.CurrentCulture))
            {
                Log.Info($"ItemAdditionUsingBarcodeScanner Inside - 2 Barcode Search Tex t{BarcodeItemSearchText}", null, "");
                // Every CRLF in the buffer is removed, not just the trailing one.
                BarcodeItemSearchText = BarcodeItemSearchText.Replace("\r\n", string.Empty);
                List<Product> product = null;
                if (!string.IsNullOrEmpty(BarcodeItemSearchText))
                {
                    // The scanner-input flag is set only when there is text to search.
                    AppSettings.WebReporter.IsBarcodeScannerInput = true;
                    Log.Info($"ItemAdditionUsingBarcodeScanner Inside - 3 Barcode Search Text {BarcodeItemSearchText}", null, "");
                    product = SearchViewModel.GetSearchResult(BarcodeItemSearchText);
                }

                // An item is added when the search returned an empty list, in which case null is
                // passed to ExecuteSearch, or exactly one non-null product. A null result or
                // several matches add nothing, and in every case the buffer is cleared below.
                if ((product?.Count == 0) || (!Core.Helpers.ListHelper.IsNullOrEmpty(product) && product?.Count == 1 && product?.FirstOrDefault() != null))
                {
                    Log.Info($"ItemAdditionUsingBarcodeScanner Inside - 4 Barcode Search Text {BarcodeItemSearchText}", null, "");
                    SearchViewModel.CurrentSearchModule = SearchModule.Addition;
                    SearchViewModel.ExecuteSearch(product?.FirstOrDefault());
                }
                BarcodeItemSearchText = string.Empty;
            }
            // Focus goes back to the search view model after every call that gets past the session
            // check, whether or not a scan completed.
            SearchViewModel.Focus();
        }
    }
}
