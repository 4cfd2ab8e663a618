/*
 * Holds the customer attached to the current sale and fills the strings and visibility flags that
 * the customer panel binds to. SaveBindCustomerItem and BindCustomerItem pass a chosen customer to
 * BindViewCart. BindViewCart runs the cart validations, links the customer's salesman, writes the
 * customer into Model.CartSegment and the display properties, then applies customer bill discount,
 * tax recalculation and price level. GetLiveAndBindCustomerItem and
 * GetLiveAndBindCustomerItemForScan find a customer through local and live lookups, and
 * GetCustomerLiveInfoAsync adds live credit, loyalty and Rrn figures to it. The customer field and
 * the isCredit flag are shared state, and the Assign helpers read them, so they must run after
 * Customer is set. CustomerRemove undoes the cart-level customer state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Evvevo.POS.Core.Domain.Models;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.CoreHelper.HelperModels;
using System.Globalization;

using System.Reflection;

using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.View.Customer;
using Evvevo.POS.Core.Helpers;

using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// The sales view model given to the constructor is handed to the base class, and Model is used
    /// throughout for the cart segment, bill grid, payment and search state. Nearly every method
    /// reads or changes that shared sale screen state rather than state of its own.
    /// </summary>
    public class CustomerViewViewModel : ViewModelBase<SalesViewModel>
    {
        #region Fields

        /// <summary>
        /// Backing field for Customer. The Assign helpers and
        /// ToCheckPriceAndBillDiscountConfirmations read it directly. The scan lookup writes it
        /// directly so that the setter's update of Model.IsCustomerAvailable is skipped while the
        /// lookup runs.
        /// </summary>
        private Customer customer;
        private string name;
        private string customerKey;
        private string mobile;
        private string outStandingAmount;
        private string customerAddressDetails;
        private string email;
        private string address1;
        private string address2;
        private string customerDetails;
        private string customerDetailsTouch;
        private string customerAddressDetailsTouch;
        private Visibility customerAddressDetailsTouchVisibility;
        /// <summary>
        /// Last formatted outstanding amount. AssignCustomerOutStandingAmount overwrites it only on
        /// its visible branch and returns it in both branches, so the hidden branch hands back
        /// whatever was stored before, or null if nothing was.
        /// </summary>
        private string outstandingInfo;
        /// <summary>
        /// Reset to empty at the start of every AssignLoyaltyDetails call, so text from a previous
        /// customer never carries over.
        /// </summary>
        private string loyaltyInfo;
        private string loyaltyDetails;
        private string rrnDetails;
        private long id;
        private string billNo;
        private string amount;
        private string saleDate;
        private ICommand customerRemoveCommand;
        private ICommand customerEditCommand;
        private Visibility customerInfoVisibility;
        private Visibility customerOutstandingVisibility;
        private Visibility customerLoyaltyVisibility;
        private Visibility customerRrnVisibility;
        private Visibility showCustomerKey;
        private Visibility isAvailableAddress;
        private Visibility fetchingCustomerVisibility;
        private ICommand customerOutstandInfoCommand;
        private ICommand upsaleInfoCommand;
        private Visibility outstandingVisibility;
        private Visibility loyaltyVisibility;
        private Visibility fetchingLoyaltyVisibility;
        /// <summary>
        /// Set by GetCustomerLiveInfoAsync when a credit fetch is started and cleared when it
        /// fails. AssignCustomerOutStandingAmount reads it to decide whether the outstanding row
        /// shows, and the loyalty fetch reads it to decide whether loyalty gets its own loading
        /// row.
        /// </summary>
        private bool isCredit;
        private string customerInfo;

        #endregion

        public CustomerViewViewModel(SalesViewModel model) : base(model)
        {


            // Every panel starts collapsed. Later binds make visible only the rows that have data
            // for the selected customer.
            CustomerInfoVisibility = Visibility.Collapsed;
            IsAvailableAddress = Visibility.Collapsed;
            FetchingCustomerVisibility = Visibility.Collapsed;
            OutstandingVisibility = Visibility.Collapsed;
            LoyaltyVisibility = Visibility.Collapsed;
            FetchingLoyaltyVisibility = Visibility.Collapsed;

            // A single repository instance is created here and exposed through CustomerRepositry.
            // The lookup and save methods below build their own access objects instead of using
            // it.
            CustomerRepositry = new CustomerRepositryAccess();
            // Looks up the key bound to the "selectCustomer" action through the sync engine. An
            // empty result means no shortcut is configured.
            CustomerKey = ShortcutBindings.GetKey(model.Model.SyncHelper.SyncEngine, "selectCustomer");
            // IsNullOrEmpty gives true when no key was found, and the inverse conversion turns
            // that into the hidden state for the shortcut hint.
            ShowCustomerKey = string.IsNullOrEmpty(CustomerKey).ToInverseVisibility();
            // The outstanding info block is shown only when the "SHWOUTSTD" user config flag is
            // on. Each bind sets it again from the same flag, so a config of false keeps the whole
            // block hidden.
            CustomerInfoVisibility = AppSettings.WebReporter.GetUserConfigBoolValues("SHWOUTSTD").ToVisibility();
            // A sales return cart gets the associated-customer caption and every other cart type
            // gets the default customer caption. The null-conditional chain falls back to the
            // default caption when Model or CartSegment is null.
            CustomerInfo = Model?.CartSegment?.CartType == CartType.SalesReturn ?Resources.Associated_Customer: Resources.CUSTOMER_UI;
        }

        #region Commands

        /// <summary>
        /// Each command is created on first read and cached in its field, so every binding that
        /// reads the property gets the same RelayCommand instance.
        /// </summary>
        public ICommand CustomerRemoveCommand
        {
            get
            {
                return this.customerRemoveCommand ??
                       (this.customerRemoveCommand = new RelayCommand(this.CustomerRemoveAction));
            }
        }

        public ICommand CustomerEditCommand
        {
            get
            {
                return this.customerEditCommand ??
                       (this.customerEditCommand = new RelayCommand(this.CustomerEditAction));
            }
        }

        /// <summary>
        /// The outstanding command runs CustomerInfoAction, which opens the outstanding details
        /// dialog.
        /// </summary>
        public ICommand CustomerOutstandInfoCommand
        {
            get
            {
                return this.customerOutstandInfoCommand ??
                   (this.customerOutstandInfoCommand = new RelayCommand(this.CustomerInfoAction));
            }
        }

        /// <summary>
        /// The upsale command runs CustomerUpsaleInfoAction, which loads the customer's last sale
        /// and offers its items to add to the cart.
        /// </summary>
        public ICommand UpsaleInfoCommand
        {
            get
            {
                return this.upsaleInfoCommand ??
                   (this.upsaleInfoCommand = new RelayCommand(this.CustomerUpsaleInfoAction));
            }
        }

        #endregion

        #region Properties

        public CustomerRepositryAccess CustomerRepositry { get; set; }
        /// <summary>
        /// Replaced with a new instance each time CustomerInfoAction runs.
        /// DisplayCustomerOutstanding fills it before the dialog opens, so outstanding data from an
        /// earlier customer is not reused.
        /// </summary>
        public CustomerOutstandViewModel CustomerOutstandViewModel { get; set; }

        /// <summary>
        /// Set in the constructor and again on every bind from the SHWOUTSTD user config flag, and
        /// collapsed by CustomerRemove.
        /// </summary>
        public Visibility CustomerInfoVisibility
        {
            get
            {
                return this.customerInfoVisibility;
            }

            set
            {
                this.customerInfoVisibility = value;
                this.OnPropertyChanged(() => this.CustomerInfoVisibility);
            }
        }

        /// <summary>
        /// Made visible by GetCustomerLiveInfoAsync when loyalty applies, then collapsed by
        /// AssignLoyaltyDetails whenever there are no points or amount to show.
        /// </summary>
        public Visibility CustomerLoyaltyVisibility
        {
            get
            {
                return this.customerLoyaltyVisibility;
            }

            set
            {
                this.customerLoyaltyVisibility = value;
                this.OnPropertyChanged(()=>this.CustomerLoyaltyVisibility);
            }
        }

        public Visibility CustomerOutstandingVisibility
        {
            get { return this.customerOutstandingVisibility; }
            set
            {
                this.customerOutstandingVisibility = value;
                this.OnPropertyChanged(() => this.CustomerOutstandingVisibility);
            }
        }

        /// <summary>
        /// Shows a loading row while live credit info is being fetched.
        /// AssignCustomerOutStandingAmount collapses it once the amount is ready, and a failed
        /// credit fetch collapses it too.
        /// </summary>
        public Visibility FetchingCustomerVisibility
        {
            get { return this.fetchingCustomerVisibility; }
            set
            {
                this.fetchingCustomerVisibility = value;
                this.OnPropertyChanged(() => this.FetchingCustomerVisibility);
            }
        }

        public Visibility FetchingLoyaltyVisibility
        {
            get { return this.fetchingLoyaltyVisibility; }
            set
            {
                this.fetchingLoyaltyVisibility = value;
                this.OnPropertyChanged(() => this.FetchingLoyaltyVisibility);
            }
        }

        /// <summary>
        /// Visible only when AssignRrnDetails finds a positive Rrn amount outside a refund cart, or
        /// collapsed when BindViewCart is told to skip customer details.
        /// </summary>
        public Visibility CustomerRrnVisibility
        {
            get { return this.customerRrnVisibility; }
            set
            {
                this.customerRrnVisibility = value;
                this.OnPropertyChanged(() => this.CustomerRrnVisibility);
            }
        }

        /// <summary>
        /// Set as a side effect of AssignCustomerAddress: visible when the joined address text is
        /// non-empty.
        /// </summary>
        public Visibility IsAvailableAddress
        {
            get
            {
                return this.isAvailableAddress;
            }

            set
            {
                this.isAvailableAddress = value;
                this.OnPropertyChanged(() => this.IsAvailableAddress);
            }
        }

        public Visibility ShowCustomerKey
        {
            get
            {
                return this.showCustomerKey;
            }
            set
            {
                this.showCustomerKey = value;
                this.OnPropertyChanged(() => this.ShowCustomerKey);
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.OnPropertyChanged(() => this.Name);
            }
        }

        /// <summary>
        /// The setter raises no property change. Instead it keeps Model.IsCustomerAvailable in step
        /// with whether a customer is held.
        /// </summary>
        public Customer Customer
        {
            get
            {
                return this.customer;
            }
            set
            {
                this.customer = value;
                // Assigning null here marks the sale as having no customer, which is why the scan
                // lookup clears the backing field instead of this property.
                Model.IsCustomerAvailable = this.customer != null;
            }
        }

        public string BillNo
        {
            get
            {
                return this.billNo;
            }
            set
            {
                this.billNo = value;
                this.OnPropertyChanged(() => this.BillNo);
            }
        }

        public string Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
                this.OnPropertyChanged(() => this.Amount);
            }
        }

        public string SaleDate
        {
            get
            {
                return this.saleDate;
            }
            set
            {
                this.saleDate = value;
                this.OnPropertyChanged(() => this.SaleDate);
            }
        }

        public string CustomerKey
        {
            get
            {
                return this.customerKey;
            }

            set
            {
                this.customerKey = value;
                this.OnPropertyChanged(() => this.CustomerKey);
            }
        }



        public string Mobile
        {
            get
            {
                return this.mobile;
            }
            set
            {
                this.mobile = value;
                this.OnPropertyChanged(() => this.Mobile);
            }
        }

        public string OutStandingAmount
        {
            get
            {
                return this.outStandingAmount;
            }
            set
            {
                this.outStandingAmount = value;
                this.OnPropertyChanged(() => this.OutStandingAmount);
            }
        }

        public string CustomerAddressDetails
        {
            get
            {
                return this.customerAddressDetails;
            }
            set
            {
                this.customerAddressDetails = value;
                this.OnPropertyChanged(() => this.CustomerAddressDetails);
            }
        }

        public string LoyaltyDetails
        {
            get { return this.loyaltyDetails; }
            set
            {
                this.loyaltyDetails = value;
                this.OnPropertyChanged(() => this.LoyaltyDetails);
            }
        }

        public string RrnDetails
        {
            get { return this.rrnDetails; }
            set
            {
                this.rrnDetails = value;
                this.OnPropertyChanged(() => this.RrnDetails);
            }
        }

        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                this.email = value;
                this.OnPropertyChanged(() => this.Email);
            }
        }

        public string Address1
        {
            get
            {
                return this.address1;
            }

            set
            {
                this.address1 = value;
                this.OnPropertyChanged(() => this.Address1);
            }
        }

        public string Address2
        {
            get
            {
                return this.address2;
            }
            set
            {
                this.address2 = value;
                this.OnPropertyChanged(() => this.Address2);
            }
        }
        /// <summary>
        /// Plain auto property with no change notice. A view bound to it picks up a new value only
        /// when it reads again. BindViewCart rebuilds it from credit limit, credit days, GST
        /// number, due days and DL expiry.
        /// </summary>
        public CustomerDetailsExtra ExtraDetails { get; set; }

        public string CustomerDetails
        {
            get
            {
                return this.customerDetails;
            }
            set
            {
                this.customerDetails = value;
                this.OnPropertyChanged(() => this.CustomerDetails);
            }
        }

        public string CustomerDetailsTouch
        {
            get
            {
                return this.customerDetailsTouch;
            }
            set
            {
                this.customerDetailsTouch = value;
                this.OnPropertyChanged(() => this.CustomerDetailsTouch);
            }
        }

        public string CustomerAddressDetailsTouch
        {
            get
            {
                return this.customerAddressDetailsTouch;
            }
            set
            {
                this.customerAddressDetailsTouch = value;
                this.OnPropertyChanged(() => this.CustomerAddressDetailsTouch);
            }
        }

        public Visibility CustomerAddressDetailsTouchVisibility
        {


            get
            {
                return this.customerAddressDetailsTouchVisibility;
            }
            set
            {
                this.customerAddressDetailsTouchVisibility = value;
                this.OnPropertyChanged(() => this.CustomerAddressDetailsTouchVisibility);
            }
        }

        /// <summary>
        /// The setter also raises a change for IdValue by name, because IdValue is computed from Id
        /// and has no setter that could raise it.
        /// </summary>
        public long Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
                this.OnPropertyChanged("IdValue");
                this.OnPropertyChanged(() => this.Id);
            }
        }

	    public string IdValue
		{
			get
			{
			    // Only positive ids are shown, in brackets: an Id of 42 gives "[42]", and 0 or a
			    // negative id gives an empty string, so unsaved customers show no id.
			    return this.Id >= 1 ? "[" + this.Id.ToString(CultureInfo.InvariantCulture) + "]" : string.Empty;
			}
		}

        /// <summary>
        /// Toggled both by the credit fetch in GetCustomerLiveInfoAsync and by
        /// AssignCustomerOutStandingAmount. Its state at bind time also tells AssignLoyaltyDetails
        /// nothing, since that method reads LoyaltyVisibility instead.
        /// </summary>
        public Visibility OutstandingVisibility
        {
            get { return this.outstandingVisibility; }
            set
            {
                this.outstandingVisibility = value;
                this.OnPropertyChanged(() => this.OutstandingVisibility);
            }
        }

        /// <summary>
        /// Made visible only when a loyalty fetch starts without a credit fetch.
        /// AssignLoyaltyDetails reads it to choose the short loyalty text format.
        /// </summary>
        public Visibility LoyaltyVisibility
        {
            get { return this.loyaltyVisibility; }
            set
            {
                this.loyaltyVisibility = value;
                this.OnPropertyChanged(() => this.LoyaltyVisibility);
            }
        }

        public string CustomerInfo
        {
            get { return this.customerInfo; }
            set
            {
                this.customerInfo = value;
                this.OnPropertyChanged(() => this.CustomerInfo);
            }
        }

        #endregion

        /// <summary>
        /// Customer must be set, because its Id is read first. Only saved customers, with Id above
        /// zero, get the details fetch. Others get the not-available alert straight away.
        /// </summary>
        public async void CustomerInfoAction()
        {
            if (Customer.Id > 0)
            {
                // A fresh outstanding view model per click keeps state from an earlier dialog out
                // of the new one.
                this.CustomerOutstandViewModel = new CustomerOutstandViewModel(this);
                IsBusy = false;

                // Task.Run moves the outstanding query off the UI thread, with the token supplied
                // by ExecuteAsync passed through. The result is handed to
                // DisplayCustomerOutstanding, and ShowWindowHelper.ShowError is passed for the
                // error case.
                ExecuteAsync(async token => await Task.Run(() => new CustomerBuildHelper().GetCustomerOutstandingDetails(Customer.Id, token)), null, ShowWindowHelper.ShowError, null,
               DisplayCustomerOutstanding);
            }
            else
            {
                AlertHelper.OutstandingDetailsNotAvailable();
            }
        }

        /// <summary>
        /// Loads the customer's last sale, copies its bill number, amount and date into the bound
        /// properties, then loads product records for the sale's product ids. Each product's
        /// Quantity is set to the sum over all sale lines with that id. A lookup error is copied
        /// into the returned result, and an exception is logged and returned in InternalException
        /// instead of being thrown.
        /// </summary>
        public async Task<OperationResult<List<Product>>> GetLastSaleProducts(CancellationToken cancellationToken)
        {
            var operationResult = new OperationResult<List<Product>>();

            try
            {
                var invoiceNo = string.Empty;
                // The two branches differ only in the arguments to GetCustomerUpsaleDetails. While
                // a bill is being edited, the current sale's invoice number is passed, and
                // otherwise an empty string is passed.
                if (Model.CartSegment.IsBillEdit)
                {
                    var lastSaleResult = await new SaleRepositryAccess().GetCustomerUpsaleDetails(Customer.Id, Model.Model.SyncHelper.SyncEngine, Model.CartSegment.IsBillEdit, System.Threading.CancellationToken.None, Model.Sale.InvoiceNo.ToString());
                    if (lastSaleResult != null && !lastSaleResult.HasError && lastSaleResult.Result != null)
                    {
                        var Sale = lastSaleResult.Result;
                        BillNo = Sale?.BillNo;
                        Amount = Sale?.TotalAmountWithCurrency;
                        SaleDate = Sale?.SaleDate;
                        // The id list keeps one entry per sale line, so a product sold on two
                        // lines appears twice here.
                        var saleProductIds = Sale?.Products.Select(i => i.Id).ToList();
                        var upsaleProducts = await new ProductRepositryAccess().GetItemByIdList(saleProductIds, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                        upsaleProducts.Result.ForEach(item =>
                        {
                            // Sums every sale line that matches this product: lines for product 7
                            // with quantities 2 and 1 give the loaded product 7 a Quantity of 3. A
                            // null Sale gives 0.
                            item.Quantity = Sale?.Products.Where(i => i.Id == item.Id).Sum(j => (j.Quantity)) ?? 0;
                        });

                        // The product lookup result replaces the empty result, so its error state
                        // and list go to the caller unchanged.
                        operationResult = upsaleProducts;
                    }
                    else if (lastSaleResult.HasError && lastSaleResult.InternalException != null)
                    {
                        operationResult.InternalException = lastSaleResult.InternalException;
                    }
                }
                else
                {
                    var lastSaleResult = await new SaleRepositryAccess().GetCustomerUpsaleDetails(Customer.Id, Model.Model.SyncHelper.SyncEngine, Model.CartSegment.IsBillEdit, System.Threading.CancellationToken.None, "");

                    if (lastSaleResult != null && !lastSaleResult.HasError && lastSaleResult.Result != null)
                    {
                        var Sale = lastSaleResult.Result;
                        BillNo = Sale?.BillNo;
                        Amount = Sale?.TotalAmountWithCurrency;
                        SaleDate = Sale?.SaleDate;
                        var saleProductIds = Sale?.Products.Select(i => i.Id).ToList();
                        var upsaleProducts = await new ProductRepositryAccess().GetItemByIdList(saleProductIds, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                        upsaleProducts.Result.ForEach(item =>
                        {
                            item.Quantity = Sale?.Products.Where(i => i.Id == item.Id).Sum(j => (j.Quantity)) ?? 0;
                        });

                        operationResult = upsaleProducts;
                    }
                    else if (lastSaleResult.HasError && lastSaleResult.InternalException != null)
                    {
                        operationResult.InternalException = lastSaleResult.InternalException;
                    }
                }
            }

            catch (Exception exception)
            {
                // The exception is wrapped with this method's error code, logged, and stored on
                // the result. DisplayUpsale then shows it through the InternalException branch.
                var internalException = ExceptionHandler.Exception(exception, String.Empty, "", "", "",
                       InternalExceptionType.Common, ErrorCode.CommonClient_ViewModel_CustomerViewViewModel_GetLastSaleProducts, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Same pattern as CustomerInfoAction: saved customers get the last-sale lookup on a worker
        /// thread with the result sent to DisplayUpsale, and unsaved ones get the not-available
        /// alert.
        /// </summary>
        public async void CustomerUpsaleInfoAction()
        {
            if (Customer.Id > 0)
            {
                IsBusy = false;
                ExecuteAsync(async token => await Task.Run(() => GetLastSaleProducts(System.Threading.CancellationToken.None)), null, ShowWindowHelper.ShowError, null,
               DisplayUpsale);
            }
            else
            {
                AlertHelper.LastSaleDetailsNotAvailable();
            }
        }

        /// <summary>
        /// A null customer is ignored. Otherwise the customer is stored, given the company credit
        /// flag, written into the cart, given prescription details when applicable, and then bound
        /// through BindViewCart. Any exception is logged and shown to the user, not rethrown.
        /// </summary>
        public async Task SaveBindCustomerItem(Customer customer)
        {
            try
            {
                if (customer != null)
                {
                    Customer = customer;
                    // IsCreditAllowed is overwritten with the CSQAC company config value for every
                    // customer passed in, so later credit checks see the config value and not the
                    // stored one.
                    Customer.IsCreditAllowed = AppSettings.WebReporter.GetConfigBoolValues("CSQAC");
                    // The cart gets the customer before BindViewCart runs its validations. If a
                    // validation rejects the customer, the cart keeps this value.
                    Model.CartSegment.Customer = Customer;
                    if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && Customer != null && Customer.Id > 0)
                    {
                        // Prescription lookup is skipped for third-party login and for unsaved
                        // customers. AssignPrescriptionDetailsAsync also only acts for sales order
                        // carts.
                        await AssignPrescriptionDetailsAsync();
                    }
                    await BindViewCart(Customer);
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, String.Empty, "", "", "",
                       InternalExceptionType.Common, ErrorCode.CommonClient_Customer_CustomerViewViewModel_SaveBindCustomerItem, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Reads the selection from the ListBox template part named PART_ListBox inside the
        /// LiveSearchTextBox passed as item. A wrong item type or a missing part throws, and the
        /// catch logs and shows that error.
        /// </summary>
        public async Task BindCustomerItem(object item)
        {
            try
            {
                Customer = ((item as LiveSearchTextBox).Template.FindName("PART_ListBox", item as LiveSearchTextBox) as
                    ListBox).SelectedItem as Customer;

                await BindViewCart(Customer);

            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, String.Empty, "", "", "",
                       InternalExceptionType.Common, ErrorCode.CommonClient_Customer_CustomerViewViewModel_BindCustomerItem, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }

        }

        /// <summary>
        /// With a customer given, it refreshes that customer from live sources, enriches it with
        /// credit, loyalty and Rrn data, saves it locally, and fills the outstanding, loyalty and
        /// Rrn text. With no customer, it shows the not-found prompt, may start adding a new
        /// customer, and returns false. The flag starts true and nothing sets it false, so the
        /// other paths, the catch included, return true.
        /// </summary>
        public async Task<bool> GetLiveAndBindCustomerItem(string searchValue = "", Customer customer = null)
        {
            var backGroundThreadStatus = true;
            try
            {
                if (customer != null)
                {
                    // ToModel converts the incoming customer before any lookup, so later steps
                    // work on the converted object.
                    Customer = customer.ToModel();
                    if (!AppSettings.WebReporter.ConfigurationFactory.DontSyncCustomerMaster)
                    {
                        // The searchValue argument is replaced by the trimmed spotlight search
                        // text, and a live search by mobile number is built from it: text " 9876 "
                        // gives the query "q=mobile==9876".
                        searchValue = Model.SearchViewModel.SpotlightSearchText.Trim();
                        var customerBuildHelperAccess = new CustomerBuildHelperAccess();
                        var result = await customerBuildHelperAccess.GetLiveCustomerBySearch($"q=mobile=={searchValue}", Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                        if (result != null && !result.HasError && result.Result != null && result.Result.Any())
                        {
                            // Only the first live match is used when several customers share the
                            // mobile number.
                            Customer = result.Result.FirstOrDefault();
                        }
                    }

                    // The empty branch skips the live refresh for customers saved in a held bill
                    // and for unsaved customers, with Id zero or below, under third-party login.
                    if ((Customer.IsSavedInHold) || (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && Customer.Id <= 0))
                    {
                    }
                    else
                    {
                        var customerOperationResult = await new CustomerBuildHelperAccess().GetLiveCustomerAsync(Customer, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                        if (customerOperationResult != null && !customerOperationResult.HasError && customerOperationResult.Result != null)
                        {
                            Customer = customerOperationResult.Result;
                            if (Model.CartSegment != null)
                            {
                                // The cart gets the refreshed customer only when a cart segment
                                // exists, while the view model's Customer is updated either way.
                                Model.CartSegment.Customer = customerOperationResult.Result;
                            }

                            backGroundThreadStatus = true;
                        }
                    }
                }
                else
                {
                    // True means quick add is not allowed, either because the cart is an on-screen
                    // receipt or because the base product restricts quick add and edit. It is also
                    // passed to the prompt so the prompt can match.
                    var validateSalesAllow = Model?.CartSegment?.CartType == CartType.OnScreenReceipts ||
                                             AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit;
                    var resultMessage = AlertHelper.CustomerNotfoundMessage(validateSalesAllow);
                    // The add-customer flow starts only when adding is allowed and the user
                    // confirms with Yes.
                    if (!validateSalesAllow && resultMessage == DialogResult.Yes)
                    {
                        Model.SearchViewModel.CurrentSearchModule = SearchModule.Customer;

                        await Model.SearchViewModel.AddCustomerExecution(searchValue);
                    }
                    return false;
                }
                // Adds live credit, loyalty and Rrn figures. The enriched customer replaces the
                // current one only when a result came back.
                var operationResult = await GetCustomerLiveInfoAsync(Customer, System.Threading.CancellationToken.None);
                if (!(operationResult != null && operationResult.HasError) && operationResult.Result != null)
                {
                    Customer = operationResult.Result;
                }
                // The converted model becomes the current customer and is also what gets saved
                // locally, so both refer to the same object.
                var customerModel = Customer.ToModel();
                Customer = customerModel;
                var saveConsumer = new CustomerRepositryAccess().SaveLiveCustomerAsync(customerModel, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                await saveConsumer;
                if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    await AssignPrescriptionDetailsAsync();
                }

                // The flag passed here is true, so the outstanding row shows exactly when the
                // enrichment step set isCredit.
                OutStandingAmount = AssignCustomerOutStandingAmount(backGroundThreadStatus);
                // The id of the first active loyalty program, or 0 when there is none or the
                // payment library is missing. AssignLoyaltyDetails uses it to keep only that
                // program's points.
                long activeLoyaltyId = 0;
                if (Model.PaymentViewModel?.PaymentLibraryAccess != null)
                {
                    var resultActiveLoyalty = (await (Model.PaymentViewModel?.PaymentLibraryAccess?.GetLoyaltyProgram(System.Threading.CancellationToken.None)));
                    // The result is checked as a sequence of LoyaltyProgram, so any other result
                    // type leaves the id at 0.
                    if (resultActiveLoyalty.Result != null && (resultActiveLoyalty.Result as IEnumerable<LoyaltyProgram>) is IEnumerable<LoyaltyProgram> activeLoyaltyList
                        && activeLoyaltyList.Any(i => i.IsActive) && activeLoyaltyList.FirstOrDefault(i => i.IsActive) != null)
                    {
                        activeLoyaltyId = activeLoyaltyList.FirstOrDefault(i => i.IsActive)?.Id ?? 0;
                    }
                }

                LoyaltyDetails = AssignLoyaltyDetails(activeLoyaltyId);
                RrnDetails = AssignRrnDetails();
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, String.Empty, "", "", "",
                       InternalExceptionType.Common, ErrorCode.CommonClient_Customer_CustomerViewViewModel_BindCustomerItem, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }

            return backGroundThreadStatus;
        }

        /// <summary>
        /// Resolves a scanned or typed value to a customer. A numeric value, when live fetch is
        /// enabled, is tried as a live id and then as a mobile number. Any other value is tried as
        /// a local customer code, then as a reference number, then as a mobile number. A found
        /// customer is left in Customer without being bound to the cart. When nothing is found, the
        /// previous customer is restored, the not-found prompt is shown, and the method returns
        /// false.
        /// </summary>
        public async Task<bool> GetLiveAndBindCustomerItemForScan(object item, string searchValue = "", Customer customer = null)
        {
            var backGroundThreadStatus = false;
            Window loadingWindow = null;
            // The previous customer is kept so it can be put back, and the field is cleared so
            // each "Customer == null" check below only reflects this lookup. The field is used
            // instead of the property to leave Model.IsCustomerAvailable untouched meanwhile.
            var previousCustomer = this.customer;
            this.customer = null;
            try
            {

                // No item and no text counts as not found straight away, and the empty text later
                // also blocks the add-customer offer.
                if (item == null && string.IsNullOrEmpty(searchValue))
                {
                    backGroundThreadStatus = true;
                }
                else if (long.TryParse(searchValue, out long id) && searchValue.IsNumeric() && AppSettings.WebReporter.CurrentBaseProduct.IsCustomerLiveFetch)
                {
                    var customerId = Convert.ToInt64(searchValue);
                    // The loading window is shown only on this numeric path. It is closed after
                    // the lookups and also in the catch.
                    loadingWindow = ShowWindowHelper.ShowLoadingWindow("Fetching Customer Details...",
                        this, false,
                        null, false, false, false);


                    var customerOperationResult = await new CustomerBuildHelperAccess().GetLiveCustomerByIdAsync(customerId, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                    if (customerOperationResult != null && !customerOperationResult.HasError && customerOperationResult.Result != null)
                    {
                        Customer = customerOperationResult.Result;
                    }

                    // The mobile number fallback runs only when the live id lookup found nothing
                    // and customer master sync is not turned off. Otherwise an empty lookup is
                    // marked as not found.
                    if (Customer == null && !AppSettings.WebReporter.ConfigurationFactory.DontSyncCustomerMaster)
                    {
                        var result = await new CustomerBuildHelperAccess().GetLiveCustomerBySearch($"q=mobile=={searchValue.Trim()}", Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                        if (result != null && !result.HasError && result.Result != null && result.Result.Any())
                        {
                            Customer = result.Result.FirstOrDefault();
                        }
                        else
                        {
                            backGroundThreadStatus = true;
                        }

                    }
                    else if (Customer == null)
                    {
                        backGroundThreadStatus = true;
                    }

                }
                else
                {
                    // Non-numeric text, or any text when live fetch is off, is first matched as a
                    // local customer code.
                    var customerResult = await new CustomerRepositryAccess().GetCustomerByCustomerCode(searchValue, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);

                    if (customerResult != null && !customerResult.HasError && customerResult.Result != null)
                    {
                        Customer = customerResult.Result;
                    }

                    if (Customer == null)
                    {
                        // A reference number match only returns an id. That id is then used to
                        // fetch the full live customer record.
                        var refNoResult = await new CustomerBuildHelperAccess().GetCustomerByRefNoAsync(searchValue, System.Threading.CancellationToken.None);

                        if (refNoResult != null && !refNoResult.HasError && refNoResult.Result != null)
                        {
                            var customerOperationResult = await new CustomerBuildHelperAccess().GetLiveCustomerByIdAsync(refNoResult.Result.Id, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                            Customer = customerOperationResult.Result;
                        }

                        if (Customer == null && !AppSettings.WebReporter.ConfigurationFactory.DontSyncCustomerMaster)
                        {
                            var result = await new CustomerBuildHelperAccess().GetLiveCustomerBySearch($"q=mobile=={searchValue.Trim()}", Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                            if (result != null && !result.HasError && result.Result != null && result.Result.Any())
                            {
                                Customer = result.Result.FirstOrDefault();
                            }
                            else
                            {
                                backGroundThreadStatus = true;
                            }
                        }
                        else if (Customer == null)
                        {
                            backGroundThreadStatus = true;
                        }
                    }
                }

                // The loading window is closed before the not-found prompt can appear.
                if (loadingWindow != null)
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);

                if (backGroundThreadStatus)
                {
                    // The previous customer goes back into the field so a failed scan leaves the
                    // earlier selection in place.
                    this.customer = previousCustomer;
                    // Adding a customer is blocked for on-screen receipts, when quick add is
                    // restricted, or when there was no search text. The second prompt argument
                    // tells it whether any text was entered.
                    var validateSalesAllow = ((Model?.CartSegment?.CartType == CartType.OnScreenReceipts) ||
                                             AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit) ||
                                             string.IsNullOrEmpty(searchValue);
                    var resultMessage = AlertHelper.CustomerNotfoundMessage(validateSalesAllow, !string.IsNullOrEmpty(searchValue));
                    if (!validateSalesAllow && resultMessage == DialogResult.Yes)
                    {
                        Model.SearchViewModel.CurrentSearchModule = SearchModule.Customer;

                        await Model.SearchViewModel.AddCustomerExecution(searchValue);
                    }
                    return false;
                }
            }
            catch (Exception exception)
            {
                // The previous customer is restored only when nothing had been found before the
                // failure. A customer already assigned by an earlier step is kept.
                this.customer ??= previousCustomer;
                if (loadingWindow != null)
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                var internalException = ExceptionHandler.Exception(exception, String.Empty, "", "", "",
                       InternalExceptionType.Common, ErrorCode.CommonClient_Customer_CustomerViewViewModel_BindCustomerItem, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }

            return backGroundThreadStatus;
        }

        /// <summary>
        /// Starts with the input customer as the result, so a failed live fetch hands the input
        /// back unchanged. On success the live record replaces it and is then enriched by
        /// GetCustomerLiveInfoAsync, with the enriched copy used only if that step succeeds. Errors
        /// are logged and returned, not thrown, and nothing is bound to the cart.
        /// </summary>
        public async Task<OperationResult<Customer>> GetLiveCustomerAsync(Customer customer, CancellationToken token)
        {
            OperationResult<Customer> operationResult = new OperationResult<Customer>();

            try
            {
                operationResult.Result = customer;

                CustomerBuildHelperAccess customerBuildHelperAccess = new CustomerBuildHelperAccess();
                OperationResult<Customer> customerResult = await customerBuildHelperAccess.GetLiveCustomerAsync(customer, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                if (customerResult != null && !customerResult.HasError && customerResult.Result != null)
                {
                    operationResult.Result = customerResult.Result;

                    var liveResult = await GetCustomerLiveInfoAsync(customerResult.Result, CancellationToken.None);
                    if (!liveResult.HasError && liveResult.Result != null)
                    {
                        operationResult.Result = liveResult.Result;
                    }
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "",
                    InternalExceptionType.Common, ErrorCode.CommonClient_Customer_CustomerViewViewModel_BindCustomerItem, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Changes the given customer in place and returns that same instance. It fills Outstanding
        /// and CreditDaysLeft from live credit info, LoyaltyPoints from the live loyalty query, and
        /// RrnAmount from redeemed Rrn records, and it switches the loading rows as fetches start
        /// or fail. Errors are logged and returned in the result.
        /// </summary>
        public async Task<OperationResult<Customer>> GetCustomerLiveInfoAsync(Customer customer, CancellationToken token)
        {
            OperationResult<Customer> operationResult = new OperationResult<Customer>();

            try
            {
                // isCredit is cleared first, so a customer without a credit fetch never inherits
                // the previous customer's credit state.
                isCredit = false;
                var customerBuildHelper = new CustomerBuildHelperAccess();
                OperationResult<CreditInfo> creditResult = null;

                // Credit info is fetched only when the vertical needs it and either third-party
                // login is active or the customer allows credit. In that case the outstanding row
                // and its loading indicator are shown first.
                if (AppSettings.WebReporter.CurrentVertical.IsCustomerCreditInfosNeeded &&
                    (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || customer.IsCreditAllowed))
                {
                    OutstandingVisibility = Visibility.Visible;
                    FetchingCustomerVisibility = Visibility.Visible;
                    isCredit = true;
                    creditResult = await customerBuildHelper.GetLiveCustomerCreditInfosAsync(customer, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                }

                if (creditResult != null && !creditResult.HasError && creditResult.Result != null)
                {
                    var customerOutstanding = creditResult.Result.Outstanding;
                    var liveAge = creditResult.Result.CustomerAge;

                    int creditDaysLeft = 0;

                    // A CreditDays of 0 means no credit period, and CreditDaysLeft stays 0. With
                    // 30 credit days and a live age of 35, CreditDaysLeft becomes -5, which
                    // BindViewCart later reports as 5 days over.
                    if (customer.CreditDays != 0)
                    {
                        creditDaysLeft = customer.CreditDays - liveAge;
                    }

                    customer.Outstanding = customerOutstanding;
                    customer.CreditDaysLeft = creditDaysLeft;
                }
                else
                {
                    // A skipped or failed credit fetch hides both outstanding rows and clears
                    // isCredit.
                    OutstandingVisibility = Visibility.Collapsed;
                    FetchingCustomerVisibility = Visibility.Collapsed;
                    isCredit = false;
                }

                // Loyalty and Rrn lookups run only when live customer fetching is on and the
                // vertical needs credit info.
                if (AppSettings.WebReporter.AppType.LiveCustomerFetching && (AppSettings.WebReporter.CurrentVertical.IsCustomerCreditInfosNeeded))
                {
                    if (customer.IsLoyaltyApplicable)
                    {
                        // Loyalty gets its own loading rows only when there is no credit panel,
                        // and LoyaltyVisibility later makes AssignLoyaltyDetails use the short
                        // text.
                        if (!isCredit)
                        {
                            LoyaltyVisibility = Visibility.Visible;
                            FetchingLoyaltyVisibility = Visibility.Visible;
                        }

                        CustomerLoyaltyVisibility = Visibility.Visible;
                        var loyaltyPointResult = await customerBuildHelper.GetLiveCustomerLoyaltyPointsInfosAsync(customer, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                        // Only a non-empty live list replaces the customer's loyalty points, so an
                        // empty reply keeps what the customer already had.
                        if (loyaltyPointResult != null && !loyaltyPointResult.HasError && loyaltyPointResult.Result != null && loyaltyPointResult.Result.Count > 0)
                        {
                            customer.LoyaltyPoints = loyaltyPointResult.Result;
                        }
                    }

                    //Live Rrn Amount
                    string queryString = string.Format("?q=redeemedAmount>>0,customerCode=={0},companyId=={1}", customer.Id, AppSettings.WebReporter.CompanyId);
                    // Queries records with a redeemed amount above zero for this customer id and
                    // company. The customer id is formatted into the customerCode field of the
                    // query.
                    var rrnResult = await new RrnCnProcessorAccess().GetRrnDetailsByQueryAsync(queryString, System.Threading.CancellationToken.None);

                    if (rrnResult != null && !rrnResult.HasError && rrnResult.Result != null && rrnResult.Result.Count > 0)
                    {
                        // The amounts of all returned records are added up: records of 150 and 50
                        // give an RrnAmount of 200.
                        customer.RrnAmount = rrnResult.Result.Sum(i => i.RedeemedAmount);

                    }
                }
                operationResult.Result = customer;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "",
                     InternalExceptionType.Common, ErrorCode.CommonClient_Customer_CustomerViewViewModel_BindCustomerItem, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Attaches a customer to the current cart. A validation gate can reject the customer and
        /// return before anything is changed. After it, the salesman is linked, the customer is
        /// written into the cart and display properties, outstanding, loyalty and Rrn text is
        /// filled, customer bill discount and the state check decide on tax recalculation, and the
        /// price level is applied or cleared. Exceptions are logged and shown to the user.
        /// </summary>
        public async Task BindViewCart(Customer customer, bool isNotUpdate = false, bool isHoldRecall = false, bool notCheckValidations = false, bool skipPriceLevelAssignment = false, bool fetchLiveInfo = true, bool customerdetails = true, bool skipValidation = false)
        {
            var triggerTaxFormulaForBillDiscount = false;
            var setByBillDiscountCondition = false;
            try
            {
                // Customer bill discount is considered only for a new, not edited, customer on a
                // normal sale outside hold recall, returns, delivery challans, on-screen receipts
                // and reprints. Unlike the validation gate below, skipValidation does not affect
                // this.
                var requiredConditionToSetBillDiscount = !customer.IsCustomerEdit &&
                                                         !isHoldRecall && !notCheckValidations &&
                                                         Model.CartSegment.CartType != CartType.SalesReturn &&
                                                         Model.CartSegment.CartType != CartType.DeliveryChallan && Model.CartSegment.CartType != CartType.OnScreenReceipts && !Model.CartSegment.IsReprint;

                // The validation gate is skipped for hold recall, for callers that pass
                // notCheckValidations or skipValidation, and for returns, challans, on-screen
                // receipts and reprints. Each check inside returns without touching the cart when
                // it rejects the customer.
                if (!isHoldRecall && !notCheckValidations && Model.CartSegment.CartType != CartType.SalesReturn && Model.CartSegment.CartType != CartType.DeliveryChallan && Model.CartSegment.CartType != CartType.OnScreenReceipts && !Model.CartSegment.IsReprint && !skipValidation)
                {
                    // GST registration checks apply only outside VAT tax type with GST validations
                    // on. UnSupportedGSTValidation may remove the cart's current customer when the
                    // user declines.
                    if (!AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType && AppSettings.WebReporter.AppType.GSTValidations &&
                        !UnSupportedGSTValidation(customer))
                    {
                        return;
                    }

                    // May mark the customer IsTreatAsConsumer when the user accepts a cart that
                    // mixes GST-exempt and non-exempt items.
                    if (!AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType &&
                        !RegularCustomerValidation(customer, Model.BillGridViewModel.BillItem))
                    {
                        return;
                    }

                    // Only saved customers (Id above zero) can be blocked by their AllowBilling
                    // flag, and only when customer-based billing control is on.
                    if (customer.Id > 0 && !customer.AllowBilling && AppSettings.WebReporter.AppType.CustomerBasedAllowBilling)
                    {
                        AlertHelper.CustomerNotAllowedForBilling();
                        return;
                    }

                    if (!AppSettings.WebReporter.CurrentVertical.PreCustomerAddValidations(customer,
                        out string message))
                    {
                        AlertHelper.GenericOkMessage(Resources.NotAllowed, message);
                        return;
                    }

                    if (!NonMRPValidation(customer, Model.BillGridViewModel.BillItem))
                    {
                        return;
                    }

                    // A credit limit of 0 means no limit. With a limit of 10000 and an outstanding
                    // of 12500, the blocking config stops the bind with a message, and otherwise
                    // the bind continues only if the user answers Yes.
                    if (AppSettings.WebReporter.CurrentBaseProduct.CreditLimitValidationWhileCustomerAddition && customer != null && customer.Id > 0 && customer.CreditLimit != 0 && customer.Outstanding > customer.CreditLimit)
                    {
                        if (AppSettings.WebReporter.ConfigurationFactory.CreditLimitValidationBlocking)
                        {
                            AlertHelper.CreditsaleOutstandingMessageBlocked(customer.Outstanding, customer.CreditLimit, customer.Name);
                            return;
                        }
                        else
                        {
                            if (AlertHelper.CreditsaleOutstandingMessage(customer.Outstanding, customer.CreditLimit, customer.Name) != DialogResult.Yes)
                            {
                                return;
                            }
                        }
                    }

                    // Relies on CreditDaysLeft from GetCustomerLiveInfoAsync. A value of -5 with
                    // 30 credit days shows 5 days over, and the blocking config decides between a
                    // hard stop and a Yes/No prompt.
                    if (!AppSettings.WebReporter.ConfigurationFactory.DontConsiderCreditDays && customer != null && customer.Id > 0 && customer.CreditDays != 0 && customer.CreditDaysLeft < 0)
                    {
                        if (AppSettings.WebReporter.ConfigurationFactory.CreditDaysValidationBlocking)
                        {
                            AlertHelper.CreditDaysMessageBlocked(Math.Abs(customer.CreditDaysLeft), customer.CreditDays, customer.Name);
                            return;
                        }
                        else
                        {
                            if (AlertHelper.CreditDaysMessage(Math.Abs(customer.CreditDaysLeft), customer.CreditDays, customer.Name) != DialogResult.Yes)
                            {
                                return;
                            }
                        }
                    }
                }

                // The salesman step runs only for saved customers that carry a salesman code.
                if (customer != null && customer.Id > 0 && customer.SalesManCode > 0)
                {

                    var resultSales = await new SalesManRepositryAccess().GetSalesManByIdAsync(customer.SalesManCode,
                        Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                    if (resultSales.Result != null)
                    {

                        // A salesman with a non-empty status other than ACTIVE, compared without
                        // case, stops the whole bind. An empty status is accepted.
                        if (!string.IsNullOrEmpty(resultSales.Result.Status) && !resultSales.Result.Status.Equals("ACTIVE", StringComparison.OrdinalIgnoreCase))
                        {
                            AlertHelper.CustomerSalesmanInactive(resultSales.Result.Name);

                            return;
                        }

                        await Model.SalesManViewModel.BindViewCart(resultSales.Result);
                    }
                }

                // The cart and Customer change only after every gate has passed. A rejected
                // customer leaves whatever customer the cart had before.
                Model.CartSegment.Customer = customer;

                // The Assign helpers below read the customer field, so this assignment must come
                // before them.
                Customer = customer;

                if (Customer != null)
                {
                    Id = customer.Id;
                    Name = customer.Name;
                    Mobile = customer.Mobile;
                    Email = customer.Email;
                    Address1 = customer.Address1;
                    Address2 = customer.Address2;
                    CustomerDetails = AssignCustomerDetails();
                    ExtraDetails = CustomerDetailsExtra.From(customer.CreditLimit, customer.CreditDays,
                        customer.GstNumber, customer.DueDays, customer.DlExpiryDate);
                    CustomerDetailsTouch = AssignCustomerTouchDetails();
                    CustomerAddressDetailsTouch = customer.Address1;
                    // The touch address row shows only when Address1 has text and customer
                    // permission is non-zero.
                    CustomerAddressDetailsTouchVisibility = (!string.IsNullOrEmpty(
                                                                CustomerAddressDetailsTouch)
                                                            && AppSettings.WebReporter.ConfigurationFactory.CustomerPermission != 0)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                    CustomerAddressDetails = AssignCustomerAddress();
                    Model.ShowCustomerView = Visibility.Visible;
                    CustomerInfoVisibility = AppSettings.WebReporter.GetUserConfigBoolValues("SHWOUTSTD").ToVisibility();
                    // The remove button is hidden while the bill grid shows sales order content,
                    // matching CustomerRemove, which does nothing when a sales order number is
                    // present.
                    Model.ShowCustomerRemoveButton = string.IsNullOrEmpty(Model.BillGridViewModel.SONoContent)
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                    // Editing is hidden for collection entry and for permission values other than
                    // 1 that are below 4. Permission 0, 2 or 3 hides the edit button, while 1, 4
                    // or 5 shows it.
                    Model.CustomerEditVisibility = (Model.CartSegment.CartType ==
                                                    CartType.CollectionEntry ||
                                                    (AppSettings.WebReporter.ConfigurationFactory.CustomerPermission != 1 && AppSettings.WebReporter.ConfigurationFactory.CustomerPermission < 4))

                        ? Visibility.Collapsed
                        : Visibility.Visible;
                    // The last bill button shows only for on-screen receipts with upsale enabled,
                    // outside third-party login, and when editing is hidden or quick add is
                    // restricted. It reads the CustomerEditVisibility just set above, so the two
                    // assignments must stay in this order.
                    Model.LastBillVisibility = (!(Model.CartSegment.CartType != CartType.OnScreenReceipts ||
                                                  !AppSettings.WebReporter.CurrentVertical.IsShowUpsale ||
                                                  AppSettings.WebReporter
                                                      .AppType.ThirdPartyLoginAccess ||
                                                  Model.CustomerEditVisibility !=
                                                  Visibility.Collapsed &&
                                                  !AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit))
                        ? Visibility.Visible
                        : Visibility.Collapsed;

                    // With customerdetails false, the loyalty and Rrn rows are hidden and the
                    // outstanding text is left as it was.
                    if (customerdetails)
                    {
                        // Passing livebind as true makes the helper's condition true whatever
                        // fetchLiveInfo and isCredit hold, so the outstanding row is shown on this
                        // path.
                        OutStandingAmount = AssignCustomerOutStandingAmount(fetchLiveInfo, true);
                        long activeLoyaltyId = 0;
                        if (Model.PaymentViewModel?.PaymentLibraryAccess != null)
                        {
                            var resultActiveLoyalty = (await (Model.PaymentViewModel?.PaymentLibraryAccess
                                ?.GetLoyaltyProgram(CancellationToken.None)));
                            if (resultActiveLoyalty.Result != null && (resultActiveLoyalty.Result as IEnumerable<LoyaltyProgram>) is IEnumerable<LoyaltyProgram> activeLoyaltyList
                                && activeLoyaltyList.Count() > 0 && activeLoyaltyList.FirstOrDefault(i => i.IsActive) != null)
                            {
                                activeLoyaltyId = activeLoyaltyList.FirstOrDefault(i => i.IsActive)?.Id ?? 0;
                            }
                        }

                        LoyaltyDetails = AssignLoyaltyDetails(activeLoyaltyId);
                        RrnDetails = AssignRrnDetails();

                    }
                    else
                    {
                        CustomerLoyaltyVisibility = Visibility.Collapsed;
                        CustomerRrnVisibility = Visibility.Collapsed;
                    }
                }

                // Customer discount is skipped when discounts are barred alongside price levels
                // and this customer brings a price level.
                if (requiredConditionToSetBillDiscount && !(AppSettings.WebReporter.ConfigurationFactory.RestrictDiscountIfPriceLevelApplied && customer.PriceLevelId > 0))
                {
                    // Returns true when the discount was set. setByBillDiscountCondition comes
                    // back true when the user declined the discount prompt.
                    triggerTaxFormulaForBillDiscount = CheckAndSetBillDiscount(customer, out setByBillDiscountCondition);
                }

                // The tax trigger flag also becomes true when CheckCustomerState returns true, so
                // the tax formula is run again for that customer.
                triggerTaxFormulaForBillDiscount = triggerTaxFormulaForBillDiscount ||
                                             CheckCustomerState(customer);

                // With the default tender set to "Customer", the payment types are rebuilt from
                // the customer's payment mode.
                if (AppSettings.WebReporter.ConfigurationFactory.DefaultTender == "Customer")
                {
                    this.Model.PaymentViewModel.PaymentLibraryInstance.PaymentLibViewModel.RefreshPaymentTypes(this
                        .Customer.CustPaymentMode);
                }
                // Price level handling is off for collection entry. For sales orders with price
                // levels restricted, it is allowed only under third-party login.
                var validatePriceLeve = Model.CartSegment.CartType != CartType.CollectionEntry;
                if (AppSettings.WebReporter.CurrentBaseProduct.RestrictPriceLevelInSO && Model.CartSegment.CartType == CartType.SalesOrder)
                {
                    validatePriceLeve = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess;
                }
                if (validatePriceLeve && !Model.IsSaleReturnPage && AppSettings.WebReporter.ConfigurationFactory.EnablePriceLevels &&
                    customer.PriceLevelId > 0 && !skipPriceLevelAssignment)
                {
                    // The customer's level is already applied, so only the tax recalculation
                    // decided above is needed.
                    if (customer.PriceLevelId == Model.CartSegment.PriceLevelId)
                    {
                        CheckAndTriggerTaxFormula(isNotUpdate, triggerTaxFormulaForBillDiscount);
                    }
                    else
                    {
                        // With products in the cart, switching level needs confirmation. Yes
                        // resets the applied level and goes on to apply the customer's level. No
                        // keeps the existing level when that option is enabled, or otherwise just
                        // recalculates and stops. Any other answer, or a level that cannot be
                        // loaded, also stops after the recalculation check.
                        if (Model.IsProductAvailable)
                        {
                            PriceLevel priceResult = null;
                            priceResult =
                                (await new PriceLevelAccess().GetPriceLevelByIdAsync(customer.PriceLevelId,
                                    Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None, true))?.Result;
                            if (priceResult != null)
                            {
                                var message = AlertHelper.CustomerWisePriceLevelPopup();

                                if (message == DialogResult.Yes)
                                {
                                    Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ResetAppliedPriceLevel(false);
                                }
                                else if (message == DialogResult.No)
                                {
                                    if (AppSettings.WebReporter.AppType.ShowKeepExistingForPriceLevel)
                                    {
                                        Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.KeepExistingAppliedPriceLevel();
                                    }
                                    else
                                    {
                                        // Discount is tried again here only when it was allowed,
                                        // not already set, and not declined earlier.
                                        if (requiredConditionToSetBillDiscount && !triggerTaxFormulaForBillDiscount && !setByBillDiscountCondition) triggerTaxFormulaForBillDiscount = CheckAndSetBillDiscount(customer, out setByBillDiscountCondition);
                                        CheckAndTriggerTaxFormula(isNotUpdate, triggerTaxFormulaForBillDiscount);
                                        return;
                                    }
                                }
                                else
                                {
                                    CheckAndTriggerTaxFormula(isNotUpdate, triggerTaxFormulaForBillDiscount);
                                    return;
                                }
                            }
                            else
                            {
                                CheckAndTriggerTaxFormula(isNotUpdate, triggerTaxFormulaForBillDiscount);
                                return;
                            }
                        }
                        // Refreshes the display name for the level currently on the cart before
                        // the customer's level is considered.
                        if (Model.CartSegment.PriceLevelId > 0)
                        {
                            var result =
                                (await new PriceLevelAccess().GetPriceLevelByIdAsync(Model.CartSegment.PriceLevelId,
                                    Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None, true));
                            if (result != null && !result.HasError && result.Result != null)
                            {
                                Model.CartSegment.PriceLevelName = result.Result.Name;
                                Model.PriceLevelName = Model.CartSegment.PriceLevelName;
                            }
                        }

                        // While a sales order is being loaded into a sale, the price and discount
                        // confirmations are skipped.
                        if (!Model.CartSegment.IsSoToSalesLoadingProcess)
                        {
                            await ToCheckPriceAndBillDiscountConfirmations(isNotUpdate);
                        }

                        CheckAndTriggerTaxFormula(isNotUpdate, triggerTaxFormulaForBillDiscount);
                        Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess
                            .RefreshPriceLevelUI();
                    }
                }
                else
                {
                    // A customer without a price level clears a level that an earlier customer
                    // applied, identified by type "Customer". Levels chosen in other ways stay.
                    if (validatePriceLeve && !Model.IsSaleReturnPage && AppSettings.WebReporter.ConfigurationFactory.EnablePriceLevels &&
                        customer.PriceLevelId == 0 && Model.CartSegment.PriceLevelType == "Customer"
                        && !skipPriceLevelAssignment)
                    {
                        Model.CartSegment.PriceLevelId = 0;
                    }

                    // With isNotUpdate true, the bill items are left alone and only the pole
                    // display is updated.
                    if (!isNotUpdate)
                    {
                        Model.BillGridViewModel.UpdateProductItem(false, true, true, false, false, false, true);
                    }
                    else
                    {
                        PostCustomerPoleDisplay();
                    }
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, String.Empty, "", "", "",
                       InternalExceptionType.Common, ErrorCode.CommonClient_Customer_CustomerViewViewModel_BindViewCart, ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Returns true, which triggers tax recalculation, for export or GST-exempt customers, for
        /// customers being edited, when the GVAT tax type is used outside country code IN, or when
        /// both state codes are known and differ. Location 29 with customer 33 gives true. Location
        /// 29 with customer 29, or a customer code of 0, gives false unless another case holds.
        /// </summary>
        private bool CheckCustomerState(Customer customer)
        {
            var validateVatStateCode = (customer?.CustomerLocation == "Export" || (customer?.IsGstExempted ?? false) == true);
            bool validationCondition = (AppSettings.WebReporter.ConfigurationFactory.Organization.TaxType == "GVAT" &&
                                        !ConfigFileResolver.ConfigInfo.CountryCode.Equals("IN", StringComparison.OrdinalIgnoreCase));
            var locationStateCode = AppSettings.WebReporter.ConfigurationFactory?.Location?.StateCode ?? 0;
            var customerStateCode = GetCustomerStateCode(Model.CartSegment, customer);

            return (!(((locationStateCode == 0) || (customerStateCode == 0)
                         || locationStateCode == customerStateCode) && !validationCondition) || customer.IsCustomerEdit)
                    || validateVatStateCode;
        }

        /// <summary>
        /// An external state code on the cart takes priority. When state codes are treated as
        /// information, the customer's code counts only if it has a GST number or the config
        /// ignores GSTN. Otherwise the code is used whenever the cart has a customer, which
        /// BindViewCart has set to this same customer just before.
        /// </summary>
        private int GetCustomerStateCode(CartSegment cartSegment, Customer customer)
        {
            int customerStateCode = 0;
            if (cartSegment.IsExternalStateCode)
            {
                customerStateCode = cartSegment.ExternalStateCode;
            }
            else if (ConfigFileResolver.ConfigInfo.TreatStateCodeAsInformation)
            {
                if (customer != null &&
                    (!string.IsNullOrEmpty(customer.GstNumber) || AppSettings.WebReporter.AppType.IsStateCodeValidationNotBasedOnGSTN))
                {
                    customerStateCode = customer.StateCode;
                }
            }
            else
            {
                if (cartSegment.Customer != null)
                    customerStateCode = customer.StateCode;
            }
            return customerStateCode;
        }

        /// <summary>
        /// Bill items are recalculated only when updates are allowed and a discount or state change
        /// asked for it.
        /// </summary>
        private void CheckAndTriggerTaxFormula(bool isNotUpdate, bool triggerTaxFormulaForBillDiscount)
        {
            if (!isNotUpdate)
            {
                if (triggerTaxFormulaForBillDiscount)
                {
                    Model.BillGridViewModel.UpdateProductItem(false, true, true, false, false, false, true);
                }
            }
        }

        /// <summary>
        /// The value held in canceled and returned is true when the customer's discount was set,
        /// and isCanceled is true when the user declined. A price level under the restrict rule
        /// must be dropped first, which clears the cart level and marks every item for tax
        /// recalculation. An existing bill discount needs confirmation before it is replaced.
        /// </summary>
        private bool CheckAndSetBillDiscount(Customer customer, out bool isCanceled)
        {
            bool canceled = false;
            isCanceled = false;
            if (customer.DiscountPercentage > 0 && CheckBillDiscountAvailabilty())
            {
                if (AppSettings.WebReporter.ConfigurationFactory.RestrictDiscountIfPriceLevelApplied && Model.CartSegment.PriceLevelId > 0)
                {
                    if (AlertHelper.WarnOnPreviousDiscountAppliedWithPriceLevel($"{customer.DiscountPercentage}%") == DialogResult.Yes)
                    {
                        Model.CartSegment.PriceLevelId = 0;
                        Model.CartSegment.PriceLevelName = string.Empty;                       
                        foreach (var item in Model.BillGridViewModel.BillItem)
                        {
                            item.IsTaxCalculated = false;
                            item.IsUiPropertiesAssigned = false;
                        }

                        SetBillDiscount(customer.DiscountPercentage);
                        canceled = true;
                    }
                    else
                    {
                        canceled = false;
                        isCanceled = true;
                    }
                }
                else if (Model.BillDiscount > 0)
                {
                    if (AlertHelper.WarnOnPreviousDiscountApplied($"{customer.DiscountPercentage}%") == DialogResult.Yes)
                    {
                        SetBillDiscount(customer.DiscountPercentage);
                        canceled = true;
                    }
                    else
                        isCanceled = true;
                }
                else
                {
                    SetBillDiscount(customer.DiscountPercentage);
                    canceled = true;
                }
            }
            return canceled;
        }

        private bool CheckBillDiscountAvailabilty()
        {
            bool isAvailable = true;
            int value = 0;
            // A missing or unparseable ORDER_ABDISC value leaves 0. With the sales order
            // restriction on, a sales order then gets no automatic discount, while a value of "1"
            // allows it.
            int.TryParse(AppSettings.WebReporter.ConfigurationFactory?.UserConfiguration?.FirstOrDefault(i => i.TagId?.Trim() == "ORDER_ABDISC")?.ConfigValue, out value);
            if (AppSettings.WebReporter.CurrentBaseProduct.RestrictAutoBillDiscountForSalesOrder && Model.CartSegment.CartType == CartType.SalesOrder && value == 0)
            {
                isAvailable = false;
            }

            return isAvailable;
        }

        /// <summary>
        /// Applies the percentage as the bill discount, shows a toast, and marks the discount as
        /// coming from the customer so CustomerRemove knows to clear it.
        /// </summary>
        private void SetBillDiscount(double discountPercentage)
        {
            Model.BillDiscount = discountPercentage;
            Model.BillDiscountMode = DiscountMode.Percentage;
            Model.PaymentViewModel.PaymentLibViewModel.ToastAlertMessage =
                       string.Format(CultureInfo.InvariantCulture, Resources.Customer_BillDiscountToastMessage, discountPercentage);
            // Setting Collapsed first makes the next assignment a real change to Visible, so a
            // toast that is already showing is raised again.
            Model.PaymentViewModel.PaymentLibViewModel.ShowToastMsg = Visibility.Collapsed;
            Model.PaymentViewModel.PaymentLibViewModel.ShowToastMsg = Visibility.Visible;
            Model.CartSegment.IsDefaultBillDiscountSetFromCustomer = true;
        }

        /// <summary>
        /// Reads the customer field. It loads the customer's price level, asks before wiping
        /// discounts when discounts and price levels cannot be combined, writes the level into the
        /// cart, and updates items or the pole display. When the level is not applied during a
        /// sales order load with isNotUpdate, it clears the cart and item levels.
        /// </summary>
        public async Task ToCheckPriceAndBillDiscountConfirmations(bool isNotUpdate)
        {
            bool applyPriceLevel = true;
            bool checkCustomerPricelevel = true;
            OperationResult<PriceLevel> priceResult = new OperationResult<PriceLevel>();
            if (customer.PriceLevelId > 0)
            {
                priceResult = await new PriceLevelAccess().GetPriceLevelByIdAsync(customer.PriceLevelId, Model?.Model?.SyncHelper?.SyncEngine, System.Threading.CancellationToken.None, true);
                // An unreadable price level turns off the customer level checks, but the cart
                // update below still runs.
                if (priceResult == null || priceResult.HasError || priceResult.Result == null)
                {
                    checkCustomerPricelevel = false;
                }
            }
            // The prompt appears only when the customer has a readable level, the restrict rule is
            // on, and a bill discount or any item discount is present. Yes zeros every discount
            // field on every item and marks each item for recalculation, while No cancels applying
            // the level.
            if (checkCustomerPricelevel && AppSettings.WebReporter.ConfigurationFactory.RestrictDiscountIfPriceLevelApplied && (Model.BillDiscount != 0 || (Model.BillGridViewModel.BillItem != null && Model.BillGridViewModel.BillItem.Any(i => i.ItemDiscountAmount > 0 || i.ItemDiscountPercentage > 0))) && customer.PriceLevelId > 0)
            {
                if (AlertHelper.PriceLevelRestrictionIfDiscountAppliedMessage() == DialogResult.Yes)
                {
                    Model.BillDiscount = 0;
                    Model.BillDiscountMode = DiscountMode.Percentage;
                    foreach (var item in Model.BillGridViewModel.BillItem)
                    {
                        item.ItemDiscountAmount = 0;
                        item.ItemDiscountPercentage = 0;
                        item.ItemBillDiscountAmount = 0;
                        item.ItemBillDiscountPercentage = 0;
                        item.ItemSchemeBillDiscountAmount = 0;
                        item.ItemSchemeBillDiscountPercentage = 0;
                        item.ItemSpecialBillDiscountAmount = 0;
                        item.ItemSpecialBillDiscountPercentage = 0;
                        item.IsTaxCalculated = false;
                        item.IsUiPropertiesAssigned = false;
                    }
                }
                else
                {
                    applyPriceLevel = false;
                }
            }
            // During a sales order load, the level is not applied when neither the cart nor any
            // item already carries one.
            if (Model.CartSegment.IsSoToSalesLoadingProcess & applyPriceLevel)
            {
                if (Model.CartSegment.PriceLevelId == 0 && !Model.BillGridViewModel.BillItem.Any(i => i.PriceLevelId > 0))
                {
                    applyPriceLevel = false;
                }
            }
            if (applyPriceLevel)
            {
                if (checkCustomerPricelevel && customer.PriceLevelId > 0)
                {
                    Model.CartSegment.PriceLevelId = customer.PriceLevelId;
                    if (priceResult != null && !priceResult.HasError && priceResult.Result != null)
                    {
                        Model.CartSegment.PriceLevelName = priceResult.Result.Name;
                        Model.PriceLevelName = priceResult.Result.Name;
                    }
                    // Type "Customer" tags the level as coming from the customer, which is how
                    // BindViewCart and CustomerRemove recognise it later.
                    Model.CartSegment.PriceLevelType = "Customer";
                }
                if (Model.IsProductAvailable && !isNotUpdate)
                {
                    Model.BillGridViewModel.UpdateProductItem(false, true, true, false, false, false, true);
                }
                else
                {
                    PostCustomerPoleDisplay();
                }

            }
            else if (Model.CartSegment.IsSoToSalesLoadingProcess & isNotUpdate && Model.CartSegment.PriceLevelId > 0)
            {
                Model.CartSegment.PriceLevelId = 0;
                Model.CartSegment.PriceLevelName = string.Empty;
                foreach (var item in Model.BillGridViewModel.BillItem)
                {
                    item.PriceLevelId = 0;
                    item.PriceLevelName = string.Empty;
                    item.IsTaxCalculated = false;
                    item.IsUiPropertiesAssigned = false;
                }
            }
        }

        /// <summary>
        /// A successful call with data fills and opens the outstanding dialog titled with the
        /// customer name. A successful call without data shows the not-available alert. A failure
        /// shows its inner exception when one is attached, or the same alert otherwise.
        /// </summary>
        private void DisplayCustomerOutstanding(OperationResult<CustomerOutstanding> operationResult)
        {
            if (operationResult != null && !operationResult.HasError)
            {
                if (operationResult.Result != null)
                {
                    this.CustomerOutstandViewModel.Name = this.Name;
                    this.CustomerOutstandViewModel.CustomerOutstanding =
                        this.CustomerOutstandViewModel.GetCustomerOutstanding(
                        operationResult.Result);
                    var view = new CustomerOutstandView(this.CustomerOutstandViewModel);

                    ShowWindowHelper.ShowDialog(Resources.Outstanding_Details + " : " + this.Customer.Name, view,
                        650, 490,
                        550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, false);

                }
                else
                {
                    AlertHelper.OutstandingDetailsNotAvailable();
                }
            }
            else
            {
                if (operationResult != null && operationResult.InternalException != null)
                {
                    ShowWindowHelper.ShowError(operationResult.InternalException.InnerException);
                }
                else
                {
                    AlertHelper.OutstandingDetailsNotAvailable();
                }
            }
        }

        private void DisplayUpsale(OperationResult<List<Product>> operationResult)
        {
            // Needs a non-null result with at least one product. An empty list falls to the else
            // branch, which shows the not-available alert.
            if (!operationResult.HasError && operationResult.Result != null && operationResult.Result.Any())
            {
                var upsaleProducts = new List<Product>();
                // The dialog caption joins the name with the customer details text, which already
                // begins with "| " and the mobile number.
                var customerUpsaleViewModel = new CustomerUpsaleViewModel(this, name + " " + customerDetails);
                customerUpsaleViewModel.SetIngredients(operationResult.Result);
                customerUpsaleViewModel.OkCaption = Resources.Add_To_Cart;
                var customerUpsaleView = new CustomerUpsaleView(customerUpsaleViewModel);
                Model.SalesCustmizationViewModel.SalesCustomizationLibraryInstance.SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
                if (ShowWindowHelper.ShowDialog(Resources.Recent_Purchase, customerUpsaleView, 500, 400, 500, 400, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true) == DialogResult.OK)
                {
                    // Only the products ticked in the dialog, and only after OK, are passed to the
                    // bill grid's automatic product flow.
                    upsaleProducts = customerUpsaleViewModel.UpsaleProduct.Where(i => i.ProductProperty.IsChecked).ToList();
                    Model.BillGridViewModel.SetAndTriggerAutoProductFlow(upsaleProducts);
                }
            }
            else
            {
                if (operationResult.InternalException != null)
                {
                    ShowWindowHelper.ShowError(operationResult.InternalException.InnerException);
                }
                else
                {
                    AlertHelper.LastSaleDetailsNotAvailable();
                }
            }
        }

        /// <summary>
        /// Applies only to non-exempt, non-consumer customers of Regular or UnRegistered GST type
        /// at a GST-registered location. A cart whose items are all exempt or all non-exempt
        /// passes, and so does an empty cart. A mixed cart fails with a message when GST
        /// validations are off, and otherwise passes only if the user agrees to treat the customer
        /// as a consumer.
        /// </summary>
        private bool RegularCustomerValidation(Customer customer, List<Product> products)
        {
            if (customer != null && !customer.IsGstExempted && !customer.IsTreatAsConsumer && (customer.GstType == CustomerRegType.UnRegistered.ToString() || customer.GstType == CustomerRegType.Regular.ToString()) &&
                AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.GST)
            {
                if ((products.All(i => i.IsGstExempted) || products.All(i => !i.IsGstExempted)))
                {
                    return true;
                }
                else
                {
                    if (!AppSettings.WebReporter.AppType.GSTValidations)
                    {
                        AlertHelper.GSTRegularBusinessValidationOkMessage();
                        return false;
                    }

                    if (AlertHelper.GSTRegularBusinessValidation() == DialogResult.Yes)
                    {
                        customer.IsTreatAsConsumer = true;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool NonMRPValidation(Customer customer, List<Product> products)
        {
            // Customers with type code 0 cannot take a cart that holds any non-MRP item.
            if (customer != null && products.Any(i => i.IsNonMRP) && customer.CustomerTypeCode == 0)
            {
                AlertHelper.NonMRPCartValidation();
                return false;
            }
            return true;
        }

        /// <summary>
        /// GST types other than Regular, Interstate, UnRegistered and Composite are questioned at a
        /// GST location. Yes treats the customer as a consumer. No removes the cart's current
        /// customer, which is not the one being validated, sets the consumer flag in
        /// ValidationHelper, and fails.
        /// </summary>
        private bool UnSupportedGSTValidation(Customer customer)
        {
            if (customer != null && !customer.IsTreatAsConsumer && customer.GstType != CustomerRegType.Regular.ToString() &&
                customer.GstType != CustomerRegType.Interstate.ToString() && customer.GstType != CustomerRegType.UnRegistered.ToString()
                && customer.GstType != CustomerRegType.Composite.ToString()
                && AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.GST)
            {
                // An unknown GST type string falls back to the configured default registration
                // type before its description is shown in the prompt.
                var regType = EnumHelper.TryParseEnum(customer.GstType, AppSettings.WebReporter.AppType.DefaultCustomerRegType).GetDescription<CustomerRegType>();
                if (AlertHelper.GSTRegularBusinessCustomerValidation(regType) == DialogResult.Yes)
                {
                    customer.IsTreatAsConsumer = true;
                    return true;
                }
                else
                {
                    CustomerRemove();
                    ValidationHelper.IsConsumerCustomer = true;
                    return false;
                }
            }

            return true;
        }

        public void PostCustomerPoleDisplay()
        {
            var name = Name;
            // Names longer than four characters are cut to four plus a dot: "Alexander" becomes
            // "Alex.", giving "Cus:Alex.,<mobile>". A null name gives "Cus:,<mobile>".
            if (Name?.Length > 4)
            {
                name = Name.Substring(0, 4) + ".";
            }
            var poleDisplayConfig = new PoleDisplayContentConfig();
            poleDisplayConfig.Message = "Cus:" + name + "," + Mobile;
            poleDisplayConfig.DisplayContentType = DisplayContentType.CustomerDisply;
            PoleDisplayHelper.PostPoleDisplay(poleDisplayConfig);
        }        

        public async void CustomerRemoveAction()
        {            
            CustomerRemove();
        }

        /// <summary>
        /// Nothing happens in a saved sales view or when a sales order number is present. Otherwise
        /// delivery addresses and the alert toast are cleared and search gets focus before the
        /// guards, so these resets happen even when a later check stops the removal. Passing every
        /// guard clears the price level, discount, vertical items, prescriptions, cart customer,
        /// salesman and customer panels.
        /// </summary>
        public async void CustomerRemove()
        {
            if (!Model.IsSaveSalesView && string.IsNullOrEmpty(Model.CartSegment.SONOContent))
            {

                Model.SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryAddresses = new List<DeliveryAddress>();
                Model.SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryAddress =
                    default(DeliveryAddress);

                Model.PaymentViewModel.PaymentLibraryInstance.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Collapsed;
                Model.SearchViewModel.Focus();


                // With a DO number, removal is replaced by an offer to start a new sale, and the
                // method stops either way.
                if (!string.IsNullOrEmpty(Model.CartSegment.DONumber))
                {
                    var result = AlertHelper.CustomerRemoveWhileDoValidatedMsg();
                    if (result == DialogResult.Yes)
                    {
                        Model.SalesCustmizationViewModel.NewSale();
                    }

                    return;
                }

                if (Model.CartSegment.CartType == CartType.SalesReturn && Model.IsAlreadyCustomerInSaleReturn)
                {
                    AlertHelper.SaleReturnEnableError();
                    return;
                }

                // An invoice or Covid19 cart created from a sales order keeps its customer unless
                // AllowJantaSales is on, and the user gets a toast instead.
                if (!AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && Model.CartSegment.SalesOrderNumber > 0 && (Model.CartSegment.CartType == CartType.Invoice || Model.CartSegment.CartType == CartType.Covid19))
                {
                    Model.PaymentViewModel.PaymentLibraryInstance.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Visible;
                    Model.PaymentViewModel.PaymentLibraryInstance.PaymentLibViewModel.ToastAlertMessage = Resources.CustomerRemoveRestrictMsg;
                    return;
                }

                if (Model.CartSegment.CartType == CartType.OnScreenReceipts)
                {
                    
                    // Checked outstanding bills need confirmation before the receipts screen is
                    // cleared, and declining stops the removal. Without checked bills the screen
                    // is cleared directly, and removal continues.
                    if (Model.ReceiptsViewModel.OutstandingBills != null && (Model.ReceiptsViewModel.OutstandingBills).Any(i => i.CheckStatus))
                    {
                        var result = AlertHelper.ValidationBackToReceipts();

                        if (result == DialogResult.Yes)
                        {
                            ClearReceiptsScreen();
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                       ClearReceiptsScreen();
                    }
                }

                if (Model.CartSegment.CartType == CartType.CollectionEntry)
                {
                    // With no due bills, the collection entry is reset without a prompt. With due
                    // bills, it is reset only on Yes. Either way the method stops after refocusing
                    // the view.
                    var isEnableCustomerRemove = Model.Model.SalesViewModel.CollectionEntryViewModel.IsDueBillAvailable;
                    Model.IsProductAvailable = isEnableCustomerRemove;
                    if (!isEnableCustomerRemove || AlertHelper.ClearCustomerForCollectionEntry() == DialogResult.Yes)
                    {
                        Model.Model.CreateNewSalesModel(false, CartType.CollectionEntry);

                        Model.Model.SalesViewModel.CollectionEntryViewModel = new CollectionEntryViewModel(Model.Model.SalesViewModel);
                        Model.Model.AssignNewContent(Model.Model.GetView());
                    }
                    Model?.BillGridViewModel?.Model?.Model?.SalesToClientBridge?.CurrentViewOnFocus(false);
                    return;
                }

                if (Model.ValidateCustomerOperation())
                    return;


                // Only a price level that came from the customer is removed. With products in the
                // cart this needs confirmation, and No either keeps the existing level, when
                // enabled, or stops the removal.
                if (Model.CartSegment.PriceLevelId > 0 &&
                    Model.CartSegment.PriceLevelType == "Customer")
                {
                    if (Model.IsProductAvailable)
                    {
                        var message = AlertHelper.RemoveAppliedPriceLevel();
                        if (message == DialogResult.Yes)
                        {
                            Model.CartSegment.PriceLevelId = 0;
                        }
                        else if (message == DialogResult.No)
                        {
                            if (AppSettings.WebReporter.AppType.ShowKeepExistingForPriceLevel)
                            {
                                Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.KeepExistingAppliedPriceLevel();
                                Model.CartSegment.PriceLevelId = 0;
                            }
                            else
                            {
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        Model.CartSegment.PriceLevelId = 0;
                        Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.RefreshPriceLevelUI();
                    }
                }

                // A bill discount that the customer set is zeroed, while a discount entered by
                // hand stays.
                if (Model.CartSegment.IsDefaultBillDiscountSetFromCustomer)
                {
                    Model.BillDiscount = 0;
                    Model.BillDiscountMode = DiscountMode.Percentage;
                    Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.BillDiscountRefresh();
                }

                var verticalResult =
                    await Model.Model.CurrentVertical.IsRemoveVerticalItem(Model.CartSegment, CancellationToken.None);
                // When the vertical says its items should go, the cart view is switched off and
                // both visibilities are set from that flag.
                if (!verticalResult.HasError && verticalResult.Result && Model.CartSegment.VerticalObjects != null)
                {
                    Model.VerticalTabContentViewModel.ShowCartView = false;
                    Model.VerticalTabContentViewModel.ShowCartViewVisibility =
                        Model.VerticalTabContentViewModel.ShowCartView.ToVisibility();
                    Model.VerticalTabContentViewModel.HideCartViewVisibility =
                        Model.VerticalTabContentViewModel.ShowCartView.ToInverseVisibility();
                }

                // The cart's customer and prescriptions are cleared here, but this view model's
                // Customer keeps its value. IsCustomerAvailable is cleared directly further down.
                Model.CartSegment.PrescriptionDetails = null;
                Model.CartSegment.Customer = null;
                if (Model.IsProductAvailable)
                {
                    Model.BillGridViewModel.UpdateProductItem(false, false, false, false, true, false, true);
                }
                // The salesman linked with the customer is removed too, except under third-party
                // login.
                if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    await Model.SalesManViewModel.SalesManRemoveCore();
                    Model.SalesManTagVisibility = Visibility.Collapsed;
                }

                Model.CustomerBorderVisibility = Visibility.Visible;
                Model.ShowCustomerView = Visibility.Collapsed;
                Model.ShowCustomerRemoveButton = Visibility.Collapsed;
                Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearDeliveryBill();
                Model.CustomerEditVisibility = Visibility.Collapsed;
                CustomerInfoVisibility = Visibility.Collapsed;
                Model.LastBillVisibility = Visibility.Collapsed;
                Model.SalesCustmizationViewModel.ShowDeliveryAddress = Visibility.Collapsed;
                Model.IsCustomerAvailable = false;
                Model.TotalViewModel.LessBillMarginMessageVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Resets the receipts screen and sets the total to zero, then refreshes the formatted
        /// total from it.
        /// </summary>
        public void ClearReceiptsScreen()
        {
            Model.ReceiptsViewModel.IsClearAvailable = false;
            Model.ReceiptsViewModel.IsCustomerAvailable = false;
            Model.ReceiptsSearchViewModel.SearchText = string.Empty;
            Model.ReceiptsViewModel.InitialReceiptsScreen();
            Model.TotalViewModel.TotalAmount = 0;
            Model.TotalViewModel.UITotalAmount = Model.TotalViewModel.TotalAmount.RoundedStringWithCurrency();
        }

        public void ClearDOScreen()
        {
            Model.RemoveDONumber();
        }

        private async Task AssignPrescriptionDetailsAsync()
        {
            // Prescriptions are loaded only for sales order carts with a saved customer. A failed
            // or empty lookup clears the cart's prescription details.
            if (Customer != null && Model.CartSegment.CartType == CartType.SalesOrder && Customer.Id > 0)
            {
                var prescriptionDtlsResult = await new PrescriptionProcessorAccess().GetPrescriptionListAsync(Customer.Id.ToString(), CancellationToken.None);
                if (prescriptionDtlsResult.Result != null && !prescriptionDtlsResult.HasError)
                {
                    Model.CartSegment.PrescriptionDetails = prescriptionDtlsResult.Result;
                }
                else
                {
                    Model.CartSegment.PrescriptionDetails = null;
                }
            }
        }

        public async void CustomerEditAction()
        {
            // Ignored in a saved sales view and while the edit button is hidden. Returns and
            // imported PO carts show an error, and a missing cart customer prompts the user to
            // select one.
            if (Model.IsSaveSalesView) return;
            if (Model.CustomerEditVisibility == Visibility.Visible)
            {
                if (Model.CartSegment.CartType == CartType.SalesReturn || Model.CartSegment.CartType == CartType.ImportPo)
                {
                    AlertHelper.SaleReturnEnableError();
                    return;
                }

                // Customer is replaced by the cart's customer, and the cast gives null for any
                // other object type.
                Customer = Model.CartSegment.Customer as Customer;
                if (Customer != null)
                {
                    Model.CustomerEditClick(Customer);
                }
                else
                {
                    AlertHelper.CustomerSelectionMandate();
                }
            }
        }

        private string AssignCustomerDetails()
        {
            // Mobile "12345" gives "| 12345", and an empty mobile gives an empty string. The
            // customer field must be set before this is called.
            return string.IsNullOrEmpty(customer.Mobile) ? string.Empty : "| " + customer.Mobile;
        }

        private string AssignCustomerTouchDetails()
        {
            // Same as AssignCustomerDetails but with a leading space: mobile "12345" gives " |
            // 12345".
            return string.IsNullOrEmpty(customer.Mobile) ? string.Empty : " | " + customer.Mobile;
        }

        private string AssignCustomerAddress()
        {
            string address = string.Empty;
            if (customer != null)
            {
                // The separator appears only when both parts have text: "A" and "B" give "A,  B"
                // with two spaces, while "A" alone gives "A". IsAvailableAddress is set from the
                // result as a side effect.
                address = (customer.Address1 ?? string.Empty) + (!string.IsNullOrEmpty(customer.Address1) && !string.IsNullOrEmpty(customer.Address2) ? ",  " : string.Empty) + customer.Address2;
                IsAvailableAddress = !string.IsNullOrEmpty(address) ? Visibility.Visible : Visibility.Collapsed;
            }

            return address;
        }

        private string AssignCustomerOutStandingAmount(bool fetchLiveInfo, bool livebind = false)
        {


            // && binds tighter than ||, so the row shows when live info was fetched and credit
            // applies, or whenever livebind is true.
            if (fetchLiveInfo&& isCredit|| livebind)
            {
                CustomerOutstandingVisibility = Visibility.Visible;
                FetchingCustomerVisibility = Visibility.Collapsed;
                OutstandingVisibility = Visibility.Visible;
                // A null customer stores null, which becomes the returned text.
                outstandingInfo = customer?.Outstanding.RoundedStringWithCurrency();
            }
            else
            {
                CustomerOutstandingVisibility = Visibility.Collapsed;
                OutstandingVisibility = Visibility.Collapsed;
            }

            return outstandingInfo;
        }

        /// <summary>
        /// Hidden when loyalty applies but the customer has no points, amount or point entries, and
        /// hidden on collection entry. Otherwise the totals come from the active program's entries
        /// or from the customer's summary values, falling back to summing all entries and caching
        /// them on the customer. Points 120 with amount 12 give "120 | &lt;amount label&gt;: 12"
        /// when LoyaltyVisibility is visible, or a text that also starts with the points label
        /// otherwise.
        /// </summary>
        private string AssignLoyaltyDetails(long activeLoyaltyId)
        {
            loyaltyInfo = string.Empty;

            if (customer.IsLoyaltyApplicable && (customer?.LoyaltyPointsValue == 0 && customer?.LoyaltyAmount == 0 && customer.LoyaltyPoints.IsNullOrEmpty()))
            {
                CustomerLoyaltyVisibility = Visibility.Collapsed;
            }
            else if (this.Model?.CartSegment != null && Model.CartSegment.CartType == CartType.CollectionEntry)
            {
                CustomerLoyaltyVisibility = Visibility.Collapsed;
            }
            else if (customer.IsLoyaltyApplicable && !((customer?.LoyaltyPointsValue == 0 && customer.LoyaltyAmount == 0) && !(customer?.LoyaltyPoints?.Any() ?? false)))
            {
                double loyaltyTotal = 0;
                double loyaltyAmount = 0;
                // Program-wise totals are used only with an active program id, the program-wise
                // display setting and a points list. If no entry has that program's code, both
                // totals stay 0 and the row is hidden.
                if (activeLoyaltyId > 0 && AppSettings.WebReporter.CurrentBaseProduct.ShowLoyaltyProgramWiseLoyaltyPointInTender && Customer.LoyaltyPoints != null)
                {
                    if (Customer.LoyaltyPoints.Any(i => i.LoyaltyCode == activeLoyaltyId))
                    {
                        // Entries for program 3 with 100 and 20 points and amounts 10 and 2 give
                        // loyaltyTotal 120 and loyaltyAmount 12.
                        loyaltyTotal = Customer.LoyaltyPoints.Where(i => i.LoyaltyCode == activeLoyaltyId)?.Sum(j => j.LoyaltyPoints) ?? loyaltyTotal;
                        loyaltyAmount = Customer.LoyaltyPoints.Where(i => i.LoyaltyCode == activeLoyaltyId)?.Sum(j => j.LoyaltyAmount) ?? loyaltyAmount;
                    }
                }
                else
                {
                    loyaltyTotal = customer?.LoyaltyPointsValue ?? 0;
                    loyaltyAmount = customer?.LoyaltyAmount ?? 0;
                    // When the summary values are both zero, the per-program entries are summed
                    // and written back to the customer, so later reads see the totals.
                    if (loyaltyAmount == 0 && loyaltyTotal == 0 && customer != null && !customer.LoyaltyPoints.IsNullOrEmpty())
                    {
                        loyaltyTotal = customer.LoyaltyPoints.Sum(i => i.LoyaltyPoints);
                        loyaltyAmount = customer.LoyaltyPoints.Sum(i => i.LoyaltyAmount);
                        customer.LoyaltyPointsValue = loyaltyTotal;
                        customer.LoyaltyAmount = loyaltyAmount;
                    }
                }

                if (loyaltyAmount == 0 && loyaltyTotal == 0)
                {
                    CustomerLoyaltyVisibility = Visibility.Collapsed;
                }
                else
                {
                    if (LoyaltyVisibility == Visibility.Visible)
                    {
                        FetchingLoyaltyVisibility = Visibility.Collapsed;
                        loyaltyInfo = loyaltyTotal + " | " + Resources.Loyalty_Amount + ": " + loyaltyAmount;
                    }
                    else
                    {
                        loyaltyInfo += Resources.Loyalty_Points + ": " + loyaltyTotal + " | " + Resources.Loyalty_Amount + ": " + loyaltyAmount;
                    }
                }
            }
            else
            {
                CustomerLoyaltyVisibility = Visibility.Collapsed;
            }

            return loyaltyInfo;
        }

        private string AssignRrnDetails()
        {
            string rrnValue = string.Empty;

            // Shown only when the config asks for it, the customer has a positive Rrn amount, and
            // the cart is not a refund. Every other case collapses the row and returns an empty
            // string.
            if (AppSettings.WebReporter.ConfigurationFactory.ShowCustomerBalanceInRRN && Customer != null && Customer.RrnAmount > 0 && !(Model.CartSegment.CartType == CartType.Refund))
            {
                CustomerRrnVisibility = Visibility.Visible;
                rrnValue = Resources.RrnAmount + " : " + Customer.RrnAmount.RoundedStringWithCurrency();
            }
            else if (this.Model?.CartSegment != null && Model.CartSegment.CartType == CartType.Refund)
            {
                CustomerRrnVisibility = Visibility.Collapsed;
            }
            else
            {
                CustomerRrnVisibility = Visibility.Collapsed;
            }

            return rrnValue;
        }
    }
}
