/*
 * Displays its XAML layout bound to the given ReprintViewModel, which is set as DataContext before
 * InitializeComponent creates the bindings.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesReturnMode.xaml
    /// </summary>
    public partial class SalesReturnMode : UserControl
    {
        public SalesReturnMode(ReprintViewModel model)
        {
            this.DataContext = model;
            InitializeComponent();
        }
    }
}
