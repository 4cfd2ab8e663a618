/*
 * Code-behind for a UserControl that sets the given ReprintViewModel as its data context before
 * its markup loads, leaving all behaviour to the bindings in that markup.
 */
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesMode.xaml
    /// </summary>
    public partial class SalesMode : UserControl
    {
        public SalesMode(ReprintViewModel model)
        {
            this.DataContext = model;
            this.InitializeComponent();
        }
    }
}
