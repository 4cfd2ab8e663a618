/*
 * Code-behind for the sales skeleton view, which does nothing beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesSkeletonView.xaml
    /// </summary>
    public partial class SalesSkeletonView : UserControl
    {
        public SalesSkeletonView()
        {
            InitializeComponent();
        }
    }
}
