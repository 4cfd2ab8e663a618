/*
 * Hosts the bill-remarks editor: the view model passed in becomes the data context before the XAML
 * loads, and on load keyboard focus goes to the remarks field.
 */
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.View
{
    /// <summary>
    /// Interaction logic for BillRemarksView.xaml
    /// </summary>
    public partial class BillRemarksView : UserControl
    {
        public BillRemarksView(BillRemarksViewModel billRemarksViewModel)
        {
            this.DataContext = billRemarksViewModel;
            InitializeComponent();
        }
        private void BillRemarks_Loaded(object sender, RoutedEventArgs e)
        {
            // The control is made focusable so Keyboard.Focus can accept it before focus moves on
            // to the inner BillRemarks field.
            this.Focusable = true;
            Keyboard.Focus(this);
            BillRemarks.Focus();
        }
    }
}
