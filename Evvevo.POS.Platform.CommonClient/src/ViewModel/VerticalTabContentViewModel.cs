/*
 * Backs the content of a vertical-based tab. It holds the key/value pairs looked up for a selected
 * item and visibility flags that switch between a cart view of that item and the empty state. The
 * constructor fills the pairs when given an item. ContentRemove clears them through the
 * ShowCartView setter, which also drops the matching entry from the cart's VerticalObjects, and
 * ContentChange hands tab changes to the search view model. Both commands refuse to act during a
 * sales return and show an alert instead.
 */
using System.Collections.Generic;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows.Input;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Extension;

using System.Windows;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class VerticalTabContentViewModel : ViewModelBase<SalesViewModel>
    {
        /// <summary>
        /// This defaults to Visible and is collapsed only when a lookup returned pairs with a
        /// missing, empty or zero mobile.
        /// </summary>
        public Visibility ShowMobileNumber { get; set; }
        private ICommand contentChangeCommand;
        public ICommand ContentChangeCommand
        {
            // The command is created on first read and reused afterwards; the same holds for
            // ContentRemoveCommand.
            get => contentChangeCommand ?? (contentChangeCommand = new RelayCommand(ContentChange));
        }

        private ICommand contentRemoveCommand;
        public ICommand ContentRemoveCommand
        {
            get => contentRemoveCommand ?? (contentRemoveCommand = new RelayCommand(ContentRemove));
        }
        /// <summary>
        /// This starts Collapsed while hideCartViewVisibility starts at the enum default, Visible,
        /// so without an item the empty state shows.
        /// </summary>
        private Visibility showCartViewVisibility = Visibility.Collapsed;
        private Dictionary<string, string> verticalPairs;


        /// <summary>
        /// With a null item nothing is looked up, ShowCartView stays false and no cart entry is
        /// touched.
        /// </summary>
        public VerticalTabContentViewModel(SalesViewModel model, SmartSearch currentsmartSearch, object item) : base(model)
        {
            SmartSearch = currentsmartSearch;

            if (item != null)
            {
                // This blocks on the asynchronous lookup through Result; a null outer result gives
                // null pairs, which leaves Name, Mobile and ShowMobileNumber at their defaults.
                VerticalPairs = model.Model.CurrentVertical.OnSearchValueCollection(currentsmartSearch, item, model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None).Result?.Result;
                // This is set after the pairs on purpose: setting ShowCartView to false would
                // clear VerticalPairs, while true leaves them.
                ShowCartView = true;
                ShowCartViewVisibility = ShowCartView.ToVisibility();
                HideCartViewVisibility = ShowCartView.ToInverseVisibility();
                if (VerticalPairs != null)
                {
                    Name = VerticalPairs.ContainsKey("Name") ? VerticalPairs["Name"] : string.Empty;
                    Mobile = VerticalPairs.ContainsKey("Mobile") ? VerticalPairs["Mobile"] : string.Empty;
                    // For example, Mobile "0" or an absent key hides the number, and any other
                    // non-empty value shows it.
                    if (string.IsNullOrEmpty(Mobile) || Mobile == "0")
                    {
                        ShowMobileNumber = Visibility.Collapsed;
                    }
                    else
                    {
                        ShowMobileNumber = Visibility.Visible;
                    }
                }
            }
        }
        public Dictionary<string, string> VerticalPairs
        {
            get
            {
                return verticalPairs;
            }
            set
            {
                verticalPairs = value;
                OnPropertyChanged(nameof(VerticalPairs));
            }
        }

        public Visibility ShowCartViewVisibility
        {
            get
            {
                return showCartViewVisibility;
            }
            set
            {
                showCartViewVisibility = value;
                OnPropertyChanged(nameof(ShowCartViewVisibility));
            }
        }
        private Visibility hideCartViewVisibility;
        public Visibility HideCartViewVisibility
        {
            get
            {
                return hideCartViewVisibility;
            }
            set
            {
                hideCartViewVisibility = value;
                OnPropertyChanged(nameof(HideCartViewVisibility));
            }
        }

        /// <summary>
        /// Name and Mobile raise no change notification; here they are assigned only in the
        /// constructor.
        /// </summary>
        public string Name { get; set; }

        public string Mobile { get; set; }

        private bool showCartView;
        /// <summary>
        /// The setter does not update the two visibility properties, so callers recompute them
        /// after setting it, as the constructor and ContentRemove do.
        /// </summary>
        public bool ShowCartView
        {
            get { return showCartView; }
            set
            {
                showCartView = value;

                // Turning the cart view off discards the looked-up pairs and the cart's entry
                // keyed by SmartSearch.Name, so SmartSearch must already be set.
                if (!value)
                {
                    VerticalPairs = null;
                    if (base.Model.CartSegment.VerticalObjects.ContainsKey(SmartSearch.Name))
                    {
                        base.Model.CartSegment.VerticalObjects.Remove(SmartSearch.Name);
                    }
                }
                OnPropertyChanged(nameof(ShowCartView));
            }
        }
        private SmartSearch smartSearch;
        public SmartSearch SmartSearch
        {
            get
            {
                return smartSearch;
            }
            set
            {
                smartSearch = value;
                OnPropertyChanged(nameof(SmartSearch));
            }
        }

        private void ContentRemove()
        {
            if (base.Model.CartSegment.CartType == CartType.SalesReturn)
            {
                AlertHelper.SaleReturnEnableError();
            }
            else
            {
                // Clearing goes through ShowCartView so the cart's VerticalObjects entry is
                // removed too; the visibilities are then flipped to the empty state.
                ShowCartView = false;
                ShowCartViewVisibility = ShowCartView.ToVisibility();
                HideCartViewVisibility = ShowCartView.ToInverseVisibility();
            }
        }

        /// <summary>
        /// This passes this tab's SmartSearch to the search view model, which decides what changes;
        /// during a return only the alert is shown.
        /// </summary>
        public void ContentChange()
        {
            if (base.Model.CartSegment.CartType == CartType.SalesReturn)
            {
                AlertHelper.SaleReturnEnableError();
            }
            else
                base.Model.SearchViewModel.VerticalTagChange(SmartSearch);
        }


    }
}
