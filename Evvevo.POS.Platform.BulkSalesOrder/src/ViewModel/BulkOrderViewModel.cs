/*
 * Loads sales orders for a date range, optionally filtered to one customer or one salesperson,
 * groups them by customer, and converts the checked orders to invoices in bulk. Text typed in the
 * live search box goes to GetSearchValues, which returns customers, salespeople or, after an "@"
 * prefix, the list of search types, depending on CurrentSearchModule. ExecuteSearch then stores
 * the picked entry in CurrentsmartSearch and TagItems, and LoadSalesOrderAsync reads it as the
 * filter. The CustomerOrders setter is the single point that recomputes totals and panel
 * visibility, so each change to the grid goes through a new collection assigned to it.
 * ConversionProcessing stays true after a conversion starts until LoadOrders or Clear resets it.
 */
namespace Evvevo.POS.Platform.BulkSalesOrder.ViewModel
{
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.LibraryHelper;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using Evvevo.POS.WPF.Shared.Controls;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BusinessAccess;

    public class BulkOrderViewModel : ViewModelBase<IMenusToClientBridge>
    {
        public BulkOrderViewModel(IMenusToClientBridge model)
          : base(model)
        {
            // The on-screen keypad is shown only when the config file asks for the built-in
            // keyboard.
            this.HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;
            this.SalesOrderCommonRepoAccess = new SalesOrderCommonRepoAccess();
            this.customerRepositry = new CustomerRepositry();
            this.SmartSearches = this.GetSearchTypes();
            // DefaultValues must run before the next lines because it is what creates the TagItems
            // collection; without it TagItems would still be null here.
            this.DefaultValues();
            this.CurrentSearchModule = SearchModule.Customer;
            this.TagItems.Clear();
            // The first search type, "Customer", is shown as the initial tag, matching the
            // Customer module set just above.
            this.TagItems.Add(this.SmartSearches.First().Name);
            // With an expiry setting of 30 this gives today minus 29 days, and with 1 it gives
            // today. A setting of zero or less gives DateTime.MinValue.
            this.StartDate = AppSettings.WebReporter.ConfigurationFactory.SalesOrderExpiryDate > 0 ? DateTime.Now.Date.AddDays(-1 * Math.Abs(AppSettings.WebReporter.ConfigurationFactory.SalesOrderExpiryDate - 1)) : DateTime.MinValue;
        }

        private CustomerRepositry customerRepositry;

        /// <summary>
        /// SetSearchModule parses each Name as a SearchOption, so these names decide which search
        /// module is chosen when the entry is picked.
        /// </summary>
        private List<SmartSearch> GetSearchTypes()
        {
            List<SmartSearch> searchViewModels = new List<SmartSearch>
      {
        new SmartSearch()
        {
          Name = "Customer",
          Id = 2L,
          IsVerticalBase = false,
          BindView = BindView.None
        },
        new SmartSearch()
        {
          Name = "SalesPerson",
          Id = 12L,
          IsVerticalBase = false,
          BindView = BindView.None
        }
      };
            return searchViewModels;
        }

        public List<SmartSearch> SmartSearches { get; set; }

        private ICommand clearCommand;
        /// <summary>
        /// Each command is created on first access and the same instance is returned afterwards.
        /// </summary>
        public ICommand ClearCommand => clearCommand ?? (clearCommand = new RelayCommand(Clear));

        private ICommand loadOrdersCommand;
        public ICommand LoadOrdersCommand => loadOrdersCommand ?? (loadOrdersCommand = new RelayCommand(LoadOrders));

        private ICommand convertToInvoicesCommand;
        /// <summary>
        /// CanConvertToInvoices is the can-execute check, so the button is disabled while
        /// converting or when no order is checked.
        /// </summary>
        public ICommand ConvertToInvoicesCommand => convertToInvoicesCommand ?? (convertToInvoicesCommand = new RelayCommand(ConvertToInvoices, CanConvertToInvoices));

        private ICommand fullCloseCommand;
        public ICommand FullCloseCommand => fullCloseCommand ?? (fullCloseCommand = new RelayCommand(RedirectMainPage));

        /// <summary>
        /// Tracks whether the last SelectAll selected or cleared every order. LoadOrders and
        /// DefaultValues reset it so that the next click selects.
        /// </summary>
        private bool selectAllState = false;
        private ICommand selectAllCommand;
        public ICommand SelectAllCommand => selectAllCommand ?? (selectAllCommand = new RelayCommand(SelectAll));

        private ICommand selectedItemCommand;
        /// <summary>
        /// The command parameter is expected to be the LiveSearchTextBox itself, because
        /// ExecuteSearch reads the selected item out of its template.
        /// </summary>
        public ICommand SelectedItemCommand => selectedItemCommand ?? (selectedItemCommand = new RelayCommand<object>(this.ExecuteSearch));

        public SearchModule CurrentSearchModule { get; set; }
        private Visibility hasVirtualKeypad = Visibility.Collapsed;

        public SmartSearch CurrentsmartSearch { get; set; }

        private ICommand itemRemoveCommand;
        public ICommand ItemRemoveCommand => itemRemoveCommand ?? (itemRemoveCommand = new RelayCommand<object>(this.RemoveItem));

        public string SelectAllButtonText => selectAllState ? "Deselect All" : "Select All";
        private string searchText;
        private string searchViewTemplateName;

        public DateTime FromDate
        {
            get => fromDate;

            set
            {
                this.fromDate = value;
                this.OnPropertyChanged(nameof(FromDate));
            }
        }

        public DateTime ToDate
        {
            get => toDate;

            set
            {
                this.toDate = value;
                this.OnPropertyChanged(nameof(ToDate));
            }
        }

        public DateTime StartDate
        {
            get => startDate;

            set
            {
                this.startDate = value;
                this.OnPropertyChanged(nameof(StartDate));
            }
        }

        private DateTime fromDate;
        private DateTime toDate;
        private DateTime startDate;
        public Visibility HasVirtualKeypad
        {
            get => this.hasVirtualKeypad;

            set
            {
                this.hasVirtualKeypad = value;
                this.OnPropertyChanged(nameof(HasVirtualKeypad));
            }
        }

        public ObservableCollection<Customer> CustomerList { get; set; }

        public SalesOrderCommonRepoAccess SalesOrderCommonRepoAccess { get; set; }

        /// <summary>
        /// Totals are recomputed before the notifications are raised so that bound views read fresh
        /// values. Assigning null zeroes both totals, hides the grouping panel and shows the
        /// placeholder.
        /// </summary>
        public ObservableCollection<CustomerGroupingModel> CustomerOrders
        {
            get => customerOrders;
            set
            {
                this.customerOrders = value;
                RefreshDependentProperties();
                this.OnPropertyChanged(nameof(CustomerOrders));
                this.OnPropertyChanged(nameof(this.TotalAmount));
                this.OnPropertyChanged(nameof(CustomerGroupingVisiblity));
                this.OnPropertyChanged(nameof(RightPanelPlaceholderVisibility));
            }
        }

        private ObservableCollection<CustomerGroupingModel> customerOrders;

        private ObservableCollection<string> tagItems;

        public ObservableCollection<string> TagItems
        {
            get => this.tagItems;

            set
            {
                this.tagItems = value;
                this.OnPropertyChanged(nameof(TagItems));
            }
        }

        public string SearchText
        {
            get => searchText;

            set
            {
                this.searchText = value;
                this.OnPropertyChanged("SearchText");
            }
        }

        public string SearchViewTemplateName
        {
            get => searchViewTemplateName;

            set
            {
                this.searchViewTemplateName = value;
                this.OnPropertyChanged("SearchViewTemplateName");
            }
        }

        private long totalOrders;

        public long TotalOrders
        {
            get => totalOrders;

            set
            {
                this.totalOrders = value;
                this.OnPropertyChanged("TotalOrders");
            }
        }

        private double totalAmount;

        public double TotalAmount
        {
            get => totalAmount;

            // Setting the amount also refreshes the currency-formatted string, so the two stay in
            // step.
            set
            {
                this.totalAmount = value;
                TotalAmountWithCurrency = DoubleHelper.RoundedStringWithCurrency(value);
                this.OnPropertyChanged("TotalAmount");
            }
        }

        private string totalAmountWithCurrency;

        public string TotalAmountWithCurrency
        {
            get => totalAmountWithCurrency;

            set
            {
                this.totalAmountWithCurrency = value;
                this.OnPropertyChanged("TotalAmountWithCurrency");
            }
        }

        public Visibility CustomerGroupingVisiblity => CustomerOrders != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

        public Visibility RightPanelPlaceholderVisibility => CustomerOrders == null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

        public Visibility GridResultsVisibility => ConversionProcessing ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

        /// <summary>
        /// Checkboxes are locked while a conversion is running, so the selection cannot change
        /// under it.
        /// </summary>
        public bool GridCheckboxesEnabled => !ConversionProcessing;

        public void Clear() => this.DefaultValues();
        /// <summary>
        /// The date check compares full DateTime values, including the time of day set by
        /// DefaultValues. Success is handled by LoadSalesOrderSuccess and errors by
        /// ShowWindowHelper.ShowError.
        /// </summary>
        public void LoadOrders()
        {
            if (fromDate > toDate)
            {
                ShowWindowHelper.ShowMessage(Resources.InvalidDate, Resources.FromDateShouldBeBeforeToDate, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxButton.OK, string.Empty, string.Empty, string.Empty,
                            false, true, false);
                return;
            }
            // Resetting these before a reload re-enables the checkboxes and makes the next
            // SelectAll select rather than clear.
            ConversionProcessing = false;
            this.selectAllState = false;
            ExecuteAsync(token => LoadSalesOrderAsync(token), null, ShowWindowHelper.ShowError, null, LoadSalesOrderSuccess, true, true, Resources.FetchingSalesOrders);
        }

        private bool conversionProcessing;
        public bool ConversionProcessing
        {
            get => conversionProcessing;

            set
            {
                conversionProcessing = value;
                OnPropertyChanged(nameof(GridResultsVisibility));
                OnPropertyChanged(nameof(GridCheckboxesEnabled));
            }
        }

        /// <summary>
        /// Unchecked orders are dropped from the grid before converting. For example, group A with
        /// 3 orders (1 checked) and group B with 2 unchecked orders leave only A, holding its 1
        /// order, and the totals drop to that 1 order.
        /// </summary>
        public void ConvertToInvoices()
        {
            if (CanConvertToInvoices())
            {
                foreach (var customer in customerOrders)
                {
                    // Where is lazy, so each group's Orders becomes a filter over its earlier
                    // sequence, evaluated again each time it is enumerated.
                    customer.Orders = customer.Orders.Where(order => order.CheckStatus);
                }
                // Reassigning CustomerOrders removes groups left with no orders and recomputes the
                // totals for the selection.
                CustomerOrders = new ObservableCollection<CustomerGroupingModel>(customerOrders.Where(co => co.Orders.Any()));
                // Orders are flattened across customers, sorted by OrderNo and materialised with
                // ToList before being handed to the background conversion.
                IEnumerable<SalesOrderCommon> selectedOrders = CustomerOrders.SelectMany(cg => cg.Orders).Where(order => order.CheckStatus).OrderBy(order => order.OrderNo).ToList();

                if (selectedOrders.Any())
                {
                    // Set before starting the work so that CanConvertToInvoices returns false and
                    // the checkboxes lock during the run.
                    ConversionProcessing = true;
                    ExecuteAsync(async (token) => await Model.BulkOrderConversion(selectedOrders), null, ShowWindowHelper.ShowError, null, (orders) => OnConversionComplete(orders), true, true, Resources.ConvertingSelectedOrders);
                }
            }
        }

        /// <summary>
        /// The same groups are wrapped in a new collection so that the setter raises its
        /// notifications and the grid redraws the converted orders.
        /// </summary>
        private void OnConversionComplete(OperationResult<IEnumerable> orders)
        {
            CustomerOrders = new ObservableCollection<CustomerGroupingModel>(customerOrders);
        }

        /// <summary>
        /// The setter ignores the value it is given and just toggles, so a bound checkbox behaves
        /// like the Select All button.
        /// </summary>
        public bool SelectAllProp
        {
            get => selectAllState;
            set
            {
                SelectAll();
            }
        }

        public void SelectAll()
        {
            // Each call flips the state, so the same command serves both Select All and Deselect
            // All. It does nothing if no orders have been loaded.
            if (customerOrders == null)
            {
                return;
            }

            this.selectAllState = !this.selectAllState;

            foreach (var customer in customerOrders)
            {
                customer.ToggleSelection(selectAllState);
            }

            // A new collection is assigned so that the setter raises change notifications and
            // recomputes the totals.
            CustomerOrders = new ObservableCollection<CustomerGroupingModel>(customerOrders);
            // The button text is derived from selectAllState, so it has to be re-notified after
            // the flip.
            OnPropertyChanged(nameof(SelectAllButtonText));
        }

        /// <summary>
        /// Returns false while a conversion runs, when nothing is loaded, or when no order in any
        /// group is checked.
        /// </summary>
        public bool CanConvertToInvoices()
        {
            if (ConversionProcessing || CustomerOrders == null || CustomerOrders.Count() == 0 || !customerOrders.Any(co => co.Orders.Any(order => order.CheckStatus)))
                return false;
            return true;
        }

        /// <summary>
        /// Holds one customer's details together with that customer's orders. ConvertToInvoices
        /// replaces Orders with the checked subset.
        /// </summary>
        public class CustomerGroupingModel : ViewModelBase
        {
            public CustomerGroupingModel(long id, string name, string address1, string address2, IEnumerable<SalesOrderCommon> orders)
            {
                Id = id;
                Name = name;
                Address1 = address1;
                Address2 = address2;
                Orders = orders;
            }

            public long Id { get; set; }
            public string Name { get; set; }
            public string Address1 { get; set; }
            public string Address2 { get; set; }
            public IEnumerable<SalesOrderCommon> Orders { get; set; }

            /// <summary>
            /// Sets every order's CheckStatus to the given value, then raises a change on Orders so
            /// the row refreshes.
            /// </summary>
            public void ToggleSelection(bool value)
            {
                foreach (var order in Orders)
                {
                    order.CheckStatus = value;
                }

                OnPropertyChanged(nameof(Orders));
            }
        }

        private void RedirectMainPage()
        {
            Model.CancelRedircting(null);
        }

        /// <summary>
        /// Only a null parameter clears the selected entry and returns to customer search. A
        /// non-null parameter changes nothing, and TagItems is left as it is.
        /// </summary>
        private void RemoveItem(object result)
        {
            if (result == null)
            {
                this.CurrentsmartSearch = null;
                this.CurrentSearchModule = SearchModule.Customer;
            }
        }

        /// <summary>
        /// Names that parse as Customer or SalesPerson select those modules. Any other parsed value
        /// falls back to SmartSearch.
        /// </summary>
        private void SetSearchModule(SmartSearch smartSearch)
        {
            switch (EnumHelper.ParseEnum<SearchOption>(smartSearch.Name))
            {
                case SearchOption.Customer:
                    CurrentSearchModule = SearchModule.Customer;
                    break;

                case SearchOption.SalesPerson:
                    CurrentSearchModule = SearchModule.SalesPerson;
                    break;

                default:
                    CurrentSearchModule = SearchModule.SmartSearch;
                    break;
            }
        }
        /// <summary>
        /// The parameter is cast to LiveSearchTextBox, and the chosen row is read from its
        /// PART_ListBox template part. That row is cast to the type the current module lists.
        /// </summary>
        public async void ExecuteSearch(object result)
        {
            if (result == null)
            {
                return;
            }

            switch (this.CurrentSearchModule)
            {
                // Picking a search type from the "@" list shows that type as the tag and switches
                // the module, so the next search lists customers or salespeople.
                case SearchModule.SmartSearch:
                    var smartSearch = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox", (result as LiveSearchTextBox)) as ListBox).SelectedItem as SmartSearch;
                    if (smartSearch == null)
                    {
                        break;
                    }

                    this.CurrentsmartSearch = smartSearch;
                    this.TagItems.Clear();
                    this.TagItems.Add(this.CurrentsmartSearch.Name);
                    SetSearchModule(this.CurrentsmartSearch);
                    break;

                // The tag list is cleared before the selection is checked. If nothing is selected,
                // no tag is shown, but CurrentsmartSearch keeps its earlier value.
                case SearchModule.Customer:
                    this.TagItems.Clear();
                    var customer = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox", (result as LiveSearchTextBox)) as ListBox).SelectedItem as Customer;

                    if (customer != null)
                    {
                        // The customer's Id is what LoadSalesOrderAsync later passes as the
                        // customer filter.
                        this.CurrentsmartSearch = new SmartSearch()
                        {
                            Name = customer.Name,
                            Id = customer.Id,
                            IsSubCategory = true
                        };
                        this.TagItems.Add(this.CurrentsmartSearch.Name);
                    }
                    break;

                case SearchModule.SalesPerson:
                    this.TagItems.Clear();
                    var salesMan = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox", (result as LiveSearchTextBox)) as ListBox).SelectedItem as SalesMan;

                    if (salesMan != null)
                    {
                        // For salespeople the UserId, not another key, becomes the filter Id.
                        this.CurrentsmartSearch = new SmartSearch()
                        {
                            Name = salesMan.Name,
                            Id = salesMan.UserId,
                            IsSubCategory = true
                        };
                        this.TagItems.Add(this.CurrentsmartSearch.Name);
                    }
                    break;
            }
        }

        /// <summary>
        /// Orders are grouped by an anonymous key of the first customer's id, name and addresses.
        /// Anonymous types compare by value, so orders for customers 5, 5 and 7 give two groups of
        /// 2 and 1. The same id with a different address gives separate groups. FirstOrDefault
        /// finds a customer because LoadSalesOrderAsync keeps only orders that have one.
        /// </summary>
        private void LoadSalesOrderSuccess(OperationResult<IEnumerable<SalesOrderCommon>> operationResult)
        {
            if (operationResult?.Result != null && !operationResult.HasError && operationResult.Result.Count() > 0)
            {
                List<CustomerGroupingModel> result = operationResult.Result.GroupBy(x => new
                {
                    Id = x.Customers.FirstOrDefault().CustomerId,
                    Name = x.Customers.FirstOrDefault().Name,
                    Address1 = x.Customers.FirstOrDefault().Address1,
                    Address2 = x.Customers.FirstOrDefault().Address2
                }, (key, group) => new CustomerGroupingModel(key.Id, key.Name, key.Address1, key.Address2, group.ToList())).ToList();

                CustomerOrders = new ObservableCollection<CustomerGroupingModel>(result);
            }
            else
            {
                // On an error the message is shown and the previously loaded grid is left in
                // place.
                if (operationResult != null && operationResult.HasError)
                {
                    ShowWindowHelper.ShowMessage(Resources.Error, operationResult.InternalException.Message, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxButton.OK, string.Empty, string.Empty, string.Empty,
                            false, true, false);
                    return;
                }

                // A missing or empty result clears the grid before the no-records message is
                // shown.
                CustomerOrders = null;
                ShowWindowHelper.ShowMessage(Resources.NoRecords, Resources.NoOrdersMatchingTheCurrentFilter, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxButton.OK, string.Empty, string.Empty, string.Empty,
                            false, true, false);
            }
        }

        /// <summary>
        /// When nothing is selected, or the module is SmartSearch, both ids stay 0 and both flags
        /// false, so only the date range filters the query.
        /// </summary>
        private async Task<OperationResult<IEnumerable<SalesOrderCommon>>> LoadSalesOrderAsync(CancellationToken token)
        {
            long customerId = 0;
            long salesmanId = 0;

            bool isCustomerSearch = false;
            bool isSalesmanSearch = false;
            if (this.CurrentsmartSearch != null)
            {
                switch (this.CurrentSearchModule)
                {
                    case SearchModule.SalesPerson:
                        salesmanId = CurrentsmartSearch.Id;
                        isSalesmanSearch = true;
                        break;

                    case SearchModule.Customer:
                        customerId = this.CurrentsmartSearch.Id;
                        isCustomerSearch = true;
                        break;
                }
            }

            OperationResult<IEnumerable<SalesOrderCommon>> result = new OperationResult<IEnumerable<SalesOrderCommon>>();
            try
            {
                var salesOrdersResult = await SalesOrderCommonRepoAccess.GetSalesOrderAccess(string.Empty, customerId, isCustomerSearch, Model.GetSyncEngine() as SyncEngine, true, token, 999, true,
                    FromDate, ToDate, salesmanId, isSalesmanSearch);
                // If the repository returns no rows, result.Result stays null, which
                // LoadSalesOrderSuccess treats as no records.
                if (!salesOrdersResult.HasError)
                {
                    if (salesOrdersResult.Result != null && salesOrdersResult.Result?.Count() > 0)
                    {
                        // Orders whose status is "full supply", in any letter case, are left out,
                        // along with orders that have no customer.
                        result.Result = salesOrdersResult.Result.Where(order => order.Status.ToLower() != "full supply" && order.Customers.Count() > 0);
                    }
                }
                else
                {
                    result.InternalException = salesOrdersResult?.InternalException;
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty,
                  InternalExceptionType.UIException, ErrorCode.BulkOrderException, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                result.InternalException = exception;
                return result;
            }
            return result;
        }
        /// <summary>
        /// Groups with orders totalling 100 and 50, plus one order of 25, give TotalOrders 3 and
        /// TotalAmount 175. A null collection gives 0 for both.
        /// </summary>
        private void RefreshDependentProperties()
        {
            TotalOrders = CustomerOrders != null ? CustomerOrders.Sum(co => co.Orders != null ? co.Orders.Count() : 0) : 0;
            TotalAmount = CustomerOrders != null ? CustomerOrders.Sum(co => co.Orders != null && co.Orders.Count() > 0 ? co.Orders.Sum(order => order.TotalAmount) : 0) : 0;
        }
        /// <summary>
        /// TagItems is replaced with a new empty collection, so after Clear no tag is shown, unlike
        /// after construction, which adds "Customer".
        /// </summary>
        private void DefaultValues()
        {
            this.FromDate = DateTime.Now;
            this.ToDate = DateTime.Now;
            this.CustomerOrders = null;
            this.CurrentSearchModule = SearchModule.Customer;
            this.TagItems = new ObservableCollection<string>();
            this.CurrentsmartSearch = null;
            this.selectAllState = false;
            this.ConversionProcessing = false;
        }

        /// <summary>
        /// Blocks on the async lookup through Result. MoveNext tests for at least one row without
        /// knowing the element type. On an empty result it switches to the empty template and
        /// returns null.
        /// </summary>
        private IEnumerable CustomerSearch(string text)
        {
            IEnumerable result = new CustomerRepositryAccess().GetCustomerBySearchAsync(text, this.Model.GetSyncEngine() as SyncEngine, CancellationToken.None, false).Result.Result;
            if (result != null && result.GetEnumerator().MoveNext())
            {
                return result;
            }
            else
            {
                SearchViewTemplateName = "EmptyTemplate1";
                return null;
            }
        }

        /// <summary>
        /// Works like CustomerSearch but queries salespeople. It also switches to the empty
        /// template and returns null when nothing matches.
        /// </summary>
        private IEnumerable SalesManSearch(string text)
        {
            IEnumerable result = new SalesManRepositryAccess().GetSalesManBySearchAsync(text, this.Model.GetSyncEngine(), CancellationToken.None).Result.Result;
            if (result != null && result.GetEnumerator().MoveNext())
            {
                return result;
            }
            else
            {
                SearchViewTemplateName = "EmptyTemplate1";
                return null;
            }
        }

        /// <summary>
        /// The template is reset to the default first, so an empty template from a previous search
        /// does not stick. An "@" prefix switches to SmartSearch and lists the search types. In
        /// SmartSearch mode without "@", nothing is returned.
        /// </summary>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                this.SearchViewTemplateName = "DefaultTemplate";
                if (!string.IsNullOrEmpty(this.SearchText))
                {
                    if (this.SearchText.StartsWith("@", StringComparison.Ordinal))
                    {
                        this.CurrentSearchModule = SearchModule.SmartSearch;
                        return this.SmartSearches;
                    }
                    switch (CurrentSearchModule)
                    {
                        case SearchModule.Customer:

                            return CustomerSearch(this.searchText);

                        case SearchModule.SalesPerson:
                            return SalesManSearch(this.searchText);
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty,
                    InternalExceptionType.UIException, ErrorCode.DeleteCartException, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                return null;
            }


            return null;
        }
    }
}
