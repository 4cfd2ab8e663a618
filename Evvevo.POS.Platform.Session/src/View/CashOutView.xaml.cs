/*
 * Shows the cash-out entry bound to a CashOutViewModel, adds shortcut keys for it, and puts focus
 * on the amount field once loaded.
 */
using Evvevo.POS.Platform.Session.Helpers;
using Evvevo.POS.Platform.Session.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Session.View
{
    /// <summary>
    /// Interaction logic for CashOutView.xaml
    /// </summary>
    public partial class CashOutView : UserControl
    {
        /// <summary>
        /// CashOutView
        /// </summary>
        /// <param name="cashOutViewModel"></param>
        public CashOutView(CashOutViewModel cashOutViewModel)
        {
            DataContext = cashOutViewModel;
            // Keys are built from the SalesView shortcut set, passing the "openSession" name list
            // and this view model, and only act while focus is inside this control.
            InputBindings.AddRange(ShortcutBindings.GetBindingCollection("Evvevo.POS.Client.View.SalesView", new List<string> { "openSession" }, null, cashOutViewModel));
            InitializeComponent();
        }

        private void CashOut_Loaded(object sender, RoutedEventArgs e)
        {
            // The control must be focusable before Keyboard.Focus can take it; focus then moves on
            // to the amount field.
            Focusable = true;
            Keyboard.Focus(this);
            UIAmount.Focus();
        }
    }
}
