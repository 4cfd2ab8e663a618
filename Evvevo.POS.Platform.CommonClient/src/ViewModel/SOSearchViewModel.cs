/*
 * View model behind a sales order search box. It turns the text or list entry chosen in a live
 * search box into a sales order lookup on the owning SalesOrderViewModel, and it drives the box's
 * visibility, popup size and watermark bindings. ExecuteSearch is the entry point from the
 * selection command: it branches on CurrentSearchModule, and most branches end in
 * ReprintSearchAccess. ReprintSearchAccess checks the filter, switches the text box and reset
 * button, resets paging and asks the model for the orders. GetSearchValues supplies the live
 * suggestions, and ResetSearch restores the starting state and reloads the list.
 * CurrentSearchModule is shared state written by ExecuteSearch, SetSearchModeule and
 * CustomerSerach.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Common;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using System.Collections.ObjectModel;
using Evvevo.POS.Core.Helpers;
using System.Linq.Expressions;
using System.Collections;
using Evvevo.POS.Core.Properties;
using System.Text.RegularExpressions;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// View model for the sales order search box.
    /// </summary>
    public class SOSearchViewModel : ViewModelBase<SalesOrderViewModel>
    {
        #region Variables

        /// <summary>
        /// Raw search text bound to the box. Its setter removes CR/LF pairs, and GetSearchValues
        /// reads it to decide whether to query.
        /// </summary>
        private string searchText;
        /// <summary>
        /// Text shown for the chosen entry, such as a customer name or invoice number. It is kept
        /// apart from searchText but usually set alongside it.
        /// </summary>
        private string searchTextContent;
        private System.Windows.Input.ICommand selectedItemCommand;
        private System.Windows.Input.ICommand gotFocusCommand;
        private System.Windows.Input.ICommand assignFocusCommand;
        private System.Windows.Input.ICommand resetSearchCommand;
        private System.Windows.Input.ICommand itemRemoveCommand;
        private string searchViewTemplateName;
        private ObservableCollection<string> tagItems;
        private double popupHeight;
        private Visibility showRepintComboForThirdParty;
        private Visibility showFilterVisibility;
        /// <summary>
        /// Starting state: the reset button is hidden and the text box is shown.
        /// ReprintSearchAccess and ResetSearch swap the two.
        /// </summary>
        private Visibility showSearchResetButton = Visibility.Collapsed;
        private Visibility showSearchTextBox = Visibility.Visible;
        private double popupWidth;
        /// <summary>
        /// Starts true. Focus briefly sets it false and then back to true.
        /// </summary>
        private bool userShouldEditValueNow = true;

        /// <summary>
        /// Static pattern shared by all instances. A non-empty filter passes only if every
        /// character belongs to the listed class: letters, digits, whitespace and the listed
        /// punctuation. An empty filter is never tested against it.
        /// </summary>
        private static Regex SearchRegex = new Regex(
                    "^[0-9a-zA-Z_\\~\\|\\&quot;\\*\\^\\#\\-\\.\\$@\\?\\&amp;\\+\\(\\)\\[\\]\\:\\'\\/\\!\\s]+$");


        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SOSearchViewModel class.
        /// </summary>
        public SOSearchViewModel(SalesOrderViewModel model)
            : base(model)
        {
            base.Model = model;
            TagItems = new System.Collections.ObjectModel.ObservableCollection<string>();
            SmartSearches = GetSearchTypes();
            // GetSearchTypes always returns exactly one entry, Customer, so First() cannot throw
            // here and the default smart search is Customer.
            CurrentsmartSearch = SmartSearches?.First();
            SearchViewTemplateName = "SOSICustomerTemplateCustom";
            // The third-party reprint combo is shown only when sales act as orders. ResetSearch
            // repeats this rule, and ReprintSearchAccess hides the combo once a filter or customer
            // search is applied.
            ShowRepintComboForThirdParty = AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;
            ShowFilterVisibility = AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>The command.</value>
        public System.Windows.Input.ICommand SelectedItemCommand
        {
            get
            {
                {
                    // Each command is created on first access and then cached in its field, so
                    // every binding shares one instance. Passing null as the second argument gives
                    // the command no can-execute check.
                    return this.selectedItemCommand ?? (this.selectedItemCommand = new RelayCommand<object>((result) => ExecuteSearch(result), null));
                }
            }
        }

        /// <summary>
        /// Gets the GotFocus command.
        /// </summary>
        /// <value>The GotFocus command.</value>
        public System.Windows.Input.ICommand GotFocusCommand
        {
            get
            {
                // Runs GotFocus, which sizes the popup and shows the keypad but does not toggle
                // UserShouldEditValueNow.
                return this.gotFocusCommand ?? (this.gotFocusCommand = new RelayCommand(() => GotFocus(), null));
            }
        }

        /// <summary>
        /// Gets the AssignFocusCommand command.
        /// </summary>
        /// <value>The AssignFocusCommand command.</value>
        public System.Windows.Input.ICommand AssignFocusCommand
        {
            get { return this.assignFocusCommand ?? (this.assignFocusCommand = new RelayCommand(() => Focus(), null)); }
        }

        /// <summary>
        /// Gets the ResetSearch command.
        /// </summary>
        /// <value>The ResetSearch command.</value>        
        public System.Windows.Input.ICommand ResetSearchCommand
        {
            get
            {
                return this.resetSearchCommand ??
                       (this.resetSearchCommand = new RelayCommand(() => ResetSearch(), null));
            }
        }


        /// <summary>
        /// Gets the RemoveCommand command.
        /// </summary>
        public System.Windows.Input.ICommand ItemRemoveCommand
        {
            get { 
                // Passes the command parameter to RemoveItem, which acts only when that parameter
                // is null.
                return this.itemRemoveCommand ?? (
                this.itemRemoveCommand = new RelayCommand<object>(o => RemoveItem(o), null)); 
            }
        }
        
        /// <summary>
        /// Gets or sets the CurrentSearch Module.
        /// </summary>
        public SearchModule CurrentSearchModule { get; set; }

        /// <summary>
        /// Gets or sets the CurrentSearch.
        /// </summary>
        public SmartSearch CurrentsmartSearch { get; set; }

        /// <summary>
        /// Gets or sets the reprint waterMark.
        /// </summary>
        public string ReprintWaterMark { get; set; }
        
        /// <summary>
        /// Gets and sets the SmartSearches.
        /// </summary>
        public List<SmartSearch> SmartSearches { get; set; }

        /// <summary>
        /// Collection of filter tags added in search box
        /// </summary>
        public ObservableCollection<string> TagItems
        {
            get { return tagItems; }
            set
            {
                tagItems = value;
                OnPropertyChanged("TagItems");
            }
        }

        /// <summary>
        /// Height of the search popup
        /// </summary>
        public double PopupHeight
        {
            get { return popupHeight; }
            set
            {
                popupHeight = value;
                OnPropertyChanged("PopupHeight");
            }
        }
        /// <summary>
        /// Width of the search popup
        /// </summary>
        public double PopupWidth
        {
            get { return popupWidth; }
            set
            {
                popupWidth = value;
                OnPropertyChanged("PopupWidth");
            }
        }

        public string SearchText
        {
            get
            {
                return this.searchText;
            }

            set
            {
                // Only the two-character "\r\n" sequence is removed. For example, a pasted
                // "1024\r\n" becomes "1024", but a lone "\n" stays.
                if (value != null && value.Contains("\r\n"))
                {

                    value = value?.Replace("\r\n", string.Empty);
                }

                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        public string SearchTextContent
        {
            get
            {
                return this.searchTextContent;
            }
            set
            {
                searchTextContent = value;
                OnPropertyChanged("SearchTextContent");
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

        #region Visibility Properties
        /// <summary>
        /// Visibility on Combo Box for 3rd party.
        /// </summary>
        public Visibility ShowRepintComboForThirdParty
        {
            get
            {
                return showRepintComboForThirdParty;
            }

            set
            {
                showRepintComboForThirdParty = value;
                OnPropertyChanged("ShowRepintComboForThirdParty");
            }
        }
        #endregion

        /// <summary>
        /// Visibility on Combo Box for restaurant.
        /// </summary>
        public Visibility ShowFilterVisibility
        {
            get
            {
                return showFilterVisibility;
            }

            set
            {
                showFilterVisibility = value;
                OnPropertyChanged("ShowFilterVisibility");
            }
        }

        public Visibility ShowSearchResetButton
        {
            get
            {
                return showSearchResetButton;
            }

            set
            {
                showSearchResetButton = value;
                OnPropertyChanged("ShowSearchResetButton");
            }
        }

        /// <summary>
        /// Visibility of the search text box.
        /// </summary>
        public Visibility ShowSearchTextBox
        {
            get
            {
                return showSearchTextBox;
            }

            set
            {
                showSearchTextBox = value;
                OnPropertyChanged("ShowSearchTextBox");
            }
        }

        /// <summary>
        /// Search View Template
        /// </summary>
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

        #endregion
        #region Public Methods
        /// <summary>
        /// Focus every time input controls get focus
        /// </summary>
        public void Focus()
        {
            // Height is 180 only when the virtual keyboard is required and the configured view is
            // Touch; in every other case it is 400. For example, a touch view without the keyboard
            // gets 400.
            PopupHeight = Model.Model.IsVirtualKeyBoardRequired && Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? 180 : 400;
            Model.ShowVirtualKeypad = Model.Model.IsVirtualKeyBoardRequired;
            UserShouldEditValueNow = false;
            // The setter raises PropertyChanged on every assignment. Setting false and then true
            // makes bound targets see a change to true even when the value was already true.
            UserShouldEditValueNow = true;
        }

        /// <summary>
        /// Central query path. Callers pass flags that the model uses to choose the query, and this
        /// method handles validation, paging and the box's visibility first.
        /// </summary>
        public void ReprintSearchAccess(string filter, bool isCustomerSearch = false, long customerId = default(long),
            bool isOrderStatusSearch = false, bool isOnlineOrders = false, bool isOrderSearch = false, bool isSearch = false, bool isInvoiceSearch = false)
        {
            // Same CR/LF stripping as the SearchText setter, since filters can arrive without
            // passing through that property.
            if (filter != null && filter.Contains("\r\n"))
            {
                filter = filter?.Replace("\r\n", string.Empty);
            }
            // When the check fails, the text is cleared, a warning is shown and
            // SalesOrderCommonSuccessFinal gets null. Page number and visibility are left
            // unchanged, and no query is made.
            if (!string.IsNullOrEmpty(filter) && !SearchRegex.IsMatch(filter))
            {
                SearchText = string.Empty;
                AlertHelper.LadSOSearchRegexWarning();
                Model.SalesOrderCommonSuccessFinal(null);
            }
            else
            {
                // Each new query starts from the first page.
                Model.PageNo = 1;

                // Here | binds tighter than &&, so this reads (filter non-empty OR customer
                // search) AND NOT order-status search. For example, a customer search with an
                // empty filter collapses the text box. An order-status search with a non-empty
                // filter matches neither branch and leaves the visibility as it was.
                if (!string.IsNullOrEmpty(filter) | isCustomerSearch && !isOrderStatusSearch)
                {
                    ShowSearchTextBox = Visibility.Collapsed;
                    ShowSearchResetButton = Visibility.Visible;
                    ShowRepintComboForThirdParty = Visibility.Collapsed;
                }
                else if (string.IsNullOrEmpty(filter))
                {
                    ShowSearchResetButton = Visibility.Collapsed;
                }

                // The lookup is issued only when the current vertical uses the common sales order
                // process; otherwise only the visibility and paging updates above take effect.
                if (AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                {
                    Model.GetSalesOrderCommonAccess(filter, customerId, isCustomerSearch, isOrderStatusSearch, isOnlineOrders, isOrderSearch, isSearch, isInvoiceSearch);
                }
            }

        }
        /// <summary>
        /// This method call when reset search is triggered.
        /// </summary>
        public void ResetSearch()
        {
            Log.Info("SO Inside Reset Search method");
            // Paging and visibility are reset before the reload so that the next query starts from
            // page one with the text box showing.
            Model.PageNo = 1;
            ShowSearchResetButton = Visibility.Collapsed;
            ShowSearchTextBox = Visibility.Visible;
            SearchText = string.Empty;
            SearchTextContent = string.Empty;
            ShowRepintComboForThirdParty = AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;
            // The Count check only skips a Clear that would do nothing; it adds no new behaviour.
            if (TagItems.Count > 0)
            {
                TagItems.Clear();
            }
            // Chooses the watermark. A non-restaurant vertical gets the order number prompt. A
            // restaurant without sales acting as orders gets the generic prompt. Otherwise the
            // selected third-party mode decides: OrderNumber gives the order number prompt, and
            // any other mode gives the invoice number prompt.
            Model.SalesOrderSearchWaterMark = !AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical ? Resources.Reprint_SearchBy_OrderNo : AppSettings.WebReporter.AppType.SalesActAsOrder == false ? Resources.Type_here_to_search : Model.SelectedThirdPartSalesOrderMode.Name.Equals(Core.Domain.Models.SalesOrder.ThirdPartySalesOrderSearch.OrderNumber) ? Resources.Reprint_SearchBy_OrderNo : Resources.Reprint_SearchBy_InvoiceNo;
            // The Customer mode overrides the choice above with the customer-or-mobile prompt.
            if (Model.SelectedThirdPartSalesOrderMode.Name.Equals(Core.Domain.Models.SalesOrder.ThirdPartySalesOrderSearch.Customer))
            {
                Model.SalesOrderSearchWaterMark = Resources.SearchCustomerOrMobile;
            }
            // Without online orders, the list reloads unfiltered. With them, it reloads using the
            // selected online order status name as an order-status and order search, which leaves
            // the text box and reset button as they were just set.
            if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders == false)
            {
                ReprintSearchAccess(string.Empty);
            }
            else
            {
                ReprintSearchAccess(Model.SelectedOnlineOrderStatus.Name.ToString(), false, 0, true, false, true);
            }
            Log.Info("SO End of Reset Search method");
        }

        /// <summary>
        /// Method when remove filter tag from search box
        /// </summary>
        /// <param name="result"></param>
        private void RemoveItem(object result)
        {
            // Only a null parameter triggers work: the watermark is rebuilt with the same rule as
            // ResetSearch, without the customer override, and Focus is re-run. A non-null
            // parameter is ignored.
            if (result == null)
            {
                Model.SalesOrderSearchWaterMark = !AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical ? Resources.Reprint_SearchBy_OrderNo : AppSettings.WebReporter.AppType.SalesActAsOrder == false ? Resources.Type_here_to_search : Model.SelectedThirdPartSalesOrderMode.Name.Equals(Core.Domain.Models.SalesOrder.ThirdPartySalesOrderSearch.OrderNumber) ? Resources.Reprint_SearchBy_OrderNo : Resources.Reprint_SearchBy_InvoiceNo;
                Focus();
            }
        }

        #region Private Methods

        /// <summary>
        /// Method to check what is selected and fill in the search box accordingly
        /// </summary>
        /// <param name="result"></param>
        public async void ExecuteSearch(object result)
        {
            Model.IsSearchEnabled = true;
            // A null selection ends here. In Customer mode it also shows the customer-not-found
            // alert.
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
                    // Reads the selection from the PART_ListBox part inside the LiveSearchTextBox
                    // template, so result must be that control.
                    var custList = (result as LiveSearchTextBox).Template.FindName("PART_ListBox", result as LiveSearchTextBox) as ListBox;
                    var customer = custList.SelectedItem as Customer;
                    if (customer != null)
                    {
                        // Matches the placeholder row that CustomerSerach returns when nothing is
                        // found, so picking it does nothing.
                        if (customer.Name == "No Customers found.") return;
                        // A negative Id triggers a live lookup through the sync engine. If that
                        // call fails or returns null, the locally held customer is used as it is.
                        if (customer.Id < 0)
                        {
                            OperationResult<Customer> liveCustomer =
                                        await new CustomerBuildHelperAccess().GetLiveCustomerAsync(customer, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (liveCustomer.Result != null && !liveCustomer.HasError)
                            {
                                customer = liveCustomer.Result;
                            }
                        }
                        SearchTextContent = customer.Name;
                        SearchText = customer.Name;
                        // Starts a customer search with an empty filter and this customer's Id.
                        // Because isCustomerSearch is true, the text box collapses and the reset
                        // button appears.
                        ReprintSearchAccess(string.Empty, true, customer.Id);
                        // Records the chosen customer as the current smart search, marked as a
                        // sub-category.
                        CurrentsmartSearch = new SmartSearch() { Name = customer.Name, Id = customer.Id, IsSubCategory = true };
                    }
                    break;

                case SearchModule.BillType:
                    SearchTextContent = result.ToString();
                    // Takes the SmartSearch selected in the template's list box, and
                    // SetSearchModeule then switches the module to match it.
                    CurrentsmartSearch = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox",
                     result as LiveSearchTextBox) as ListBox).SelectedItem as SmartSearch;
                    TagItems.Clear();
                    SetSearchModeule(CurrentsmartSearch);
                    break;

                case SearchModule.OrderStatus:
                    string resultFilter = result.ToString();
                    // Searches by order status (isOrderStatusSearch and isOrderSearch set). Since
                    // this is an order-status search, ReprintSearchAccess changes visibility only
                    // when the filter is empty.
                    ReprintSearchAccess(resultFilter, false, default(long), true, false, true);
                    break;
                case SearchModule.InvoiceNo:
                    {
                        SearchText = result.ToString();
                        SearchTextContent = result.ToString();
                        string invoieNoFilter = result.ToString();
                        // Invoice number search: the order-status and invoice flags are set, and
                        // the other flags keep their defaults.
                        ReprintSearchAccess(invoieNoFilter, false, default(long), true, false, false, false, true);

                        break;
                    }
                default:
                    SearchText = result.ToString();
                    SearchTextContent = result.ToString();
                    CurrentSearchModule = SearchModule.Default;
                    // An empty entry reloads the unfiltered list. Otherwise the text is sent with
                    // the online-orders, order and general search flags set.
                    if (string.IsNullOrEmpty(result.ToString()))
                    {
                        ReprintSearchAccess(string.Empty);
                    }
                    else
                    {
                        string filter = result.ToString();
                        ReprintSearchAccess(filter, false, 0, false, true, true, true);
                    }
                    TagItems.Clear();
                    SearchText = result.ToString();
                    break;
            }
            Model.IsSearchEnabled = true;
        }
        
        /// <summary>
        /// Method used to retrive the search values based on the user selection
        /// </summary>
        /// <param name="token">Holds the operation cancellation token</param>
        /// <returns>
        ///  return the result of the search
        /// </returns>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            // Feeds the live suggestion list. It returns customers only when SearchText is
            // non-empty and the module is Customer. Any other module switches to EmptyTemplate1
            // and returns null, and empty text or an exception also returns null.
            try
            {
                // The template is reset on every call, so it is replaced by EmptyTemplate1 only
                // within a call that takes the default branch.
                SearchViewTemplateName = "SOSICustomerTemplateCustom";

                if (!string.IsNullOrEmpty(SearchText))
                {
                    switch (CurrentSearchModule)
                    {
                        case SearchModule.Customer:
                            return CustomerSerach(searchText);
                        default:
                            SearchViewTemplateName = "EmptyTemplate1"; 
                            return null;

                    }
                }                
            }
            catch (Exception ex)
            {
                Log.Error(ex, System.Reflection.MethodBase.GetCurrentMethod());
            }
            return null;

        }

        /// <summary>
        /// Method to filter customers based on search text
        /// </summary>
        /// <param name="text">search text</param>
        /// <returns>ienumerable of filtered customers</returns>
        private IEnumerable CustomerSerach(string text)
        {
            // Waits synchronously on the asynchronous repository lookup and takes the payload from
            // its operation result.
            IEnumerable<Customer> customers = new CustomerRepositryAccess().GetCustomerBySearchAsync(text, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true).Result.Result;
            // MoveNext checks for at least one customer without enumerating the whole sequence.
            if (customers != null && customers.GetEnumerator().MoveNext())
            {
                CurrentSearchModule = SearchModule.Customer;
                return customers;
            }
            // With no matches, the list gets a single placeholder customer so it can show a
            // message. ExecuteSearch recognises that entry by its name.
            var customerslist = new List<Customer>();
            customerslist.Add(new Customer { Name = "No Customers found." });
            return customerslist;
        }

        /// <summary>
        /// Method to set search module based on selection
        /// </summary>
        /// <param name="smartSearch"></param>
        private void SetSearchModeule(SmartSearch smartSearch)
        {
            // A null selection leaves CurrentSearchModule and the watermark unchanged.
            if (smartSearch != null)
            {
                // The entry's Name is parsed into a SearchOption. Customer switches the module and
                // the watermark, and any other value falls back to the default module.
                SearchOption searchOption = EnumHelper.ParseEnum<SearchOption>(smartSearch.Name);
                switch (searchOption)
                {
                    case SearchOption.Customer:
                        CurrentSearchModule = SearchModule.Customer;
                        Model.SalesOrderSearchWaterMark = Resources.SearchCustomerOrMobile;
                        break;
                    default:
                        CurrentSearchModule = SearchModule.Default;
                        break;
                }
            }
        }

        #region handlers For AutoComplete

        /// <summary>
        /// Get the all Search types
        /// </summary>
        /// <returns></returns>
        private List<SmartSearch> GetSearchTypes()
        {
            var list = new List<SmartSearch>();
            // The only search type offered is Customer. Its Id is the enum's numeric value and its
            // Name is the enum's name, which SetSearchModeule parses back.
            list.Add(new SmartSearch { Name = SearchOption.Customer.ToString(), Id = (long)SearchOption.Customer, IsVerticalBase = false, BindView = BindView.None });
            return list;
        }

        #endregion

        /// <summary>
        /// Focuses the every time input controls gets focus.
        /// </summary>
        private void GotFocus()
        {

            // Uses the same height rule as Focus (180 for the touch view with the keyboard,
            // otherwise 400), but does not toggle UserShouldEditValueNow.
            PopupHeight = Model.Model.IsVirtualKeyBoardRequired && ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? 180 : 400;
            Model.ShowVirtualKeypad = Model.Model.IsVirtualKeyBoardRequired;
        }

        #endregion
    }
    #endregion
}
