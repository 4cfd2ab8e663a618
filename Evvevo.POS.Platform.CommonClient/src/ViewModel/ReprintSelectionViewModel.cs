/*
 * Drives the reprint screen for one stored sale. It rebuilds a cart from that sale (customer,
 * salesman, doctor, products, discounts and charges) so the shared bill grid and totals can show
 * it, and it offers reprint, print preview, bill cancel and bill edit. The constructor sets
 * visibility flags from app settings and the sale's status. LoadSaleView runs LoadSale in the
 * background, and LoadSaleCartSuccess then puts the reprint view on screen, recalculates tax and
 * fills the print fields. Cancel and edit first run a chain of guard checks that raise alerts,
 * then re-read the paid status and do the work through ExecuteAsync with a success callback. Sale,
 * SaleProducts, BillGridViewModel and the parent's CartSegment are shared by all these paths, so
 * LoadSale must finish before any print, cancel or edit.
 */
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess.Insurance;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class ReprintSelectionViewModel : ViewModelBase<ReprintViewModel>
    {
        #region Commands/Fields

        /// <summary>
        /// Backing store for SaleProducts. LoadSale fills it from Sale.Products, and
        /// GenerateSalePrintFields and GetProductsAsync later read it back by row number.
        /// </summary>
        private ObservableCollection<SaleProduct> saleProducts;

        /// <summary>
        /// Each command field starts null and is created on first read of its property, so every
        /// binding gets the same RelayCommand instance.
        /// </summary>
        private ICommand reprintClickCommand;

        private ICommand billCancelClickCommand;

        private ICommand billEditClickCommand;

        private ICommand activeInformationClickCommand;

        private ICommand salesPreviewClickCommand;

        private string uiBillDiscountAmount;

        private string uiBillDiscountPercentage;

        /// <summary>
        /// The two export-option flags are set as a pair from ShowExportOptions in the constructor,
        /// so the view shows exactly one of the two layouts.
        /// </summary>
        private Visibility showExportOptionsVisibility = Visibility.Collapsed;

        private Visibility hideExportOptionsVisibility = Visibility.Collapsed;

        private Visibility showDONumber = Visibility.Collapsed;

        private Visibility toEnableBillCancelOption = Visibility.Collapsed;

        private Visibility toEnableBillEditOption = Visibility.Collapsed;

        private Visibility isAvailableCustomerName = Visibility.Collapsed;

        private Visibility isAvailableAddress = Visibility.Collapsed;

        private Visibility isAvailableCustomerDetails = Visibility.Collapsed;

        private Visibility isAvailableActiveStatus = Visibility.Collapsed;

        private Visibility isAvailableOfflineStatus = Visibility.Collapsed;

        private Visibility isAvailableCancellStatus = Visibility.Collapsed;

        /// <summary>
        /// Unlike the other visibility fields, this one starts Visible. The constructor then
        /// overwrites it from the vertical's ShowOrderTypeInReprint setting.
        /// </summary>
        private Visibility orderTypeVisibility = Visibility.Visible;

        /// <summary>
        /// Holds the status label text: Offline, Active, Cancelled_Bill or empty. Several
        /// visibility flags are derived by comparing it to these resource strings.
        /// </summary>
        private string liveFetchingStatus;

        private Visibility showSalesMan = Visibility.Collapsed;

        private Visibility toEnableActiveIcon = Visibility.Collapsed;

        /// <summary>
        /// True only when the app type shows export options and the configured target printer is
        /// Local. It feeds both export visibility flags.
        /// </summary>
        private bool showExportOptions = false;

        private ExportOptionViewModel exportOptionViewModel;

        private DeliveryAddress deliveryAddress;

        /// <summary>
        /// Turned Visible by CustomerBinding only when the first sale customer has shipping
        /// information.
        /// </summary>
        private Visibility deliveryAddressVisibility;

        private string acknowledgementStatus;

        /// <summary>
        /// Visible only for live-fetched bills when the dealer app acknowledgement setting is on.
        /// AcknowledgementStatus supplies the text.
        /// </summary>
        private Visibility dealerAppAcknowledgementVisibility;
        #endregion Commands/Fields
        #region Constructor

        /// <summary>
        /// Takes the sale picked on the reprint search screen and computes display flags for it. No
        /// cart data is loaded here; that happens in LoadSaleView.
        /// </summary>
        public ReprintSelectionViewModel(ReprintViewModel model, Sale sale)
            : base(model)
        {
            this.Sale = sale;
            var orderTypeAccess = new OrderTypeAccess();
            // Blocks on the async order-type lookup with .Result, so the constructor waits for the
            // lookup before it computes any flags.
            Core.Common.OperationResult<OrderType> output = orderTypeAccess.GetOrderTypeByAutoId(this.Model.Model.Model.SyncHelper.SyncEngine, sale.OrderTypeId).Result;
            this.OrderType = output.Result;
            this.OrderTypeVisibility = Core.Settings.AppSettings.WebReporter.CurrentVertical.ShowOrderTypeInReprint ? Visibility.Visible : Visibility.Collapsed;
            this.BillGridViewModel = this.Model.Model.BillGridViewModel;
            // A sale whose status is "InActive" in any letter case shows Offline. Otherwise a bill
            // that is not live-fetched shows Active, and a live-fetched one shows an empty label.
            this.LiveFetchingStatus = sale != null && sale.Status != null &&
                                      sale.Status.Equals("InActive", StringComparison.OrdinalIgnoreCase)
                ? Resources.Offline
                : !sale.IsLiveFetchedBill ? Resources.Active : string.Empty;
            // The active icon needs live product fetching turned on. When it is, the icon shows
            // only for bills that are neither "InActive" nor live-fetched, the same case that gets
            // the Active label above.
            this.ToEnableActiveIcon = !AppSettings.WebReporter.AppType.LiveProductFetching
                ? Visibility.Collapsed
                : sale != null && sale.Status != null &&
                  sale.Status.Equals("InActive", StringComparison.OrdinalIgnoreCase)
                    ? Visibility.Collapsed
                    : !sale.IsLiveFetchedBill ? Visibility.Visible : Visibility.Collapsed;
            // Cancel is shown only when none of these holds: the product restricts bill cancel,
            // the "ALWCANCEL" user value is false, the bill is not live-fetched, its status is not
            // "active", or service sale posting is on.
            this.ToEnableBillCancelOption = !(AppSettings.WebReporter.CurrentBaseProduct.RestrictBillCancel 
                                              || !AppSettings.WebReporter.GetUserConfigBoolValues("ALWCANCEL") ||
                                              !sale.IsLiveFetchedBill || !"active".Equals(sale.Status, StringComparison.OrdinalIgnoreCase)
                                           || AppSettings.WebReporter.ConfigurationFactory.ShouldCallServiceSale)
                ? Visibility.Visible
                : Visibility.Collapsed;
            // Edit shows only when the product and the user setting both allow it, and the bill is
            // live-fetched and active.
            this.ToEnableBillEditOption = (AppSettings.WebReporter.CurrentBaseProduct.IsBillEditOption &&
                                          AppSettings.WebReporter.GetUserConfigBoolValues("SALEDIT") &&
                                          sale.IsLiveFetchedBill && "active".Equals(sale.Status, StringComparison.OrdinalIgnoreCase))
                ? Visibility.Visible
                : Visibility.Collapsed;
            this.ShowSaleasSO = Core.Settings.AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;
            this.ShowInvoiceNo = Core.Settings.AppSettings.WebReporter.AppType.ShowInvoiceNoWithPrefix ? Visibility.Visible : Visibility.Collapsed;
            this.ShowTransactionPrefix = !string.IsNullOrWhiteSpace(sale.TransactionPrefix) ? Visibility.Visible : Visibility.Collapsed;
            this.ShowInvoiceWithPrefix = !Core.Settings.AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;
            // These two flags compare against LiveFetchingStatus, so they must be set after it.
            // Only one of them can end up Visible.
            this.IsAvailableActiveStatus = this.LiveFetchingStatus == Resources.Active ? Visibility.Visible : Visibility.Collapsed;
            this.IsAvailableOfflineStatus = this.LiveFetchingStatus == Resources.Offline ? Visibility.Visible : Visibility.Collapsed;
            // Export options appear only when the app type enables them and printing targets the
            // Local printer. The two visibility properties below are then mirror images of this
            // flag.
            this.ShowExportOptions = AppSettings.WebReporter.AppType.ShowExportOptions && ConfigFileResolver.ConfigInfo.TargetPrinter == TargetPrinter.Local;
            this.ShowExportOptionsVisibility = this.ShowExportOptions.ToVisibility();
            this.HideExportOptionsVisibility = this.ShowExportOptions.ToInverseVisibility();

            // Sale is already assigned from the constructor argument, so this reads the same
            // object as the sale parameter.
            AcknowledgementStatus = Sale.IsAcknowledged ? Resources.Dealer_Retailer_App_Acknowledged : Resources.Dealer_Retailer_App_Not_Acknowledged;
            DealerAppAcknowledgementVisibility = (sale.IsLiveFetchedBill && AppSettings.WebReporter.ConfigurationFactory.ShowDealerAppAcknowledgement).ToVisibility();
            // A DO number of exactly one space counts as absent, the same rule BillEditSuccess
            // uses for remarks, DO number and prescription.
            this.ShowDONumber = (!string.IsNullOrEmpty(sale.DoNumber) && sale.DoNumber != " ") ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion Constructor
        #region Properties

        /// <summary>
        /// Taken from the parent model here and read again in LoadSale, because LoadSale replaces
        /// Model with a fresh sales model.
        /// </summary>
        public BillGridLibViewModel BillGridViewModel { get; set; }

        /// <summary>
        /// Created anew on every PerformReprint call and used by the background TriggerReprint
        /// call.
        /// </summary>
        public ReprintProcessorAccess ReprintProcessorAccess { get; set; }

        public ExportOptionViewModel ExportOptionViewModel
        {
            get
            {
                return exportOptionViewModel;
            }
            set
            {
                exportOptionViewModel = value;
                this.OnPropertyChanged("ExportOptionViewModel");
            }
        }

        public string CustomerName { get; set; }

        public string CustomerMobile { get; set; }

        public string CustomerEmail { get; set; }

        public string CustomerAddress1 { get; set; }

        public string CustomerAddress2 { get; set; }

        public string CustomerAddressDetails { get; set; }

        public string CustomerDetails { get; set; }

        /// <summary>
        /// Built in ToAssignCartValues as the app type's InvoiceDate label, a colon, and the bill
        /// date in the configured format.
        /// </summary>
        public string ReprintBillDate { get; set; }

        public Visibility DeliveryAddressVisibility
        {
            get { return deliveryAddressVisibility; }
            set
            {
                deliveryAddressVisibility = value;
                OnPropertyChanged("DeliveryAddressVisibility");
            }
        }

        public DeliveryAddress DeliveryAddress
        {
            get { return deliveryAddress; }
            set
            {
                deliveryAddress = value;
                OnPropertyChanged("DeliveryAddress");
            }
        }

        /// <summary>
        /// Set in the constructor and changed to Cancelled_Bill by BillCancelSuccess after a cancel
        /// succeeds.
        /// </summary>
        public string LiveFetchingStatus
        {
            get
            {
                return liveFetchingStatus;
            }
            set
            {
                liveFetchingStatus = value;
                this.OnPropertyChanged("LiveFetchingStatus");
            }
        }

        /// <summary>
        /// Computed once in the constructor. The two visibility properties that follow are derived
        /// from it there and are not recomputed when it changes.
        /// </summary>
        public bool ShowExportOptions
        {
            get
            {
                return showExportOptions;
            }
            set
            {
                showExportOptions = value;
                this.OnPropertyChanged("ShowExportOptions");
            }
        }

        public Visibility ShowExportOptionsVisibility
        {
            get
            {
                return showExportOptionsVisibility;
            }
            set
            {
                showExportOptionsVisibility = value;
                this.OnPropertyChanged("ShowExportOptionsVisibility");
            }
        }

        public Visibility HideExportOptionsVisibility
        {
            get
            {
                return hideExportOptionsVisibility;
            }
            set
            {
                hideExportOptionsVisibility = value;
                this.OnPropertyChanged("HideExportOptionsVisibility");
            }
        }

        public Visibility ShowDONumber
        {
            get
            {
                return showDONumber;
            }
            set
            {
                showDONumber = value;
                this.OnPropertyChanged("ShowDONumber");
            }
        }

        public Visibility IsAvailableCustomerName
        {
            get
            {
                return isAvailableCustomerName;
            }
            set
            {
                isAvailableCustomerName = value;
                this.OnPropertyChanged("IsAvailableCustomerName");
            }
        }

        public Visibility IsAvailableCustomerDetails
        {
            get
            {
                return isAvailableCustomerDetails;
            }
            set
            {
                isAvailableCustomerDetails = value;
                this.OnPropertyChanged("IsAvailableCustomerDetails");
            }
        }

        public Visibility IsAvailableAddress
        {
            get
            {
                return isAvailableAddress;
            }
            set
            {
                isAvailableAddress = value;
                this.OnPropertyChanged("IsAvailableAddress");
            }
        }

        public Visibility IsAvailableActiveStatus
        {
            get
            {
                return isAvailableActiveStatus;
            }
            set
            {
                isAvailableActiveStatus = value;
                this.OnPropertyChanged("IsAvailableActiveStatus");
            }
        }

        public Visibility IsAvailableOfflineStatus
        {
            get
            {
                return isAvailableOfflineStatus;
            }
            set
            {
                isAvailableOfflineStatus = value;
                this.OnPropertyChanged("IsAvailableOfflineStatus");
            }
        }

        public Visibility IsAvailableCancellStatus
        {
            get
            {
                return isAvailableCancellStatus;
            }
            set
            {
                isAvailableCancellStatus = value;
                this.OnPropertyChanged("IsAvailableCancellStatus");
            }
        }

        public Visibility ShowSalesMan
        {
            get
            {
                return showSalesMan;
            }
            set
            {
                showSalesMan = value;
                this.OnPropertyChanged("ShowSalesMan");
            }
        }

        public Visibility ToEnableActiveIcon
        {
            get
            {
                return toEnableActiveIcon;
            }
            set
            {
                toEnableActiveIcon = value;
                this.OnPropertyChanged("ToEnableActiveIcon");
            }
        }

        public Visibility ToEnableBillCancelOption
        {
            get
            {
                return toEnableBillCancelOption;
            }
            set
            {
                toEnableBillCancelOption = value;
                this.OnPropertyChanged("ToEnableBillCancelOption");
            }
        }

        public Visibility ToEnableBillEditOption
        {
            get
            {
                return toEnableBillEditOption;
            }
            set
            {
                toEnableBillEditOption = value;
                this.OnPropertyChanged("ToEnableBillEditOption");
            }
        }

        public Visibility OrderTypeVisibility
        {
            get
            {
                return orderTypeVisibility;
            }
            set
            {
                orderTypeVisibility = value;
                this.OnPropertyChanged("OrderTypeVisibility");
            }
        }

        public Sale Sale { get; set; }

        public OrderType OrderType { get; set; }

        /// <summary>
        /// Set in the constructor from SalesActAsOrder, and LoadSale may switch it to Visible when
        /// the sale carries a sales order number.
        /// </summary>
        public Visibility ShowSaleasSO { get; set; }

        public Visibility ShowInvoiceNo { get; set; }

        public Visibility ShowTransactionPrefix { get; set; }

        public Visibility ShowInvoiceWithPrefix { get; set; }

        /// <summary>
        /// The reprint command goes through ReprintClick, which may post a service sale before it
        /// prints.
        /// </summary>
        public ICommand ReprintClickCommand
        {
            get
            {
                return reprintClickCommand ?? (reprintClickCommand = new RelayCommand(ReprintClick));
            }
        }

        public ICommand BillCancelClickCommand
        {
            get
            {
                return billCancelClickCommand ?? (billCancelClickCommand = new RelayCommand(BillCancelClick));
            }
        }

        public ICommand BillEditClickCommand
        {
            get
            {
                return billEditClickCommand ?? (billEditClickCommand = new RelayCommand(BillEdit));
            }
        }

        public ICommand PrintPreviewClickCommand
        {
            get
            {
                return salesPreviewClickCommand ?? (salesPreviewClickCommand = new RelayCommand(PrintPreviewClick));
            }
        }
        public ICommand ActiveInformationClickCommand
        {
            get
            {
                return activeInformationClickCommand ?? (activeInformationClickCommand = new RelayCommand(ActiveInformationClick));
            }
        }

        public ObservableCollection<SaleProduct> SaleProducts
        {
            get
            {
                return saleProducts;
            }
            set
            {
                saleProducts = value;
                OnPropertyChanged("SaleProducts");
            }
        }

        /// <summary>
        /// Reads BillDiscount on the parent model, which ToAssignCartValues first resets to zero
        /// and then sets from the sale's percentage or amount discount.
        /// </summary>
        public bool IsBillDiscountApplied
        {
            get
            {
                return this.Model.Model.BillDiscount > 0;
            }
        }

        /// <summary>
        /// Display strings filled by ToAssignCartValues, for example a percentage of 5 becomes "5%"
        /// and the amount is prefixed with the configured currency.
        /// </summary>
        public string UiBillDiscountAmount
        {
            get
            {
                return uiBillDiscountAmount;
            }

            set
            {
                uiBillDiscountAmount = value;
                this.OnPropertyChanged("UiBillDiscountAmount");
            }
        }

        public string UiBillDiscountPercentage
        {
            get
            {
                return uiBillDiscountPercentage;
            }

            set
            {
                uiBillDiscountPercentage = value;
                this.OnPropertyChanged("UiBillDiscountPercentage");
            }
        }

        public string AcknowledgementStatus
        {
            get
            {
                return acknowledgementStatus;
            }
            set
            {
                acknowledgementStatus = value;
                OnPropertyChanged("AcknowledgementStatus");
            }
        }

        public Visibility DealerAppAcknowledgementVisibility
        {
            get { return dealerAppAcknowledgementVisibility; }
            set
            {
                dealerAppAcknowledgementVisibility = value;
                OnPropertyChanged("DealerAppAcknowledgementVisibility");
            }
        }
        #endregion Properties

        /// <summary>
        /// Clears IsBusy, then runs LoadSale through ExecuteAsync with the "Fetching Transaction
        /// details" message. LoadSaleCartSuccess receives LoadSale's bool, and errors are shown
        /// through ShowError.
        /// </summary>
        public async Task LoadSaleView()
        {
            this.IsBusy = false;
            this.ExecuteAsync(LoadSale, null, exception => exception.ShowError(), null, LoadSaleCartSuccess,
                message: "Fetching Transaction details");
        }

        /// <summary>
        /// Shows an on-screen preview of the invoice copy. It uses the configured invoice print
        /// profile unless the app is set to choose the printing profile on every print.
        /// </summary>
        public async void PrintPreviewClick()
        {
            string profile = AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime
               ? string.Empty
               : this.Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.GetProfileCode(CartType.Invoice, false);
            try
            {
                // With no usable profile (empty or "0") the user is warned. Answering Yes opens
                // the configuration view at a fixed category, and no preview is shown.
                if (!AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime && (string.IsNullOrEmpty(profile) || profile == "0"))
                {
                    var isRestrictView = false;
                    var dialogResult = AlertHelper.PrintPreviewConfigEnableWarning(!isRestrictView);
                    if (!isRestrictView && dialogResult == DialogResult.Yes)
                    {
                        this.Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(this.Model.Model.Model.Content);
                        this.Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                    }
                }
                else
                {
                    // Print fields are refreshed from the current cart before the document is
                    // built, so the preview shows the cart totals and not stale sale values.
                    if (Sale != null)
                    {
                        this.GenerateSalePrintFields(this.Model.Model.CartSegment);
                    }

                    // Builds the copy header. An empty header becomes "Invoice - Copy", "Tax
                    // Invoice" becomes "Tax Invoice - Copy", and a name that already contains " -
                    // Copy" is left as it is.
                    string invoiceTypeHeader = string.IsNullOrEmpty(Sale?.HeaderBillTypeName) ? "Invoice - Copy"
                       : Sale?.HeaderBillTypeName + (Sale.HeaderBillTypeName.Contains(" - Copy") ? string.Empty : " - Copy");
                    // The flow document is built from Sale with no cancellation. On error the
                    // internal exception is shown instead of the preview.
                    var saleExportData = await this.Model.Model.GetFlowDocument(Sale, CancellationToken.None, invoiceTypeHeader, CartType.Invoice, false);
                    if (saleExportData.HasError)
                    {
                        ClientException.ShowError(saleExportData.InternalException,null);
                    }
                    else
                    {
                        this.Model.Model.ShowPrintPreview(saleExportData.Result, String.Empty);
                    }
                }
                
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, exceptionHandlerType: InternalExceptionType.DataAccessProcess, exceptionErrorCode: ErrorCode.SaleProcessException, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException,null);
            }
        }

        /// <summary>
        /// Copies totals, taxes, discounts and per-line details from the cart and the bill grid
        /// onto Sale and its SaleProducts, so export and print templates read current figures. It
        /// is called before preview, before reprint and after load.
        /// </summary>
        public void GenerateSalePrintFields(CartSegment cart)
        {
            SaleBuilderAccess saleBuilder = new SaleBuilderAccess();
            Sale.UserName = Core.Settings.AppSettings.WebReporter.CustomerId;
            this.Sale.TotalPriceWithoutTax = cart.TotalPriceWithoutTax;
            // BillDateTime must match "yyyy-MM-dd HH:mm:ss" exactly, or ParseExact throws. A time
            // part of 14:05:00 becomes "02:05 PM".
            this.Sale.BillTime = !string.IsNullOrEmpty(this.Sale.BillDateTime) ? DateTime.ParseExact(this.Sale.BillDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToString("hh:mm tt") : string.Empty;
            this.Sale.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
            this.Sale.BillTypeName = "Retail Invoice";
            this.Sale.HeaderBillTypeName = saleBuilder.GetHeaderBillTypeName(this.BillGridViewModel.ModelBillItem, cart.Customer as Customer);
            this.Sale.Taxes = saleBuilder.BuildTaxes(cart);
            this.Sale.ProductTaxes = saleBuilder.BuildProductTaxes(this.BillGridViewModel.ModelBillItem, cart);
            this.Sale.TotalSaleTaxSummary = saleBuilder.BuildTotalSaleTaxSummary(this.Sale.Taxes?.ToList(), Sale.TaxType);
            this.Sale.SaleTaxSummary = saleBuilder.BuildSaleTaxSummary(this.Sale.ProductTaxes?.ToList(), Sale.TaxType);
            // With IsPrintInvoiceWithPrefix set, prefix "INV" and number "105" give "INV105".
            // Otherwise the value already on the sale is kept. The sales-order number follows the
            // same rule.
            this.Sale.InvoiceNoWithPrefix = Core.Settings.AppSettings.WebReporter.AppType.IsPrintInvoiceWithPrefix ?
                $"{this.Sale.InvoicePrefix}{this.Sale.InvoiceNo}" : this.Sale.InvoiceNoWithPrefix;
            this.Sale.SalesActAsOrderNoWithPrefix = Core.Settings.AppSettings.WebReporter.AppType.IsPrintInvoiceWithPrefix ?
                $"{this.Sale.SalesActAsOrderPrefix}{this.Sale.SalesOrderNo}" : this.Sale.SalesActAsOrderNoWithPrefix;
            // Only a SalesMan instance supplies a name. Any other or null salesman gives an empty
            // rep name.
            this.Sale.RepName = cart.SalesMan != null && cart.SalesMan is SalesMan ? (cart.SalesMan as SalesMan).Name : string.Empty;
            // When payments exist, Balance is the sum of their BalanceGiven. For example 20 and 30
            // give 50. With no payments the stored balance is kept.
            this.Sale.Balance = this.Sale.Payments.Count > 0 ? this.Sale.Payments.Sum(i => i.BalanceGiven) : this.Sale.Balance;
            // Tendered is the cart total plus the change given back. A total of 950 with a balance
            // of 50 gives 1000.
            this.Sale.TenderedAmount = cart.TotalAmount + this.Sale.Balance;
            this.Sale.TotalProducts = this.BillGridViewModel.ModelBillItem.Count;
            // Once an offer is applied, the printed bill discount amount and percentage are zero.
            // Item discount is zeroed likewise when any grid item has an offer applied.
            this.Sale.TotalBillDiscountAmount = cart.IsOfferApplied ? 0 : cart.TotalBillDiscountAmount;
            this.Sale.TotalBillDiscountPercentage = cart.IsOfferApplied ? 0 : cart.BillDiscountPercentage;
            this.Sale.TotalItemDiscountAmount = IsItemOfferApplied(this.BillGridViewModel.ModelBillItem) ? 0 : cart.TotalItemDiscountAmount;
            this.Sale.TotalTaxAmount = cart.TotalTaxAmount;
            this.Sale.TotalPriceWithoutTax = cart.TotalPriceWithoutTax;
            // The offer total on the bill is the special bill discount plus the special item
            // discount. The scheme amounts are not included here.
            this.Sale.BillOfferTotalAmount = cart.TotalSpecialBillDiscountAmount + cart.TotalSpecialItemDiscountAmount;
            // Adds the offer prices of free-offer items to the special item discount. See
            // CalculateOfferAmount for a worked case.
            this.Sale.OfferAmount = CalculateOfferAmount(this.BillGridViewModel.ModelBillItem, cart.TotalSpecialItemDiscountAmount);
            this.Sale.BillOfferAmount = cart.TotalSpecialBillDiscountAmount;
            // An amount-mode special bill discount is turned into a percentage of the gross before
            // all bill discounts. With total 900, bill discount 50, special 50 and scheme 0, the
            // base is 1000 and the result is 5.
            this.Sale.BillOfferPercentage = (cart.SpecialBillDiscountMode == DiscountMode.Amount && cart.TotalSpecialBillDiscountAmount > 0) ?
                               GetDiscountPercentageFromAmount(cart.TotalSpecialBillDiscountAmount, cart.TotalAmount + cart.TotalBillDiscountAmount + cart.TotalSpecialBillDiscountAmount + cart.TotalSchemeBillDiscountAmount) : cart.SpecialBillDiscountPercent;
            this.Sale.OfferCode = cart.OfferCode;
            // Only builds a customer from the cart when the sale carries none. The GST state
            // passed in has an empty name.
            if (this.Sale.Customers.IsNullOrEmpty())
            {
                this.Sale.Customers = saleBuilder.BuildCustomer(cart, new GstStateMaster() { Name = string.Empty });
            }
            // Lines are paired by the grid's RowSeQ against the sale product's RowNo plus the item
            // Id. A grid item with no matching sale product is skipped.
            foreach (var product in this.BillGridViewModel.ModelBillItem)
            {
                SaleProduct saleProduct = SaleProducts.FirstOrDefault(i => i.RowNo == product.RowSeQ && i.Id == product.Id);
                if (saleProduct != null)
                {
                    double quantity = product.Quantity;
                    double conversionFactor = product.SelectedConversion == null ? quantity : quantity * product.ConversionFactor;
                    // Line amount is edited price times quantity times meters. A price of 10,
                    // quantity 3 and meters 1 give 30, so a zero Meters value gives a zero amount.
                    double tempAmount = product.EditedPrice * (quantity * product.Meters);
                    saleProduct.Amount = tempAmount;
                    saleProduct.PriceWithoutTax = product.PriceWithoutTax;
                    saleProduct.CategoryName = product.CategoryName;
                    saleProduct.CategoryId = product.CategoryId;
                    saleProduct.HsnCode = product.HsnCode;
                    saleProduct.Shelf = product.Shelf;
                    saleProduct.Rack = product.Rack;
                    saleProduct.BarcodeValue = product.SkuDetail?.BarCode;
                    saleProduct.AllowUnit = product.AllowUnit;
                    saleProduct.ItemDiscountPercentage = product.ItemDiscountPercentage;
                    saleProduct.ItemDiscountAmount = product.ItemDiscountAmount;
                    saleProduct.BillDiscountPercentage = product.ItemBillDiscountPercentage;
                    saleProduct.BillDiscountAmount = product.ItemBillDiscountAmount;
                    saleProduct.IsFree = product.IsFree || (product.IsOfferApplied && product.OfferAppliedType == OfferType.Free);
                    saleProduct.OfferItemDiscountAmount = product.SpecialOfferItemDiscountAmount;
                    saleProduct.OfferItemDiscountPercent = product.IsOfferApplied && product.OfferAppliedType == OfferType.Free ? 0 : product.SpecialOfferItemDiscountPercentage;
                    saleProduct.SchemeOfferItemDiscountAmount = product.SchemeOfferItemDiscountAmount;
                    saleProduct.SchemeItemDiscountPercent = product.SchemeOfferItemDiscountPercentage;
                    saleProduct.FlatOfferDiscountAmount = product.FlatOfferItemDiscountAmount;
                    saleProduct.FlatOfferDiscountPercent = product.FlatOfferItemDiscountPercentage;
                    saleProduct.FlatOfferDiscountAmountPerVolume = product.FlatOfferItemDiscountAmount;
                    saleProduct.OfferBillDiscountAmount = product.ItemSpecialBillDiscountAmount;
                    saleProduct.OfferBillDiscountPercent = product.ItemSpecialBillDiscountPercentage;
                    saleProduct.SchemeBillDiscountAmount = product.ItemSchemeBillDiscountAmount;
                    saleProduct.SchemeBillDiscountPercentage = product.ItemSchemeBillDiscountPercentage;
                    saleProduct.OfferCode = product.OfferCode;
                    saleProduct.TaxAmount = product.Tax;
                    saleProduct.Product = product;
                    if (product.SelectedConversion != null)
                    {
                        saleProduct.ConversionRate = product.SelectedConversion.Rate;
                        saleProduct.ConversionFactor = product.ConversionFactor;
                    }

                    // Expiry is converted to local time before it is formatted, so the printed
                    // value follows the machine's time zone.
                    if (product.SkuDetail?.ExpiresAt is not null)
                    {
                        saleProduct.ExpiryDate = DateHelper.FormatDate(product.SkuDetail.ExpiresAt.ToLocalTime(), "yyyy-MM-dd HH:mm:ss");
                    }
                }
            }
        }

        /// <summary>
        /// Entry point of the reprint command. It refuses when the default export is "None",
        /// optionally posts a service sale first, and then hands off to PerformReprint.
        /// </summary>
        public async void ReprintClick()
        {
            if (ConfigFileResolver.ConfigInfo.DefaultExport == "None")
            {
                AlertHelper.ConfigureExportAlert();
                return;
            }

            // With service sale posting on, the sale is posted in the background. PerformReprint
            // receives that result and stops on error, so the printout carries the journal text
            // set on Sale.PrintString.
            if (Core.Settings.AppSettings.WebReporter.ConfigurationFactory.ShouldCallServiceSale)
            {
                this.ExecuteAsync(
                    async tempToken => await Task.Run(() => this.GetSalesServiceReprintAsync(tempToken, true)),
                    null, exception => exception.ShowError(), null, this.PerformReprint, message: "Posting service sales", waitIndicatorRequired: true);
            }
            else
            {
                this.PerformReprint(new OperationResult<bool>() { Result = true });
            }
        }

        /// <summary>
        /// Cancels the loaded bill after a fixed order of guards, each of which alerts and returns.
        /// The order is DO number, e-way status, year-end, session, live and active state, due-bill
        /// rule, paid flag, payment types, returns, two day limits, confirmation, reason, and a
        /// fresh paid-status check.
        /// </summary>
        public async void BillCancelClick()
        {
            if (!string.IsNullOrEmpty(Sale.DoNumber))
            {
                AlertHelper.SalesBillCancelDoNumberAlert();
                return;
            }

            // This reads the e-way status of the sale held by the sales view model, not of this
            // reprint Sale.
            if (this.Model.Model.Model.SalesViewModel.Sale.EWayStatus == "Eway generated")
            {
                AlertHelper.BilleditWhenEwayGenerated();
                return;
            }
            // The year-end check is awaited and stops the cancel when it returns false. It runs
            // before the session and bill-state checks.
            if (!await ValidationHelper.ValidateYearEndProcessCheck()) return;
            if (this.Model.Model.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }

            // Only a live-fetched bill with stored sales JSON and an "active" status (any letter
            // case) can be cancelled.
            if (Sale == null || !Sale.IsLiveFetchedBill || string.IsNullOrEmpty(Sale.SalesJSONString) || !Sale.Status.Equals("active", StringComparison.OrdinalIgnoreCase))
            {
                AlertHelper.BillCancelRestiction();
                return;
            }

            // When cancel is limited to due-bill payments, a sale that has payments but none of
            // the DUE_BILL type is refused. A sale with a null payment list passes this check.
            if (Core.Settings.AppSettings.WebReporter.ConfigurationFactory.BillCancelOnlyAllowedDuebillPayment
                && Sale.Payments != null && !Sale.Payments.Any(i => i.Type.Equals(PaymentCatagory.DUE_BILL.GetDescription(), StringComparison.OrdinalIgnoreCase)))
            {
                AlertHelper.BillCancelRestictionBasedOnDueBillPayment();
                return;
            }

            if (Sale.IsPaid)
            {
                AlertHelper.BillCancelRestictionForPaidBills($"{Sale.InvoicePrefix}{Sale.InvoiceNo}");
                return;
            }

            // When the non-cash-only rule is off, any payment whose type matches one of the
            // product's cancel-restricted categories (case-insensitive) blocks the cancel.
            if (!Core.Settings.AppSettings.WebReporter.ConfigurationFactory.BillCancelOnlyAllowedNonCashPayment
                && Sale.Payments != null)
            {
                List<PaymentCatagory> paymentCatagories = Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.GetBillCancelPaymentCatagoryTypes();
                if (Sale.Payments.Any(i => paymentCatagories.Any(j => j.GetDescription().Equals(i.Type, StringComparison.OrdinalIgnoreCase))))
                {
                    AlertHelper.BillCancelRestictionBasedOnPayment();
                    return;
                }
            }

            // Any line with a returned quantity above zero blocks cancellation, because part of
            // the bill has already been returned.
            if (Sale?.Products != null && Sale.Products.Any(i => i.ReturnQuantity > 0))
            {
                AlertHelper.BillCancelRestictionBasedOnSaleReturn($"{Sale.InvoicePrefix}{Sale.InvoiceNo}");
                return;
            }


            // The back-dated limit applies only when back-dated entries are allowed, and zero
            // means no limit. Days are counted between calendar dates, so a sale from four days
            // ago with a limit of 3 is refused and one from exactly three days ago passes.
            int configDays = Core.Settings.AppSettings.WebReporter.ConfigurationFactory.AllowBackDatedEntries ?
            Core.Settings.AppSettings.WebReporter.ConfigurationFactory.NoOfDaysAllowedForBackDateEntries : 0;
            if (configDays > 0)
            {
                DateTime saleDateTime = DateTime.ParseExact(this.Sale.SaleDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                double noOfDaysToProcess = (DateTime.Now.Date - saleDateTime.Date).TotalDays;
                if (noOfDaysToProcess > configDays)
                {
                    AlertHelper.BillCancelRestictionBasedOnDate(configDays);
                    return;
                }
            }
            // A second, independent day limit for cancel is checked the same way and uses the same
            // alert.
            configDays = Core.Settings.AppSettings.WebReporter.ConfigurationFactory.AcceptLastNDaysBillsForCancel;
            if (configDays > 0)
            {
                DateTime saleDateTime = DateTime.ParseExact(this.Sale.SaleDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                double noOfDaysToProcess = (DateTime.Now.Date - saleDateTime.Date).TotalDays;
                if (noOfDaysToProcess > configDays)
                {
                    AlertHelper.BillCancelRestictionBasedOnDate(configDays);
                    return;
                }
            }

            // The confirmation names the bill as prefix plus invoice number. Any answer other than
            // Yes ends the method silently.
            if (AlertHelper.BillCancelConfirmation($"{Sale.InvoicePrefix}{Sale.InvoiceNo}") == DialogResult.Yes)
            {
                string reason = string.Empty;
                // A reason is gathered only when a reason type is configured. If the reason dialog
                // closes without OK, the reason stays empty and the cancel goes on.
                if (Core.Settings.AppSettings.WebReporter.ConfigurationFactory.BillCancelReasonType != BillCancelReasonType.None)
                {
                    BillCancelReasonViewModel model = new BillCancelReasonViewModel(this);
                    BillCancelReason view = new BillCancelReason(model);
                    await model.AssignCancelReasons(view);
                    // For Master or Manual reason types, an empty reason list stops the cancel
                    // with an alert.
                    if ((Core.Settings.AppSettings.WebReporter.ConfigurationFactory.BillCancelReasonType == BillCancelReasonType.Master
                        || Core.Settings.AppSettings.WebReporter.ConfigurationFactory.BillCancelReasonType == BillCancelReasonType.Manual) &&
                        (model?.BillCancelReasons == null || model.BillCancelReasons.Count() == 0))
                    {
                        AlertHelper.NoReasonMasterForBillCancel();
                        return;
                    }
                    if (ShowWindowHelper.ShowDialog("Submit reason", view, height: 200, maxHeight: 490, minWidth: 550, maxWidth: 550,
                        sizeToContent: SizeToContent.WidthAndHeight, resizeMode: ResizeMode.NoResize) == DialogResult.OK)
                    {
                        // A selected reason with Id -1 falls back to the typed manual reason, and
                        // null text becomes empty.
                        if (model.SelectedCancelReason != null && model.SelectedCancelReason.Id != -1)
                            reason = model.SelectedCancelReason.Description;
                        else
                            reason = model.BillCancelManualReason ?? string.Empty;
                    }
                }
                // The paid status is read again from the repository by voucher number, because the
                // sale may have been paid after it was loaded.
                Window waitingWindow = ShowWindowHelper.ShowLoadingWindow(processName: "Fetching paid status");
                try
                {
                    var operationResult = await Model.SaleRepositryAccess.GetPaidStatus(Sale.VoucherNo, CancellationToken.None);
                    ShowWindowHelper.ShowLoadingClose(waitingWindow);
                    if (operationResult.HasError && operationResult.InternalException != null)
                    {
                        ShowWindowHelper.ShowError(operationResult.InternalException.InnerException);
                        return;
                    }

                    // A bill reported as paid is refused. Otherwise BillCancelAsync runs in the
                    // background and BillCancelSuccess handles the result.
                    if (operationResult.Result)
                    {
                        AlertHelper.BillCancelRestictionForPaidBills($"{Sale.InvoicePrefix}{Sale.InvoiceNo}");
                    }
                    else
                    {
                        this.ExecuteAsync(async tempToken => await Task.Run(() => this.BillCancelAsync(reason, tempToken)),
                            null, exception => exception.ShowError(), null, this.BillCancelSuccess,
                            message: "Cancel sales bill");
                    }
                }
                catch (Exception exception)
                {
                    if (waitingWindow != null)
                    {
                        ShowWindowHelper.ShowLoadingClose(waitingWindow);
                    }
                    InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, exceptionHandlerType: InternalExceptionType.UIException, exceptionErrorCode: ErrorCode.SystemOrApplication, exceptionType: ExceptionType.ERROR);
                    Log.Error(internalException, MethodBase.GetCurrentMethod());
                    ShowWindowHelper.ShowError(internalException.InnerException);
                }
            }
        }

        /// <summary>
        /// Percentage of a total, rounded by DoubleHelper. For example 50 of 1000 gives 5. A zero
        /// or negative amount or total returns 0.
        /// </summary>
        private double GetDiscountPercentageFromAmount(double billDiscountAmount, double totalAmount)
        {
            double result = 0;
            try
            {
                // Guards division by zero and rules out negative percentages. Both values must be
                // positive.
                if (billDiscountAmount > 0 && totalAmount > 0)
                {
                    result = (billDiscountAmount / totalAmount) * 100;
                    result = DoubleHelper.RoundedDouble(result);
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, message: string.Empty, exceptionHandlerType: InternalExceptionType.UIException, exceptionErrorCode: ErrorCode.SystemOrApplication, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }

            return result;
        }

        /// <summary>
        /// Starts from the total item offer discount and adds OfferAppliedPrice for every Free-type
        /// product. For example 30 plus free items at 15 and 5 gives 50. On an exception the error
        /// is logged and the partial sum is returned.
        /// </summary>
        private double CalculateOfferAmount(IEnumerable<Product> products, double totalItemOfferAmount)
        {
            double result = totalItemOfferAmount;
            try
            {
                // The Any check only skips the loop. With no free items the input total is
                // returned unchanged.
                if (products.Any(i => i.OfferAppliedType == OfferType.Free))
                {
                    foreach (Product product in products.Where(i => i.OfferAppliedType == OfferType.Free))
                    {
                        result = result + product.OfferAppliedPrice;
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, message: ex.Message, exceptionHandlerType: InternalExceptionType.UIException, exceptionErrorCode: ErrorCode.SystemOrApplication, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }

            return result;
        }

        /// <summary>
        /// Puts the loaded bill back into the sales screen for editing. It uses mostly the same
        /// guards as cancel, but checks returns before the paid flag, uses edit-specific day
        /// limits, and refuses when multi-invoice split is configured.
        /// </summary>
        private async void BillEdit()
        {
            try
            {
                if (!string.IsNullOrEmpty(Sale.DoNumber))
                {
                    AlertHelper.SalesBillEditDoNumberAlert();
                    return;
                }

                if (this.Model.Model.Model.SalesViewModel.Sale.EWayStatus == "Eway generated")
                {
                    AlertHelper.BilleditWhenEwayGenerated();
                    return;
                }
                if (!await ValidationHelper.ValidateYearEndProcessCheck()) return;
                if (this.Model.Model.IsSessionAvialble)
                {
                    AlertHelper.SessionMandatoryTransaction();
                    return;
                }

                if (Sale == null || !Sale.IsLiveFetchedBill || string.IsNullOrEmpty(Sale.SalesJSONString) || !Sale.Status.Equals("active", StringComparison.OrdinalIgnoreCase))
                {
                    AlertHelper.BillEditRestiction();
                    return;
                }

                // Lines already partly returned block editing, so the edited bill cannot change
                // quantities already returned.
                if (Sale?.Products != null && Sale.Products.Any(i => i.ReturnQuantity > 0))
                {
                    AlertHelper.BilEditRestictionBasedOnSaleReturn($"{Sale.InvoicePrefix}{Sale.InvoiceNo}");
                    return;
                }

                if (Sale.IsPaid)
                {
                    AlertHelper.BillEditRestictionForPaidBills($"{Sale.InvoicePrefix}{Sale.InvoiceNo}");
                    return;
                }
                // Same day arithmetic as in cancel, but the second limit comes from
                // AcceptLastNDaysBillsForEdit.
                int configDays = Core.Settings.AppSettings.WebReporter.ConfigurationFactory.AllowBackDatedEntries ?
                    Core.Settings.AppSettings.WebReporter.ConfigurationFactory.NoOfDaysAllowedForBackDateEntries : 0;
                if (configDays > 0)
                {
                    DateTime saleDateTime = DateTime.ParseExact(this.Sale.SaleDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    double noOfDaysToProcess = (DateTime.Now.Date - saleDateTime.Date).TotalDays;
                    if (noOfDaysToProcess > configDays)
                    {
                        AlertHelper.BillEditRestictionBasedOnDate(configDays);
                        return;
                    }
                }
                configDays = Core.Settings.AppSettings.WebReporter.ConfigurationFactory.AcceptLastNDaysBillsForEdit;
                if (configDays > 0)
                {
                    DateTime saleDateTime = DateTime.ParseExact(this.Sale.SaleDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    double noOfDaysToProcess = (DateTime.Now.Date - saleDateTime.Date).TotalDays;
                    if (noOfDaysToProcess > configDays)
                    {
                        AlertHelper.BillEditRestictionBasedOnDate(configDays);
                        return;
                    }
                }
                // Either split-invoice mode blocks editing, whether it splits by category or with
                // all categories.
                if (Core.Settings.AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceCategoryWise() ||
                    Core.Settings.AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceWithAllCategory())
                {
                    AlertHelper.BillEditRestrictionBasedOnSplit();
                    return;
                }

                Window waitingWindow = ShowWindowHelper.ShowLoadingWindow(processName: "Fetching paid status");
                try
                {
                    // The loading window is closed before the result is inspected. The catch below
                    // closes it again when the call throws.
                    var operationResult = await Model.SaleRepositryAccess.GetPaidStatus(Sale.VoucherNo, CancellationToken.None);
                    ShowWindowHelper.ShowLoadingClose(waitingWindow);
                    if (operationResult.HasError && operationResult.InternalException != null)
                    {
                        ShowWindowHelper.ShowError(operationResult.InternalException.InnerException);
                        return;
                    }

                    if (operationResult.Result)
                    {
                        AlertHelper.BillEditRestictionForPaidBills($"{Sale.InvoicePrefix}{Sale.InvoiceNo}");
                    }
                    else
                    {
                        // StockTransferChanges runs in the background, and BillEditSuccess then
                        // switches the screen into edit mode.
                        this.ExecuteAsync(async tempToken => await Task.Run(() => this.StockTransferChanges(tempToken)),
                            null, exception => exception.ShowError(), null, this.BillEditSuccess, false,
                            message: "Bill Edit process");
                    }
                }
                catch (Exception ex)
                {
                    if (waitingWindow != null)
                    {
                        ShowWindowHelper.ShowLoadingClose(waitingWindow);
                    }
                    InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, exceptionHandlerType: InternalExceptionType.UIException, exceptionErrorCode: ErrorCode.SystemOrApplication, exceptionType: ExceptionType.ERROR);
                    Log.Error(internalException, MethodBase.GetCurrentMethod());
                    ShowWindowHelper.ShowError(internalException.InnerException);
                }
            }
            catch (Exception ex)
            {
                AlertHelper.BillEditLoadFailure();
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, exceptionHandlerType: InternalExceptionType.DataAccessProcess, exceptionErrorCode: ErrorCode.DetailEditCannotRetrieveEditSale, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Switches the parent sales model into bill-edit mode with fresh payment and customization
        /// view models, copies invoice, remarks, DO and prescription data, adjusts the customer,
        /// refreshes grid items and shows the sales view. A false result only alerts.
        /// </summary>
        private async void BillEditSuccess(OperationResult<bool> result)
        {
            try
            {
                if (result != null && result.Result)
                {
                    this.Model.Model.CartSegment.CartType = CartType.Invoice;
                    this.Model.Model.Model.CartType = CartType.Invoice.ToString();
                    this.Model.Model.PaymentViewModel = new PaymentViewModel(this.Model.Model);
                    this.Model.Model.SalesCustomizationClientViewModel = new SalesCustomizationClientViewModel(this.Model.Model);
                    this.Model.Model.HeaderContentVisibility = Core.Settings.AppSettings.WebReporter.AppType.HeaderContentType ?
                                                               Visibility.Visible : Visibility.Collapsed;
                    this.Model.Model.HeaderTypeContentVisibility = Core.Settings.AppSettings.WebReporter.AppType.HeaderContentType ?
                                                                     Visibility.Collapsed : Visibility.Visible;
                    this.Model.Model.SetHeaderMenu();
                    this.Model.Model.SetHeaderLogo();
                    this.Model.Model.CartSegment.IsPrintScreen = false;
                    this.Model.Model.CartSegment.IsBillEdit = true;
                    this.Model.Model.CartSegment.IsOrderEdit = false;
                    this.Model.Model.CartSegment.BillEditInvoiceNo = this.Sale.InvoiceNo;
                    this.Model.Model.CartSegment.SaleId = this.Sale.SaleId;
                    this.Model.Model.CartSegment.EditedSale = this.Sale;
                    // The sales order number is parsed leniently. "123" gives 123, and an empty or
                    // non-numeric value gives 0.
                    long salesOrderNo = !string.IsNullOrEmpty(this.Sale.SalesOrderNo) ? long.TryParse(this.Sale.SalesOrderNo, out long salesOrderOutNo) ? salesOrderOutNo : 0 : 0;
                    this.Model.Model.BillGridViewModel.SONoVisiblity = Visibility.Visible;
                    this.Model.Model.BillGridViewModel.SONoContent = string.Format(CultureInfo.InvariantCulture, Resources.Bill_No, $"{this.Sale.InvoicePrefix}{this.Sale.InvoiceNo}");
                    this.Model.Model.CartSegment.SalesOrderNumber = salesOrderNo;
                    this.Model.Model.SalesCustmizationViewModel.ShowRemarks = (!string.IsNullOrEmpty(this.Sale.Remark) && this.Sale.Remark != " ") ? Visibility.Visible : Visibility.Collapsed;
                    this.Model.Model.SalesCustmizationViewModel.ShowDoNoTag = (!string.IsNullOrEmpty(this.Sale.DoNumber) && this.Sale.DoNumber != " ") ? Visibility.Visible : Visibility.Collapsed;
                    this.Model.Model.SalesCustmizationViewModel.ShowPrescription = (!string.IsNullOrEmpty(this.Sale.UserPrescriptionid) && this.Sale.UserPrescriptionid != " ") ? Visibility.Visible : Visibility.Collapsed;
                    this.Model.Model.CartSegment.BillRemarks = this.Sale.Remark;
                    this.Model.Model.CartSegment.DONumber = this.Sale.DoNumber;
                    this.Model.Model.BillRemarks = this.Sale.Remark;
                    this.Model.Model.DONumber = this.Sale.DoNumber;
                    // The prescription id from the sale wins. The cart's Prescription vertical
                    // object is used only when the sale has none, and nothing is set when that
                    // object is missing.
                    var prescription = (this.Model.Model.CartSegment.VerticalObjects != null && this.Model.Model.CartSegment.VerticalObjects.ContainsKey("Prescription")) ? this.Model.Model.CartSegment.VerticalObjects["Prescription"] as Prescription : null;
                    if (prescription != null)
                    {
                        this.Model.Model.Prescription = this.Sale.UserPrescriptionid ?? prescription.UserPrescriptionid;
                    }

                    // In edit mode clear, hold, recall and sales-order buttons are hidden and back
                    // is shown, so the user cannot start another transaction from the edited cart.
                    this.Model.Model.SalesCustmizationViewModel.ShowClearOption = Visibility.Collapsed;
                    this.Model.Model.SalesCustmizationViewModel.ShowBackOption = Visibility.Visible;
                    this.Model.Model.SalesCustmizationViewModel.ShowHold = Visibility.Collapsed;
                    this.Model.Model.SalesCustmizationViewModel.IsShowRecallButton = false;
                    this.Model.Model.SalesCustmizationViewModel.ShowLoadSO = Visibility.Collapsed;
                    this.Model.Model.SalesCustmizationViewModel.ShowEditSO = Visibility.Collapsed;
                    // The customer's outstanding is reduced by this bill's "CREDIT SALE" payments,
                    // so re-saving the bill does not count them twice. For example 5000
                    // outstanding with 1200 credit gives 3800.
                    if (this.Model.Model.CartSegment.Customer != null)
                    {
                        Customer customer = this.Model.Model.CartSegment.Customer as Customer;
                        customer.Outstanding = customer.Outstanding - (this.Sale.Payments?.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount) ?? 0);
                        this.Model.Model.CartSegment.Customer = customer;
                        await this.Model.Model.CustomerViewViewModel.BindViewCart(customer, true, false, true, true, true, true);
                    }

                    // Grid items are refreshed before the view swap, so the sales view opens with
                    // the edited bill's lines.
                    this.BillGridViewModel.UpdateProductItem(false, false, false, true, true, true, true);
                    this.Model.Model.Model.AssignNewContent(this.Model.Model.Model.GetView());
               }
               else
               {
                AlertHelper.BillEditLoadFailure();
            }
            // Busy state is cleared on both the success and failure branches, but not when an
            // exception reaches the catch.
            IsBusy = false;

        }
            catch (Exception ex)
            {
                AlertHelper.BillEditLoadFailure();
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, exceptionHandlerType: InternalExceptionType.DataAccessProcess, exceptionErrorCode: ErrorCode.DetailEditCannotRetrieveEditSale, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        #region Different Mode Reprint
        /// <summary>
        /// Adjusts stock for the sale through the product access with the current time, then
        /// rebuilds the grid items in edit mode. In edit mode quantities are divided back by each
        /// line's conversion factor.
        /// </summary>
        private async Task<OperationResult<bool>> StockTransferChanges(CancellationToken token)
        {
            var operationResult = await this.Model.Model.SearchViewModel.ProductAccess.UpdateProductStockAfterTransactionAsync(Sale, this.Model.Model.Model.SyncHelper.SyncEngine, this.Model.Model.CartSegment.CartType, true, DateTime.Now, token);
            // The edit flag passed here also marks each product as auto-loaded for edit and leaves
            // the conversion applied.
            this.BillGridViewModel.BillItem = await this.GetProductsAsync(this.SaleProducts, this.Sale, true);
            return operationResult;
        }

        /// <summary>
        /// Any exception is logged and swallowed, and the empty result then goes to
        /// BillCancelSuccess, which treats a result that is not true as failure.
        /// </summary>
        private async Task<OperationResult<bool>> BillCancelAsync(string reason, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                operationResult = await Model.SaleRepositryAccess.CancelSale(Sale, reason, Model.Model.Model.SyncHelper.SyncEngine, token);
            }
            catch (Exception exception)
            {
                Log.Error(exception, MethodBase.GetCurrentMethod());
            }

            return operationResult;
        }

        /// <summary>
        /// After a successful cancel this updates stock and alerts. It hides cancel and edit, shows
        /// the cancelled label with its icon, and starts a sales sync flagged as a cancel.
        /// </summary>
        private void BillCancelSuccess(OperationResult<bool> result)
        {
            if (result != null && result.Result)
            {
                this.Model.Model.SearchViewModel.ProductAccess.UpdateProductStockAfterTransactionAsync(Sale, this.Model.Model.Model.SyncHelper.SyncEngine,
                    this.Model.Model.CartSegment.CartType, true, DateTime.Now, CancellationToken.None);
                AlertHelper.BillCancelSuccess($"{Sale.InvoicePrefix}{Sale.InvoiceNo}");
                ToEnableBillCancelOption = Visibility.Collapsed;
                ToEnableBillEditOption = Visibility.Collapsed;
                LiveFetchingStatus = Resources.Cancelled_Bill;
                IsAvailableCancellStatus = Visibility.Visible;
                ToEnableActiveIcon = Visibility.Visible;
                // The sync is told it comes from a cancel, with an empty first argument.
                this.Model.SalesSyncAlone(string.Empty, isCallfromCancel: true);
            }
            else
            {
                AlertHelper.BillCancelFailure();
            }
        }
        #endregion
        #region ReprintProcess

        /// <summary>
        /// True when at least one product has IsOfferApplied. On an exception it logs and returns
        /// false.
        /// </summary>
        private bool IsItemOfferApplied(IEnumerable<Product> products)
        {
            bool isItemOfferApplied = false;
            try
            {
                List<Product> list = products.Where(i => i.IsOfferApplied == true).ToList();
                if (list.Any())
                {
                    isItemOfferApplied = true;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, message: ex.Message, exceptionHandlerType: InternalExceptionType.UIException, exceptionErrorCode: ErrorCode.SystemOrApplication, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }

            return isItemOfferApplied;
        }

        /// <summary>
        /// Decides where a reprint goes from the configured target printer. Both sends a local
        /// export and a server reprint, Local with a default export exports only, and anything else
        /// sends a server reprint.
        /// </summary>
        private async void PerformReprint(OperationResult<bool> operationResult)
        {
            if (operationResult != null && operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
                return;
            }
            this.ReprintProcessorAccess = new ReprintProcessorAccess();
            string billnumber = this.Sale.SaleId;
            // For server printing the print number comes from the sale-return lookup filtered by
            // ClientUID and RegisterName. With no match the user is alerted and nothing prints.
            if (ConfigFileResolver.ConfigInfo.TargetPrinter.IsServerPrint())
            {
                string queryFilter = "q=clientUID==" + Sale.ClientUID + ",registerName==" + Sale.RegisterName;
                var salesResult = await new SalesReturnAccess().GetSaleReturnInfoAccess(queryFilter, CancellationToken.None);
                if (salesResult.Result != null && salesResult.Result.Count() > 0)
                {
                    billnumber = salesResult.Result.FirstOrDefault().SaleId.ToString();
                }
                else
                {
                    AlertHelper.NoSaleRetunItem();
                    return;
                }
            }
            // The reprint request carries the print number, the register name as counter, and
            // DisableAutocut 0.
            Reprint reprint = new Reprint
            {
                DisableAutocut = 0,
                PrintNo = billnumber,
                CounterName = AppSettings.WebReporter.RegisterName
            };
            ExportOptionViewModel exportOptionViewModel = new ExportOptionViewModel(this.Model.Model);
            if (Sale != null)
            {
                this.GenerateSalePrintFields(this.Model.Model.CartSegment);
            }

            // The copy header rule is the same as in PrintPreviewClick. The export uses the type
            // whose UniqueName equals the configured default export.
            if (ConfigFileResolver.ConfigInfo.TargetPrinter == TargetPrinter.Both)
            {
                string invoiceTypeHeader = string.IsNullOrEmpty(Sale?.HeaderBillTypeName) ? "Invoice - Copy"
                    : Sale?.HeaderBillTypeName + (Sale.HeaderBillTypeName.Contains(" - Copy") ? string.Empty : " - Copy");
                exportOptionViewModel.Export(exportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, CartType.Invoice, this.Model.Model.GetHelperSale(Sale, invoiceTypeHeader), false, true);
                this.ExecuteAsync(async token => await Task.Run(() => this.ReprintProcessorAccess.TriggerReprint(reprint: reprint, token: token)), this.ReprintSuccess, exception => exception.ShowError(), message: Resources.WPF_Shared_Task_InProgress);
            }
            else
            {
                // A local export needs at least one available type and a non-empty default export
                // name. Otherwise the method falls back to the server reprint.
                if (ConfigFileResolver.ConfigInfo.TargetPrinter == TargetPrinter.Local && exportOptionViewModel?.AvailableTypes != null && exportOptionViewModel.AvailableTypes.Any() && !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo?.DefaultExport))
                {
                    string invoiceTypeHeader = string.IsNullOrEmpty(Sale?.HeaderBillTypeName) ? "Invoice - Copy"
                    : Sale?.HeaderBillTypeName + (Sale.HeaderBillTypeName.Contains(" - Copy") ? string.Empty : " - Copy");
                    exportOptionViewModel.Export(exportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, CartType.Invoice, this.Model.Model.GetHelperSale(Sale, invoiceTypeHeader), false, true);
                }
                else
                {
                    this.ExecuteAsync(async token => await Task.Run(() => this.ReprintProcessorAccess.TriggerReprint(reprint: reprint, token: token)), this.ReprintSuccess, exception => exception.ShowError(), message: Resources.WPF_Shared_Task_InProgress);
                }
            }
        }

        /// <summary>
        /// Builds a service sale from Sale and the grid items and posts it. The returned journal
        /// and verification QR code are stored on Sale.PrintString. A builder or post error is
        /// copied into the result, which leaves Result false.
        /// </summary>
        private async Task<OperationResult<bool>> GetSalesServiceReprintAsync(CancellationToken token, bool isCopyPosting = false)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // The third argument is passed as true for this reprint flow. The isCopyPosting
                // parameter itself is not read in this method.
                var operationServiceBuilderResult = await new SaleBuilderAccess().GetServiceSalesBuilderAsync(Sale, this.Model.Model.BillGridViewModel.ModelBillItem, true, token);
                if (!operationServiceBuilderResult.HasError && operationServiceBuilderResult.Result != null)
                {
                    var result = await new SalesServiceRepositryAccess().PostSalesAsync(operationServiceBuilderResult.Result, token);
                    if (!result.HasError && result.Result != null)
                    {
                        string fiscalPrintString = result.Result.Journal;
                        // Drops the last line of the journal. Both the footer and the header below
                        // are cut from what is left. A bare line feed counts as a line break when
                        // Environment.NewLine is absent, and with no line break left the header
                        // is empty.
                        int lastLineBreak = fiscalPrintString.LastLineBreakIndex();
                        fiscalPrintString = lastLineBreak >= 0 ? fiscalPrintString.Remove(lastLineBreak) : fiscalPrintString;
                        int headerEnd = fiscalPrintString.LastLineBreakIndex();
                        // The footer is the text after the last line feed of the trimmed journal,
                        // and the header is everything before it. With plain line feeds,
                        // "A\nB\nC\nD" trims to "A\nB\nC", giving footer "C" and header "A\nB".
                        var directPrintString = new DirectPrintString
                        {
                            FooterText = fiscalPrintString.Split('\n').Last(),
                            HeaderText = headerEnd >= 0 ? fiscalPrintString.Remove(headerEnd) : string.Empty,
                            QRCodeText = result.Result.VerificationQRCode
                        };
                        Sale.PrintString = directPrintString;
                        operationResult.Result = true;
                    }
                    else
                    {
                        operationResult.InternalException = result.InternalException;
                    }
                }
                else
                {
                    operationResult.InternalException = operationServiceBuilderResult.InternalException;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                throw;
            }

            return operationResult;
        }

        /// <summary>
        /// A false result or any error shows the internal exception. Only a true result without
        /// error shows the success message.
        /// </summary>
        private void ReprintSuccess(OperationResult<bool> operationResult)
        {
            if (!operationResult.Result || operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException, null);
            }
            else
            {
                ShowWindowHelper.ShowMessage(Resources.Reprint, Resources.Transaction_Successful, MessageBoxImage.Information, MessageBoxButton.OK, string.Empty);
            }
        }

        /// <summary>
        /// Rebuilds the cart for the selected sale. The order is customer, salesman, doctor,
        /// products, cart values and then grid items. ToAssignCartValues must come before
        /// GetProductsAsync, because product building reads the cart's bill discount mode. Any
        /// exception clears the grid's bind flag and returns false.
        /// </summary>
        public async Task<bool> LoadSale(CancellationToken token)
        {
            try
            {
                // Replaces Model with a fresh invoice sales model, so everything after this writes
                // into a new cart and not the previous screen's state.
                this.Model = this.Model.ToCreateNewSales(CartType.Invoice);
                this.BillGridViewModel = this.Model.Model.BillGridViewModel;
                // The cart keeps the sale's ClientUID as its Guid. A malformed ClientUID throws
                // here and makes LoadSale return false.
                this.Model.Model.CartSegment = string.IsNullOrEmpty(Sale.ClientUID) ?
                        new CartSegment(Guid.NewGuid()) : new CartSegment(new Guid(Sale.ClientUID));
                this.Model.Model.CartSegment.IsPrintScreen = true;
                this.Model.Model.CartSegment.IsReprint = true;
                this.BillGridViewModel.Content = new RetailStandardView();
                // Customer binding comes first, so the cart holds the customer before the
                // salesman, doctor and products are added.
                bool customerBind = await this.CustomerBinding(token);
                await BuildSalesMan(Sale.RepCode);
                this.BuildDoctor(this.Model.Model.CartSegment, Sale.Doctors);
                IList<SaleProduct> saleProductList = Sale?.Products;
                ObservableCollection<SaleProduct> saleProductsTemp = new ObservableCollection<SaleProduct>();
                if (saleProductList?.Count > 0)
                {
                    foreach (SaleProduct saleProduct in saleProductList)
                    {
                        saleProductsTemp.Add(saleProduct);
                    }
                }

                // SaleProducts is always a new collection here, empty when the sale has no
                // products. It must be set before ToAssignCartValues, which sums offer and scheme
                // amounts over it.
                this.SaleProducts = saleProductsTemp;
                if (this.SaleProducts != null)
                {
                    this.Model.Model.CartSegment = this.ToAssignCartValues(this.Model.Model.CartSegment, Sale);
                    // When sales do not act as orders but the sale has an order number, the SO
                    // label is shown. Order number 42 gives "SO42".
                    if (!Core.Settings.AppSettings.WebReporter.AppType.SalesActAsOrder && this.Model.Model.CartSegment.SalesOrderNumber != 0)
                    {
                        ShowSaleasSO = Visibility.Visible;
                        Sale.SalesActAsOrderNoWithPrefix = $"SO{this.Model.Model.CartSegment.SalesOrderNumber}";
                    }

                    this.BillGridViewModel.BillItem = await this.GetProductsAsync(this.SaleProducts, Sale, false);
                    // Offers flagged DontApply are dropped, then bill-level offers are filtered
                    // out, leaving item offers for the reprinted grid.
                    this.BillGridViewModel.MultipleOfferList?.RemoveAll(i => i.DontApply);
                    this.BillGridViewModel.MultipleOfferList = this.BillGridViewModel.MultipleOfferList?.Where(i => i.MultipleOffertype != MultipleOffertype.Bill)?.ToList();
                }

                return true;
            }
            catch (Exception)
            {
                BillGridViewModel.IsBindItemRunning = false;
                return false;
            }
        }

        /// <summary>
        /// Loads the sale's first customer into the cart, either live from the server or from the
        /// local store. It fills the display strings and visibility flags, writes extra customer
        /// fields back onto the sale customer for printing, and binds the cart customer view. It
        /// returns false on any exception.
        /// </summary>
        private async Task<bool> CustomerBinding(CancellationToken token)
        {
            try
            {
                this.Model.Model.CartSegment.Customer = null;
                if (this.Sale.Customers != null && this.Sale.Customers.Any())
                {
                    // Only the first sale customer is used. Later entries in Sale.Customers are
                    // ignored.
                    SaleCustomer saleCustomer = this.Sale.Customers.FirstOrDefault();
                    if (saleCustomer.HasShippingInfo())
                    {
                        this.DeliveryAddress = new DeliveryAddress().LoadFrom(saleCustomer);
                        this.DeliveryAddressVisibility = Visibility.Visible;
                    }
                    else
                    {
                        this.DeliveryAddressVisibility = Visibility.Collapsed;
                    }
                    Customer customerTemp = new Customer
                    {
                        Id = saleCustomer.CustomerId,
                        Name = saleCustomer.Name,
                        Mobile = saleCustomer.Mobile,
                        Email = saleCustomer.Email,
                        Address1 = saleCustomer.Address1,
                        Address2 = saleCustomer.Address2
                    };
                    // Live lookup needs both the LiveCustomerFetching setting and a successful
                    // connection check. Otherwise the local repository is searched by id or
                    // mobile.
                    bool onlineCheck = AppSettings.WebReporter.AppType.LiveCustomerFetching;
                    if (onlineCheck)
                        onlineCheck = await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink);
                    OperationResult<Customer> customerResult = onlineCheck ? await new CustomerBuildHelperAccess().GetLiveCustomerAsync(customerTemp, this.Model.Model.Model.SyncHelper.SyncEngine, token)
                        : await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(customerTemp.Id, customerTemp.Mobile, this.Model.Model.Model.SyncHelper.SyncEngine, token, false);
                    // The found customer takes state code, GST exemption and GST type from the
                    // sale, so tax display follows the bill and not the customer's current record.
                    if (customerResult != null && customerResult.Result != null)
                    {
                        Customer customer = customerResult.Result;
                        customer.StateCode = saleCustomer.StateCode;
                        customer.IsGstExempted = saleCustomer.IsGstExempted;
                        customer.GstType = saleCustomer.CustomerGstType;
                        this.Model.Model.CartSegment.Customer = customer;
                        this.CustomerName = customerResult?.Result?.Name;
                        this.CustomerMobile = customerResult?.Result?.Mobile;
                        this.CustomerEmail = customerResult?.Result?.Email;
                        this.CustomerAddress1 = customerResult?.Result?.Address1;
                        this.CustomerAddress2 = customerResult?.Result?.Address2;
                        // A second live-info call may replace the customer. Its failure keeps the
                        // earlier customer.
                        OperationResult<Customer> liveResult = await this.Model.Model.CustomerViewViewModel.GetCustomerLiveInfoAsync(customer, CancellationToken.None);
                        if (liveResult != null && !liveResult.HasError && liveResult.Result != null)
                        {
                            customer = liveResult.Result;
                        }
                        this.Model.Model.CartSegment.Customer = customer;
                        if (customer != null)
                        {
                            saleCustomer.Pincode = customer.Pincode;
                            saleCustomer.AreaCode = customer.AreaCode;
                            saleCustomer.Street = customer.StreetName;
                            saleCustomer.District = customer.DistrictName;
                            saleCustomer.CustomerCode = customer.CustomerCode;
                            saleCustomer.Address3 = customer.Address3;
                            saleCustomer.City = customer.City;
                            saleCustomer.ContactPerson = customer.ContactName;
                            saleCustomer.CID = customer.CID;
                        }
                    }
                    else
                    {
                        // When no customer is found, only the name and mobile from the sale are
                        // shown, each defaulting to empty.
                        this.CustomerName = !string.IsNullOrEmpty(customerTemp.Name) ? customerTemp.Name : string.Empty;
                        this.CustomerMobile = !string.IsNullOrEmpty(customerTemp.Mobile) ? customerTemp.Mobile : string.Empty;
                    }

                    // Joins the address lines with ", ". For example "12 Main St" and "Block B"
                    // give "12 Main St, Block B", and with only the first line that line is shown
                    // alone.
                    if (!string.IsNullOrEmpty(this.CustomerAddress1) || !string.IsNullOrEmpty(this.CustomerAddress2))
                    {
                        this.CustomerAddressDetails = string.IsNullOrEmpty(this.CustomerAddress1) ? string.Empty : this.CustomerAddress1 + ((string.IsNullOrEmpty(this.CustomerAddress1) && !string.IsNullOrEmpty(this.CustomerAddress2)) ? this.CustomerAddress2 : (!string.IsNullOrEmpty(this.CustomerAddress1) && !string.IsNullOrEmpty(this.CustomerAddress2)) ? ", " + this.CustomerAddress2 : string.Empty);
                    }

                    if (!string.IsNullOrEmpty(this.CustomerMobile) || !string.IsNullOrEmpty(this.CustomerEmail))
                    {
                        this.CustomerDetails = string.IsNullOrEmpty(this.CustomerMobile) ? string.Empty : this.CustomerMobile + ((string.IsNullOrEmpty(this.CustomerMobile) && !string.IsNullOrEmpty(this.CustomerEmail)) ? this.CustomerEmail : (!string.IsNullOrEmpty(this.CustomerMobile) && !string.IsNullOrEmpty(this.CustomerEmail)) ? " | " + this.CustomerEmail : string.Empty);
                    }

                    // These flags are only ever turned Visible here and never reset to Collapsed
                    // in this method.
                    if (!string.IsNullOrEmpty(this.CustomerDetails))
                    {
                        this.IsAvailableCustomerDetails = Visibility.Visible;
                    }

                    if (!string.IsNullOrEmpty(this.CustomerName))
                    {
                        this.IsAvailableCustomerName = Visibility.Visible;
                    }

                    if (!string.IsNullOrEmpty(this.CustomerAddressDetails))
                    {
                        this.IsAvailableAddress = Visibility.Visible;
                    }
                }

                // Any Customer in the cart, found here or left from the lookups, is bound into the
                // customer view.
                if (this.Model.Model.CartSegment.Customer is Customer customer1)
                {
                    await this.Model.Model.CustomerViewViewModel.BindViewCart(customer1, false, false, false, false, true, true);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, null);
                return false;
            }
        }

        /// <summary>
        /// Creates a fresh tab view content model, then looks up the salesman by rep code and binds
        /// him to the cart. A failed or empty lookup leaves ShowSalesMan unchanged.
        /// </summary>
        private async Task BuildSalesMan(long salesManCode)
        {
            this.Model.Model.TabViewContentViewModel = new TabViewContentViewModel(this.Model.Model);
            var result = await new SalesManRepositryAccess().GetSalesManByIdAsync(salesManCode,
                this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            if (result != null && !result.HasError && result.Result != null)
            {
                ShowSalesMan = !string.IsNullOrEmpty(result.Result.Name) ? Visibility.Visible : Visibility.Collapsed;
                SalesMan salesMan = result.Result;
                // Commission is kept only when CommissionType is exactly "None" under
                // case-sensitive comparison. Every other type sets it to 0.
                salesMan.RepCommision = "None".Equals(salesMan.CommissionType, StringComparison.Ordinal) ? salesMan.RepCommision : 0;
                await this.Model.Model.SalesManViewModel.BindViewCart(salesMan);
            }
        }

        /// <summary>
        /// Rebuilds the first sale doctor as a Doctor and assigns it through the "Doctor" smart
        /// search. An empty mobile becomes "0", and nothing happens when that smart search is
        /// absent.
        /// </summary>
        private void BuildDoctor(CartSegment cart, IList<SaleDoctor> saleDoctors)
        {
            if (saleDoctors != null && saleDoctors.Any())
            {
                SaleDoctor saleDoctor = saleDoctors.FirstOrDefault();
                Doctor doctor = new Doctor
                {
                    Id = saleDoctor.DoctorId,
                    Name = saleDoctor.Name,
                    Address1 = saleDoctor.Address1,
                    Address2 = saleDoctor.Address2,
                    Mobile = string.IsNullOrEmpty(saleDoctor.Mobile) ? "0" : saleDoctor.Mobile,
                    DefaultDoctor = saleDoctor.DefaultDoctor,
                    Gender = saleDoctor.Gender,
                    RegistrationNo = saleDoctor.RegistrationNo,
                    Status = saleDoctor.Status,
                    PracticeNumber = saleDoctor.PracticeNumber,
                    PrescriberBhfNumber = saleDoctor.PrescriberBhfNumber
                };
                SmartSearch smartSearch = this.Model.Model.SearchViewModel.SmartSearches.FirstOrDefault(i => i.Name == "Doctor");
                if (smartSearch != null)
                {
                    this.Model.Model.SearchViewModel.AssingVerticalContent(doctor, smartSearch);
                }
            }
        }

        /// <summary>
        /// Runs after LoadSale. A false result shows an error, a null or "Cancelled" status shows
        /// the empty reprint view, and any other status shows the reprint view with recalculated
        /// totals, taxes and print fields. Focus returns to the search unless an early return
        /// fires.
        /// </summary>
        private async void LoadSaleCartSuccess(bool result)
        {
            // A null SaleProducts stops here with a select-item alert before the result is
            // checked.
            if (this.SaleProducts == null)
            {
                this.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                AlertHelper.SelectAlteaseOneItem();
                return;
            }

            if (result)
            {
                if (this.Sale.Status == null)
                {
                    this.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                    this.Model.Content = new ReprintSelectionEmpty();
                    AlertHelper.NullStatusdBillTransactionMessage();
                    return;
                }

                // The comparison is case-sensitive, so only the exact text "Cancelled" shows the
                // cancelled message.
                if (this.Sale.Status == "Cancelled")
                {
                    this.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                    this.Model.Content = new ReprintSelectionEmpty();
                    AlertHelper.CancelledBillTransactionMessage();
                    return;
                }

                // Round-off type and the Sale reference go onto the cart and parent model before
                // the view is created, so the bound view reads them.
                this.Model.Model.CartSegment.IsReprint = true;
                this.Model.Model.CartSegment.RoundOffType = this.Sale.RoundOffType;
                this.Model.Model.Sale = this.Sale;
                this.ExportOptionViewModel = new ExportOptionViewModel(this.Model.Model);
                ReprintSelection reprintReturnSelection = new ReprintSelection(this);
                this.Model.Content = reprintReturnSelection;
                this.BillGridViewModel.UpdateProductItem(false, false, false, true, true, false, true);
                this.Model.Model.TotalViewModel.GetTotalViewOrder(this.Model.Model.CartSegment.IsTaxBeforeDiscount);
                // Tax split-up is recalculated before GenerateSalePrintFields, which reads the
                // cart's tax data when it builds the sale's tax summaries.
                await new TaxCalculator().PerformUpdateTaxSplitUp(this.Model.Model.BillGridViewModel.ModelBillItem, this.Model.Model.CartSegment, CancellationToken.None);
                if (Sale != null)
                {
                    this.GenerateSalePrintFields(this.Model.Model.CartSegment);
                }

                this.Model.Model.Sale = Sale;
            }
            else
            {
                this.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                ShowWindowHelper.ShowError(new Exception("Unable to process the selected sale!"));
            }

            this.Model.ReprintSearchViewModel.Focus();
        }

        /// <summary>
        /// Copies header values from the sale onto the cart and parent totals: date, remarks, DO
        /// number, bill discount, offer and scheme totals, charges and the tax-before-discount
        /// flag. It returns the same cart instance.
        /// </summary>
        private CartSegment ToAssignCartValues(CartSegment cartSegment, Sale sale)
        {
            cartSegment.CartType = CartType.Invoice;
            cartSegment.PriceLevelId = sale.PriceLevelId;
            cartSegment.SaleReturn = sale;
            DateTime date;
            // A SaleDate that fails to parse leaves date as DateTime.MinValue, so the bill date
            // falls back to that value instead of throwing.
            DateTime.TryParseExact(this.Sale.SaleDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
            cartSegment.BillDate = date.Date;
            cartSegment.BillRemarks = sale.Remark;
            cartSegment.DONumber = sale.DoNumber;
            this.Model.Model.BillDate = cartSegment.BillDate.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture);
            // Uses the configured DateFormat when set, otherwise the fallback pattern, always with
            // the invariant culture.
            this.ReprintBillDate = Core.Settings.AppSettings.WebReporter.AppType.InvoiceDate + ": " + cartSegment.BillDate.ToString(!string.IsNullOrEmpty(Core.Settings.AppSettings.WebReporter.ConfigurationFactory.DateFormat) ? Core.Settings.AppSettings.WebReporter.ConfigurationFactory.DateFormat : "MMMMMMMMM dd, yyyy", CultureInfo.InvariantCulture);
            this.Model.Model.BillDateVisibility = Visibility.Visible;
            this.Model.Model.BillDiscount = 0;
            cartSegment.TotalProfitAmount = sale.TotalProfitAmount;
            cartSegment.TotalProfitPercentage = sale.TotalProfitPerc;
            // The percentage discount wins when it is positive and the mode allows it. Without
            // ConsiderBillDiscountMode, a sale with 5% and 50 amount restores 5%, and the amount
            // branch runs only when the percentage is zero.
            if (((Core.Settings.AppSettings.WebReporter.AppType.ConsiderBillDiscountMode && sale.BillDiscountMode == DiscountMode.Percentage.ToString())
                || !Core.Settings.AppSettings.WebReporter.AppType.ConsiderBillDiscountMode) && sale.TotalBillDiscountPercentage > 0)
            {
                cartSegment.BillDiscountPercentage = sale.TotalBillDiscountPercentage;
                cartSegment.BillDiscountMode = DiscountMode.Percentage;
                this.Model.Model.BillDiscount = cartSegment.BillDiscountPercentage;
                this.Model.Model.TotalViewModel.BillDiscountPercentage = sale.TotalBillDiscountPercentage;
            }
            else if (((Core.Settings.AppSettings.WebReporter.AppType.ConsiderBillDiscountMode && sale.BillDiscountMode == DiscountMode.Amount.ToString())
                  || !Core.Settings.AppSettings.WebReporter.AppType.ConsiderBillDiscountMode) && sale.TotalBillDiscountAmount > 0)
            {
                cartSegment.BillDiscountAmount = sale.TotalBillDiscountAmount;
                cartSegment.BillDiscountMode = DiscountMode.Amount;
                this.Model.Model.BillDiscount = cartSegment.BillDiscountAmount;
                this.Model.Model.TotalViewModel.BillDiscountAmount = sale.TotalBillDiscountAmount;
            }

            // Offer and scheme bill totals are sums over the sale lines. Both modes are then fixed
            // to Amount, since these stored values are amounts.
            this.Model.Model.TotalViewModel.SpecialOfferResult = this.SaleProducts?.Sum(i => i.OfferBillDiscountAmount) ?? 0;
            this.Model.Model.TotalViewModel.SpecialBillDiscountPercent = sale.BillOfferPercentage;
            this.Model.Model.TotalViewModel.SchemeOfferResult = this.SaleProducts?.Sum(i => i.SchemeBillDiscountAmount) ?? 0;
            cartSegment.SchemeBillDiscountMode = DiscountMode.Amount;
            cartSegment.SpecialBillDiscountMode = DiscountMode.Amount;
            this.Model.Model.TotalViewModel.SchemeBillDiscountPercent = sale.SchemeBillDiscountPercentage;
            cartSegment.SalesOrderNumber = Sale.OrderNo;
            // Both display strings are built whichever discount mode was chosen above.
            this.UiBillDiscountPercentage = sale.TotalBillDiscountPercentage + "%";
            this.UiBillDiscountAmount = ConfigFileResolver.ConfigInfo.Currency + sale.TotalBillDiscountAmount;
            this.Model.Model.BillDiscountMode = cartSegment.BillDiscountMode;
            // The tax-before-discount flag comes from the sale's own config details when present,
            // else from the current "POSCONFIG" value.
            string configDetails = string.IsNullOrEmpty(sale.ConfigDetails) ? Core.Settings.AppSettings.WebReporter.GetConfigStringValues("POSCONFIG") : sale.ConfigDetails;
            cartSegment.IsTaxBeforeDiscount = JsonHelper.GetConfigValue(configDetails);
            cartSegment.DeliveryCharge = sale.DeliveryCharge;
            cartSegment.PackingCharge = sale.PackingCharge;
            cartSegment.MiscCharges = sale.MiscellaneousCharges;
            cartSegment.FreightCharges = sale.FreightCharge;
            return cartSegment;
        }

        /// <summary>
        /// Turns each sale line, in RowNo order, into a catalogue Product looked up by item id,
        /// then overlays quantities, prices, discounts, offers, SKU, serial, conversion, matrix and
        /// price details from the sale. Lines whose item is not found are skipped. With isEditCall
        /// set, quantities are returned per conversion unit.
        /// </summary>
        public async Task<List<Product>> GetProductsAsync(ObservableCollection<SaleProduct> saleProducts, Sale sale, bool isEditCall = false)
        {
            List<Product> products = new List<Product>();
            int key = 1;
            var variantAccess = new VariantAccess();
            var orderTypeAccess = new OrderTypeAccess();
            // Each line does several sequential awaited lookups, so load time grows with the
            // number of lines.
            foreach (SaleProduct saleProduct in saleProducts.OrderBy(i => i.RowNo))
            {
                var operationResult = await new ProductRepositryAccess().GetProuctByEanCodeAsync(saleProduct.Id.ToString(CultureInfo.InvariantCulture), this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                if (operationResult != null && !operationResult.HasError && operationResult.Result != null)
                {
                    var temp = operationResult.Result.ToModel();
                    saleProduct.Product = operationResult.Result;
                    if (string.IsNullOrEmpty(saleProduct.Type))
                    {
                        saleProduct.Type = temp.ProductType;
                    }

                    temp.Name = saleProduct.Name;
                    temp.Key = key;
                    temp.BillNo = saleProduct.BillNo;
                    temp.DiseaseId = saleProduct.DiseasePk.ToString();
                    temp.RowNo = saleProduct.RowNo;
                    temp.RowSeQ = saleProduct.RowNo;
                    // The stored RowId is kept for live-fetched bills, third-party login access,
                    // or when it is non-zero. Otherwise the SKU id is used, so the SKU match below
                    // can find the batch.
                    temp.RowId = sale.IsLiveFetchedBill || AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || saleProduct.RowId != 0 ? saleProduct.RowId : (int)saleProduct.SkuId;

                    // Under third-party login, item discounts come from the sale line. In the
                    // restaurant vertical the line's bill discount fields replace them.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        temp.ItemDiscountPercentage = saleProduct.ItemDiscountPercentage;
                        temp.ItemDiscountAmount = saleProduct.ItemDiscountAmount;
                        if (AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                        {
                            temp.ItemDiscountPercentage = saleProduct.BillDiscountPercentage;
                            temp.ItemDiscountAmount = saleProduct.BillDiscountAmount;
                        }
                    }

                    var diseaseResult = new DiseaseRepository().GetInsuranceClaimDiseaseByIdAsync(temp.DiseaseId.ConvertLong(), this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result;
                    temp.ProductProperty.DiseaseName = diseaseResult.Result?.DiseaseName;
                    temp.ProductProperty.SalesOrderNo = saleProduct.SalesOrderNo;
                    temp.OrderTypeId = sale.OrderTypeId;
                    OperationResult<Variant> variantResult = await variantAccess.GetVariantById(this.Model.Model.Model.SyncHelper.SyncEngine, saleProduct.VariantId);
                    temp.SelectedVariant = variantResult.Result;
                    if (!saleProduct.SelectedModifierOptions.IsNullOrEmpty())
                    {
                        temp.SelectedModifierOptions = saleProduct.SelectedModifierOptions;
                    }

                    if (!temp.SelectedModifierOptions.IsNullOrEmpty())
                    {
                        temp.IsPriceEditApplied = true;
                    }

                    temp.AdditionalRowProducts = this.GetAddRowProducts(temp);

                    // Which bill discount a line carries depends on the cart mode that
                    // ToAssignCartValues set. In amount mode the line gets the whole sale's bill
                    // discount amount, not a per-line share.
                    if (Core.Settings.AppSettings.WebReporter.AppType.ConsiderBillDiscountMode && !AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                    {
                        if (this.Model.Model.CartSegment.BillDiscountMode == DiscountMode.Percentage && saleProduct.BillDiscountPercentage != 0)
                        {
                            temp.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                        }
                        else
                        {
                            temp.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                        }
                    }
                    else if (!AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                    {
                        if (saleProduct.BillDiscountAmount != 0 && this.Model.Model.CartSegment.BillDiscountMode == DiscountMode.Amount)
                        {
                            temp.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                        }
                        else
                        {
                            temp.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                        }
                    }

                    temp.TaxId = saleProduct.TaxId;
                    // In edit mode a quantity of 24 with conversion factor 12 gives 2. A factor of
                    // 0 leaves the quantity as stored.
                    temp.Quantity = isEditCall && saleProduct.ConversionFactor != 0 ? saleProduct.Quantity / saleProduct.ConversionFactor : saleProduct.Quantity;
                    temp.FreeQuantity = isEditCall && saleProduct.ConversionFactor != 0 ? saleProduct.FreeQuantity / saleProduct.ConversionFactor : saleProduct.FreeQuantity;
                    temp.Meters = saleProduct.Meters;
                    // Returnable quantity is sold minus already returned. 10 sold and 3 returned
                    // leave 7, and free quantity works the same way.
                    temp.SaleReturnQty = saleProduct.Quantity - saleProduct.ReturnQuantity;
                    temp.SaleReturnFreeQty = saleProduct.FreeQuantity - saleProduct.ReturnFreeQuantity;
                    temp.SkuNo = saleProduct?.SkuNo;
                    // A free line without an offer code is priced at 0. Inclusive-tax lines ("Y")
                    // take the catalogue price when ConsiderGrossAmountAsPriceForInclusiveItems is
                    // set. All others keep the sale price.
                    temp.EditedPrice = saleProduct.IsFree && saleProduct.OfferCode == 0 ? 0 : ((saleProduct.IsInclusiveTax == "Y") && AppSettings.WebReporter.CurrentBaseProduct.ConsiderGrossAmountAsPriceForInclusiveItems) ? operationResult.Result.Price : saleProduct.Price;
                    temp.PriceLevelId = saleProduct.PriceLevelId;
                    temp.RepCode = saleProduct.RepCode;
                    temp.RepCommision = saleProduct.RepCommision;
                    temp.IsFree = saleProduct.IsFree;
                    temp.OfferAppliedType = saleProduct.IsFree ? OfferType.Free : OfferType.None;
                    temp.Volume = saleProduct.VolumePerUnit;
                    temp.TotalWithDiscount = saleProduct.TotalWithDiscount;
                    temp.IsReturn = saleProduct.Quantity < 0;
                    temp.IsInclusiveTax = saleProduct.IsInclusiveTax;
                    temp.ItemDiscountAmountPerLitre = saleProduct.ProductDiscountAmountPerLitre;
                    temp.IsAutoLoadItemForEdit = isEditCall;
                    temp.ItemPLDiscMode = saleProduct.PriceListItemDiscMode;
                    // Without ConsiderBillDiscountMode, the mode is inferred: any item discount
                    // amount above 0 means Amount, otherwise Percentage.
                    temp.DiscountMode = Core.Settings.AppSettings.WebReporter.AppType.ConsiderBillDiscountMode ? saleProduct.ItemDiscountMode : saleProduct.ItemDiscountAmount > 0 ? DiscountMode.Amount.ToString() : DiscountMode.Percentage.ToString();
                    if (!sale.IsLiveFetchedBill)
                    {
                        temp.IsGstExempted = saleProduct.IsGstExempted;
                    }

                    temp.OrderRefRowNo = saleProduct.OrdRowRefNo;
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
                    OfferRepositry offerRepositry = new OfferRepositry();
                    // A positive offer code marks the line as offer-applied and looks up the offer
                    // name for the cart label.
                    if (saleProduct.OfferCode > 0)
                    {
                        temp.IsOfferApplied = true;
                        var offerResult = await offerRepositry.GetOfferNameByOfferId(saleProduct.OfferCode, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (offerResult != null && !offerResult.HasError && !string.IsNullOrEmpty(offerResult.Result))
                        {
                            temp.SaleCartSpecialOfferName = offerResult.Result;
                        }
                    }

                    temp.SchemeitemOfferCode = saleProduct.SchemeitemOfferCode;
                    temp.SpecialOfferItemDiscountAmount = saleProduct.OfferItemDiscountAmount;
                    temp.SpecialOfferItemDiscountPercentage = saleProduct.OfferCode == 0 && saleProduct.IsFree ? 0 : saleProduct.OfferItemDiscountPercent;
                    // Without a scheme offer code, any scheme discount amount or percentage is
                    // labelled "Flat Offer".
                    if (saleProduct.SchemeitemOfferCode > 0)
                    {
                        var offerResult = await offerRepositry.GetOfferNameByOfferId(saleProduct.SchemeitemOfferCode, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (offerResult != null && !offerResult.HasError && !string.IsNullOrEmpty(offerResult.Result))
                        {
                            temp.SaleCartSchemeOfferName = offerResult.Result;
                        }
                    }
                    else
                    {
                        if (saleProduct.SchemeOfferItemDiscountAmount > 0 || saleProduct.SchemeItemDiscountPercent > 0)
                        {
                            temp.SaleCartSchemeOfferName = "Flat Offer";
                        }
                    }

                    temp.SchemeOfferItemDiscountAmount = saleProduct.SchemeOfferItemDiscountAmount;
                    temp.SchemeOfferItemDiscountPercentage = saleProduct.SchemeItemDiscountPercent;
                    temp.SchemeOfferItemDiscountAmountPerVolume = saleProduct.SchemeOfferItemDiscountAmountPerVolume;
                    temp.SpecialOfferItemDiscountAmountPerVolume = saleProduct.SpecialOfferItemDiscountAmountPerVolume;
                    // A non-zero per-volume special offer amount marks the line as a manual
                    // special offer.
                    if (saleProduct.SpecialOfferItemDiscountAmountPerVolume != 0)
                    {
                        temp.IsManualSpecialOfferApplied = true;
                    }

                    if (saleProduct.FlatOfferDiscountAmount > 0 || saleProduct.FlatOfferDiscountPercent > 0)
                    {
                        temp.SaleCartFlatOfferName = "Flat Offer";
                    }

                    temp.FlatOfferItemDiscountAmount = saleProduct.FlatOfferDiscountAmount;
                    temp.FlatOfferItemDiscountPercentage = saleProduct.FlatOfferDiscountPercent;
                    temp.FlatOfferDiscountAmountPerVolume = saleProduct.FlatOfferDiscountAmountPerVolume;

                    temp.ItemSchemeBillDiscountAmount = saleProduct.SchemeBillDiscountAmount;
                    temp.ItemSchemeBillDiscountPercentage = saleProduct.SchemeBillDiscountPercentage;
                    temp.ItemSpecialBillDiscountAmount = saleProduct.OfferBillDiscountAmount;
                    temp.ItemSpecialBillDiscountPercentage = saleProduct.OfferBillDiscountPercent;
                    temp.ItemMargin = saleProduct.ItemProfit;
                    temp.ItemMarginPercentage = saleProduct.ItemProfitPer;
                    // A zero margin also zeroes the margin percentage, so a stale percentage is
                    // not shown.
                    if (temp.ItemMargin == 0)
                    {
                        temp.ItemMarginPercentage = 0;
                    }

                    var uniCodeName = await this.Model.Model.SearchViewModel.ProductAccess.GetProductUniCodeName(temp.Id, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                    if (uniCodeName != null && !uniCodeName.HasError && !string.IsNullOrEmpty(uniCodeName.Result))
                    {
                        temp.UnicodeName = uniCodeName.Result;
                        temp.IsUnicodeMapped = true;
                    }
                    else
                    {
                        temp.IsUnicodeMapped = false;
                    }

                    // The price level name is looked up only for a positive level id.
                    if (temp.PriceLevelId > 0)
                    {
                        var priceLevelResult = await new PriceLevelAccess().GetPriceLevelByIdAsync(temp.PriceLevelId, this.Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);
                        if (priceLevelResult != null && !priceLevelResult.HasError && priceLevelResult.Result != null)
                        {
                            temp.PriceLevelName = priceLevelResult.Result.Name;
                        }
                    }

                    // "Child" items take their SKU details from the parent item.
                    if (temp.PreparationStatus == "Child")
                    {
                        var parentItemResult = await this.Model.Model.SearchViewModel.ProductAccess.GetProuctByIdAsync(temp.ParentItemCode, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (parentItemResult?.Result != null)
                        {
                            temp.SkuDetails = parentItemResult.Result.SkuDetails.ToList();
                        }
                    }

                    temp.PricePickedFrom = saleProduct.PricePickedFrom;
                    // A SKU is matched first by Id against RowId, then by SkuNo. With no match the
                    // sale's original and edited prices are used instead of SKU values.
                    var skuDetail = temp?.SkuDetails.Count > 0 ? temp?.SkuDetails?.FirstOrDefault(i => i.Id == temp.RowId) : null;
                    if (skuDetail == null && temp?.SkuDetails.Count > 0)
                    {
                        skuDetail = temp?.SkuDetails?.FirstOrDefault(i => saleProduct.SkuNo == i.SkuNo);
                    }

                    // On a match the catalogue price, cost, stock and barcode come from the SKU,
                    // while MRP stays as sold.
                    if (skuDetail != null)
                    {
                        temp.SkuNo = skuDetail.SkuNo;
                        temp.SupplierName = skuDetail.SupplierName;
                        temp.Price = skuDetail.Price;
                        temp.Mrp = saleProduct.Mrp;
                        temp.Cost = skuDetail.Cost;
                        temp.Stock = skuDetail.StockQuantity;
                        temp.MinSellingPrice = skuDetail.MinSellingPrice;
                        temp.BarCode = skuDetail.BarCode;
                        temp.SkuDetail = skuDetail;
                        temp.CostWithoutTax = skuDetail.CostWithoutTax;
                    }
                    else
                    {
                        temp.Price = saleProduct.OriginalPrice;
                        temp.EditedPrice = saleProduct.Price;
                        temp.Mrp = saleProduct.Mrp;
                    }

                    // A line counts as price-edited only when the catalogue price differs from the
                    // edited price and the sale's original price also differs from its sold price.
                    if (temp.Price != temp.EditedPrice && saleProduct.OriginalPrice != saleProduct.Price)
                    {
                        temp.IsPriceEditApplied = true;
                    }

                    // For serialized items an existing serial detail that matches the sale's
                    // serial records is reused. Otherwise one is built from the serial record with
                    // the same RowNo, with AId 0 and an empty number when none exists.
                    if (temp.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED" && this.Sale.SerialDetails != null)
                    {
                        var serialDetail = temp?.SerialNumberDetailsInternal?.FirstOrDefault(j => this.Sale.SerialDetails.Any(i => i.AId == j.AId && i.RowNo == temp.RowNo));
                        if (serialDetail != null)
                        {
                            temp.SerialNumber = serialDetail;
                        }
                        else
                        {
                            temp.SerialNumber = new SerialNumberDetail
                            {
                                AId = this.Sale.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.AId ?? 0,
                                ItemId = saleProduct.Id,
                                Price = saleProduct.Price,
                                SerialNo1 = this.Sale.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.SerialNumber ?? string.Empty
                            };
                        }
                    }

                    // Conversion options start with a "None" entry with id 0, followed by the
                    // item's mappings. The sold conversion is chosen by name when the sale has
                    // one, else by conversion id.
                    if (temp?.ConversionApplicable ?? false)
                    {
                        var conversionResult = await new ConversionRepositryAccess().GetConversionMappingAsync(temp.Id, this.Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);
                        if (conversionResult != null && !conversionResult.HasError && conversionResult.Result != null && conversionResult.Result.Any())
                        {
                            temp.ConversionMappings = new List<ConversionMapping>();
                            temp.ConversionMappings.Add(new ConversionMapping() { Id = 0, Name = "None", Rate = 0 });
                            temp.ConversionMappings.AddRange(conversionResult.Result.Select(i => i.ToModel()));
                            if (saleProduct.ConversionId != 0 && ((!string.IsNullOrEmpty(saleProduct.ConversionName)
                                                                   && temp.ConversionMappings.Any(i => i.Name == saleProduct.ConversionName))
                                                                  || (string.IsNullOrEmpty(saleProduct.ConversionName)
                                                                  && temp.ConversionMappings.Any(i => i.ConversionId == saleProduct.ConversionId))))
                            {
                                // NotAppliedConversion is true for reprint and false for edit.
                                temp.SelectedConversion = string.IsNullOrEmpty(saleProduct.ConversionName) ? temp.ConversionMappings.FirstOrDefault(i => i.ConversionId == saleProduct.ConversionId) : temp.ConversionMappings.FirstOrDefault(i => i.Name == saleProduct.ConversionName);
                                temp.NotAppliedConversion = isEditCall ? false : true;
                            }
                        }
                    }

                    ////////////Matrix/
                    if (sale != null && sale.MatrixDetails != null && sale.MatrixDetails.Any(i => i.RowNo == saleProduct.RowNo))
                    {
                        // The local matrix detail is tried first. If that lookup fails or returns
                        // nothing, the matrix is rebuilt from category data with the item id set,
                        // then turned into its display string.
                        var saleMatrix = sale.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                        var matrixDetail = await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(saleMatrix, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (matrixDetail != null && !matrixDetail.HasError && matrixDetail.Result != null)
                        {
                            temp.MatrixDetail = matrixDetail.Result;
                            var matrixDetailRsult = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if ((matrixDetailRsult != null && !matrixDetailRsult.HasError && matrixDetailRsult.Result != null))
                            {
                                temp.MatrixDetailValue = matrixDetailRsult.Result;
                            }
                        }
                        else
                        {
                            var saleCategoryDetail = await new CategoryRepositryAccess().GetMatrixDetailFromSaleMatrixDetailAsync(saleMatrix, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (!saleCategoryDetail.HasError)
                            {
                                var matrix = saleCategoryDetail.Result;
                                matrix.ItemId = saleProduct.Id;
                                temp.MatrixDetail = matrix;
                                var matrixDetailRsult = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                                if ((matrixDetailRsult != null && !matrixDetailRsult.HasError && matrixDetailRsult.Result != null))
                                {
                                    temp.MatrixDetailValue = matrixDetailRsult.Result;
                                }
                            }
                        }
                    }

                    // Images are loaded only when cart images are enabled.
                    if (Core.Settings.AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart)
                    {
                        temp.ImageSource = ImageSourcHelper.GetBitmapImage(temp, this.Model.Model.Model.SyncHelper.SyncEngine);
                    }

                    // With online orders the price is recomputed as variant selling price plus
                    // this row's modifier prices. A price of 200 with modifiers 20 and 30 gives
                    // 250, and the line is marked price-edited.
                    if (Core.Settings.AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
                    {
                        temp.EditedPrice = temp.SelectedVariant.Selling + this.GetSelectedModifierPrice(saleProduct, temp, sale);
                        temp.ShowcasePrice = DoubleHelper.RoundedStringWithCurrency(temp.EditedPrice);
                        temp.IsPriceEditApplied = true;
                    }

                    // Only lines whose item lookup succeeded are added, in RowNo order.
                    products.Add(temp);
                }

                key++;
            }

            return products;
        }

        /// <summary>
        /// Sums the prices of sale modifiers whose ItemRowNo equals the line's RowNo. A null or
        /// empty modifier list gives 0.
        /// </summary>
        private double GetSelectedModifierPrice(SaleProduct SOProduct, Product product, Sale sale)
        {
            double res = 0;
            if (sale.Modifiers.IsNullOrEmpty())
            {
                return res;
            }

            foreach (RestaurantSaleModifier restaurantsaleModifier in sale.Modifiers.Where(a => a.ItemRowNo == SOProduct.RowNo))
            {
                res += restaurantsaleModifier.Price;
            }

            return res;
        }

        /// <summary>
        /// Replaces the product's additional rows with one row per modifier in each selected
        /// option, named and priced as the modifier. It returns that same list.
        /// </summary>
        private List<AdditionalRowProduct> GetAddRowProducts(Product product)
        {
            product.AdditionalRowProducts = new List<AdditionalRowProduct>();
            if (!product.SelectedModifierOptions.IsNullOrEmpty())
            {
                foreach (ModifierOption selectedModifierOption in product.SelectedModifierOptions)
                {
                    foreach (Modifier modifier in selectedModifierOption.Modifiers)
                    {
                        product.AdditionalRowProducts.Add(new AdditionalRowProduct
                        {
                            Name = modifier.Name,
                            Amount = modifier.Price
                        });
                    }
                }
            }

            return product.AdditionalRowProducts;
        }
        #endregion ReprintProcess

        /// <summary>
        /// Only shows the active-bill information alert.
        /// </summary>
        private async void ActiveInformationClick()
        {
            AlertHelper.ActiveReprintInformation();
        }
    }
}
