/*
 * Hosts the snap view, bound to the view model passed in before its XAML is built.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SnapView.xaml
    /// </summary>
    public partial class SnapView : UserControl
    {
        public SnapView(SnapViewModel snapViewModel)
        {
            DataContext = snapViewModel;
            InitializeComponent();
        }
    }
}
