/*
 * Touch version of the sales screen: it registers the same shortcut key bindings as SalesView,
 * looked up under SalesView's type name, and keeps focus and splitter layout in step with the
 * shared BaseMainViewModel. OnFocus follows the same priority of pending actions as SalesView but
 * hands the final case to the search view model. Several handlers send focus to the open-session
 * button while a session is available. The splitter handlers recalculate the category panel width
 * while dragging and save the splitter position once it loses focus.
 */
using Evvevo.POS.Client.ViewModel;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using System.Reflection;
using System.Linq.Expressions;

namespace Evvevo.POS.Client.View
{

    /// <summary>
    /// Interaction logic for SaleTouchView.xaml
    /// </summary>
    public partial class SaleTouchView : UserControl
    {
        public SaleTouchView(BaseMainViewModel model)
        {
            DataContext = model;
            List<string> shortCutWords = new List<string>(){"search","SalesCart","Customer",
                "salesReturn","CashDrawer","lastSaleInfo", "createNew" };
            if (AppSettings.WebReporter.AppType.ShowRateHistoryShortcut)
            {
                shortCutWords.AddRange(new string[] { "rateHistory", "allCustomerRateHistory" });
            }
            // The type name given is SalesView's full name, so this screen reads the key
            // assignments stored for SalesView rather than any under its own name.
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.MainViewModel, "Evvevo.POS.Client.View.SalesView", true, shortCutWords, false, false));
            // Unlike SalesView, "search" is left out of the customization list here.
            InputBindings.AddRange(Evvevo.POS.Platform.SalesCustomization.Helpers.ShortcutBindings.GetBindingCollection(model.MainViewModel.SalesViewModel.SalesCustmizationViewModel, "Evvevo.POS.Client.View.SalesView", true, new List<string>(){ "holdBill","recallBill",
            "BillDiscount","ClearCart",
            "cashDiscount","percentageDiscount",
            "CashDrawer"}));
            InitializeComponent();
        }
        #region """_Public Methods_"""

        public void SalesViewLoaded(object sender, RoutedEventArgs e)
        {
            OnFocus();
        }

        /// <summary>
        /// Same order as SalesView.OnFocus: load SO, select customer, open session. The fallback
        /// lets the search view model place focus, and this method never gives the view keyboard
        /// focus or clears the bill selection.
        /// </summary>
        public void OnFocus()
        {
            BaseMainViewModel model = this.DataContext as BaseMainViewModel;
            if (model != null)
            {
                SalesViewModel summary = model?.MainViewModel?.SalesViewModel;

                if (summary != null && summary.LoadSOVisibility == Visibility.Visible)
                {
                    LoadSOButton.Focus();
                }
                else if (summary != null && summary.DisableBasedOnCustomerAvailable == Visibility.Visible)
                {
                    selectCustomerButton.Focus();
                }
                else if (summary != null && summary.OpenSessionContentVisibility == Visibility.Visible)
                {
                    OpenSessionButton.Focus();
                }
                else
                {
                    summary?.SearchViewModel?.Focus();
                }
            }
        }

        private void AutoSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                if (model != null)
                {
                    // The keypad is shown only when the virtual keyboard setting is Visible, and
                    // it is never hidden here.
                    if (model.MainViewModel.SalesViewModel.VirtualKeyboardVisibility == Visibility.Visible)
                    {
                        model.MainViewModel.SalesViewModel.HasVirtualKeypadVisibility = Visibility.Visible;
                    }
                }
            }
        }

        //====================================================================
        // <Summary>
        //To make Focus in Keyoard
        // <Summary>
        //===================================================================
        public void OnKeyboadFocus()
        {
            Focusable = true;
            Keyboard.Focus(this);
        }

        private void GridSplitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                if (model != null)
                {
                    // Runs on each drag step so the category panel width follows the splitter as
                    // it moves.
                    model.MainViewModel.SalesViewModel.CategoryProductsViewModel.CategoryProductsView.CalculateCategoryPanelWidth();
                }
            }
        }

        private void Splitter_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // TransformToAncestor needs the main window as an ancestor, so nothing is saved
                // when there is no main window; the position is stored before SetGridSplitterWidth
                // runs.
                if (Application.Current.MainWindow != null)
                {
                    AppSettings.WebReporter.GridSplitterWidth = this.Splitter.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, 0)).X;
                    if (DataContext != null)
                    {
                        BaseMainViewModel model = (DataContext as BaseMainViewModel);

                        if (model != null)
                        {
                            model.MainViewModel.SyncProcessViewModel.SetGridSplitterWidth();
                        }
                    }
                }
            }
            catch (Exception exe)
            {
                // Failures are logged with this method and swallowed, so losing focus never throws
                // out of the handler.
                Log.Error(ExceptionHandler.Exception(exe), MethodBase.GetCurrentMethod());
            }
        }

        private void SearchView_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                // Only on the sales page: the open-session warning is shown, then focus moves to
                // the open-session button if a session is available.
                if (model != null && model.MainViewModel.SalesViewModel.IsSalesPage)
                {
                    model.MainViewModel?.SalesViewModel?.ShowOpenSessionWarning();

                    if (model.MainViewModel.SalesViewModel.IsSessionAvialble)
                    {
                        OpenSessionButton.Focus();
                        OpenSessionButton.Focusable = true;
                    }
                }
            }
        }

        /// <summary>
        /// GotFocus bubbles, so focus landing on any child of the grid is sent to the open-session
        /// button while a session is available.
        /// </summary>
        private void Grid_GotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                if (model != null && model.MainViewModel.SalesViewModel.IsSessionAvialble)
                {
                    OpenSessionButton.Focus();
                    OpenSessionButton.Focusable = true;
                }
            }
        }

        #endregion

    }
}
