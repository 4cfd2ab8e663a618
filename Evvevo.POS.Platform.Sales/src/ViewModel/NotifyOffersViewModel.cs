/*
 * Builds the rows for an OK/Cancel dialog that tells the customer how much more to spend to reach
 * each offer. The constructor takes each offer's start value from its condition with SlNo 0 and
 * subtracts the current total. It formats the difference as currency and places it into the
 * Offer_Notify_Message resource.
 */
namespace Evvevo.POS.Platform.Sales.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.WPF.Shared.ViewModel;

    public class NotifyOffersViewModel : OkCancelViewModel<SalesLibViewModel>
    {
        #region Fields

        private ObservableCollection<NotifyOffers> notifyOffers;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyOffersViewModel" /> class.
        /// </summary>
        /// <param name="model">The  Sales library view model</param>
        /// <param name="offers">The offers</param>
        /// <param name="totalAmount">The total amount</param>
        ///  
        public NotifyOffersViewModel(SalesLibViewModel model, IEnumerable<Offer> offers, double totalAmount)
          : base(model, Resources.Add_More_Button, Resources.No_Thanks_Button, true)
        {
            // The collection is created before the loop, so the dialog binds to one collection
            // filled in offer order; offers must not be null.
            this.NotifyOffers = new ObservableCollection<NotifyOffers>();

            foreach (Offer offer in offers)
            {              
                // Each offer needs a condition with SlNo 0. Example: start value 500 and total 420
                // give 80 with currency; a total above the start value gives a negative amount.
                var NotificationMessage = DoubleHelper.RoundedStringWithCurrency((offer.Conditions.FirstOrDefault(i => i.SlNo == 0).OfferStartValue) - totalAmount);  
                var notifyOffers = new NotifyOffers()
                {
                    OfferName = offer.OfferName,
                    NotifyofferMessage = string.Format(CultureInfo.InvariantCulture, Resources.Offer_Notify_Message, NotificationMessage)
                };
                this.NotifyOffers.Add(notifyOffers);
            }
        }
        #endregion


        public ObservableCollection<NotifyOffers> NotifyOffers
        {
            get
            {
                return this.notifyOffers;
            }

            set
            {
                this.notifyOffers = value;
                this.OnPropertyChanged("NotifyOffers");
            }
        }

    }

    /// <summary>
    /// Plain row model for one offer: its name and the formatted notify message.
    /// </summary>
    public class NotifyOffers
    {
        public string OfferName { get; set; }

        public string NotifyofferMessage { get; set; }
    }
}
