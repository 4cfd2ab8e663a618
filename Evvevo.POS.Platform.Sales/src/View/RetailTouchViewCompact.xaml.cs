/*
 * Compact touch cart code-behind that sets IsDirectQuantityEdit on the BillGridLibViewModel in
 * DataContext whenever a grid cell begins editing. The flag is not cleared anywhere in this class.
 */
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for RetailTouchViewCompact.xaml
    /// </summary>
    public partial class RetailTouchViewCompact : UserControl
    {
        public RetailTouchViewCompact()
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
