/*
 * Code-behind for the insurance claim control: it sets the given InsuranceClaimViewModel as data
 * context, then builds the XAML whose bindings read from that model.
 */
using Evvevo.POS.Platform.Payment.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for InsuranceClaimView.xaml
    /// </summary>
    public partial class InsuranceClaimView : UserControl
    {
        public InsuranceClaimView(InsuranceClaimViewModel insuranceClaimViewModel)
        {
            this.DataContext = insuranceClaimViewModel;
            InitializeComponent();
        }
    }
}
