/*
 * Code-behind for the credit-sale-exceeded warning control; it builds the XAML, then binds the
 * same CreditSaleExceedViewModel type that the error view uses.
 */
using Evvevo.POS.Platform.Payment.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for CreditSaleExceedWarningView.xaml
    /// </summary>
    public partial class CreditSaleExceedWarningView : UserControl
    {
        public CreditSaleExceedWarningView(CreditSaleExceedViewModel model)
        {
            InitializeComponent();
            this.DataContext = model;
        }
    }
}
