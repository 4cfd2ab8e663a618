/*
 * Code-behind for the collection entry screen: a search box, a bill area that hosts the row grid,
 * an open-session button and a resizable splitter. The constructor prepares the shared view model
 * before the XAML is loaded. It marks the payment library for express tender, hides the sales
 * summary header and the toast messages, fills the totals, and adds only the listed shortcut
 * bindings. At run time the handlers move focus between the open-session button, the search box
 * and the hosted grid view. They treat search text that ends in a newline as a barcode scan and
 * keep the bill area's height within the cart area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for CollectionEntryView.xaml
    /// </summary>
    public partial class CollectionEntryView : UserControl
    {
        public CollectionEntryView(CollectionEntryViewModel collectionEntryView)
        {
            if (collectionEntryView?.Model?.PaymentViewModel != null)
            {
                // This flag is set on the payment library whenever a payment view model exists,
                // before the view is shown.
                collectionEntryView.Model.PaymentViewModel.PaymentLibraryAccess.IsExpressTender = true;
            }
            this.DataContext = collectionEntryView;


            if (collectionEntryView != null && collectionEntryView.Model != null && collectionEntryView.Model.TotalViewModel != null)
            {
                collectionEntryView.Model.TotalViewModel.SetVisibilityForSalesSummaryHeader = System.Windows.Visibility.Collapsed;
            }
            if (collectionEntryView != null)
            {
                collectionEntryView.AssignTotalViewModelData();

                collectionEntryView.ShowToastMsg = System.Windows.Visibility.Collapsed;
                collectionEntryView.ShowAlertToastMsg = System.Windows.Visibility.Collapsed;
                // Only the shortcuts named in this list are taken from the sales view's bindings
                // and attached to this control, so other sales shortcuts do not apply here.
                this.InputBindings.AddRange(Evvevo.POS.Platform.CommonClient.Helpers.ShortcutBindings.GetBindingCollection(collectionEntryView.Model.Model, "Evvevo.POS.Client.View.SalesView", false, new List<string>() { "Customer", "ClearCart", "CashDrawer", "CollectionEntrySearch", "collectionEntryClear", "selectCustomer","Payments","collectionEntryDelete","otherPayments" }, true, false));
            }

            // InitializeComponent runs last, after the DataContext and input bindings are set.
            InitializeComponent();
        }

        public void CollectionEntryViewLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.DataContext is CollectionEntryViewModel)
            {
                OnFocus();
            }
        } 

        
        /// <summary>
        /// If the open-session panel is visible, focus goes to the open-session button. Otherwise
        /// the selected sale is cleared and the search box is focused and emptied, ready for the
        /// next entry.
        /// </summary>
        public void OnFocus()
        {
            CollectionEntryViewModel model;
            if ((model = this.DataContext as CollectionEntryViewModel) != null)
            {
                if (model?.Model.OpenSessionContentVisibility == System.Windows.Visibility.Visible)
                {
                    OpenSessionButton.Focus();
                }
                else
                {
                    model.SelectedCollectionEntrySale = null;
                    AutoSearch.Focusable = true;
                    AutoSearch.Focus();
                    AutoSearch.Clear();
                }
            }
        }

        private void AutoSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab))
            {
                CollectionEntryViewModel model;
                if (this.DataContext != null && (model = this.DataContext as CollectionEntryViewModel) != null)
                {
                    // Up or Shift+Tab in the search box is passed to the view model's Focus(true),
                    // which decides where focus goes next.
                    model.Focus(true);
                }
            }
        }

        public void OnKeyboadFocus()
        {
            this.Focusable = true;
            Keyboard.Focus(this);
        }
        
        /// <summary>
        /// Forwards to SetBillGridFocus on the grid view hosted in BillView. The call does nothing
        /// when BillView holds any other content.
        /// </summary>
        public void MoveFocus(bool defaultValue = false, int index = -1)
        {
            CollectionEntrySelectionView model;
            if ((model = BillView.Content as CollectionEntrySelectionView) != null)
            {
                model.SetBillGridFocus(defaultValue, index);
            }
        }

        /// <summary>
        /// Scanner input is recognized by a trailing newline. For example, the text "12345"
        /// followed by a newline sets the scanner flag and runs ExecuteScan("12345"). The Replace
        /// removes every newline, not only the last one. Text that is empty after stripping sets
        /// the flag but runs no scan.
        /// </summary>
        private void AutoSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            CollectionEntryViewModel model;
            if ((model = this.DataContext as CollectionEntryViewModel) != null)
            {
                var lookUpTextBox = sender as Evvevo.POS.WPF.Shared.Controls.WatermarkTextBox;
                var skuText = lookUpTextBox.Text;
                if (skuText.EndsWith(Environment.NewLine))
                {
                    Core.Settings.AppSettings.WebReporter.IsBarcodeScannerInput = true;
                    skuText = skuText.Replace(Environment.NewLine, string.Empty);
                    if (!string.IsNullOrEmpty(skuText))
                    {
                        model.ExecuteScan(skuText);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, checking each child
        /// before that child's own subtree. It returns null when depObj is null or nothing matches.
        /// </summary>
        public T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childItem = FindVisualChild<T>(child);
                    if (childItem != null) return childItem;
                }
            }
            return null;
        }

        private void ContentPresenter_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollViewer scrollviewer;

            if((scrollviewer = e.OriginalSource as ScrollViewer) != null)
            {
                // The space left for the bill area is the cart height minus the search bar height.
                // Both branches of the keyboard check compute the same value.
                double keyboardvisiblegridheight = (keyboard.Visibility == System.Windows.Visibility.Collapsed ? SalesCart.ActualHeight - ItemSearch.ActualHeight : SalesCart.ActualHeight - ItemSearch.ActualHeight);
                double actualScrollHeight = scrollviewer.ActualHeight;

                // Heights are compared after truncation to int. With a 600 cart and an 80 search
                // bar, the limit is 520, so a 540.7 scroller (540) caps BillView at 520.
                if ((int)actualScrollHeight > (int)keyboardvisiblegridheight)
                {
                    BillView.Height = SalesCart.ActualHeight - ItemSearch.ActualHeight;
                }
                else
                {
                    if (scrollviewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Collapsed)
                    {
                        // NaN sets Height back to auto, letting the bill area size to its content
                        // once no vertical scrollbar is needed.
                        BillView.Height = double.NaN;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same rule as the scroll handler: the bill area is capped at the cart height
        /// minus the search bar height and otherwise sizes to its content.
        /// </summary>
        private void FullGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (BillView.ActualHeight > SalesCart.ActualHeight - ItemSearch.ActualHeight)
            {
                BillView.Height = SalesCart.ActualHeight - ItemSearch.ActualHeight;
            }
            else
            {
                BillView.Height = double.NaN;
            }
        }

        private void CollectionEntrySearchView_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            CollectionEntryViewModel model;
            if (this.DataContext != null && (model = this.DataContext as CollectionEntryViewModel) != null)
            {
                if (model.SelectedCollectionEntrySale != null)
                {
                    model.SelectedCollectionEntrySale = null;
                }

                // Applies the flyout settings and marks the customization flyout as closed
                // whenever the search view gains focus.
                model.Model.Model.SettingsBasicViewModel.FlyoutSetting();
                model.Model.SalesCustmizationViewModel.FlyoutSettingClose = true;

                model.GotFocus();
                // When a session is available, focus is moved from the search view to the
                // open-session button.
                if (model.Model.IsSessionAvialble)
                {
                    OpenSessionButton.Focus();
                    OpenSessionButton.Focusable = true;
                }
            }
        }

        private void CollectionEntrySearchView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Tab))
            {
                CollectionEntryViewModel model;
                if (this.DataContext != null && (model = this.DataContext as CollectionEntryViewModel) != null)
                {
                    // Selects the last sale, or null when the list is null or empty, and then
                    // moves focus to the tag container.
                    model.SelectedCollectionEntrySale = model.CollectionEntrySale?.LastOrDefault();
                    TagContainerBorder.Focusable = true;
                    TagContainerBorder.Focus();
                }
            }
        }

        private void Splitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {

            // Stores the splitter's left edge as an X offset in main-window coordinates, by
            // transforming its (0, 0) corner into that window's coordinate space.
            Evvevo.POS.Core.Settings.AppSettings.WebReporter.GridSplitterWidth = (Double)Splitter.TransformToAncestor(Application.Current.MainWindow).Transform(new Point(0, 0)).X;
        }
    }
}
