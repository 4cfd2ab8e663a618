/*
 * Shows a dialog of offers that can be checked and enforces which of them may be checked together.
 * Its OK command is enabled only while at least one offer is checked. Checking an offer runs
 * CheckValitation, which allows one global offer and one non-global offer within each IsBillOffer
 * group. A conflicting offer is unchecked again after an alert. The tab command toggles the
 * highlighted offer and runs the same check when it becomes checked.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public class OfferLibViewModel : OkCancelViewModel<SalesLibViewModel>
    {
        private ObservableCollection<Offer> offerDetails;
        private Offer selectedOfferItem;
        private ICommand offerClickCommand;
        private ICommand checkCommand;
        private ICommand tabCheckCommand;
        public OfferLibViewModel(SalesLibViewModel model, IEnumerable<Offer> offers)
           : base(model, null, null, true, null, false, true)
        {
            Content = model;
            OfferDetails = new ObservableCollection<Offer>(offers);
            // Highlights the first offer, or nothing when the sequence is empty.
            SelectedOfferItem = OfferDetails?.FirstOrDefault();
        }

        public ICommand OfferClickCommand => offerClickCommand ?? (offerClickCommand = new RelayCommand<Window>(Validate, CanValidate));

        public ICommand TabCheckCommand => tabCheckCommand ?? (tabCheckCommand = new RelayCommand(TabCheckValitation));

        public ICommand CheckCommand => checkCommand ?? (checkCommand = new RelayCommand<Offer>(CheckValitation));

        public ObservableCollection<Offer> OfferDetails
        {
            get
            {
                return offerDetails;
            }
            set
            {
                offerDetails = value;
                OnPropertyChanged("OfferDetails");
            }
        }

        public Offer SelectedOfferItem
        {
            get
            {
                return selectedOfferItem;
            }
            set
            {
                selectedOfferItem = value;
                OnPropertyChanged("SelectedOfferItem");
            }
        }

        /// <summary>
        /// Drives OfferClickCommand: with no checked offer, the dialog cannot be confirmed.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            if (OfferDetails.Any(i => i.CheckStatus))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs after the offer's CheckStatus has already changed. For example, with global bill
        /// offer 1 checked, checking global bill offer 2 is undone, but a global non-bill offer may
        /// still be checked alongside offer 1.
        /// </summary>
        private async void CheckValitation(Offer offer)
        {
            try
            {
                if (offer.IsOfferGlobal && OfferDetails.Any(i => i.IsOfferGlobal && i.CheckStatus && i.OfferId != offer.OfferId && i.IsBillOffer == offer.IsBillOffer))
                {
                    AlertHelper.RestrictMoreThanOneSchemeOfferSelection();

                    offer.CheckStatus = false;
                    // Raising the change on OfferDetails makes bound views re-read the reverted
                    // check state.
                    OnPropertyChanged("OfferDetails");
                }
                else if (!offer.IsOfferGlobal && OfferDetails.Any(i => !i.IsOfferGlobal && i.CheckStatus && i.OfferId != offer.OfferId && i.IsBillOffer == offer.IsBillOffer))
                {
                    AlertHelper.RestrictMoreThanOneSpecialOfferSelection();

                    offer.CheckStatus = false;
                    OnPropertyChanged("OfferDetails");
                }
            }
            catch (Exception ex)
            {
                // Failures are wrapped with error code POS01023, logged, reported through the
                // parent model, and the offer is unchecked so a failed check does not leave it
                // selected.
                Evvevo.POS.Core.Exceptions.InternalException newException = Evvevo.POS.Core.Exceptions.ExceptionHandler.Exception(ex, ex.Message, "", "", "", Core.Exceptions.InternalExceptionType.Common, Core.Exceptions.ErrorCode.POS01023, Core.Exceptions.ExceptionType.ERROR);
                Evvevo.POS.Core.Exceptions.Log.Error(newException);
                Content.Model.ClientException(newException);

                offer.CheckStatus = false;
                OnPropertyChanged("OfferDetails");
            }
        }

        private async void TabCheckValitation()
        {
            if (SelectedOfferItem == null)
                return;
            // Unchecking needs no validation, so CheckValitation only runs when the toggle turns
            // the offer on.
            SelectedOfferItem.CheckStatus = !SelectedOfferItem.CheckStatus;
            OnPropertyChanged("OfferDetails");
            if (SelectedOfferItem.CheckStatus)
            {
                CheckValitation(SelectedOfferItem);
            }
        }
    }

}
