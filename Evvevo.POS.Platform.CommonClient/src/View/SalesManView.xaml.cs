/*
 * Binds its XAML layout to the given SalesManViewModel, which is set as DataContext before
 * InitializeComponent creates the bindings.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesManView.xaml
    /// </summary>
    public partial class SalesManView : UserControl
    {
        public SalesManView(SalesManViewModel model)
        {
            this.DataContext = model;
            InitializeComponent();
        }
    }
}
