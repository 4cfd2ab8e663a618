/*
 * Header view variant whose code-behind only loads its XAML components and sets no DataContext of
 * its own.
 */
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for HeaderViewWithClose.xaml
    /// </summary>
    public partial class HeaderViewWithClose : UserControl
    {
        public HeaderViewWithClose()
        {
            InitializeComponent();
        }
    }
}
