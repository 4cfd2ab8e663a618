using System.Windows.Controls;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Offer List View
    /// </summary>
    public partial class NearByOffers : UserControl
    {
        #region Constructor

        /// <summary>
        /// Constructor Of NearByOffers.
        /// </summary>
        public NearByOffers()
        {
            // The offer list has no code behind, and its data context comes from outside.
            InitializeComponent();
        }
        
        #endregion
    }
}
