/*
 * Code-behind for a touch-layout user control that only loads the layout defined in its XAML.
 */
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for TabViewContentTouch.xaml
    /// </summary>
    public partial class TabViewContentTouch : UserControl
    {
        public TabViewContentTouch()
        {
            InitializeComponent();
        }
    }
}
