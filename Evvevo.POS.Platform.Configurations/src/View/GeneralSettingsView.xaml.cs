/*
 * Code-behind for the general settings panel. On load it chooses the first focused control from
 * the view model's IsToggleButtonEnabled flag.
 */
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for GeneralSettingsView.xaml
    /// </summary>
    public partial class GeneralSettingsView : UserControl
    {
        public GeneralSettingsView(ConfigurationViewModel configurationViewModel)
        {
            InitializeComponent();
            DataContext = configurationViewModel;
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var model = this.DataContext as ConfigurationViewModel;
            // When the toggle is enabled, LanToggle gets focus. Otherwise LanguageCombo does. The
            // flag is read only once, at load time.
            if (model.IsToggleButtonEnabled)
            {
                LanToggle.Focus();
                Keyboard.Focus(LanToggle);
            }
            else
            {
                LanguageCombo.Focus();
                Keyboard.Focus(LanguageCombo);
            }
        }
    }
}
