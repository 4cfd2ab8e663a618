/*
 * Shows one selected sales order in a read-only detail view and drives its printing and status
 * changes. The constructor stores the order and sets the starting panel visibilities.
 * LoadSalesOrderView runs LoadSale in the background, which rebuilds the cart, customer, salesman
 * and bill-grid products from local repositories, and LoadSaleCartSuccess then shows
 * SOCommonSelectionView and refreshes totals and the tax split-up. The bound commands lead to
 * print preview, reprint or KOT export, and status updates sent through ConfirmSale. Cart, bill
 * grid and totals are shared through Model.Model, so loading must finish before any print path,
 * since GenerateSalePrintFields reads SaleProducts and the bill items that LoadSale filled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.ExportRuntime.Helpers;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// View model for the detail panel of one sales order. It reads and writes the parent sales
    /// view model's cart, bill grid and totals, so only one instance should be loaded against that
    /// parent at a time.
    /// </summary>
    public class SOCommonSelectionViewModel : ViewModelBase<SalesOrderViewModel>
    {
        /// <summary>
        /// Backing field for the order's lines, copied from SalesOrder.Products in LoadSale.
        /// GenerateSalePrintFields pairs each entry with a bill-grid product by RowNo and Id.
        /// </summary>
        private ObservableCollection<SalesOrderCommonProduct> saleProducts;
        private ICommand reprintClickCommand;
        private ICommand kotPrintCommand;
        private ICommand salesPreviewClickCommand;
        private string uiBillDiscountAmount;
        private string uiBillDiscountPercentage;
        /// <summary>
        /// Backing field for RiderInfo. Its setter keeps the rider and rider-not-assigned
        /// visibilities opposite to each other.
        /// </summary>
        private Evvevo.POS.CoreHelper.DataBase.Models.SaleOrder.RiderInfo riderInfo;
        private string deliveryStatus;
        private ExportOptionViewModel exportOptionViewModel;
        private ICommand confirmOrderCommand;
        private ICommand markAsFulfillCommand;
        private ICommand undoFulfillInvoiceCommand;
        private ICommand declineOrderCommand;
        /// <summary>
        /// No initializer here, so this starts at default(Visibility), which is Visible. LoadSale
        /// sets it from SalesOrder.UserId.
        /// </summary>
        private Visibility createdByVisibility;
        /// <summary>
        /// These fields start Collapsed, and the load steps switch them to Visible only once
        /// matching data is found.
        /// </summary>
        private Visibility isAvailableAddress = Visibility.Collapsed;
        private Visibility isAvailableCustomerDetails = Visibility.Collapsed;
        private Visibility showSalesMan = Visibility.Collapsed;
        private Visibility riderInfoVisibility = Visibility.Collapsed;
        private Visibility riderNotAssignedVisibility = Visibility.Collapsed;
        private Visibility shippingAddressVisibility = Visibility.Collapsed;
        /// <summary>
        /// These fields start Visible, and the load steps collapse them when their data turns out
        /// to be empty.
        /// </summary>
        private Visibility salesPersonVisibility = Visibility.Visible;
        private Visibility deliveryModeVisibility = Visibility.Visible;
        private Visibility sourceVisibility = Visibility.Visible;
        private Visibility pANNumberVisibility = Visibility.Visible;
        private Visibility riderInfoPanelVisibility = Visibility.Collapsed;
        /// <summary>
        /// Backing field for BranchVisibility, despite its name.
        /// </summary>
        private Visibility borderVisibility = Visibility.Collapsed;
        private Visibility orderTypeVisibility = Visibility.Collapsed;
        private Visibility registerNameVisibility = Visibility.Collapsed;
        private Visibility counterSourceVisibility = Visibility.Collapsed;
        private Visibility shippingMobileVisibility = Visibility.Collapsed;

        /// <summary>
        /// Reads the parent chain right away, so the parent's BillGridViewModel and current cart
        /// must already exist when this runs. No data is loaded here; LoadSalesOrderView does that
        /// later.
        /// </summary>
        public SOCommonSelectionViewModel(SalesOrderViewModel model, SalesOrderCommon sale)
            : base(model)
        {
            SalesOrder = sale;
            DeliveryStatus = sale.Status;
            BillGridViewModel = Model.Model.BillGridViewModel;
            // Takes the order type name from the cart that is current when the view model is
            // built. LoadSale may later replace it with the name for the order's own DeliveryType.
            OrderTypeName = Model.Model.Model.SalesViewModel.CartSegment.OrderType != null ? (Model.Model.Model.SalesViewModel.CartSegment.OrderType as OrderType).Name : null;
            // When no order type name is available, the delivery mode row is hidden from the
            // start.
            if (ListHelper.IsNullOrEmpty(OrderTypeName))
            {
                DeliveryModeVisibility = Visibility.Collapsed;
            }

            // The source row and the rider panel are mutually exclusive. With online orders
            // enabled, the rider panel is shown and the source row is hidden; without them, the
            // reverse.
            SourceVisibility = BoolHelper.ToInverseVisibility(AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders);
            RiderInfoPanelVisibility = BoolHelper.ToVisibility(AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders);
      
            // The null branch sets both visibilities directly because the RiderInfo setter is not
            // called there. The else branch sets them as well, even though the setter already
            // applied the same values.
            if (Model.RiderInfo == null)
            {
                RiderInfoVisibility = Visibility.Collapsed;
                RiderNotAssignedVisibility = Visibility.Visible;
            }
            else
            {
                RiderInfo = Model.RiderInfo;
                RiderInfoVisibility = Visibility.Visible;
                RiderNotAssignedVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same instance as Model.Model.BillGridViewModel. LoadSale writes the rebuilt products
        /// into its BillItem, and LoadSaleCartSuccess tells it to refresh.
        /// </summary>
        public BillGridLibViewModel BillGridViewModel { get; set; }

        /// <summary>
        /// Replaced with a new instance on every PerformReprint call. The background TriggerReprint
        /// reads it from there.
        /// </summary>
        public ReprintProcessorAccess ReprintProcessorAccess { get; set; }

        /// <summary>
        /// The plain string properties below raise no change notification. LoadSale fills them
        /// before LoadSaleCartSuccess creates the view, so the bindings read them when the view is
        /// built.
        /// </summary>
        public string CustomerName { get; set; }

        public string CreatedBy { get; set; }

        public string CustomerMobile { get; set; }

        public string CustomerEmail { get; set; }

        public string CustomerAddress1 { get; set; }

        public string ShippingAddress { get; set; }

        public string ShippingName { get; set; }

        public string ShippingMobile { get; set; }

        public string PANNumber { get; set; }

        public string CustomerAddress2 { get; set; }

        /// <summary>
        /// Address1, Address2 and the customer's state name, joined with ", ". Built in
        /// CustomerBinding.
        /// </summary>
        public string CustomerAddressDetails { get; set; }

        /// <summary>
        /// Mobile and email joined with " | ", or whichever of the two is present. Built in
        /// CustomerBinding.
        /// </summary>
        public string CustomerDetails { get; set; }

        /// <summary>
        /// The order date formatted with the full month name, a two-digit day and a four-digit
        /// year. Set in ToAssignCartValues.
        /// </summary>
        public string ReprintOrderDate { get; set; }

        public string BranchName { get; set; }

        public string RegisterName { get; set; }

        public string Channel { get; set; }

        public string SalesPerson { get; set; }

        /// <summary>
        /// Becomes Visible only in LoadSale, when delivery types exist locally and the order has a
        /// DeliveryType other than -1.
        /// </summary>
        public Visibility OrderTypeVisibility
        {
            get
            {
                return this.orderTypeVisibility;
            }

            set
            {
                this.orderTypeVisibility = value;
                this.OnPropertyChanged("OrderTypeVisibility");
            }
        }

        public string OrderTypeName { get; set; }

        /// <summary>
        /// Starts as the order's Status in the constructor, and nothing else in this class changes
        /// it.
        /// </summary>
        public string DeliveryStatus
        {
            get
            {
                return deliveryStatus;
            }

            set
            {
                deliveryStatus = value;
                this.OnPropertyChanged("DeliveryStatus");
            }
        }

        /// <summary>
        /// The order being shown. GenerateSalePrintFields writes print values such as totals, taxes
        /// and customer details directly onto this object before each print.
        /// </summary>
        public SalesOrderCommon SalesOrder { get; set; }

        /// <summary>
        /// Set only for online orders with a nonzero OrderNo and status FullSales or Completed, by
        /// fetching the stored sale. Otherwise it keeps its previous value. Print preview and
        /// reprint print from it in the online case.
        /// </summary>
        public Sale Sale
        {
            get; set;
        }

        /// <summary>
        /// Setting a non-null rider shows the rider details and hides the not-assigned text. Null
        /// does the reverse.
        /// </summary>
        public Evvevo.POS.CoreHelper.DataBase.Models.SaleOrder.RiderInfo RiderInfo
        {
            get
            {
                return this.riderInfo;
            }

            set
            {
                this.riderInfo = value;
                if (value != null)
                {
                    RiderInfoVisibility = Visibility.Visible;
                    RiderNotAssignedVisibility = Visibility.Collapsed;
                }
                else
                {
                    RiderInfoVisibility = Visibility.Collapsed;
                    RiderNotAssignedVisibility = Visibility.Visible;
                }

                this.OnPropertyChanged("RiderInfo");
            }
        }

         /// <summary>
         /// Each command is built once on first access and cached in its field, so the view always
         /// binds to the same instance.
         /// </summary>
         public ICommand ReprintClickCommand =>
          reprintClickCommand ?? (reprintClickCommand = new RelayCommand(ReprintClick, null));

         public ICommand KOTPrintCommand =>
         kotPrintCommand ?? (kotPrintCommand = new RelayCommand(PrintKOT, null));

         public ICommand PrintPreviewClickCommand =>
         salesPreviewClickCommand ?? (salesPreviewClickCommand = new RelayCommand(PrintPreviewClick, null));

         public ICommand ConfirmOrderCommand =>
         confirmOrderCommand ?? (confirmOrderCommand = new RelayCommand(ConfirmSaleOrder, null));

         public ICommand DeclineOrderCommand =>
         declineOrderCommand ?? (declineOrderCommand = new RelayCommand(DeclineSaleOrder, null));

         public ICommand MarkAsFulfillCommand =>
         markAsFulfillCommand ?? (markAsFulfillCommand = new RelayCommand(MarkAsFulFillSaleOrder, null));

         public ICommand UndoFulfillCommand =>
         undoFulfillInvoiceCommand ?? (undoFulfillInvoiceCommand = new RelayCommand(UndoFulfillSaleOrder, null));

        public ExportOptionViewModel ExportOptionViewModel
        {
            get
            {
                return this.exportOptionViewModel;
            }

            set
            {
                this.exportOptionViewModel = value;
                this.OnPropertyChanged("ExportOptionViewModel");
            }
        }

         public ObservableCollection<SalesOrderCommonProduct> SaleProducts
        {
            get
            {
                return this.saleProducts;
            }

            set
            {
                this.saleProducts = value;
                this.OnPropertyChanged("SaleProducts");
            }
        }

        /// <summary>
        /// Reads the parent's BillDiscount, which ToAssignCartValues resets and then fills from the
        /// order's percentage or amount. Before LoadSale runs, it reflects whatever the parent last
        /// held.
        /// </summary>
        public bool IsBillDiscountApplied =>
           Model.Model.BillDiscount > 0d;
        /// <summary>
        /// Display text built in ToAssignCartValues as the configured currency text followed by the
        /// order's total bill discount amount. For example, a currency "$" and an amount of 25 give
        /// "$25".
        /// </summary>
        public string UiBillDiscountAmount
        {
            get
            {
                return this.uiBillDiscountAmount;
            }
            set
            {
                uiBillDiscountAmount = value;
                this.OnPropertyChanged("UiBillDiscountAmount");
            }
        }

        /// <summary>
        /// Display text built in ToAssignCartValues. For example, a TotalBillDiscountPercentage of
        /// 10 becomes "10%".
        /// </summary>
        public string UiBillDiscountPercentage
        {
            get
            {
                return this.uiBillDiscountPercentage;
            }
            set
            {
                uiBillDiscountPercentage = value;
                this.OnPropertyChanged("UiBillDiscountPercentage");
            }
        }

        /// <summary>
        /// Set to Visible in CustomerBinding once CustomerDetails has text. It is never set back to
        /// Collapsed.
        /// </summary>
        public Visibility IsAvailableCustomerDetails
        {
            get
            {
                return this.isAvailableCustomerDetails;
            }
            set
            {
                this.isAvailableCustomerDetails = value;
                this.OnPropertyChanged("IsAvailableCustomerDetails");
            }
        }

        /// <summary>
        /// Collapsed by BuildSalesMan when no salesperson name was found.
        /// </summary>
        public Visibility SalesPersonVisibility
        {
            get
            {
                return this.salesPersonVisibility;
            }
            set
            {
                this.salesPersonVisibility = value;
                this.OnPropertyChanged("SalesPersonVisibility");
            }
        }

        /// <summary>
        /// Collapsed in the constructor when the current cart has no order type name.
        /// </summary>
        public Visibility DeliveryModeVisibility
        {
            get
            {
                return this.deliveryModeVisibility;
            }
            set
            {
                this.deliveryModeVisibility = value;
                this.OnPropertyChanged("DeliveryModeVisibility");
            }
        }

        /// <summary>
        /// Visible only when the configuration has LocationDetails. LoadSale also copies the branch
        /// name from there.
        /// </summary>
        public Visibility BranchVisibility
        {
            get
            {
                return this.borderVisibility;
            }
            set
            {
                this.borderVisibility = value;
                this.OnPropertyChanged("BranchVisibility");
            }
        }

        /// <summary>
        /// Visible only when the order carries a register name. Set in ToAssignCartValues.
        /// </summary>
        public Visibility RegisterNameVisibility
        {
            get
            {
                return this.registerNameVisibility;
            }
            set
            {
                this.registerNameVisibility = value;
                this.OnPropertyChanged("RegisterNameVisibility");
            }
        }

        /// <summary>
        /// Set once in the constructor as the inverse of HasOnlineOrders.
        /// </summary>
        public Visibility SourceVisibility
        {
            get
            {
                return this.sourceVisibility;
            }
            set
            {
                this.sourceVisibility = value;
                this.OnPropertyChanged("SourceVisibility");
            }
        }

        /// <summary>
        /// Collapsed in CustomerBinding when the matched customer's order record has no PAN number.
        /// </summary>
        public Visibility PANNumberVisibility
        {
            get
            {
                return this.pANNumberVisibility;
            }
            set
            {
                this.pANNumberVisibility = value;
                this.OnPropertyChanged("PANNumberVisibility");
            }
        }

        /// <summary>
        /// Visible only when the order's first customer has a shipping mobile.
        /// </summary>
        public Visibility ShippingMobileVisibility
        {
            get
            {
                return this.shippingMobileVisibility;
            }
            set
            {
                this.shippingMobileVisibility = value;
                this.OnPropertyChanged("ShippingMobileVisibility");
            }
        }

        public Visibility RiderInfoPanelVisibility
        {
            get
            {
                return this.riderInfoPanelVisibility;
            }
            set
            {
                this.riderInfoPanelVisibility = value;
                this.OnPropertyChanged("RiderInfoPanelVisibility");
            }
        }

        /// <summary>
        /// Set to Visible in CustomerBinding once CustomerAddressDetails has text.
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
                this.OnPropertyChanged("IsAvailableAddress");
            }
        }

        public Visibility RiderInfoVisibility
        {
            get
            {
                return this.riderInfoVisibility;
            }

            set
            {
                this.riderInfoVisibility = value;
                this.OnPropertyChanged("RiderInfoVisibility");
            }
        }

        public Visibility RiderNotAssignedVisibility
        {
            get
            {
                return this.riderNotAssignedVisibility;
            }

            set
            {
                this.riderNotAssignedVisibility = value;
                this.OnPropertyChanged("RiderNotAssignedVisibility");
            }
        }

        /// <summary>
        /// Computed in LoadSale from DeliveryType, ShippingName and Channel, after CustomerBinding
        /// has filled ShippingName.
        /// </summary>
        public Visibility ShippingAddressVisibility
        {
            get
            {
                return this.shippingAddressVisibility;
            }

            set
            {
                this.shippingAddressVisibility = value;
                this.OnPropertyChanged("ShippingAddressVisibility");
            }
        }

        /// <summary>
        /// Visible only when SalesOrder.UserId has text. Set in LoadSale.
        /// </summary>
        public Visibility CreatedByVisibility
        {
            get
            {
                return this.createdByVisibility;
            }

            set
            {
                this.createdByVisibility = value;
                this.OnPropertyChanged("CreatedByVisibility");
            }
        }

        /// <summary>
        /// Visible only when the salesman lookup returns a non-empty name.
        /// </summary>
        public Visibility ShowSalesMan
        {
            get
            {
                return this.showSalesMan;
            }

            set
            {
                this.showSalesMan = value;
                this.OnPropertyChanged("ShowSalesMan");
            }
        }

        /// <summary>
        /// Visible only when the order has a Channel value. Set in ToAssignCartValues.
        /// </summary>
        public Visibility CounterSourceVisibility
        {
            get
            {
                return counterSourceVisibility;
            }

            set
            {
                counterSourceVisibility = value;
                OnPropertyChanged("CounterSourceVisibility");
            }
        }

        /// <summary>
        /// Starts the load without blocking. LoadSale runs inside ExecuteAsync with a blurred busy
        /// overlay and the fetching text, and ShowWindowHelper.ShowError and LoadSaleCartSuccess
        /// are passed in as callbacks. ExecuteAsync is not awaited, so this task completes before
        /// the order has loaded.
        /// </summary>
        public async Task LoadSalesOrderView()
        {
            IsBusy = false;
            ExecuteAsync(async (token) => { return await LoadSale(token); }, null, ShowWindowHelper.ShowError, null, LoadSaleCartSuccess, blurRequired: true, true, Resources.SalesOrdersFetching);
        }

        /// <summary>
        /// Prints from the stored sale when online orders are enabled, and from the order itself
        /// otherwise. The cart type chosen here also selects the print profile.
        /// </summary>
        public async void PrintPreviewClick()
        {
            Model.ResetSalesMenu();
            CartType cartType = AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders
               ? CartType.SalesOrder : CartType.Invoice;
            // When the user picks a printer at every print, the profile lookup is skipped and the
            // profile is left empty. The check below then lets the preview go ahead.
            string profile = AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime ? string.Empty :
               Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.GetProfileCode(cartType, false);

            try
            {
                // The configuration warning appears only when a profile is required but missing.
                // For example, with PrintingSelectionAtEveryTime false and GetProfileCode
                // returning "0" or "", the warning is shown; a returned code of "12" goes straight
                // to the preview.
                if (!AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime && (string.IsNullOrEmpty(profile) || profile == "0"))
                {
                    // The flag is false here, so the warning is always raised with true.
                    bool isRestrictView = false;
                    var dialogResult = AlertHelper.PrintPreviewConfigEnableWarning(!isRestrictView);

                    // Only a Yes answer opens the configuration view. Any other answer ends the
                    // click with no preview.
                    if (dialogResult == DialogResult.Yes)
                    {
                        Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(Model.Model.Model.Content);
                        // Category 3 is the printer page of the configuration.
                        Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                    }
                }
                else
                {
                    // Refreshes the order's totals, taxes, customer and line values from the
                    // current cart before the document is built.
                    if (SalesOrder != null)
                    {
                        GenerateSalePrintFields(Model.Model.CartSegment);
                    }

                    var saleRepositryAccess = new SaleRepositryAccess();
                    // Only invoiced online orders are printed from the stored sale. The fetched
                    // result is used without checking HasError.
                    if (SalesOrder.OrderNo != 0 && (SalesOrder.Status == "FullSales" || SalesOrder.Status == "Completed") && AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
                    {
                        OperationResult<Sale> saleResult = await saleRepositryAccess.GetSaleFromID(new Sale() { OrderNo = SalesOrder.OrderNo }, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true);
                        Sale = saleResult.Result;
                    }

                    // GenerateSalePrintFields has just set HeaderBillTypeName to "Sales Order -
                    // Copy", so when SalesOrder is set the header stays as it is. For another
                    // header, "Tax Invoice" would become "Tax Invoice - Copy", while a header that
                    // already contains " - Copy" is left unchanged.
                    string invoiceTypeHeader = string.IsNullOrEmpty(SalesOrder?.HeaderBillTypeName) ? "Invoice - Copy" : SalesOrder?.HeaderBillTypeName +
                        ((SalesOrder.HeaderBillTypeName.Contains(" - Copy")) ? string.Empty : " - Copy");
                    var result = new OperationResult<List<FlowDocument>>();

                    if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
                    {
                        result = await Model.Model.GetFlowDocument(Sale, CancellationToken.None, invoiceTypeHeader,cartType, false);
                    }
                    else
                    {
                        result = await Model.Model.GetFlowDocument(SalesOrder, CancellationToken.None, invoiceTypeHeader, cartType, false);
                    }

                    // A failed document build shows the error and stops before any preview window
                    // opens.
                    if (result.HasError)
                    {
                        ClientException.ShowError(result.InternalException);
                        return;
                    }

                    Model.Model.ShowPrintPreview(result.Result, "Order");
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is wrapped, logged and shown to the user, so
                // the async void method never rethrows.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.VariantDetailsNotFound);
                Log.Error(internalException);
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Copies cart totals and bill-grid product values onto SalesOrder and its lines so the
        /// print templates read current figures. It is called after loading and before every print.
        /// It expects SaleProducts, SalesOrder.OrderDate, Taxes and ProductTaxes to be non-null,
        /// because they are read without null checks.
        /// </summary>
        public void GenerateSalePrintFields(CartSegment cart)
        {
            var builderDb = new SalesOrderCommonBuilderAccess();
            // The user name printed on the copy is the configured CustomerId.
            SalesOrder.UserName = AppSettings.WebReporter.CustomerId;
            SalesOrder.TotalPriceWithoutTax = cart.TotalPriceWithoutTax;
            // For an ISO-style value such as yyyy-MM-ddTHH:mm:ss, characters 11 to 18 are
            // HH:mm:ss. Any value containing "T" must therefore be at least 19 characters long, or
            // Substring throws.
            if (SalesOrder.OrderDate.Contains("T"))
            {
                SalesOrder.OrderTime = SalesOrder.OrderDate.Substring(11, 8);
            }

            SalesOrder.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
            // Both names are overwritten on every call. This is why the header checks in
            // PrintPreviewClick and PerformReprint then see "Sales Order - Copy".
            SalesOrder.BillTypeName = "Sales Order - Copy";
            SalesOrder.HeaderBillTypeName = "Sales Order - Copy";
            // Taxes and product taxes are built from the cart only when the order carries none.
            // Existing lists are kept.
            if (SalesOrder.Taxes.Count() == 0)
            {
                SalesOrder.Taxes = builderDb.BuildTaxes(cart);
            }

            if (SalesOrder.ProductTaxes.Count() == 0)
            {
                SalesOrder.ProductTaxes = builderDb.BuildProductTaxes(Model.Model.BillGridViewModel.ModelBillItem, cart);
            }

            // The two summaries are rebuilt on every call from the current tax lists. A null list
            // is passed through as null.
            SalesOrder.TotalSaleTaxSummary = builderDb.BuildTotalSaleTaxSummary(SalesOrder.Taxes?.ToList(), SalesOrder.TaxType);
            SalesOrder.SaleTaxSummary = builderDb.BuildSaleTaxSummary(SalesOrder.ProductTaxes?.ToList(), SalesOrder.TaxType);
            // If the cart's SalesMan is not a SalesMan instance, the rep name prints as empty.
            SalesOrder.RepName = cart.SalesMan is SalesMan ? (cart.SalesMan as SalesMan).Name : string.Empty;
            SalesOrder.RoundOffAmount = cart.RoundOffAmount;
            SalesOrder.TotalProducts = cart.TotalProduct;
            // When a bill offer is applied, the printed bill discount is zero. For example, a cart
            // with TotalBillDiscountAmount 50 and IsOfferApplied true prints 0.
            SalesOrder.TotalBillDiscountAmount = cart.IsOfferApplied ? 0 : cart.TotalBillDiscountAmount;
            SalesOrder.TotalBillDiscountPercentage = cart.IsOfferApplied ? 0 : cart.BillDiscountPercentage;
            // If any bill-grid item has an offer applied, the printed item discount total is zero.
            SalesOrder.TotalItemDiscountAmount = IsItemOfferApplied(Model.Model.BillGridViewModel.ModelBillItem) ? 0 : cart.TotalItemDiscountAmount;
            SalesOrder.TotalTaxAmount = cart.TotalTaxAmount;
            SalesOrder.TotalPriceWithoutTax = cart.TotalPriceWithoutTax;
            // When the order has no customers, one is built from the cart with a state master
            // whose name is empty.
            if (ListHelper.IsNullOrEmpty(SalesOrder.Customers))
            {
                SalesOrder.Customers = builderDb.BuildCustomer(cart, new GstStateMaster() { Name = string.Empty });
            }

            // Copies master-data fields from the cart's Customer onto the order's first customer.
            // The customer list is then replaced by a list holding only that customer, so any
            // other entries are dropped.
            if (!ListHelper.IsNullOrEmpty(SalesOrder.Customers) && (object)cart.Customer != null && cart.Customer is Customer customerMaster)
            {
                var customer = SalesOrder.Customers.FirstOrDefault();
                customer.Pincode = customerMaster.Pincode;
                customer.Street = customerMaster.StreetName;
                customer.District = customerMaster.DistrictName;
                customer.CustomerCode = customerMaster.CustomerCode;
                customer.Address3 = customerMaster.Address3;
                customer.City = customerMaster.City;
                customer.ContactPerson = customerMaster.ContactName;
                customer.CID = customerMaster.CID;
                SalesOrder.Customers = new List<SalesOrderCommonCustomer>() { customer };
            }

            // Bill-grid products with no order line of the same RowNo and Id are skipped, and
            // order lines with no matching product keep their old values.
            foreach (Product product in Model.Model.BillGridViewModel.ModelBillItem)
            {
                SalesOrderCommonProduct salesProduct = SaleProducts.FirstOrDefault(i=>i.RowNo == product.RowNo && i.Id == product.Id);
                if (salesProduct != null)
                {
                    double quantity = product.Quantity;
                    double price = product.EditedPrice;
                    // Amount is price times quantity times meters. For example, EditedPrice 40 and
                    // quantity 3 give 120 with Meters 1 and 300 with Meters 2.5. GetProductsAsync
                    // turns a zero Meters into 1, so loaded lines are not zeroed by it.
                    double priceWithMater = (price * (quantity * product.Meters));
                    salesProduct.Amount = priceWithMater;
                    salesProduct.PriceWithoutTax = product.PriceWithoutTax;
                    salesProduct.CategoryName = product.CategoryName;
                    salesProduct.CategoryId = product.CategoryId;
                    salesProduct.HsnCode = product.HsnCode;
                    salesProduct.Shelf = product.Shelf;
                    salesProduct.Rack = product.Rack;
                    salesProduct.BarcodeValue = product.SkuDetail?.BarCode;
                    salesProduct.AllowUnit = product.AllowUnit;
                    salesProduct.ItemDiscountPercentage = product.ItemDiscountPercentage;
                    salesProduct.ItemDiscountAmount = product.ItemDiscountAmount;
                    salesProduct.BillDiscountPercentage = product.ItemBillDiscountPercentage;
                    salesProduct.BillDiscountAmount = product.ItemBillDiscountAmount;
                    // A line prints as free when it is marked free or when its applied offer is of
                    // type Free.
                    salesProduct.IsFree = product.IsFree || (product.IsOfferApplied && product.OfferAppliedType == OfferType.Free);
                    salesProduct.OfferItemDiscountAmount = product.SpecialOfferItemDiscountAmount;
                    salesProduct.OfferItemDiscountPercent = product.SpecialOfferItemDiscountPercentage;
                    salesProduct.FlatOfferItemDiscountAmount = product.FlatOfferItemDiscountAmount;
                    salesProduct.FlatOfferItemDiscountPercentage = product.FlatOfferItemDiscountPercentage;
                    salesProduct.OfferBillDiscountAmount = product.ItemSpecialBillDiscountAmount;
                    salesProduct.OfferBillDiscountPercent = product.ItemSpecialBillDiscountPercentage;
                    salesProduct.ItemSchemeOfferAmount = product.SchemeOfferItemDiscountAmount;
                    salesProduct.ItemSchemeOfferAmountPerVolume = product.SchemeOfferItemDiscountAmountPerVolume;
                    salesProduct.ItemSpecialOfferAmountPerVolume = product.SpecialOfferItemDiscountAmountPerVolume;
                    salesProduct.ItemSchemeOfferPercent = product.SchemeOfferItemDiscountPercentage;
                    salesProduct.SchemeofferCode = product.SchemeitemOfferCode;
                    salesProduct.BillSchemeOfferAmount = product.ItemSchemeBillDiscountAmount;
                    salesProduct.BillSchemeOfferPercent = product.ItemSchemeBillDiscountPercentage;
                    // The offer code is kept only while an offer is applied. Otherwise it is
                    // stored as 0.
                    salesProduct.OfferCode = product.IsOfferApplied ? product.OfferCode : 0;
                    salesProduct.TaxAmount = product.Tax;
                    salesProduct.TotalWithDiscount = product.TotalWithDiscount;
                    // Conversion values are copied only when a conversion is selected. Otherwise
                    // the line keeps its earlier conversion values.
                    if (product.SelectedConversion != null)
                    {
                        salesProduct.ConversionRate = product.SelectedConversion.Rate;
                        salesProduct.ConversionFactor = product.ConversionFactor;
                    }

                    // The expiry is converted to local time before formatting, so the printed time
                    // depends on the machine's time zone.
                    if (product.SkuDetail?.ExpiresAt != null)
                    {
                        salesProduct.ExpiryDate = DateHelper.FormatDate(product.SkuDetail.ExpiresAt.ToLocalTime(), "yyyy-MM-dd HH:mm:ss");
                    }
                }
            }
        }

        /// <summary>
        /// Blocks the KOT when the default export is "None". PerformReprint is async void and not
        /// awaited, so SalesOrderTabMenu runs as soon as PerformReprint first yields, not after
        /// printing ends.
        /// </summary>
        public async void PrintKOT()
        {
            if (ConfigFileResolver.ConfigInfo.DefaultExport == "None")
            {
                AlertHelper.ConfigureExportAlert();
                return;
            }

            PerformReprint(true);
            Model.SalesOrderTabMenu();
        }

        /// <summary>
        /// Resets the sales menu before the check, so it is reset even when the printer alert stops
        /// the reprint.
        /// </summary>
        public async void ReprintClick()
        {
            Model.ResetSalesMenu();
            if (ConfigFileResolver.ConfigInfo.Printer == "None")
            {
                AlertHelper.ConfigureExportAlert();
                return;
            }

            PerformReprint();
        }

        /// <summary>
        /// Returns true when at least one product has IsOfferApplied set. Any exception, such as a
        /// null sequence making Where throw, is logged and the result stays false.
        /// </summary>
        private bool IsItemOfferApplied(IEnumerable<Product> products)
        {
            bool isOfferApplied = false;
            List<Product> product;
            try
            {
                product = products.Where(i => i.IsOfferApplied).ToList();

                if (product.Any())
                {
                    isOfferApplied = true;
                }
            }
            catch (Exception ex)
            {
                var ie = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(ie);
            }

            return isOfferApplied;
        }

        /// <summary>
        /// Sends a status change for SalesOrder and then refreshes the parent. The status text is
        /// sent lower-cased, so "Fulfilled" goes out as "fulfilled". A void reason is attached only
        /// for "Void", which none of this class's own commands pass.
        /// </summary>
        public async void UpdateStatus(string status)
        {
            // When IsSessionAvialble is true, the change is refused with the session message
            // before anything is reset or sent.
            if (Model.Model.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }

            Model.ResetSalesMenu();
            ConfirmInvoice confirmSale = new ConfirmInvoice();
            confirmSale.ReasonForVoid = status == "Void" ? Model.VoidReason : string.Empty;
            // The cart's id, which LoadSale took from the order's ClientUID when that was a valid
            // GUID, identifies the client request.
            confirmSale.ClientUID = Model.Model.CartSegment.CartId.ToString();
            confirmSale.RegisterId = Model.Model.Model.RegistrationData.Register.Id.ToString();
            confirmSale.Status = status.ToLower(CultureInfo.InvariantCulture);
            var session = Model.Model?.PaymentViewModel?.PaymentLibViewModel?.PaymentToClientBridge?.SessionLibrary?.ActiveSession as Evvevo.POS.CoreHelper.DataBase.Models.Session;
            // Three cases. With session tracking on and either third-party login or a vertical
            // that requires sessions, the active session's id is used, or "0" when there is none.
            // With tracking on and neither flag, it is "0". With tracking off, the register's
            // stored session id is used.
            confirmSale.SessionId = AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled ? AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.CurrentVertical.HasSessionRequired ? session?.Id.ToString() ?? "0" : "0" : Model.Model.Model.RegistrationData.SessionIdFromRegister.ToString();
            confirmSale.LocationId = AppSettings.WebReporter.LocationId;
            // The loading window opened here is closed on both the success path and the failure
            // path before anything else is shown.
            var window = ShowWindowHelper.ShowLoadingWindow(Resources.SalesOrdersFetching, Model.Model, false);
            // Targets the order by its Id, while the print paths use OrderNo.
            OperationResult<bool> operationResult = await Model.SaleRepositry.ConfirmSale(confirmSale, SalesOrder.Id.ToString(), true, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            if (operationResult.Result)
            {
                ShowWindowHelper.ShowLoadingClose(window, false);
                window = null;
                // A void refreshes the order list and shows the toast for 3000 ms.
                // HideTextBlockAfterDelayAsync is not awaited, so the footer menu is rebuilt while
                // the toast is still visible.
                if (status == "Void")
                {
                    Model.UpdateSalesOrderList(status);
                    Model.ConfirmOrderToastMsgVisibility = Visibility.Visible;
                    HideTextBlockAfterDelayAsync(3000);
                }
                else
                {
                    // Other statuses reload the order view through the parent and flag that the
                    // delivery status changed.
                    Model.SaleOrder(SalesOrder);
                    Model.DeliveryStatusUpdated = true;
                }
            }
            else
            {
                // On failure the error is shown and the method returns, so the footer menu is not
                // rebuilt.
                ShowWindowHelper.ShowLoadingClose(window, false);
                window = null;
                ClientException.ShowError(operationResult.InternalException, Resources.UnableToProcess);
                return;
            }

            Model.AssignSalesOrderFooterMenu();
        }

        /// <summary>
        /// Needs internet access and a Yes on the confirmation. The toast text is set before
        /// UpdateStatus so the parent has it ready once the update succeeds.
        /// </summary>
        public async void MarkAsFulFillSaleOrder()
        {
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                AlertHelper.SaleOrderInternetError();
                return;
            }

            if (AlertHelper.MarkAsFulfilledOrder() == DialogResult.Yes)
            {
                Model.UpdateStatusOrderToastMsg = Resources.MarkAsFulfilledOrderConfirmation;
                UpdateStatus("Fulfilled");
            }
        }

        /// <summary>
        /// Same flow as MarkAsFulFillSaleOrder, sending "Confirmed" with the confirm toast text.
        /// </summary>
        public async void ConfirmSaleOrder()
        {
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                AlertHelper.SaleOrderInternetError();
                return;
            }

            if (AlertHelper.ConfirmOrder() == DialogResult.Yes)
            {
                Model.UpdateStatusOrderToastMsg = Resources.ConfirmOrderSuccessMsg;
                UpdateStatus("Confirmed");
            }
        }

        /// <summary>
        /// Sends no status itself. It only sets the void toast text and opens SalesOrderCancelView
        /// as a fixed-size, non-resizable dialog titled with the decline text and a question mark.
        /// </summary>
        public async void DeclineSaleOrder()
        {
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                AlertHelper.SaleOrderInternetError();
                return;
            }

            Model.UpdateStatusOrderToastMsg = Resources.VoidOrderToast;
            var window = new SalesOrderCancelView(Model);
            ShowWindowHelper.ShowDialog($"{Resources.DeclineOrder}?", window, 550d, 490d, 200d, 200d, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true);
        }

        /// <summary>
        /// Same flow as MarkAsFulFillSaleOrder, sending "Unfulfilled" after the undo confirmation.
        /// </summary>
        public async void UndoFulfillSaleOrder()
        {
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                AlertHelper.SaleOrderInternetError();
                return;
            }

            if (AlertHelper.UndoFulfillmetOrder() == DialogResult.Yes)
            {
                Model.UpdateStatusOrderToastMsg = Resources.UndoFulfillmentOrderConfirmation;
                UpdateStatus("Unfulfilled");
            }
        }

        /// <summary>
        /// Rebuilds everything the view needs from the order. It replaces the parent's cart, binds
        /// the customer and salesman, copies the lines, and rebuilds the bill-grid products. It
        /// returns true on success, and any exception makes it return false for LoadSaleCartSuccess
        /// to report.
        /// </summary>
        private async Task<bool> LoadSale(CancellationToken token)
        {
            try
            {
                Guid guid;
                bool isValidClientUid = !string.IsNullOrEmpty(SalesOrder.ClientUID) && Guid.TryParse(SalesOrder.ClientUID, out guid);
                // Reuses the order's ClientUID as the cart id when it parses as a GUID, and
                // otherwise starts a cart with a new GUID.
                Model.Model.CartSegment = isValidClientUid ? new CartSegment(new Guid(SalesOrder.ClientUID)) : new CartSegment(Guid.NewGuid());
                Model.Model.CartSegment.IsPrintScreen = true;
                // Reading Result blocks this background task until the delivery types have loaded.
                var deliveryTypes = new DeliveryTypeRepositryAccess().GetAllDeliveryTypeAsync(Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;
                // DeliveryType 2 always shows the fulfilled-at-checkout text. Any other value
                // shows the name of the delivery type with that Id, or null when none matches. A
                // value of -1 leaves the row hidden.
                if (!deliveryTypes.HasError && deliveryTypes.Result != null && deliveryTypes.Result.Any() && SalesOrder.DeliveryType != -1)
                {
                    OrderTypeVisibility = Visibility.Visible;
                    OrderTypeName = SalesOrder.DeliveryType == 2 ? Resources.FulfilledAtCheckout : deliveryTypes.Result.FirstOrDefault(i => i.Id == SalesOrder.DeliveryType)?.DeliveryType;
                }

                // Customer binding must come before the shipping check below, because it fills
                // ShippingName.
                await CustomerBinding(token);
                await BuildSalesMan(SalesOrder.SalesmanId);
                // The shipping address is shown for DeliveryType 1. It is also shown for
                // DeliveryType 0 when there is a shipping name and the channel is exactly "Mobile
                // Store" (case-sensitive).
                ShippingAddressVisibility = SalesOrder.DeliveryType == 1 || (SalesOrder.DeliveryType == 0 && !string.IsNullOrEmpty(ShippingName) && string.Equals(SalesOrder.Channel, "Mobile Store"))
                    ? Visibility.Visible : Visibility.Collapsed;
                // The lines are copied into a new collection. A null or empty product list gives
                // an empty collection, so SaleProducts is never null once this point is reached.
                IList<SalesOrderCommonProduct> saleProductList = SalesOrder?.Products;
                var saleProductsTemp = new ObservableCollection<SalesOrderCommonProduct>();
                if (saleProductList?.Count > 0)
                {
                    foreach (var saleProduct in saleProductList)
                    {
                        saleProductsTemp.Add(saleProduct);
                    }
                }

                SaleProducts = saleProductsTemp;
                if (SaleProducts != null)
                {
                    // Cart values are assigned first. ToAssignCartValues sums over SaleProducts,
                    // so it must run after SaleProducts is set.
                    Model.Model.CartSegment = ToAssignCartValues(Model.Model.CartSegment, SalesOrder);
                    BillGridViewModel.BillItem = await GetProductsAsync(SaleProducts, SalesOrder);
                    // Offers flagged DontApply are removed, then bill-level multiple offers are
                    // filtered out, leaving only the other offer types in the list.
                    BillGridViewModel.MultipleOfferList?.RemoveAll(i => i.DontApply);
                    BillGridViewModel.MultipleOfferList = BillGridViewModel.MultipleOfferList?.Where(i => i.MultipleOffertype != MultipleOffertype.Bill).ToList();
                }

                BranchVisibility = AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null ? Visibility.Visible : Visibility.Collapsed;
                if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
                {
                    BranchName = AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Name;
                }

                CreatedBy = SalesOrder.UserId;
                CreatedByVisibility = !string.IsNullOrEmpty(SalesOrder.UserId) ? Visibility.Visible : Visibility.Collapsed;
                return true;
            }
            catch (Exception)
            {
                BillGridViewModel.IsBindItemRunning = false;
                return false;
            }
        }

        /// <summary>
        /// Replaces the parent's tab content model, then looks up the salesman by id. Only a
        /// successful lookup fills SalesPerson and binds the salesman to the view cart.
        /// </summary>
        private async Task BuildSalesMan(long salesManCode)
        {
            Model.Model.TabViewContentViewModel = new TabViewContentViewModel(Model.Model);
            var result = await new SalesManRepositryAccess().GetSalesManByIdAsync(salesManCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            if (result != null && !result.HasError && result.Result != null)
            {
                ShowSalesMan = !string.IsNullOrEmpty(result.Result.Name) ? Visibility.Visible : Visibility.Collapsed;
                SalesMan salesMan = result.Result;
                SalesPerson = salesMan.Name;
                // The stored commission is kept only when CommissionType is exactly "None". Any
                // other type binds with 0. For example, a "Percentage" salesman with RepCommision
                // 5 is bound with 0.
                salesMan.RepCommision = "None".Equals(salesMan.CommissionType, StringComparison.Ordinal) ? salesMan.RepCommision : 0d;
                await Model.Model.SalesManViewModel.BindViewCart(salesMan);
            }

            // Hides the salesperson row when no name was set, which includes a failed lookup.
            if (ListHelper.IsNullOrEmpty(SalesPerson))
            {
                SalesPersonVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Clears the cart customer first, so an order without customers leaves the cart with none.
        /// Otherwise it matches the order's first customer against local or live data and fills the
        /// display fields. Errors are logged and reported as false.
        /// </summary>
        private async Task<bool> CustomerBinding(CancellationToken token)
        {
            try
            {
                Model.Model.CartSegment.Customer = null;
                if (SalesOrder.Customers != null && SalesOrder.Customers.Any())
                {
                    var customerStateMaster = new OperationResult<GstStateMaster>();
                    var saleCustomer = SalesOrder.Customers.FirstOrDefault();
                    // A minimal customer built from the order record serves as the search key and
                    // as the fallback for the name and mobile.
                    var customerTemp = new Customer()
                    {
                        Id = saleCustomer.CustomerId,
                        Name = saleCustomer.Name,
                        Mobile = saleCustomer.Mobile,
                        Email = saleCustomer.Email,
                        Address1 = saleCustomer.Address1,
                        Address2 = saleCustomer.Address2,
                    };

                    OperationResult<Customer> customerResult;
                    // When live fetching is enabled, the customer is looked up online. Otherwise
                    // it is searched locally by id or mobile.
                    if (AppSettings.WebReporter.AppType.LiveCustomerFetching)
                    {
                        customerResult = await new CustomerBuildHelperAccess().GetLiveCustomerAsync(customerTemp, Model.Model.Model.SyncHelper.SyncEngine, token);
                    }
                    else
                    {
                        customerResult = await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(customerTemp.Id, customerTemp.Mobile, Model.Model.Model.SyncHelper.SyncEngine, token, false);
                    }

                    if (customerResult != null && customerResult.Result != null)
                    {
                        // Two state lookups are made: the shipping state for the shipping address
                        // and the billing state for CustomerAddressDetails.
                        var stateMaster = await new CustomerRepositryAccess().GetGstMasterByStateCode(Convert.ToInt32(saleCustomer.ShippingStateCode), Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        customerStateMaster = await new CustomerRepositryAccess().GetGstMasterByStateCode(saleCustomer.StateCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        Customer customer = customerResult.Result;
                        // State code and GST exemption come from the order record, not from the
                        // customer master, so the cart taxes as the order did.
                        customer.StateCode = saleCustomer.StateCode;
                        customer.IsGstExempted = saleCustomer.IsGstExempted;
                        Model.Model.CartSegment.Customer = customer;
                        CustomerName = customer.Name;
                        // The mobile on the order wins over the master's mobile when both exist.
                        CustomerMobile = string.IsNullOrEmpty(customerTemp.Mobile) ? customer.Mobile : customerTemp.Mobile;
                        CustomerEmail = customer.Email;
                        CustomerAddress1 = customer.Address1;
                        CustomerAddress2 = customer.Address2;
                        ShippingAddress = FullAddress(stateMaster?.Result);
                        ShippingMobile = saleCustomer.ShippingMobile;
                        ShippingMobileVisibility = string.IsNullOrEmpty(ShippingMobile) ? Visibility.Collapsed : Visibility.Visible;
                        ShippingName = saleCustomer.ShippingName;
                        PANNumber = saleCustomer.PanNumber;
                        if (ListHelper.IsNullOrEmpty(PANNumber))
                        {
                            PANNumberVisibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // When no customer matches, only the name and mobile from the order are
                        // shown. customerStateMaster stays empty, so no state name is added to the
                        // address.
                        CustomerName = !string.IsNullOrEmpty(customerTemp.Name) ? customerTemp.Name : string.Empty;
                        CustomerMobile = !string.IsNullOrEmpty(customerTemp.Mobile) ? customerTemp.Mobile : string.Empty;
                    }

                    // Only non-empty parts are joined. For example, Address1 "A1", an empty
                    // Address2 and state "S" give "A1, S".
                    if (CustomerAddress1 != null || CustomerAddress2 != null)
                    {
                        var values = new List<string>();
                        if (!string.IsNullOrEmpty(CustomerAddress1))
                        {
                            values.Add(CustomerAddress1);
                        }

                        if (!string.IsNullOrEmpty(CustomerAddress2))
                        {
                            values.Add(CustomerAddress2);
                        }

                        if (!string.IsNullOrEmpty(customerStateMaster?.Result?.Name))
                        {
                            values.Add(customerStateMaster.Result.Name);
                        }

                        CustomerAddressDetails = string.Join(", ", values);
                    }

                    // Mobile "M" and email "E" give "M | E". Only an email gives "E", and only a
                    // mobile gives "M".
                    if (!string.IsNullOrEmpty(CustomerMobile) || !string.IsNullOrEmpty(CustomerEmail))
                    {
                        string emailPart = string.Empty;
                        if (!string.IsNullOrEmpty(CustomerEmail))
                        {
                            emailPart = string.IsNullOrEmpty(CustomerMobile) ? CustomerEmail : " | " + CustomerEmail;
                        }

                        CustomerDetails = CustomerMobile + emailPart;
                    }

                    // The visibility flags are only ever switched to Visible here, never back to
                    // Collapsed.
                    if (!string.IsNullOrEmpty(CustomerDetails))
                    {
                        IsAvailableCustomerDetails = Visibility.Visible;
                    }

                    if (!string.IsNullOrEmpty(CustomerAddressDetails))
                    {
                        IsAvailableAddress = Visibility.Visible;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Joins the first customer's non-empty shipping parts in a fixed order: address, address1,
        /// street, place, state name, pin code. For example, only street "X" and pin "P" give "X,
        /// P". The caller has already checked that Customers is not empty.
        /// </summary>
        private string FullAddress(GstStateMaster gstStateMaster)
        {
            var customer = SalesOrder.Customers.FirstOrDefault();
            var parts = new List<string>();
            if (!string.IsNullOrEmpty(customer.ShippingAddress))
            {
                parts.Add(customer.ShippingAddress);
            }

            if (!string.IsNullOrEmpty(customer.ShippingAddress1))
            {
                parts.Add(customer.ShippingAddress1);
            }

            if (!string.IsNullOrEmpty(customer.ShippingStreet))
            {
                parts.Add(customer.ShippingStreet);
            }

            if (!string.IsNullOrEmpty(customer.ShippingPlace))
            {
                parts.Add(customer.ShippingPlace);
            }

            if (!string.IsNullOrEmpty(gstStateMaster?.Name))
            {
                parts.Add(gstStateMaster.Name);
            }

            if (!string.IsNullOrEmpty(customer.ShippingPinCode))
            {
                parts.Add(customer.ShippingPinCode);
            }

            return string.Join(", ", parts);
        }

        /// <summary>
        /// Handles the load result. It stops on a null product list or a null status, and otherwise
        /// installs the detail view and recomputes totals, the tax split-up and the print fields in
        /// that order.
        /// </summary>
        private async void LoadSaleCartSuccess(bool result)
        {
            // SaleProducts is null here only if LoadSale threw before assigning it.
            if (SaleProducts == null)
            {
                Model.Model.BillGridViewModel.IsBindItemRunning = false;
                AlertHelper.SelectAlteaseOneItem();
                return;
            }

            if (result)
            {
                // A loaded order with no status gets the empty reprint view and a message instead
                // of the detail view.
                if (SalesOrder.Status == null)
                {
                    Model.Model.BillGridViewModel.IsBindItemRunning = false;
                    Model.Content = new ReprintSelectionEmpty();
                    AlertHelper.NullStatusdBillTransactionMessage();
                    return;
                }

                // The cart is marked as a reprint, and the parent receives the order before the
                // view is created.
                Model.Model.CartSegment.IsReprint = true;
                Model.Model.SalesOrderCommon = SalesOrder;
                ExportOptionViewModel = new ExportOptionViewModel(Model.Model);
                Model.VoidReason = string.Empty;
                var reprintReturnSelection = new SOCommonSelectionView(this);
                Model.Content = reprintReturnSelection;
                // The grid is refreshed with the order's configuration details once the new view
                // is in place.
                BillGridViewModel.UpdateProductItem(false, false, false, true, configDetails: SalesOrder.ConfigDetails);
                Model.Model.TotalViewModel.GetTotalViewOrder(Model.Model.CartSegment.IsTaxBeforeDiscount);
                // The tax split-up is awaited before GenerateSalePrintFields, so the print fields
                // are copied after it has finished.
                await new TaxCalculator().PerformUpdateTaxSplitUp(Model.Model.BillGridViewModel.ModelBillItem, Model.Model.CartSegment, CancellationToken.None);
               
                if (SalesOrder != null)
                {
                    GenerateSalePrintFields(Model.Model.CartSegment);
                }

                Model.Model.SalesOrderCommon = SalesOrder;
            }
            else
            {
                // A false result from LoadSale clears the grid's busy flag and shows a generic
                // error.
                Model.Model.BillGridViewModel.IsBindItemRunning = false;
                ShowWindowHelper.ShowError(new Exception("Unable to process the selected Sales Order!"));
            }
        }

        /// <summary>
        /// Copies order-level pricing, discounts, offer totals and header fields onto the cart and
        /// the parent totals. It also sets several display properties of this view model, and
        /// returns the same cart instance it was given.
        /// </summary>
        private CartSegment ToAssignCartValues(CartSegment cartSegment, SalesOrderCommon saleOrder)
        {
            cartSegment.PriceLevelId = saleOrder.PriceLevelId;
            cartSegment.SaleReturn = saleOrder;
            cartSegment.BillRemarks = saleOrder.Remarks;
            // BillDiscount is reset before the mode is chosen, so a value from an earlier order
            // never carries over.
            Model.Model.BillDiscount = 0d;
            // Amount mode is used only with third-party login and a BillDiscountMode equal to
            // "Amount", ignoring case. Every other case uses Percentage. For example, a normal
            // login with "Amount" still takes TotalBillDiscountPercentage.
            DiscountMode discountMode = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Equals(saleOrder.BillDiscountMode, DiscountMode.Amount.ToString(), StringComparison.OrdinalIgnoreCase) ? DiscountMode.Amount : DiscountMode.Percentage : DiscountMode.Percentage;
            if (discountMode == DiscountMode.Percentage)
            {
                cartSegment.BillDiscountPercentage = saleOrder.TotalBillDiscountPercentage;
                cartSegment.BillDiscountMode = DiscountMode.Percentage;
                Model.Model.BillDiscount = cartSegment.BillDiscountPercentage;
                Model.Model.TotalViewModel.BillDiscountPercentage = saleOrder.TotalBillDiscountPercentage;
            }
            else if (discountMode == DiscountMode.Amount)
            {
                cartSegment.BillDiscountAmount = saleOrder.TotalBillDiscountAmount;
                cartSegment.BillDiscountMode = DiscountMode.Amount;
                Model.Model.BillDiscount = cartSegment.BillDiscountAmount;
                Model.Model.TotalViewModel.BillDiscountAmount = saleOrder.TotalBillDiscountAmount;
            }

            // Offer totals are summed over the loaded lines. For example, lines with
            // OfferBillDiscountAmount 5 and 7.5 give 12.5, and a null SaleProducts gives 0.
            Model.Model.TotalViewModel.SpecialOfferResult = SaleProducts?.Sum(i => i.OfferBillDiscountAmount) ?? 0;
            Model.Model.TotalViewModel.SpecialBillDiscountPercent = saleOrder.BillOfferPercentage;
            Model.Model.TotalViewModel.SchemeOfferResult = SaleProducts?.Sum(i => i.BillSchemeOfferAmount) ?? 0;
            // Scheme and special bill discounts are always treated as amounts for this order.
            cartSegment.SchemeBillDiscountMode = DiscountMode.Amount;
            cartSegment.SpecialBillDiscountMode = DiscountMode.Amount;
            Model.Model.TotalViewModel.SchemeBillDiscountPercent = saleOrder.SchemeBillDiscountAmount;
            cartSegment.SalesOrderNumber = SalesOrder.Id;
            // Parses the stored order date and formats it with the invariant culture, so the month
            // name is in English whatever the UI culture.
            ReprintOrderDate = DateHelper.ToDate(SalesOrder.OrderDate, string.Empty).Date.ToString("MMMMMMMMM dd, yyyy", CultureInfo.InvariantCulture);
            RegisterName = SalesOrder.RegisterName;
            RegisterNameVisibility = !string.IsNullOrEmpty(SalesOrder.RegisterName) ? Visibility.Visible : Visibility.Collapsed;
            CounterSourceVisibility = !string.IsNullOrEmpty(SalesOrder.Channel) ? Visibility.Visible : Visibility.Collapsed;
            Channel = SalesOrder.Channel;
            UiBillDiscountPercentage = $"{saleOrder.TotalBillDiscountPercentage}%";
            UiBillDiscountAmount = $"{ConfigFileResolver.ConfigInfo.Currency}{saleOrder.TotalBillDiscountAmount}";
            Model.Model.BillDiscountMode = cartSegment.BillDiscountMode;
            // Whether tax is applied before discount comes from the order's own configuration
            // JSON, not from the current settings.
            cartSegment.IsTaxBeforeDiscount = JsonHelper.GetConfigValue(saleOrder.ConfigDetails);
            cartSegment.PackingCharge = saleOrder.PackingCharge;
            // Sums ItemDiscountAmount over the order's products, so Products must be non-null
            // here.
            Model.Model.TotalViewModel.TotalItemDiscountAmount = saleOrder.Products.Sum(i => i.ItemDiscountAmount);
            Model.Model.TotalViewModel.TotalBillDiscountAmount = saleOrder.TotalBillDiscountAmount;
            return cartSegment;
        }

        /// <summary>
        /// Builds one bill-grid Product for each order line found in the local product table,
        /// looked up by the line's Id as text. Lines with no match are skipped. Repository data is
        /// overlaid with the order's prices, discounts, offers, SKU, serial, conversion and matrix
        /// details.
        /// </summary>
        private async Task<List<Product>> GetProductsAsync(ObservableCollection<SalesOrderCommonProduct> saleProducts, SalesOrderCommon sale)
        {
            List<Product> products = new List<Product>();
            foreach (var saleProduct in saleProducts)
            {
                var productResult = await new ProductRepositryAccess().GetProuctByEanCodeAsync(saleProduct.Id.ToString(CultureInfo.InvariantCulture), Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false);
                if (productResult?.Result != null && !productResult.HasError)
                {
                    var temp = productResult.Result.ToModel();
                    if (string.IsNullOrEmpty(saleProduct.Type))
                    {
                        saleProduct.Type = temp.ProductType;
                    }

                    temp.BillNo = saleProduct.BillNo;
                    temp.RowNo = saleProduct.RowNo;
                    temp.RowSeQ = saleProduct.RowNo;
                    temp.ItemDiscountPercentage = saleProduct.ItemDiscountPercentage;
                    temp.ItemDiscountAmount = saleProduct.ItemDiscountAmount;
                    // BilledQuantity holds the status strings from ItemStatus, not a number.
                    temp.BilledQuantity = ItemStatus(saleProduct);
                    temp.StatusColumnVisibility = Visibility.Visible;

                    // In the restaurant vertical, the item discount fields are overwritten with
                    // the line's bill discount values.
                    if (AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                    {
                        temp.ItemDiscountPercentage = saleProduct.BillDiscountPercentage;
                        temp.ItemDiscountAmount = saleProduct.BillDiscountAmount;
                    }

                    // With third-party login, percentage mode copies the line's percentage, and
                    // any other mode puts the order's full TotalBillDiscountAmount on the line.
                    // Otherwise a line with a nonzero bill discount amount also gets the order's
                    // full total, not its own line amount.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        if (sale.BillDiscountMode == DiscountMode.Percentage.ToString())
                        {
                            temp.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                        }
                        else
                        {
                            temp.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                        }
                    }
                    else
                    {
                        if (saleProduct.BillDiscountAmount != 0)
                        {
                            temp.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                        }
                        else
                        {
                            temp.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                        }
                    }


                    // Modifier options are copied from the order line, and having any of them
                    // marks the price as edited.
                    if (!ListHelper.IsNullOrEmpty(saleProduct.SelectedModifierOptions))
                    {
                        temp.SelectedModifierOptions = saleProduct.SelectedModifierOptions;
                    }

                    if (!ListHelper.IsNullOrEmpty(temp.SelectedModifierOptions))
                    {
                        temp.IsPriceEditApplied = true;
                    }

                    // The additional rows are the order's modifiers whose ItemRowNo equals this
                    // line's RowNo.
                    temp.AdditionalRowProducts = GetAddRowProducts(saleProduct, temp, sale);
                    temp.TaxId = saleProduct.TaxId;
                    temp.Quantity = saleProduct.Quantity;
                    // A zero Meters becomes 1, so amount calculations that multiply by meters do
                    // not drop to zero.
                    temp.Meters = saleProduct.Meters == 0 ? 1 : saleProduct.Meters;
                    temp.SkuNo = saleProduct?.SkuNo;
                    // For inclusive-tax lines ("Y"), the product master price is used when gross
                    // amount is taken as the price. Otherwise the order's price is used. The SKU,
                    // free and online-order steps below may replace this value.
                    temp.EditedPrice = saleProduct.IsInclusiveTax == "Y" && AppSettings.WebReporter.CurrentBaseProduct.ConsiderGrossAmountAsPriceForInclusiveItems ? productResult.Result.Price : saleProduct.Price;
                    temp.PriceLevelId = saleProduct.PriceLevelId;
                    temp.RepCode = saleProduct.RepCode;
                    temp.RepCommision = saleProduct.RepCommision;
                    temp.IsFree = saleProduct.IsFree;
                    temp.OfferAppliedType = saleProduct.IsFree ? OfferType.Free : OfferType.None;
                    // A negative quantity marks the line as a return.
                    temp.IsReturn = saleProduct.Quantity < 0;
                    temp.Volume = saleProduct.VolumePerUnit;
                    temp.IsInclusiveTax = saleProduct.IsInclusiveTax;
                    temp.DiscountMode = saleProduct.ItemDiscountMode;
                    var variantAccess = new VariantAccess();
                    // The variant result is assigned even when the lookup found nothing, so
                    // SelectedVariant may be null.
                    var variant = await variantAccess.GetVariantById(Model.Model.Model.SyncHelper.SyncEngine, saleProduct.VariantId);
                    temp.SelectedVariant = variant.Result;
                    // A whitespace-only remark is treated as no remark.
                    if (!string.IsNullOrEmpty(saleProduct.Remark) && !string.IsNullOrWhiteSpace(saleProduct.Remark))
                    {
                        temp.ItemRemarks = saleProduct.Remark;
                        temp.ItemRemarksDetails = "Note: " + saleProduct.Remark;
                        temp.SaleCartItemRemarksVisiblity = Visibility.Visible;
                    }
                    else
                    {
                        temp.ItemRemarksDetails = string.Empty;
                        temp.SaleCartItemRemarksVisiblity = Visibility.Collapsed;
                    }

                    temp.OfferCode = saleProduct.OfferCode;
                    var offerRepo = new OfferRepositry();
                    // A positive offer code marks the offer as applied even if the offer name
                    // lookup fails. The name is set only when the lookup returns text.
                    if (saleProduct.OfferCode > 0)
                    {
                        temp.IsOfferApplied = true;
                        var offerResult = await offerRepo.GetOfferNameByOfferId(saleProduct.OfferCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (offerResult != null && !offerResult.HasError && !string.IsNullOrEmpty(offerResult.Result))
                        {
                            temp.SaleCartSpecialOfferName = offerResult.Result;
                        }
                    }

                    temp.SchemeitemOfferCode = saleProduct.SchemeofferCode;
                    temp.SpecialOfferItemDiscountAmount = saleProduct.OfferItemDiscountAmount;
                    temp.SpecialOfferItemDiscountPercentage = saleProduct.OfferItemDiscountPercent;
                    // A scheme code gets its looked-up name. Without a code, any scheme amount or
                    // percentage above zero is labelled "Flat Offer".
                    if (saleProduct.SchemeofferCode > 0)
                    {
                        var offerResult = await offerRepo.GetOfferNameByOfferId(saleProduct.SchemeofferCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (offerResult != null && !offerResult.HasError && !string.IsNullOrEmpty(offerResult.Result))
                        {
                            temp.SaleCartSchemeOfferName = offerResult.Result;
                        }
                    }
                    else if(saleProduct.ItemSchemeOfferAmount > 0 || saleProduct.ItemSchemeOfferPercent > 0)
                    {
                        temp.SaleCartFlatOfferName = "Flat Offer";
                    }

                    temp.SchemeOfferItemDiscountAmount = saleProduct.ItemSchemeOfferAmount;
                    temp.SchemeOfferItemDiscountPercentage = saleProduct.ItemSchemeOfferPercent;
                    temp.SchemeOfferItemDiscountAmountPerVolume = saleProduct.ItemSchemeOfferAmountPerVolume;
                    temp.SpecialOfferItemDiscountAmountPerVolume = saleProduct.ItemSpecialOfferAmountPerVolume;
                    temp.FlatOfferItemDiscountAmount = saleProduct.FlatOfferItemDiscountAmount;
                    temp.FlatOfferItemDiscountPercentage = saleProduct.FlatOfferItemDiscountPercentage;
                    // Flat offer values also set the "Flat Offer" label, so either check can set
                    // it.
                    if (saleProduct.FlatOfferItemDiscountAmount > 0 || saleProduct.FlatOfferItemDiscountPercentage > 0)
                    {
                        temp.SaleCartFlatOfferName = "Flat Offer";
                    }

                    temp.ItemSchemeBillDiscountAmount = saleProduct.BillSchemeOfferAmount;
                    temp.ItemSchemeBillDiscountPercentage = saleProduct.BillSchemeOfferPercent;
                    temp.ItemSpecialBillDiscountAmount = saleProduct.OfferBillDiscountAmount;
                    temp.ItemSpecialBillDiscountPercentage = saleProduct.OfferBillDiscountPercent;
              

                    var unicodeResult = await Model.Model.SearchViewModel.ProductAccess.GetProductUniCodeName(
                        temp.Id,
                        Model.Model.Model.SyncHelper.SyncEngine,
                        CancellationToken.None);
                    // The unicode name is used only when the lookup returns non-empty text.
                    // Otherwise the line is marked as not mapped.
                    if (unicodeResult != null && !unicodeResult.HasError && !string.IsNullOrEmpty(unicodeResult.Result))
                    {
                        temp.UnicodeName = unicodeResult.Result;
                        temp.IsUnicodeMapped = true;
                    }
                    else
                    {
                        temp.IsUnicodeMapped = false;
                    }

                    // The price level name is looked up only for a positive PriceLevelId taken
                    // from the order line.
                    if (temp.PriceLevelId > 0)
                    {
                        var priceLevelResult = await new PriceLevelAccess().GetPriceLevelByIdAsync(
                            temp.PriceLevelId,
                            Model?.Model?.Model?.SyncHelper?.SyncEngine,
                            CancellationToken.None,
                            false);
                        if (priceLevelResult != null && !priceLevelResult.HasError && priceLevelResult.Result != null)
                        {
                            temp.PriceLevelName = priceLevelResult.Result.Name;
                        }
                    }

                    // A "Child" item takes its SKU details from the parent product given by
                    // ParentItemCode.
                    if (temp.PreparationStatus == "Child")
                    {
                        var sizeMatrixParentResult = await Model.Model.SearchViewModel.ProductAccess.GetProuctByIdAsync(temp.ParentItemCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        
                        if (sizeMatrixParentResult?.Result != null)
                        {
                            temp.SkuDetails = sizeMatrixParentResult.Result.SkuDetails.ToList();
                        }
                    }

                    temp.PricePickedFrom = saleProduct.PricePickedFrom;
                    // When a SKU with the order's SkuNo exists, price takes the already chosen
                    // EditedPrice and the cost, stock and barcode come from the SKU. With no
                    // match, or no SKUs at all, the price, edited price and MRP come from the
                    // order line.
                    if (temp?.SkuDetails.Count > 0)
                    {
                        var skuDetails = temp.SkuDetails?.FirstOrDefault(i => saleProduct.SkuNo == i.SkuNo);
                        if (skuDetails != null)
                        {
                            temp.SkuNo = skuDetails.SkuNo;
                            temp.SupplierName = skuDetails.SupplierName;
                            temp.Price = temp.EditedPrice;
                            temp.Mrp = skuDetails.Mrp;
                            temp.Cost = skuDetails.Cost;
                            temp.Stock = skuDetails.StockQuantity;
                            temp.MinSellingPrice = skuDetails.MinSellingPrice;
                            temp.BarCode = skuDetails.BarCode;
                            temp.SkuDetail = skuDetails;
                            temp.CostWithoutTax = skuDetails.CostWithoutTax;
                        }
                        else
                        {
                            temp.Price = saleProduct.Price;
                            temp.EditedPrice = saleProduct.Price;
                            temp.Mrp = saleProduct.Mrp;
                        }
                    }
                    else
                    {
                        temp.Price = saleProduct.Price;
                        temp.EditedPrice = saleProduct.Price;
                        temp.Mrp = saleProduct.Mrp;
                    }

                    // A free line always has an edited price of 0, unless the online-order step
                    // below replaces it.
                    if (temp.IsFree)
                    {
                        temp.EditedPrice = 0;
                        temp.IsPriceEditApplied = true;
                    }

                    // For serialized items, the product's own serial entry is reused when the
                    // order lists its AId for this row. Otherwise a serial entry is built from the
                    // order's serial row, falling back to AId 0 and an empty serial number.
                    if (temp.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED" && SalesOrder.SerialDetails != null)
                    {
                        var sm = temp.SerialNumberDetailsInternal?.FirstOrDefault(j => SalesOrder.SerialDetails.Any(i => i.AId == j.AId && i.RowNo == temp.RowNo));
                        if (sm != null)
                        {
                            temp.SerialNumber = sm;
                        }
                        else
                        {
                            temp.SerialNumber = new SerialNumberDetail()
                            {
                                AId = SalesOrder.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.AId ?? 0,
                                ItemId = saleProduct.Id,
                                Price = saleProduct.Price,
                                SerialNo1 = SalesOrder.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.SerialNumber ?? string.Empty,
                            };
                        }
                    }

                    // The conversion list always starts with a "None" entry (Id 0, Rate 0). The
                    // saved conversion is restored by name only when the order's ConversionId is
                    // nonzero and a mapping with that name exists.
                    if (temp != null && temp.ConversionApplicable)
                    {
                        var conversionResult = await new ConversionRepositryAccess().GetConversionMappingAsync(
                            temp.Id,
                            Model?.Model?.Model?.SyncHelper?.SyncEngine,
                            CancellationToken.None);
                        if (conversionResult != null && !conversionResult.HasError && conversionResult.Result != null && conversionResult.Result.Any())
                        {
                            temp.ConversionMappings = new List<ConversionMapping>();
                            temp.ConversionMappings.Add(new ConversionMapping() { Id = 0, Name = "None", Rate = 0 });
                            temp.ConversionMappings.AddRange(conversionResult.Result.Select(i => i.ToModel()));
                            if (saleProduct.ConversionId != 0 && temp.ConversionMappings.Any(i => i.Name == saleProduct.ConversionName))
                            {
                                temp.SelectedConversion = temp.ConversionMappings.FirstOrDefault(i => i.Name == saleProduct.ConversionName);
                                temp.NotAppliedConversion = true;
                            }
                        }
                    }

                    // Matrix details are first taken from the matrix repository. When that gives
                    // no result, they are rebuilt from the sale's matrix record through the
                    // category repository and stamped with the line's item id. Both paths then
                    // build the display string.
                    if (sale != null && sale.MatrixDetails != null && sale.MatrixDetails.Any(i => i.RowNo == saleProduct.RowNo))
                    {
                        var saleMatrix = sale.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                        var matrixResult = await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(saleMatrix, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (matrixResult != null && !matrixResult.HasError && matrixResult.Result != null)
                        {
                            temp.MatrixDetail = matrixResult.Result;
                            var matrixValueResult = await new MatrixRepositryAccess().GetMatrixValueString(
                                temp.MatrixDetail,
                                Model.Model.Model.SyncHelper.SyncEngine,
                                CancellationToken.None);
                            if (matrixValueResult != null && !matrixValueResult.HasError && matrixValueResult.Result != null)
                            {
                                temp.MatrixDetailValue = matrixValueResult.Result;
                            }
                        }
                        else
                        {
                            var matrixResultR = await new CategoryRepositryAccess().GetMatrixDetailFromSaleMatrixDetailAsync(saleMatrix, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (!matrixResultR.HasError)
                            {
                                MatrixDetail matrixDetailForSO = matrixResultR.Result;
                                matrixDetailForSO.ItemId = saleProduct.Id;
                                temp.MatrixDetail = matrixDetailForSO;
                                var matrixValueResult = await new MatrixRepositryAccess().GetMatrixValueString(
                                temp.MatrixDetail,
                                Model.Model.Model.SyncHelper.SyncEngine,
                                CancellationToken.None);
                                if (matrixValueResult != null && !matrixValueResult.HasError && matrixValueResult.Result != null)
                                {
                                    temp.MatrixDetailValue = matrixValueResult.Result;
                                }
                            }
                        }
                    }

                    if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
                    {
                        temp.EditedPrice = temp.SelectedVariant.Selling + Model.GetSelectedModifierPrice(saleProduct, temp, sale);
                        temp.ShowcasePrice = DoubleHelper.RoundedStringWithCurrency(temp.EditedPrice);
                        temp.IsPriceEditApplied = true;
                    }

                    // Products are added in the order of the order's lines.
                    products.Add(temp);
                }
            }

            return products;
        }

        /// <summary>
        /// Always includes the invoiced count, even when it is 0. Other counts are added only when
        /// above 0. For example, billed 5, packed 2 and shipped 1 give "5 Invoiced", "2 Packed", "1
        /// Shipped".
        /// </summary>
        private List<string> ItemStatus(SalesOrderCommonProduct saleProduct)
        {
            List<string> status = new List<string>();
            status.Add($"{saleProduct.BilledQuantity} Invoiced");
            if (saleProduct.PackedQuantity > 0)
            {
                status.Add($"{saleProduct.PackedQuantity} Packed");
            }

            if (saleProduct.CancelledQuantity > 0)
            {
                status.Add($"{saleProduct.CancelledQuantity} Cancelled");
            }

            if (saleProduct.ShippedQuantity > 0)
            {
                status.Add($"{saleProduct.ShippedQuantity} Shipped");
            }

            if (saleProduct.FulfilledQuantity > 0)
            {
                status.Add($"{saleProduct.FulfilledQuantity} Force fulfilled");
            }

            if (saleProduct.ReturnedQuantity > 0)
            {
                status.Add($"{saleProduct.ReturnedQuantity} Returned");
            }

            if (saleProduct.BackOrderedQuantity > 0)
            {
                status.Add($"{saleProduct.BackOrderedQuantity} Backordered");
            }

            if (saleProduct.DropShippedQuantity > 0)
            {
                status.Add($"{saleProduct.DropShippedQuantity} Dropshipped");
            }

            return status;
        }

        /// <summary>
        /// Replaces the product's additional rows with a new list and returns that same list. The
        /// result is empty when the order has no modifiers or none match the line's RowNo.
        /// </summary>
        private List<AdditionalRowProduct> GetAddRowProducts(SalesOrderCommonProduct SOProduct, Product product, SalesOrderCommon sale)
        {
            product.AdditionalRowProducts = new List<AdditionalRowProduct>();
            if (!ListHelper.IsNullOrEmpty(sale.Modifiers))
            {
                foreach (SalesOrderCommonModifier modifier in sale.Modifiers.Where(a => a.ItemRowNo == SOProduct.RowNo))
                {
                    product.AdditionalRowProducts.Add(new AdditionalRowProduct
                    {
                        Name = modifier.Name,
                        Amount = modifier.Price
                    });
                }
            }

            return product.AdditionalRowProducts;
        }

        /// <summary>
        /// Hides the order toast message after the given delay.
        /// </summary>
        public async Task HideTextBlockAfterDelayAsync(int delayMilliseconds)
        {
            // UpdateStatus does not await this task, so the toast stays visible for the full delay
            // while the rest of the update carries on.
            await Task.Delay(delayMilliseconds);
            Model.ConfirmOrderToastMsgVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Reprints or exports the order, or prints a KOT when isKOTPrint is true. A server target
        /// printer stops it at once. A local printer with export types and a default export goes
        /// through ExportOptionViewModel. Any other case sends the Reprint request through
        /// ReprintProcessorAccess in the background.
        /// </summary>
        private async void PerformReprint(bool isKOTPrint = false)
        {
            ReprintProcessorAccess = new ReprintProcessorAccess();
            var saleId = SalesOrder.OrderNo.ToString(CultureInfo.InvariantCulture) ?? string.Empty;
            if (ConfigFileResolver.ConfigInfo.TargetPrinter == Core.Settings.TargetPrinter.Server)
            {
                AlertHelper.ReprintThroughServerRestrictions();
                return;
            }

            // The reprint request is identified by the order's OrderNo and the configured register
            // name.
            Reprint model = new Reprint
            {
                DisableAutocut = 0,
                PrintNo = saleId,
                CounterName = AppSettings.WebReporter.RegisterName,
            };

            ExportOptionViewModel exportOptViewModel = new ExportOptionViewModel(Model.Model);
            // Print fields are regenerated so the export and the reprint see current totals and
            // lines.
            if (SalesOrder != null)
            {
                GenerateSalePrintFields(Model.Model.CartSegment);
            }

            var saleRepositryAccess = new SaleRepositryAccess();
            // For invoiced online orders, the stored sale is fetched, converted to a restaurant
            // sale and saved locally before printing.
            if (SalesOrder.OrderNo != 0 && (SalesOrder.Status == "FullSales" || SalesOrder.Status == "Completed") && AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
            {
                OperationResult<Sale> saleResult = await saleRepositryAccess.GetSaleFromID(new Sale() { OrderNo = SalesOrder.OrderNo }, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true);
                Sale = saleResult.Result;
                CommitSalesBill(new SaleConverter().ConvertSaleToRestaurantSale(Sale));
            }

            var cartType = isKOTPrint ? CartType.KitchenOrderTicket : CartType.Invoice;
            if (Core.Settings.ConfigFileResolver.ConfigInfo.TargetPrinter == Core.Settings.TargetPrinter.Local &&
                exportOptViewModel?.AvailableTypes != null && exportOptViewModel.AvailableTypes.Any() &&
                !string.IsNullOrEmpty(Core.Settings.ConfigFileResolver.ConfigInfo?.DefaultExport))
            {
                // As in PrintPreviewClick, the header is normally "Sales Order - Copy" at this
                // point. Other headers get " - Copy" added unless they already contain it.
                var invoiceTypeHeader = string.IsNullOrEmpty(SalesOrder?.HeaderBillTypeName) ? "Sales Order - Copy" : SalesOrder?.HeaderBillTypeName +
                        (!SalesOrder.HeaderBillTypeName.Contains(" - Copy", StringComparison.InvariantCulture) ? " - Copy" : string.Empty);
                // A default export of "None" maps to the "Print" export. PrintKOT stops before
                // reaching this point in that case, but ReprintClick does not.
                var export = Core.Settings.ConfigFileResolver.ConfigInfo.DefaultExport.Equals("None") ? "Print" : Core.Settings.ConfigFileResolver.ConfigInfo.DefaultExport;

                // An online invoice reprint exports the fetched Sale under the SalesOrder cart
                // type. A KOT, or any offline reprint, exports the order itself with the chosen
                // cart type.
                if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders && Equals(CartType.Invoice, cartType))
                {
                    exportOptViewModel.Export(
                    exportOptViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == export),
                    false,
                    CartType.SalesOrder,
                    Model.Model.GetHelperSale(Sale, invoiceTypeHeader),
                    false,
                    true);
                }
                else
                {
                    exportOptViewModel.Export(
                    exportOptViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == export),
                    false,
                    cartType,
                    Model.Model.GetHelperSale(SalesOrder, invoiceTypeHeader),
                    false,
                    true);
                }
            }
            else 
            {
                // Task.Run moves TriggerReprint off the calling thread, and ReprintSuccess is
                // passed to ExecuteAsync as its first callback.
                ExecuteAsync(async (token) => { return await Task.Run(async () => await ReprintProcessorAccess.TriggerReprint(model, token)); }, ReprintSuccess, ShowWindowHelper.ShowError, null, null, blurRequired: true, true, Resources.WPF_Shared_Task_InProgress);
            }
        }

        /// <summary>
        /// Saves the converted sale with its child records in one transaction. It holds a lock on
        /// the shared connection object, so other code that locks the same connection waits until
        /// this finishes.
        /// </summary>
        private void CommitSalesBill(RestaurantSale sale)
        {
            lock (Model.Model.Model.SyncHelper.SyncEngine.SQLiteConnection)
            {
                Model.Model.Model.SyncHelper.SyncEngine.SQLiteConnection.RunInTransaction(() => { Model.Model.Model.SyncHelper.SyncEngine.SQLiteConnection.InsertOrReplaceWithChildren(sale, true); });
                Model.Model.Model.SyncHelper.SyncEngine.SQLiteConnection.Commit();
            }
        }

        /// <summary>
        /// The reprint counts as failed when the result is false or carries an error. The internal
        /// exception is shown then; otherwise the success message is shown.
        /// </summary>
        private void ReprintSuccess(OperationResult<bool> operationResult)
        {
            if (operationResult.Result == false || operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                ShowWindowHelper.ShowMessage(Resources.Reprint, Resources.Transaction_Successful);
            }
        }
    }
}
