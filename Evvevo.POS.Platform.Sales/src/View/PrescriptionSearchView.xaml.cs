using System.Windows.Controls;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for PrescriptionSearchView.xaml
    /// </summary>
    public partial class PrescriptionSearchView : UserControl
    {
        #region "Constructor"

        /// <summary>
        /// Initializes a new instance of the <see cref="PrescriptionSearchView"/> class.
        /// </summary>
        public PrescriptionSearchView()
        {
            // The XAML does all the work for this search view, and nothing else runs here.
            InitializeComponent();
        }
        #endregion

    }
}
