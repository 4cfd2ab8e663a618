/*
 * Code-behind for a user control whose content comes only from XAML.
 */
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class TabViewContent : UserControl
    {
        public TabViewContent()
        {
            InitializeComponent();
        }
    }
}
