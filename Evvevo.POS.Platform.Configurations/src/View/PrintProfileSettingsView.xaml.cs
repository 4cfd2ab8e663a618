/*
 * Code-behind for the print profile settings view. It only builds its XAML tree and sets no data
 * context of its own.
 */
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for PrintProfileSettingsView.xaml
    /// </summary>
    public partial class PrintProfileSettingsView : UserControl
    {
        public PrintProfileSettingsView()
        {
            InitializeComponent();
        }
    }
}
