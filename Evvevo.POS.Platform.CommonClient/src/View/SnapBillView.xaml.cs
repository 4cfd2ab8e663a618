/*
 * Hosts the snap bill view, bound to the view model passed in, and on load can replace two header
 * font sizes in its resources with shared settings.
 */
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SnapBillView.xaml
    /// </summary>
    public partial class SnapBillView : UserControl
    {
        public SnapBillView(SnapBillViewModel snapViewModel)
        {
            DataContext = snapViewModel;
            InitializeComponent();
        }



        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The font override applies only when SnapViewFont is set; otherwise the sizes defined
            // in the control's own resources stay in effect.
            if (DataContext is SnapBillViewModel)
            {
                if (ClientHelper.SnapViewFont != null)
                {
                    // The values go into this control's own resources, so only this view and its
                    // children see them.
                    Resources["HeaderFontSize"] = ClientHelper.SnapViewFont.HeaderFontSize;
                    Resources["SecondaryHeaderFontSize"] = ClientHelper.SnapViewFont.SecondaryHeaderFontSize;
                }
            }
        }
    }
}
