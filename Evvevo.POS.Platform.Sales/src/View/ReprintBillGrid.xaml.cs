/*
 * A bill grid user control that can receive its BillGridLibViewModel through the constructor and
 * swallows left mouse presses on SkuViewGrid.
 */
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Evvevo.POS.Platform.Sales.View
{
    public partial class ReprintBillGrid : UserControl
    {
        public ReprintBillGrid()
        {
            InitializeComponent();
        }
        public ReprintBillGrid(BillGridLibViewModel billGridLibViewModel)
        {
            // DataContext is assigned before InitializeComponent, so XAML bindings resolve against
            // the view model as soon as they are created.
            this.DataContext = billGridLibViewModel;
            InitializeComponent();
        }

        private void SkuViewGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops the routed event from bubbling to ancestor elements.
            e.Handled = true;
        }
    }
}
