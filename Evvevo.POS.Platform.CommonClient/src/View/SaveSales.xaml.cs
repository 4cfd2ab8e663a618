/*
 * Code-behind for the Touch screen that saves sales. The constructor sets the view model as
 * DataContext and registers keyboard shortcuts before the XAML loads. The key handler clears the
 * bill grid's selected item. Loaded sets the header logo and focuses the main grid. Two handlers
 * forward mouse-wheel input to the outer scroll viewer and set the right margin to match the
 * vertical scrollbar.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Payment.View;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SaveSales.xaml
    /// Save sales in Touch
    /// </summary>
    public partial class SaveSales : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SaveSales"/> class.
        /// </summary>
        public SaveSales(SaveSalesViewModel model)
        {
            // The DataContext is set before InitializeComponent, so bindings created while the
            // XAML loads already see the view model.
            this.DataContext = model;
            // Panel width and shortcuts are applied only when the nested model chain exists;
            // otherwise the control still loads, but without these bindings.
            if (model?.Model?.Model != null)
            {
                model.Model.Model.SalesViewModel?.SetMinWidthForPanel();
                // Shortcut bindings are pulled from two scopes: this screen's own, with one filter
                // entry, and the sales view's, with four entries, so those keys also work here.
                InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model.Model, "Evvevo.POS.Platform.CommonClient.View.SaveSales", isGlobal: true, filters: new List<string> { "SaveSalesCashDrawer" }));
                InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model.Model, "Evvevo.POS.Client.View.SalesView", isGlobal: true, filters: new List<string> { "invoices", "transactions", "settings", "viewShortcuts" }));
            }
            InitializeComponent();
            // PreviewKeyDown tunnels, so this handler sees each key before the focused child does.
            PreviewKeyDown += CloseOnEscape;
        }
        /// <summary>
        /// The key is never tested, so every previewed key clears the bill grid's selected item,
        /// provided the view model, its Model and the grid customization model are all non-null.
        /// </summary>
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            if (this.DataContext is ViewModel.SaveSalesViewModel saveSalesViewModel && saveSalesViewModel != null && saveSalesViewModel.Model != null && saveSalesViewModel.Model.BillGridCustomizationViewModel != null)
            {
                saveSalesViewModel.Model.BillGridCustomizationViewModel.SelectedBillItem = null;
            }
        }
        /// <summary>
        /// Handles the Loaded event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext is SaveSalesViewModel saveSalesViewModel && saveSalesViewModel != null && saveSalesViewModel.Model != null)
            {
                saveSalesViewModel.Model.SetHeaderLogo();
            }
            // Focus goes to MainGrid even without a view model, so key presses route through this
            // control and reach its InputBindings.
            MainGrid.Focus();
        }

        private void TotalView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new args object copies the device, timestamp and delta and is retagged as
            // MouseWheelEvent. Raising it on ScrollViewer makes the wheel over the totals area
            // scroll the outer viewer.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            ScrollViewer.RaiseEvent(eventArg);
        }
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (this.DataContext is SaveSalesViewModel saveSalesViewModel && saveSalesViewModel != null)
            {
                // OriginalSource is used because ScrollChanged can bubble up from nested scroll
                // viewers.
                if (e.OriginalSource is ScrollViewer scrollViewer && scrollViewer != null)
                {
                    // With AlwaysOnScrollBar on and the vertical bar shown, the margin becomes
                    // (0,0,8,0), leaving an 8-unit gap on the right. In every other case it is
                    // reset to zero.
                    if (Core.Settings.ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                    {
                        if (scrollViewer.ComputedVerticalScrollBarVisibility == System.Windows.Visibility.Visible)
                        {
                            saveSalesViewModel.ScrollViewerMargin = new Thickness(0, 0, 8, 0);
                        }
                        else
                        {
                            saveSalesViewModel.ScrollViewerMargin = new Thickness(0, 0, 0, 0);
                        }
                    }
                    else
                    {
                        saveSalesViewModel.ScrollViewerMargin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }
    }
}
