/*
 * Implements ICommonClientBridge mostly by forwarding properties and calls to a wrapped
 * BaseMainViewModel, so shared code can drive the client's views without knowing its types. It
 * also handles WPF main-window activation, showing and closing the window, toast display and a few
 * lookups (branding, version, sales mediator). All view state lives in Model; the toast properties
 * write straight through to it, and a timed task later collapses both toasts.
 */
using Evvevo.POS.Client.Helpers;
using Evvevo.POS.Client.Settings;
using Evvevo.POS.Client.View;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.LibraryHelper.VerticalSales;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.SalesCustomization;
using Evvevo.POS.Platform.SalesRetail.Helper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.DataAccess.BusinessAccess;

namespace Evvevo.POS.Client.ViewModel
{
    /// <summary>
    /// The bridge holds no state of its own beyond Model, so replacing Model redirects every
    /// forwarded member.
    /// </summary>
    public class CommonClientBridge : ICommonClientBridge
    {
        public CommonClientBridge(BaseMainViewModel baseMainViewModel)
        {
            Model = baseMainViewModel;
        }

        /// <summary>
        /// Must be set before any forwarding member is used, because each one dereferences it.
        /// </summary>
        public BaseMainViewModel Model { get; set; }

        public object Content { get => Model.Content; set => Model.Content = value; }

        /// <summary>
        /// The alert toast uses this pair (ToastAlertMsg with ShowToastMessage), while the success
        /// toast uses the similarly named pair below.
        /// </summary>
        public string ToastAlertMsg { get => Model.ToastAlertMsg; set => Model.ToastAlertMsg = value; }
        public Visibility ShowToastMessage { get => Model.ShowToastMessage; set => Model.ShowToastMessage = value; }

        public string ToastAlertMessage { get => Model.ToastAlertMessage; set => Model.ToastAlertMessage = value; }
        public Visibility ShowToastMsg { get => Model.ShowToastMsg; set => Model.ShowToastMsg = value; }

        /// <summary>
        /// Both checks inspect the type of the current content, so they change as soon as Content
        /// is reassigned.
        /// </summary>
        public bool IsSaleCartReturnView => Model.Content is SalesCartReturnView;
        public bool IsSaleTouchView => Model.Content is SaleTouchView;

        public object GetView(object view = null)
        {
            return Model.GetView(view);
        }

        public void CurrentViewOnFocus(bool isDirectBillGridUpdate = false, bool isRemoveSearchFocus = false)
        {
            Model.CurrentViewOnFocus(isDirectBillGridUpdate, isRemoveSearchFocus);
        }

        public void MoveScrollFocusToTop()
        {
            Model.MoveScrollFocusToTop();
        }

        public void MoveLastScrollFocus()
        {
            Model.MoveLastScrollFocus();
        }

        public void CurrentViewBillGridFocus(bool defaultValue = false, int index = -1)
        {
            Model.CurrentViewBillGridFocus(defaultValue, index);
        }

        public string GetBrandingConstants(string value)
        {
            return BaseClientHelper.GetBrandingConstants(value);
        }

        public void ActivateAppForLogin()
        {
            // Setting Topmost to true and then false brings the window to the front of the z-order
            // without leaving it pinned above other windows.
            Application.Current.MainWindow.Activate();
            Application.Current.MainWindow.Topmost = true;
            Application.Current.MainWindow.Topmost = false;
            Application.Current.MainWindow.Focus();
        }

        /// <summary>
        /// Focus to other window
        /// </summary>
        public void ActivateAppFromBrowser()
        {
            Window window = Application.Current.MainWindow;
            // Same Topmost toggle as in ActivateAppForLogin, but focus is set before Activate
            // here.
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
            window.Activate();
        }

        /// <summary>
        /// To show only main window even after login window is opend which is hidded previously
        /// </summary>
        public void ShowOnlyMainWindow()
        {
            Window window = Application.Current.MainWindow;
            window.Show();
        }

        /// <summary>
        /// Display alert toast notifiaction validation msg
        /// </summary>
        /// <param name="message"></param>
        public void ShowAlertToast(string message)
        {
            ToastAlertMsg = message;
            // Collapsing first makes the Visible assignment a real change even when the toast is
            // already showing, so bindings see a fresh update.
            ShowToastMessage = Visibility.Collapsed;
            ShowToastMessage = Visibility.Visible;
            // The delay task is not awaited, so this returns at once and the hide runs about 3000
            // ms later.
            _ = HideTextBlockAfterDelayAsync(3000);
        }

        /// <summary>
        /// Display alert toast notifiaction success msg
        /// </summary>
        /// <param name="message"></param>
        public void ShowSuccessToast(string message)
        {
            ToastAlertMessage = message;
            ShowToastMsg = Visibility.Collapsed;
            ShowToastMsg = Visibility.Visible;
            _ = HideTextBlockAfterDelayAsync(3000);
        }

        public async Task HideTextBlockAfterDelayAsync(int delayMilliseconds)
        {
            await Task.Delay(delayMilliseconds);
            // Each finished delay collapses both toasts, whichever call started it.
            ShowToastMessage = Visibility.Collapsed;
            ShowToastMsg = Visibility.Collapsed;
        }

        public void RemoveShipTo(bool remove)
        {
            // Inverted mapping: remove = true gives Collapsed, remove = false gives Visible.
            Model.MainViewModel.SalesViewModel.DeliveryViewModel.RemoveShipToVisiblity = !remove ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Activate only main window
        /// </summary>
        public void ActivateOnlyMainWindow()
        {
            Window window = Application.Current.MainWindow;
            window.Activate();
        }

        /// <summary>
        /// To Invoke MainWindow Close only
        /// </summary>
        public void InvokeMainWindowClose()
        {
            // Invoke runs the close synchronously on the UI thread, so this can be called from a
            // background thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.MainWindow.Close();
            }
            );
        }

        /// <summary>
        /// To Invoke peripherals
        /// </summary>
        public void InvokePeripherals()
        {
            // The application name and install path come from the branding constants; the meaning
            // of the final true flag lies in PeripheralsHelper.
            PeripheralsHelper.InvokePeripherals(BrandingConstants.PeripheralsApplicationName, BrandingConstants.PeripheralsInstallationPath, true);
        }

        /// <summary>
        /// Assigning sale cart view as the main content
        /// </summary>
        public void AssignSaleCartContent()
        {
            // GetView with no argument is passed to AssignNewContent to make the sale cart view
            // the main content.
            Model.MainViewModel.AssignNewContent(Model.GetView());
        }

        public ISalesVerticalMediater GetSalesVerticalMediater()
        {
            // A new RetailSalesMediater is created on every call, and none is cached.
            return new RetailSalesMediater();
        }

        public string GetProductVersion()
        {
            // The null-conditional chain returns null instead of throwing when any part of the
            // version is unavailable.
            return System.Reflection.Assembly.GetExecutingAssembly()?.GetName()?.Version?.ToString();
        }
        public void NewSalesModelCreation()
        {
        }

        public void OrdertypeSelection(bool isFromShortcut)
        {
        }
    }
}
