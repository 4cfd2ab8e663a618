/*
 * Holds the offers for the nearby-offers display and the visibility of their notification. Setting
 * Offers recomputes NotifyVisbile and then raises change notifications, so the two never disagree.
 */
namespace Evvevo.POS.Platform.Sales.ViewModel
{
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class NearByOffersViewModel : ViewModelBase<SalesLibViewModel>
    {
        #region Field
        private IEnumerable<Offer> offers = null;

        private Visibility notifyVisbile = Visibility.Collapsed;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NearByOffersViewModel" /> class.
        /// </summary>
        /// 
        public NearByOffersViewModel(SalesLibViewModel model)
            : base(model)
        {
        }
        #endregion
        #region Properties
        public IEnumerable<Offer> Offers
        {
            get
            {
                return this.offers;
            }

            set
            {
                this.offers = value;
                // Visible only when the sequence is non-null and has at least one element; null or
                // empty collapses the notification. Any() enumerates the sequence here.
                this.NotifyVisbile = BoolHelper.ToVisibility(this.offers != null && this.offers.Any());
                this.OnPropertyChanged("Offers");
            }
        }

        public Visibility NotifyVisbile
        {
            get
            {
                return this.notifyVisbile;
            }

            set
            {
                this.notifyVisbile = value;
                this.OnPropertyChanged("NotifyVisbile");
            }
        }
        #endregion
    }
}
