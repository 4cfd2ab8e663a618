/*
 * Touch cart code-behind whose only logic flags the BillGridLibViewModel in DataContext as being
 * in a direct quantity edit whenever a grid cell begins editing. Nothing here clears the flag.
 */
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for RetailTouchView.xaml
    /// </summary>
    public partial class RetailTouchView : UserControl
    {
        public RetailTouchView()
        {
            InitializeComponent();
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            var billGridLibViewModel = this.DataContext as BillGridLibViewModel;
            if (billGridLibViewModel != null)
            {
                billGridLibViewModel.IsDirectQuantityEdit = true;
            }
        }
    }
}
