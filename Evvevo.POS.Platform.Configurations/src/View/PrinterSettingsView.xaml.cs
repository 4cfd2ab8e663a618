/*
 * Code-behind for the printer settings panel bound to the configuration view model. On load, a
 * static application setting decides which printer combo box gets focus.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for PrinterSettingsView.xaml
    /// </summary>
    public partial class PrinterSettingsView : UserControl
    {
        public PrinterSettingsView(ConfigurationViewModel configurationViewModel)
        {
            InitializeComponent();
            DataContext = configurationViewModel;
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // AppSettings.WebReporter.AppType.ThirdPartyLoginAccess is read each time the control
            // loads. When it is false, TargetPrinterCombo is focused. When it is true,
            // PrinterCombo is focused.
            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                TargetPrinterCombo.Focus();
                Keyboard.Focus(TargetPrinterCombo);
            }
            else
            {
                PrinterCombo.Focus();
                Keyboard.Focus(PrinterCombo);
            }
        }
    }
}
