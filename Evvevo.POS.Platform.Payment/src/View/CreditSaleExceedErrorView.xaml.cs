/*
 * Code-behind for the credit-sale-exceeded error control; it builds the XAML and then sets the
 * given CreditSaleExceedViewModel as the data context for its bindings.
 */
using Evvevo.POS.Platform.Payment.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for CreditSaleExceedErrorView.xaml
    /// </summary>
    public partial class CreditSaleExceedErrorView : UserControl
    {
        public CreditSaleExceedErrorView(CreditSaleExceedViewModel model)
        {
            InitializeComponent();
            this.DataContext = model;
        }
    }
}
