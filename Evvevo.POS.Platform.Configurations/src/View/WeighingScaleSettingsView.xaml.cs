/*
 * Hosts the weighing scale settings screen and binds it to the view model passed in. When the port
 * combo box or the enable button finishes loading, it takes keyboard focus.
 */
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for WeighingScaleSettingsView.xaml
    /// </summary>
    public partial class WeighingScaleSettingsView : UserControl
    {
        public WeighingScaleSettingsView(WeighingScaleViewModel weighingScaleViewModel)
        {
            InitializeComponent();
            // XAML bindings resolve against this view model from here on.
            DataContext = weighingScaleViewModel;
        }

        private void PortCombo_Loaded(object sender, RoutedEventArgs e)
        {
            //For Winform short cut keys.........
            PortCombo.Focus();
            // Both load handlers call Focus, so whichever control loads last ends up holding
            // focus.
            PortCombo.Focusable = true;
        }

        private void EnableNowButton_Loaded(object sender, RoutedEventArgs e)
        {
            //For Winform short cut keys.........
            EnableNowButton.Focus();
            EnableNowButton.Focusable = true;
        }
    }
}
