using System.Windows.Controls;

namespace Evvevo.POS.Platform.Menus.View
{
    public partial class HelpMenu :UserControl
    {
        public HelpMenu()
        {
            // Loads the XAML content: the help menu buttons in the ScrollViewer.
            InitializeComponent();
        }
    }
}
