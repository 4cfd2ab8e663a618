/*
 * Code-behind for a user control that only loads its layout from XAML, with no logic.
 */
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SaleTouchSkeletonView.xaml
    /// </summary>
    public partial class SaleTouchSkeletonView : UserControl
    {
        public SaleTouchSkeletonView()
        {
            InitializeComponent();
        }
    }
}
