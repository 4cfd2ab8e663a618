/*
 * Code-behind for a WPF view over a bulk-order view model. The constructor sets the data context,
 * binds an F5 key gesture to moving focus to the customer search box, and subscribes to the
 * model's property changes. It then calls InitializeComponent to build the named controls. A
 * CustomerOrders change refreshes that list. Wheel events from inner items controls are re-raised
 * on their parent.
 */
#region using

using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Platform.BulkSalesOrder.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;

#endregion

namespace Evvevo.POS.Platform.BulkSalesOrder.View
{
    /// <summary>
    /// Interaction logic for BulkOrderView.xaml
    /// </summary>
    public partial class BulkOrderView
    {
        public BulkOrderView(BulkOrderViewModel model)
        {
            DataContext = model;
            var focusSearchCommand = new RelayCommand(FocusCustomerSearch);
            var keyShortcut = new CoreHelper.DataBase.Models.Shortcut { Key = Key.F5.ToString() };
            var bind = new KeyBinding(focusSearchCommand, ShortCutHelper.GetKeyGesture(keyShortcut)?.Result);
            InputBindings.Add(bind);
            model.PropertyChanged += Model_PropertyChanged;
            InitializeComponent();
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The string must match the property name the model raises exactly; Refresh re-reads
            // the bound items.
            if (e.PropertyName == "CustomerOrders")
            {
                this.CustomerOrders.Items.Refresh();
            }
        }

        /// <summary>
        /// Passes the mouse wheel on to the parent element so that it scrolls the list.
        /// </summary>
        private void ItemsControl_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Marking the original handled stops the inner control from consuming the wheel;
                // the copy is raised on the parent instead.
                e.Handled = true;
                MouseWheelEventArgs eventArg = new System.Windows.Input.MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                var source = ((Control)sender).Parent as UIElement;
                source.RaiseEvent(eventArg);
            }
        }

        private void FocusCustomerSearch()
        {
            // Focusable is set first because an element that cannot take focus ignores
            // Keyboard.Focus.
            CustomerSearch.Focusable = true;
            Keyboard.Focus(CustomerSearch);
            CustomerSearch.Focus();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            FocusCustomerSearch();
        }
    }
}
