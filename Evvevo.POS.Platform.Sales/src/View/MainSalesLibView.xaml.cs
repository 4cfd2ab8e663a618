/*
 * Hosts the sales library UI over the MainSalesLibViewModel singleton. The DataContext is set
 * before InitializeComponent, so XAML bindings resolve against it from the start.
 */
using System.Windows;
using System.Windows.Controls;

using Evvevo.POS.Platform.Sales.ViewModel;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for MainSalesLibView.xaml
    /// </summary>
    public partial class MainSalesLibView : UserControl
    {

        public MainSalesLibView()
        {
            this.DataContext = MainSalesLibViewModel.Instance;      
            InitializeComponent();
        }
    }
}
