/*
 * Hosts the prescription-selection screen and binds it to the supplied view model as its data
 * context before the XAML loads.
 */
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.SalesCustomization.View
{
    /// <summary>
    /// Interaction logic for PrescriptionSelectionView.xaml
    /// </summary>
    public partial class PrescriptionSelectionView : UserControl
    {
        public PrescriptionSelectionView(PrescriptionSelectionViewModel prescriptionSelectionViewModel)
        {
            this.DataContext = prescriptionSelectionViewModel;
            InitializeComponent();
        }
    }
}
