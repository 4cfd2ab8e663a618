/*
 * Code-behind for a bill date view. The view model becomes the data context before the XAML loads.
 * On load, the control is made focusable and takes keyboard focus, then passes it into
 * DateSelection.
 */
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.View
{
    /// <summary>
    /// Interaction logic for BillDateView.xaml
    /// </summary>
    public partial class BillDateView : UserControl
    {
        public BillDateView(BillDateViewModel billDateViewModel)
        {
            this.DataContext = billDateViewModel;
            InitializeComponent();

        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            DateSelection.Focus();
        }
    }
}
