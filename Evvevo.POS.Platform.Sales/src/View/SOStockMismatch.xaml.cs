/*
 * Shows the SOStockMismatchViewModel it is given. The constructor assigns it as DataContext before
 * InitializeComponent, so XAML bindings resolve against it from the start.
 */
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for SOStockMismatch.xaml
    /// </summary>
    public partial class SOStockMismatch : UserControl
    {
        public SOStockMismatch(SOStockMismatchViewModel model)
        {
            this.DataContext = model;
            InitializeComponent();
        }
    }
}
