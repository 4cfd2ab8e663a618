/*
 * Hosts the keyboard-driven sales screen: it takes a BaseMainViewModel as DataContext, registers
 * shortcut key bindings from two helper collections, and keeps focus and layout in step with the
 * sales view model. Focus is steered by OnFocus, which sends it to the first shown pending action
 * (load SO, select customer, open session) and otherwise falls back to the item search box.
 * Several handlers send focus back to the open-session button while a session is available. Layout
 * handlers size the bill view against the cart, search box and tag container, and copy the left
 * panel and splitter widths into the view model and AppSettings.
 */
using Evvevo.POS.Client.ViewModel;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Controls;
using System.Windows.Media;

namespace Evvevo.POS.Client.View
{
    /// <summary>
    /// Interaction logic for SalesView.xaml
    /// </summary>
    public partial class SalesView : UserControl
    {
        /// <summary>
        /// Written only by TagContainer_IsVisibleChanged.
        /// </summary>
        private bool isTagContainerVisible { get; set; }

        public SalesView(BaseMainViewModel model)
        {
            DataContext = model;
            // Shortcut names requested from the helper; the two rate-history names are added only
            // when the app type enables that shortcut.
            List<string> shortCutWords = new List<string>(){"search","SalesCart","Customer",
                "salesReturn","CashDrawer","lastSaleInfo", "createNew" };
            if (AppSettings.WebReporter.AppType.ShowRateHistoryShortcut)
            {
                shortCutWords.AddRange(new string[] { "rateHistory", "allCustomerRateHistory" });
            }
            // Bindings are looked up under this type's full name, and SaleTouchView passes that
            // same name as a literal, so both screens read the same stored key assignments; all
            // bindings are added before InitializeComponent.
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.MainViewModel, this.GetType().ToString(), true, shortCutWords, false, false));
            // A second set comes from the customization helper and is bound to the customization
            // view model, covering bill-level actions such as hold, recall, clear and discounts.
            InputBindings.AddRange(Evvevo.POS.Platform.SalesCustomization.Helpers.ShortcutBindings.GetBindingCollection(model.MainViewModel.SalesViewModel.SalesCustmizationViewModel, this.GetType().ToString(), true, new List<string>(){ "holdBill","recallBill",
            "BillDiscount","ClearCart",
            "cashDiscount","percentageDiscount",
            "search","CashDrawer"}));
            InitializeComponent();
            // Static system event: when display settings change, the left panel width is recorded
            // again so the stored column width matches the new layout.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            // Hooked on PreviewKeyDown so the view sees keys on their way down, before child
            // controls handle them.
            PreviewKeyDown += CloseOnEscape;
        }

        #region """_Public Methods_"""

        /// <summary>
        /// Same width sync as SalesViewLoaded, and it only runs when a search view model exists.
        /// </summary>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                if (model != null)
                {
                    if (model.MainViewModel?.SalesViewModel?.SearchViewModel != null)
                    {
                        model.MainViewModel.SalesViewModel.StandardUserFirstColumnWidth = this.LeftPanel.ActualWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Despite its name, this reacts only to Shift+Down, which moves focus to the item search
        /// box from anywhere in the view; Escape is not handled here.
        /// </summary>
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down)
            {
                ItemSearch.Focus();
            }
        }

        /// <summary>
        /// Runs OnFocus first, then stores the left panel's laid-out width as
        /// StandardUserFirstColumnWidth.
        /// </summary>
        public void SalesViewLoaded(object sender, RoutedEventArgs e)
        {
            OnFocus();

            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                if (model != null)
                {
                    if (model.MainViewModel?.SalesViewModel?.SearchViewModel != null)
                    {
                        model.MainViewModel.SalesViewModel.StandardUserFirstColumnWidth = this.LeftPanel.ActualWidth;
                    }
                }
            }
        }
        /// <summary>
        /// Pulls keyboard focus off the search box by making the tag container border focusable and
        /// focusing it; it does nothing when there is no search view model.
        /// </summary>
        public void RemoveSearchFocus()
        {
            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                if (model != null)
                {
                    if (model.MainViewModel?.SalesViewModel?.SearchViewModel != null)
                    {
                        TagContainerBorder.Focusable = true;
                        TagContainerBorder.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Picks one focus target by priority: the load SO button, then the select customer button,
        /// then the open session button, each only when its visibility flag is Visible. Otherwise
        /// it clears the selected bill item and focuses an emptied search box. When
        /// isDirectBillGridUpdate is true, the view itself is not given keyboard focus first.
        /// </summary>
        public void OnFocus(bool isDirectBillGridUpdate = false)
        {
            if (!isDirectBillGridUpdate)
            {
                Focusable = true;
                Keyboard.Focus(this);
            }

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
                    // Clearing the selected bill item and the search text leaves the screen ready
                    // for the next item entry.
                    model.MainViewModel.SalesViewModel.BillGridViewModel.SelectedBillItem = null;
                    ItemSearch.Focusable = true;
                    ItemSearch.Focus();
                    ItemSearch.Clear();
                }
            }
        }

        /// <summary>
        /// Focuses the whole view without choosing a child, so the view's own input bindings
        /// receive keys.
        /// </summary>
        public void OnKeyboadFocus()
        {
            Focusable = true;
            Keyboard.Focus(this);
        }

        #endregion

        #region """--------Event--------"""
        private void FlyoutSettings_Loaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Sets the customer info margin according to whether the scrolled viewer shows, or could
        /// show, a vertical scroll bar; with AlwaysOnScrollBar off, the margin is always
        /// ZeroMargin.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            BaseMainViewModel model = this.DataContext as BaseMainViewModel;

            if (model != null)
            {
                ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;

                if (scrollViewer != null)
                {
                    if (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                    {
                        // Any one of these means the content overflows, has been scrolled, or the
                        // bar is already drawn, so the RightFiveMargin resource is used.
                        if (scrollViewer.ScrollableHeight > 0 || scrollViewer.ViewportHeight < scrollViewer.ExtentHeight || scrollViewer.VerticalOffset != 0 || scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                        {
                            model.MainViewModel.SalesViewModel.CustomerInfoScrollMargin = (Thickness)Application.Current.Resources["RightFiveMargin"];
                        }
                        else
                        {
                            model.MainViewModel.SalesViewModel.CustomerInfoScrollMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                        }
                    }
                    else
                    {
                        model.MainViewModel.SalesViewModel.CustomerInfoScrollMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                    }
                }
            }
        }

        /// <summary>
        /// After the splitter loses focus, asks the sync view model to set the splitter width, then
        /// records the left panel width.
        /// </summary>
        private void GridSplitter_LostFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                if (model != null)
                {
                    model.MainViewModel.SyncProcessViewModel.SetGridSplitterWidth();
                    if (model.MainViewModel?.SalesViewModel?.SearchViewModel != null)
                    {
                        model.MainViewModel.SalesViewModel.StandardUserFirstColumnWidth = this.LeftPanel.ActualWidth;
                    }

                }
            }
        }

        private void Splitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Stores the splitter's horizontal position in main window coordinates on every drag
            // step; for example, a splitter whose left edge sits 640 px from the window's left
            // edge gives GridSplitterWidth 640.
            AppSettings.WebReporter.GridSplitterWidth = this.Splitter.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, 0)).X;
        }

        #region """--------Scroll Calculation--------"""

        private void BillView_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = e.OriginalSource as ScrollViewer;
            if (scrollViewer != null)
            {
                // Space left for the bill view; the tag container is subtracted only when
                // PriceLevel is visible and the keyboard is collapsed. For example, with cart 800,
                // search 40 and tags 60 this gives 700, otherwise 760.
                double totalHeight = (PriceLevel.Visibility == Visibility.Visible && keyboard.Visibility == Visibility.Collapsed) ? SalesCart.ActualHeight - (ItemSearch.ActualHeight + TagContainer.ActualHeight) : SalesCart.ActualHeight - (ItemSearch.ActualHeight);
                // Continuing that example, a viewer taller than 760 pins the bill view to 760
                // (cart minus search).
                if (scrollViewer.ActualHeight - TagContainer.ActualHeight > totalHeight)
                {
                    BillView.Height = SalesCart.ActualHeight - (ItemSearch.ActualHeight);
                }
                else if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Collapsed)
                {
                    // Hidden rather than Collapsed keeps the border's layout space, so the rows do
                    // not shift; NaN returns the bill view to auto height.
                    ItemSearchBorder.Visibility = Visibility.Hidden;
                    BillView.Height = double.NaN;
                }
                if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                {
                    ItemSearchBorder.Visibility = Visibility.Visible;
                }
            }
        }

        private void SalesCart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Caps the bill view when it would push past the space left by the tag container and
            // search box. For example, with cart 800, tags 60 and search 40, a bill view taller
            // than 700 is set to 760; otherwise it sizes to its content.
            if (BillView.ActualHeight > SalesCart.ActualHeight - TagContainer.ActualHeight - (ItemSearch.ActualHeight))
            {
                BillView.Height = SalesCart.ActualHeight - (ItemSearch.ActualHeight);
            }
            else
            {
                BillView.Height = double.NaN;
            }
        }

        #endregion

        // Handle Up Arrow Key to Select Bill Grid, while Search TextBox is Focused
        private void ItemSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up, or Shift+Tab, hands focus to the bill grid through its view model, and the key
            // is not marked handled.
            if (e.Key == Key.Up ||(e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab))
            {
                if (DataContext != null)
                {
                    BaseMainViewModel model = DataContext as BaseMainViewModel;

                    if (model != null)
                    {
                        model.MainViewModel.SalesViewModel.BillGridViewModel.Focus(true, -1);
                    }
                }
            }
            // Enter ends a code as a scanner ends it: the text with its line break goes to the item
            // addition, which adds a single match and opens the spotlight search otherwise; the box
            // is then cleared for the next code.
            else if (e.Key == Key.Return && DataContext is BaseMainViewModel main)
            {
                main.MainViewModel.SalesViewModel.AddItemCommand.Execute(ItemSearch.Text + Environment.NewLine);
                ItemSearch.Clear();
                e.Handled = true;
            }
        }

        private void ItemSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                if (model != null)
                {
                    // Focusing the search box closes the settings flyout state before the search
                    // view model is told it has focus.
                    model.MainViewModel.SettingsBasicViewModel.FlyoutSetting();
                    model.MainViewModel.SalesViewModel.SalesCustmizationViewModel.FlyoutSettingClose = true;

                    model.MainViewModel.SalesViewModel.SearchViewModel.GotFocus();

                    // While a session is available, focus is moved on to the open-session button,
                    // so keyboard entry starts there instead of in the search box.
                    if (model.MainViewModel?.SalesViewModel?.SearchViewModel != null && model.MainViewModel.SalesViewModel.IsSessionAvialble)
                    {
                        OpenSessionButton.Focus();
                        OpenSessionButton.Focusable = true;
                    }
                }
            }
        }

        #endregion

        private void TagContainer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reads Visibility, not IsVisible. If tags are shown and the bill view fits below
            // them, its height is frozen at its current value; a zero-height bill view is switched
            // back to auto height.
            if (TagContainer.Visibility == Visibility.Visible && BillView.ActualHeight < SalesCart.ActualHeight - TagContainer.ActualHeight)
            {

                isTagContainerVisible = true;
                BillView.Height = BillView.ActualHeight;
            }
            else if (BillView.ActualHeight == 0)
            {
                isTagContainerVisible = true;
                BillView.Height = double.NaN;
            }
            else
            {
                isTagContainerVisible = false;
            }
        }

        private void OnScreenKeyboard_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void ItemSearch_TextInput(object sender, TextCompositionEventArgs e)
        {
        }

        /// <summary>
        /// Re-runs the open-session focus grab whenever that button's visibility flips; once the
        /// session is open and the button hides, the screen's focus goes where OnFocus puts it.
        /// </summary>
        private void OpenSessionButton_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                BaseMainViewModel model = (DataContext as BaseMainViewModel);

                if (model != null)
                {
                    // Same condition as ItemSearch_GotFocus; the else branch runs only once the
                    // button is hidden.
                    if (model.MainViewModel?.SalesViewModel?.SearchViewModel != null && model.MainViewModel.SalesViewModel.IsSessionAvialble)
                    {
                        OpenSessionButton.Focus();
                        OpenSessionButton.Focusable = true;
                    }
                    else if (!OpenSessionButton.IsVisible)
                    {
                        OnFocus();
                    }
                }
            }
        }
    }
}
