using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SettingsBasicPanel.xaml
    /// </summary>
    public partial class SettingsBasicPanel : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsBasicPanel"/> class.
        /// </summary>
        public SettingsBasicPanel()
        {
            // Settings panel; the constructor only loads the markup.
            InitializeComponent();
        }
    }
}
