/*
 * Backs a live-search box for sales invoices, choosing between customer lookup and invoice-number
 * search and passing the chosen filter to the owning SalesInvoiceViewModel. Typed text or a
 * selected suggestion arrives through SelectedItemCommand in ExecuteSearch, which branches on
 * CurrentSearchModule. The invoice and customer paths end in ReprintSearchAccess, which checks the
 * filter, resets paging and toasts, and calls GetSalesOrderCommonAccess. GetSearchValues and
 * CustomerSerach supply customer suggestions and set CurrentSearchModule to Customer when matches
 * exist. The reset button and the text box take turns being visible: an active search shows the
 * reset button and hides the text box, and ResetSearch swaps them back.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ViewModel;

#endregion Using Directives

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SalesInvoiceSearchViewModel : ViewModelBase<SalesInvoiceViewModel>
    {
        private string searchText;
        private string searchTextContent;
        private bool userShouldEditValueNow = true;
        private ICommand selectedItemCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;
        private ICommand resetSearchCommand;
        private ICommand itemRemoveCommand;
        private string searchViewTemplateName;
        private ObservableCollection<string> tagItems;
        private double popupHeight;
        /// <summary>
        /// The reset button starts hidden and the text box visible, which is the idle state that
        /// ResetSearch restores.
        /// </summary>
        private Visibility showSearchResetButton = Visibility.Collapsed;
        private Visibility showSearchTextBox = Visibility.Visible;
        private Visibility showRepintComboForThirdParty;
        /// <summary>
        /// Filters containing any character outside this set are rejected by ReprintSearchAccess.
        /// For example, a filter containing '%' clears SearchText and shows a warning instead of
        /// searching.
        /// </summary>
        private static readonly Regex SearchRegex = new Regex(@"^[0-9a-zA-Z_\~\|\&quot;\*\^\#\-\.\$@\?\&amp;\+\(\)\[\]\:\'\/\!\s]+$");
        private string emptyListCustomTextContent;
        private double popupWidth;

        public SalesInvoiceSearchViewModel(SalesInvoiceViewModel model) : base(model)
        {
            base.Model = model;
            TagItems = new ObservableCollection<string>();
            // GetSearchTypes returns one entry, so CurrentsmartSearch starts as the "Customer"
            // search type.
            SmartSearches = GetSearchTypes();
            CurrentsmartSearch = SmartSearches?.First();
            SearchViewTemplateName = "SOSICustomerTemplateCustom";
            // The third-party reprint combo is shown only when the SalesActAsOrder setting is on.
            // ResetSearch applies the same rule.
            ShowRepintComboForThirdParty = AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Commands

        public ICommand SelectedItemCommand => selectedItemCommand ?? (selectedItemCommand = new RelayCommand<object>(ExecuteSearch));
        public ICommand GotFocusCommand => gotFocusCommand ?? (gotFocusCommand = new RelayCommand(GotFocus));
        public ICommand AssignFocusCommand => assignFocusCommand ?? (assignFocusCommand = new RelayCommand(Focus));
        public ICommand ResetSearchCommand => resetSearchCommand ?? (resetSearchCommand = new RelayCommand(ResetSearch));
        public ICommand ItemRemoveCommand => itemRemoveCommand ?? (itemRemoveCommand = new RelayCommand<object>(RemoveItem));

        #endregion Commands

        #region Public Properties

        public SearchModule CurrentSearchModule { get; set; }
        public SmartSearch CurrentsmartSearch { get; set; }
        public string ReprintWaterMark { get; set; }
        public List<SmartSearch> SmartSearches { get; set; }

        public ObservableCollection<string> TagItems
        {
            get { return tagItems; }
            set { tagItems = value; OnPropertyChanged("TagItems"); }
        }

        public double PopupHeight
        {
            get { return popupHeight; }
            set { popupHeight = value; OnPropertyChanged("PopupHeight"); }
        }

        public double PopupWidth
        {
            get { return popupWidth; }
            set { popupWidth = value; OnPropertyChanged("PopupWidth"); }
        }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Every Environment.NewLine in incoming text is removed, so a value ending in a
                // newline (for example from pressing Enter) is stored without it.
                if (value != null && value.Contains(System.Environment.NewLine))
                {
                    value = value?.Replace(System.Environment.NewLine, string.Empty);
                }
                searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        public string EmptyListCustomTextContent
        {
            get { return emptyListCustomTextContent; }
            set { emptyListCustomTextContent = value; OnPropertyChanged("EmptyListCustomTextContent"); }
        }

        public string SearchTextContent
        {
            get { return searchTextContent; }
            set { searchTextContent = value; OnPropertyChanged("SearchTextContent"); }
        }

        public bool UserShouldEditValueNow
        {
            get { return userShouldEditValueNow; }
            set { userShouldEditValueNow = value; OnPropertyChanged("UserShouldEditValueNow"); }
        }

        public Visibility ShowRepintComboForThirdParty
        {
            get { return showRepintComboForThirdParty; }
            set { showRepintComboForThirdParty = value; OnPropertyChanged(nameof(ShowRepintComboForThirdParty)); }
        }

        public Visibility ShowSearchResetButton
        {
            get { return showSearchResetButton; }
            set
            {
                showSearchResetButton = value;
                OnPropertyChanged("ShowSearchResetButton");
            }
        }

        public Visibility ShowSearchTextBox
        {
            get { return showSearchTextBox; }
            set
            {
                showSearchTextBox = value;
                OnPropertyChanged("ShowSearchTextBox");
            }
        }

        public string SearchViewTemplateName
        {
            get { return searchViewTemplateName; }
            set { searchViewTemplateName = value; OnPropertyChanged("SearchViewTemplateName"); }
        }

        #endregion Public Properties

        #region Public Methods

        public void Focus()
        {
            // The popup is 180 high only when a virtual keyboard is required and the configured
            // view is Touch, leaving room for the keypad. Otherwise it is 400.
            PopupHeight = Model.Model.IsVirtualKeyBoardRequired && ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? 180 : 400;
            base.Model.ShowVirtualKeypad = Model.Model.IsVirtualKeyBoardRequired;
            // Setting false and then true raises two PropertyChanged notifications, so a bound
            // view is signalled again even when the value was already true.
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
        }

        /// <summary>
        /// The method contains no await, so it runs to completion before returning to callers that
        /// do not await it, such as ResetSearch and ExecuteSearch.
        /// </summary>
        public async Task ReprintSearchAccess(string filter, bool isCustomerSearch = false, long customerId = 0, bool isSearch = false)
        {
            filter = filter?.Replace(System.Environment.NewLine, string.Empty);

            // An empty or null filter skips the character check, so reset and customer searches,
            // which pass string.Empty, always reach the query.
            if (!string.IsNullOrEmpty(filter) && !SearchRegex.IsMatch(filter))
            {
                SearchText = string.Empty;
                AlertHelper.LadSOSearchRegexWarning();
                // The rejection path completes the model's search with null and returns before any
                // paging or visibility changes.
                Model.SalesCommonSuccessFinal(null);
                return;
            }
            Model.PageNo = 1;
            Model.RecordToastMsgVisibility = Visibility.Collapsed;
            Model.ToastMsgVisibility = Visibility.Collapsed;
            // A customer search counts as active even with an empty filter, because the customer
            // id carries the criterion.
            if (!string.IsNullOrEmpty(filter) || isCustomerSearch)
            {
                ShowSearchResetButton = Visibility.Visible;
                ShowSearchTextBox = Visibility.Collapsed;
                ShowRepintComboForThirdParty = Visibility.Collapsed;
            }
            else if (string.IsNullOrEmpty(filter))
            {
                ShowSearchResetButton = Visibility.Collapsed;
            }

            // The final false argument is a fixed flag passed to the model query. Focus then
            // re-applies popup sizing and the edit toggle.
            Model.GetSalesOrderCommonAccess(filter, customerId, isCustomerSearch, isSearch, false);
            Focus();
        }

        public void ResetSearch()
        {
            Log.Info("SI Inside Reset Search method");
            Model.PageNo = 1;
            ShowSearchResetButton = Visibility.Collapsed;
            ShowSearchTextBox = Visibility.Visible;
            ShowRepintComboForThirdParty = AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;
            if (TagItems.Count > 0)
            {
                TagItems.Clear();
            }
            // The watermark depends on the selected third-party sales mode: invoice-number wording
            // for OrderNumber, customer/mobile wording otherwise.
            Model.SalesOrderSearchWaterMark = Model.SelectedThirdPartSalesMode.Name == Core.Domain.Models.SalesOrder.ThirdPartySalesSearch.OrderNumber ? Resources.Reprint_SearchBy_InvoiceNo : Resources.SearchCustomerOrMobile;
            // The unfiltered search runs before SearchText is cleared, so the text is emptied only
            // after the list has been reloaded.
            ReprintSearchAccess(string.Empty);
            Model.DisableSerachDropDown = true;
            SearchText = string.Empty;
            SearchTextContent = string.Empty;
            Log.Info("SI End of Reset Search method");
        }

        private void RemoveItem(object result)
        {
            // Only a null argument has an effect: the watermark returns to invoice-number wording
            // and focus is re-applied. Any other value is ignored.
            if (result == null)
            {
                Model.SalesOrderSearchWaterMark = Resources.Reprint_SearchBy_InvoiceNo;
                Focus();
            }
        }

        public async void ExecuteSearch(object result)
        {
            Model.IsSearchEnabled = true;
            // A null selection ends the search. In the Customer module the user is also told no
            // customer was found.
            if (result == null)
            {
                if (CurrentSearchModule == SearchModule.Customer)
                {
                    AlertHelper.CustomerNotfoundMessage(true, true);
                }
                return;
            }
            switch (CurrentSearchModule)
            {
                case SearchModule.Customer:
                    CurrentSearchModule = SearchModule.Customer;
                    TagItems.Clear();
                    // The selected Customer is read from the PART_ListBox inside the
                    // LiveSearchTextBox template, so the argument must be that control.
                    var customer = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox", result as LiveSearchTextBox) as ListBox).SelectedItem as Customer;
                    if (customer != null)
                    {
                        // This matches the placeholder entry that CustomerSerach returns when
                        // nothing matches, so choosing it does nothing.
                        if (customer.Name == "No Customers found.") return;
                        // A negative id marks a customer that is fetched again through the sync
                        // engine. The local entry is kept if the fetch returns no result or
                        // reports an error.
                        if (customer.Id < 0)
                        {
                            var liveCustomer = await new CustomerBuildHelperAccess().GetLiveCustomerAsync(customer, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (liveCustomer.Result != null && !liveCustomer.HasError)
                            {
                                customer = liveCustomer.Result;
                            }
                        }
                        SearchTextContent = customer.Name;
                        SearchText = customer.Name;
                        // Passes an empty filter with isCustomerSearch true and the customer's id,
                        // so the query filters by customer and the text box is swapped for the
                        // reset button.
                        ReprintSearchAccess(string.Empty, true, customer.Id, true);
                        CurrentsmartSearch = new SmartSearch { Name = customer.Name, Id = customer.Id, IsSubCategory = true };
                    }
                    break;

                case SearchModule.ThirPartySalesSearch:
                    SearchTextContent = result.ToString();
                    // Reads the chosen SmartSearch from the same list part. SetSearchModeule
                    // leaves the module unchanged if nothing was selected.
                    CurrentsmartSearch = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox", result as LiveSearchTextBox) as ListBox).SelectedItem as SmartSearch;
                    TagItems.Clear();
                    SetSearchModeule(CurrentsmartSearch);
                    break;

                case SearchModule.ThirdPartySalesSearchFromPopup:
                    string resultFilter = result.ToString();
                    // Popup selections go straight to the search without changing the displayed
                    // text or the search module.
                    ReprintSearchAccess(resultFilter, false, 0, true);
                    break;
                default:
                    SearchText = result.ToString();
                    SearchTextContent = result.ToString();
                    // Any other module is treated as an invoice-number search, so later suggestion
                    // requests return no customer list.
                    CurrentSearchModule = SearchModule.InvoiceNo;
                    if (string.IsNullOrEmpty(result.ToString()))
                    {
                        ReprintSearchAccess(string.Empty, false, 0, true);
                    }
                    else
                    {
                        string filter = result.ToString();
                        ReprintSearchAccess(filter, false, 0, true);
                    }
                    TagItems.Clear();
                    SearchText = result.ToString();
                    break;
            }
            base.Model.IsSearchEnabled = true;
        }

        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                SearchViewTemplateName = "SOSICustomerTemplateCustom";
                // Empty text returns null and keeps the customer template. Non-empty text outside
                // the Customer module switches to "EmptyTemplate1" and returns null.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    switch (CurrentSearchModule)
                    {
                        case SearchModule.Customer:
                            return CustomerSerach(searchText);

                        default:
                            SearchViewTemplateName = "EmptyTemplate1";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the method falls through to return null, so the search box
                // shows no suggestions.
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            return null;
        }

        private IEnumerable CustomerSerach(string text)
        {
            // Blocks on the asynchronous repository call and takes its Result payload.
            IEnumerable result = new CustomerRepositryAccess().GetCustomerBySearchAsync(text, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true).Result.Result;
            // MoveNext on a fresh enumerator tests whether there is at least one match without
            // copying the sequence.
            if (result != null && result.GetEnumerator().MoveNext())
            {
                CurrentSearchModule = SearchModule.Customer;
                return result;
            }
            else
            {
                var noCustomers = new List<Customer>();
                // The placeholder's name is the exact string ExecuteSearch checks before acting on
                // a selection.
                noCustomers.Add(new Customer { Name = "No Customers found." });
                return noCustomers;
            }
        }

        private void SetSearchModeule(SmartSearch smartSearch)
        {
            if (smartSearch != null)
            {
                // The SmartSearch name is parsed as a SearchOption. Only Customer switches to
                // customer lookup and its watermark, and every other option falls back to
                // InvoiceNo.
                switch (EnumHelper.ParseEnum<SearchOption>(smartSearch.Name))
                {
                    case SearchOption.Customer:
                        CurrentSearchModule = SearchModule.Customer;
                        Model.SalesOrderSearchWaterMark = Resources.SearchCustomerOrMobile;
                        break;

                    default: CurrentSearchModule = SearchModule.InvoiceNo; break;
                }
            }
        }

        private List<SmartSearch> GetSearchTypes()
        {
            var searchTypes = new List<SmartSearch>();
            // Id stores the numeric SearchOption value, and Name must match the enum name for
            // SetSearchModeule to parse it.
            searchTypes.Add(new SmartSearch() { Name = "Customer", Id = (long)SearchOption.Customer, IsVerticalBase = false, BindView = Core.Domain.Models.BindView.None });
            return searchTypes;
        }

        private void GotFocus()
        {
            // Applies the same popup sizing as Focus without toggling UserShouldEditValueNow.
            PopupHeight = Model.Model.IsVirtualKeyBoardRequired && ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? 180 : 400;
            base.Model.ShowVirtualKeypad = Model.Model.IsVirtualKeyBoardRequired;
        }

        #endregion Public Methods
    }
}
