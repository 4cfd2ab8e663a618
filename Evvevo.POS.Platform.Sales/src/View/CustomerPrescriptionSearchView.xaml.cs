using System.Windows.Controls;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for CustomerPrescriptionSearchView.xaml
    /// </summary>
    public partial class CustomerPrescriptionSearchView : UserControl
    {
        #region "Constructor"

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerPrescriptionSearchView"/> class.
        /// </summary>
        public CustomerPrescriptionSearchView()
        {
            // Prescription search for a customer, with no logic beyond loading its XAML.
            InitializeComponent();
        }
        #endregion
    }
}
