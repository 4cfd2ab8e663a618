using System.Windows.Controls; 

namespace Evvevo.POS.Platform.CommonClient.View
{ 
    /// <summary>
    /// Interaction logic for MenuSettingsBasicPanel.xaml
    /// </summary>
    public partial class MenuSettingsBasicPanel : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuSettingsBasicPanel"/> class.
        /// </summary>
        public MenuSettingsBasicPanel()
        {
            // Menu settings panel; the constructor only loads the markup.
            InitializeComponent(); 
        }
    }
}
