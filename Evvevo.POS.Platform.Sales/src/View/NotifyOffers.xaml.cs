using System.Windows.Controls;
using Evvevo.POS.Platform.Sales.ViewModel;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Offernotify view
    /// </summary>
    public partial class NotifyOffers : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyOffers"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public NotifyOffers(NotifyOffersViewModel model)
        {
            //Initializing data context
            DataContext = model;
            // DataContext is set before InitializeComponent so bindings resolve against the model
            // when the XAML is first loaded.
            InitializeComponent();
        }

        #endregion
    }
}
