/*
 * Lets the user search a cart's prescription details by reference name and passes the chosen
 * prescription to a PrescriptionViewModel. The constructor builds one list of all details and a
 * second list holding the first detail for each reference name. GetSearchValues filters that
 * second list by SearchText. When the user picks an item from the live search box, ExecuteSearch
 * either asks for a default prescription built from the typed text or hands over every detail
 * matching the picked name and number. Focus flips UserShouldEditValueNow so the view can move
 * input focus back to the search box.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using Evvevo.POS.CoreHelper;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public class CustomerPrescriptionSearchViewModel : ViewModelBase<SalesLibViewModel>
    {
        private string searchText;
        private ICommand selectedItemCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;
        private bool userShouldEditValueNow = true;
        private string searchViewTemplateName;


        public CustomerPrescriptionSearchViewModel(SalesLibViewModel model,PrescriptionViewModel prescriptionViewModel)
            : base(model)
        {
            SearchViewTemplateName = "PrescriptionDefaultTemplate";
            PrescriptionViewModel = prescriptionViewModel;
            if (model.CartSegment.PrescriptionDetails != null)
            {
                // The cart's details are only read here when they are a List<OptPrescriptionDtl>.
                PrescriptionDtls = (model.CartSegment.PrescriptionDetails as List<OptPrescriptionDtl>);
                // Grouping by ReferenceName and keeping the first of each group makes the search
                // list show each name once. For example, three "A" details and one "B" detail give
                // two entries.
                PrescriptionDtlGroups = (PrescriptionDtls.GroupBy(i => i.ReferenceName).Select(g => g.First())).ToList();
            }
            Focus();
        }
        public PrescriptionViewModel PrescriptionViewModel { get; set; }

        public ICommand SelectedItemCommand => selectedItemCommand ?? (selectedItemCommand = new RelayCommand<object>(ExecuteSearch));

        public ICommand GotFocusCommand => gotFocusCommand ?? (gotFocusCommand = new RelayCommand(GotFocus));

        public ICommand AssignFocusCommand => assignFocusCommand ?? (assignFocusCommand = new RelayCommand(Focus));

        public List<OptPrescriptionDtl> PrescriptionDtlGroups { get; set; }

        public List<OptPrescriptionDtl> PrescriptionDtls { get; set; }

        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        public bool UserShouldEditValueNow
        {
            get
            {
                return userShouldEditValueNow;
            }
            set
            {
                userShouldEditValueNow = value;
                OnPropertyChanged("UserShouldEditValueNow");
            }
        }

        public string SearchViewTemplateName
        {
            get
            {

                return searchViewTemplateName;
            }

            set
            {
                searchViewTemplateName = value;
                OnPropertyChanged("SearchViewTemplateName");
            }
        }


        public void Focus()
        {
            // Setting false and then true raises two change notifications, so a binding sees a
            // change even when the value was already true.
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
        }




        /// <summary>
        /// Returns null when SearchText is null or empty, or when an exception is caught and
        /// logged.
        /// </summary>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            IEnumerable searchResults;
            try
            {

                if (!string.IsNullOrEmpty(SearchText))
                {
                    // A single space returns every grouped entry. Any other text is a
                    // case-insensitive substring match on ReferenceName, so "ab" matches "LAB-1".
                    searchResults = SearchText == " " ? PrescriptionDtlGroups : PrescriptionDtlGroups?.Where(i => i.ReferenceName.ToUpper().Contains(SearchText.ToUpper()));
                    // Calling MoveNext checks whether the filter produced any item without
                    // building a list.
                    if (searchResults != null && searchResults.GetEnumerator().MoveNext())
                        return searchResults;

                    // If nothing matches, or no groups exist, a single placeholder entry with
                    // ReferenceNo 0 and the not-found text is returned instead of an empty list.
                    return new List<OptPrescriptionDtl>() { new OptPrescriptionDtl() { ReferenceName = Resources.PrescriptionNotFound, ReferenceNo = 0 } };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            return null;
        }

        /// <summary>
        /// Expects the LiveSearchTextBox itself as the parameter and reads the selection from the
        /// PART_ListBox in its template.
        /// </summary>
        public async void ExecuteSearch(object result)
        {

            if (result != null)
            {
                var detail = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox", result as
                LiveSearchTextBox) as ListBox).SelectedItem as OptPrescriptionDtl;
                if (detail != null && PrescriptionViewModel != null)
                {
                    // An item with ReferenceNo 0 and no Sph, such as the not-found placeholder,
                    // takes the default path. That path only runs when the typed text is not
                    // blank.
                    if (detail.ReferenceNo == 0 && detail.Sph == null)
                    {
                        if (!string.IsNullOrEmpty(SearchText?.Trim()))
                        {
                            PrescriptionViewModel.IsDefaultPrescription = true;
                            PrescriptionViewModel.ToGenerateDefaltPrescriptionDtls(SearchText);
                        }
                    }
                    else
                    {
                        PrescriptionViewModel.IsDefaultPrescription = false;
                        PrescriptionViewModel.PrescriptionName = detail.ReferenceName;
                        // Every detail with the picked name and number is collected, not only the
                        // grouped entry shown in the list, and the result is ordered by Lenses,
                        // highest first.
                        var prescriptionDtls = PrescriptionDtls?.Where(i => i.ReferenceName == detail.ReferenceName && i.ReferenceNo == detail.ReferenceNo);
                        PrescriptionViewModel.PrescriptionDtls = prescriptionDtls?.OrderByDescending(i => i.Lenses).ToList();
                    }
                }
            }
        }

        private void GotFocus()
        {
        }

    }
}
