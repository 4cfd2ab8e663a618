/*
 * Code-behind for the advance cash-in-hand control. It binds the given view model before building
 * the XAML. When the cash text box loads, it makes the control focusable, gives the control
 * keyboard focus and then moves focus into the text box.
 */
using Evvevo.POS.Platform.Payment.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for AdvanceCashHand.xaml
    /// </summary>
    public partial class AdvanceCashHand : UserControl
    {
        public AdvanceCashHand(AdvanceCashHandViewModel cashHandViewModel)
        {
            DataContext = cashHandViewModel;
            InitializeComponent();
        }
        private void CashInHandTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            this.CashInHandTextBox.Focus();
        }
    }
}
