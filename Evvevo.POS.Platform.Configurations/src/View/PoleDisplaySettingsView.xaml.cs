/*
 * Code-behind for the pole display settings view. It binds its view model and asks the port combo
 * box and the enable button for focus as each one loads.
 */
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for PoleDisplaySettingsView.xaml
    /// </summary>
    public partial class PoleDisplaySettingsView : UserControl
    {
        public PoleDisplaySettingsView(PoleDisplayViewModel poleDisplayViewModel)
        {
            InitializeComponent();
            DataContext = poleDisplayViewModel;
        }

        private void PortCombo_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus is requested, then Focusable is set so the combo box can take focus on later
            // requests.
            PortCombo.Focus();
            PortCombo.Focusable = true;
        }

        private void EnableNowButton_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // This follows the same pattern for the enable button.
            EnableNowButton.Focus();
            EnableNowButton.Focusable = true;
        }
    }
}
