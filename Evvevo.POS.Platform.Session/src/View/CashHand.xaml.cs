/*
 * Shows the cash-in-hand entry bound to a CashHandViewModel and, once its text box loads, puts
 * keyboard focus straight into that box.
 */
using Evvevo.POS.Platform.Session.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Session.View
{
    /// <summary>
    /// Interaction logic for CashHand.xaml
    /// </summary>
    public partial class CashHand : UserControl
    {
        /// <summary>
        /// CashHand
        /// </summary>
        /// <param name="cashHandViewModel"></param>
        public CashHand(CashHandViewModel cashHandViewModel)
        {
            DataContext = cashHandViewModel;
            InitializeComponent();
        }

        private void CashInHandTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The control must be focusable before Keyboard.Focus can take it; focus then passes
            // on to the text box.
            Focusable = true;
            Keyboard.Focus(this);
            CashInHandTextBox.Focus();
        }
    }
}
