/*
 * Code-behind for a UserControl whose only work is to set the given ReprintViewModel as its data
 * context before loading its markup, so all behaviour comes from bindings.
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
    /// Interaction logic for ReprintReceiptMode.xaml
    /// </summary>
    public partial class ReprintReceiptMode : UserControl
    {
        public ReprintReceiptMode(ReprintViewModel model)
        {
            this.DataContext = model;
            this.InitializeComponent();
        }
    }
}
