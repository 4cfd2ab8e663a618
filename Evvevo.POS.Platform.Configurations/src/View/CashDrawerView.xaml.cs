/*
 * Code-behind for the cash drawer settings view. It binds the view model and, when each of two
 * controls loads, asks that control for focus.
 */
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.Platform.Configurations.ViewModel;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for CashDrawerView.xaml
    /// </summary>
    public partial class CashDrawerView : UserControl
    {
        public CashDrawerView(CashDrawerViewModel cashDrawerViewModel)
        {
            InitializeComponent();
            DataContext = cashDrawerViewModel;
        }

        private void SeqText_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is requested first, then Focusable is set to true so the sequence text box can
            // take focus on later requests.
            SeqText.Focus();
            SeqText.Focusable = true;
        }

        private void EnableNowButton_Loaded(object sender, RoutedEventArgs e)
        {
            // This follows the same pattern as SeqText_Loaded, for the enable button.
            EnableNowButton.Focus();
            EnableNowButton.Focusable = true;
        }
    }
}
