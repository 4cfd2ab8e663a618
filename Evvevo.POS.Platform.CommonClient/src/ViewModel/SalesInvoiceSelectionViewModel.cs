/*
 * Shows one chosen sales invoice in a detail view and runs the actions offered on it: print
 * preview, reprint, record payment, confirm, mark as fulfilled and undo fulfilment. LoadSalesView
 * runs LoadSale in the background, which rebuilds the parent's cart from the invoice, binds
 * customer and salesman, and turns the invoice lines into catalogue-backed bill-grid rows.
 * LoadSaleCartSuccess then puts the invoice view on screen and fills the print fields. Before any
 * document or export is built, the print paths call GenerateSalePrintFields to copy cart totals
 * and per-line values back onto SalesInvoice and SaleProducts. The three status actions share
 * UpdateStatus, which posts the status to the sale repository and updates the invoice's shipment
 * status locally. Most state is shared through SalesInvoice, SaleProducts and the parent's cart
 * and bill grid, so LoadSale has to finish before the print and payment actions are used.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core;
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
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Model is the owning SalesInvoiceViewModel passed to the constructor. Cart, bill grid,
    /// totals, payment and search state are reached through Model.Model, and settings, registration
    /// and the sync engine's SQLite connection through Model.Model.Model. Anything changed here on
    /// those objects is therefore seen by the rest of the sales screen.
    /// </summary>
    public class SalesInvoiceSelectionViewModel : ViewModelBase<SalesInvoiceViewModel>
    {
        /// <summary>
        /// Starts Collapsed, and CustomerBinding makes it Visible only when it has built a
        /// non-empty customer address line.
        /// </summary>
        private System.Windows.Visibility isAvailableAddress = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility isAvailableCustomerDetails = System.Windows.Visibility.Collapsed;
        private ObservableCollection<SaleProduct> saleProducts;
        private ICommand reprintClickCommand;
        private ICommand salesPreviewClickCommand;
        /// <summary>
        /// Backs ShowSalesMan, which BuildSalesMan sets to Visible only when the salesman it finds
        /// has a non-empty name.
        /// </summary>
        private Visibility showSalesMan = Visibility.Collapsed;
        private string uiBillDiscountAmount;
        private string uiBillDiscountPercentage;
        private Evvevo.POS.CoreHelper.DataBase.Models.SaleOrder.RiderInfo riderInfo;
        private System.Windows.Visibility riderInfoVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts Visible, and BuildSalesMan collapses it when no sales person name is found for
        /// the invoice.
        /// </summary>
        private System.Windows.Visibility salesPersonVisibility = Visibility.Visible;
        private System.Windows.Visibility deliveryModeVisibility = Visibility.Visible;
        private System.Windows.Visibility sourceVisibility = Visibility.Visible;
        private string deliveryStatus;
        /// <summary>
        /// Starts Visible, and CustomerBinding collapses it when the invoice customer has no PAN
        /// number.
        /// </summary>
        private System.Windows.Visibility pANNumberVisibility = Visibility.Visible;
        /// <summary>
        /// Starts Visible, and LoadSale replaces the value from the invoice's delivery type before
        /// the view is shown.
        /// </summary>
        private System.Windows.Visibility shippingAddressVisibility = Visibility.Visible;
        private System.Windows.Visibility riderInfoPanelVisibility = Visibility.Collapsed;
        private System.Windows.Visibility orderTypeVisibility = Visibility.Collapsed;
        private System.Windows.Visibility counterSourceVisibility = Visibility.Collapsed;
        /// <summary>
        /// Backing field of BranchVisibility. LoadSale sets it from whether location details are
        /// configured.
        /// </summary>
        private System.Windows.Visibility borderVisibility = Visibility.Collapsed;
        private ICommand recordPaymentCommand;
        /// <summary>
        /// Backs the bindable ExportOptionViewModel that LoadSaleCartSuccess creates. The reprint
        /// paths build their own local instance instead of using this one.
        /// </summary>
        private ExportOptionViewModel exportOptionViewModel;
        private System.Windows.Visibility registerNameVisibility = Visibility.Collapsed;
        private System.Windows.Visibility shippingMobileVisibility = Visibility.Collapsed;
        private ICommand confirmInvoiceCommand;
        private ICommand markAsFulfillCommand;
        private ICommand undoFulfillInvoiceCommand;

        /// <summary>
        /// Only stores the invoice and links the shared bill grid; nothing is loaded until
        /// LoadSalesView is called. DeliveryStatus is set through its property so a bound view gets
        /// a change notification.
        /// </summary>
        public SalesInvoiceSelectionViewModel(SalesInvoiceViewModel model, Sale sale) : base(model)
        {
            SalesInvoice = sale;
            DeliveryStatus = sale.Status;
            // This is the same grid instance the parent screen uses, so rows loaded by LoadSale
            // appear in the shared bill grid.
            BillGridViewModel = Model.Model.BillGridViewModel;
        }


        public BillGridLibViewModel BillGridViewModel { get; set; }

        /// <summary>
        /// GetSalesServiceReprintAsync does not use this. Each PerformReprint call replaces it with
        /// a new instance before it triggers a reprint.
        /// </summary>
        public ReprintProcessorAccess ReprintProcessorAccess
        {
            get;
            set;
        }

        public string CustomerName
        {
            get;
            set;
        }

        public string CustomerMobile
        {
            get;
            set;
        }

        public string CustomerEmail
        {
            get;
            set;
        }

        public string CustomerAddress1
        {
            get;
            set;
        }

        public string ShippingAddress
        {
            get;
            set;
        }

        public string ShippingName
        {
            get;
            set;
        }

        public string ShippingMobile
        {
            get;
            set;
        }

        public string PANNumber
        {
            get;
            set;
        }

        public string CustomerAddress2
        {
            get;
            set;
        }

        public string CustomerAddressDetails
        {
            get;
            set;
        }

        /// <summary>
        /// CustomerBinding builds this as "mobile | email" when both exist, or as whichever one
        /// exists alone.
        /// </summary>
        public string CustomerDetails
        {
            get;
            set;
        }

        /// <summary>
        /// ToAssignCartValues formats this with the invariant culture as the full month name, a
        /// two-digit day and a four-digit year.
        /// </summary>
        public string ReprintOrderDate
        {
            get;
            set;
        }

        public string BranchName
        {
            get;
            set;
        }

        public long WriteOffAmount
        {
            get;
            set;
        }

        public string RegisterName
        {
            get;
            set;
        }

        public string CreatedBy
        {
            get;
            set;
        }

        public string Channel
        {
            get;
            set;
        }

        /// <summary>
        /// Filled by BuildSalesMan from the salesman record that matches the invoice's rep code.
        /// </summary>
        public string SalesPerson
        {
            get;
            set;
        }

        /// <summary>
        /// Filled by LoadSale. It is the fulfilled-at-checkout text for delivery type 2, otherwise
        /// the name of the matching delivery type, or null when no type matches.
        /// </summary>
        public string OrderTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as the invoice's Status, and raises a change notification for the bound view.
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

        public System.Windows.Visibility ShippingAddressVisibility
        {
            get
            {
                return shippingAddressVisibility;
            }
            set
            {
                shippingAddressVisibility = value;
                this.OnPropertyChanged("ShippingAddressVisibility");
            }
        }

        /// <summary>
        /// Stored in the field named borderVisibility, but raised to the view as BranchVisibility.
        /// </summary>
        public System.Windows.Visibility BranchVisibility
        {
            get
            {
                return borderVisibility;
            }
            set
            {
                borderVisibility = value;
                this.OnPropertyChanged("BranchVisibility");
            }
        }

        /// <summary>
        /// A snapshot of the bill-grid rows that LoadSaleCartSuccess takes after the products have
        /// been converted.
        /// </summary>
        public List<Product> ModelBillItem
        {
            get;
            set;
        }

        /// <summary>
        /// The invoice shown on screen. GenerateSalePrintFields and UpdateStatus change it in
        /// place, so the printed copy and the shipment status reflect those changes without a
        /// reload.
        /// </summary>
        public Sale SalesInvoice
        {
            get;
            set;
        }

        /// <summary>
        /// The reprint paths point this at SalesInvoice, or at a sale fetched by order number,
        /// before they build print data from it.
        /// </summary>
        public Sale Sale
        {
            set;
            get;
        }


        /// <summary>
        /// Each command is created on first access and then reused, so the view binds to a single
        /// instance per command.
        /// </summary>
        public ICommand ReprintClickCommand => reprintClickCommand ?? (reprintClickCommand =
                                                              new RelayCommand(ReprintClick));

        public ICommand ConfirmInvoiceCommand => confirmInvoiceCommand ?? (confirmInvoiceCommand =
                                                              new RelayCommand(ConfirmSaleInvoice));

        public ICommand MarkAsFulfillCommand => markAsFulfillCommand ?? (markAsFulfillCommand =
                                                              new RelayCommand(MarkAsFulFillSaleInvoice));

        public ICommand UndoFulfillCommand => undoFulfillInvoiceCommand ?? (undoFulfillInvoiceCommand =
                                                              new RelayCommand(UndoFulfillSaleInvoice));

        public ICommand RecordPaymentCommand => recordPaymentCommand ?? (recordPaymentCommand =
                                                 new RelayCommand(RecordPayment));

        public ICommand PrintPreviewClickCommand => salesPreviewClickCommand ?? (salesPreviewClickCommand =
                                                    new RelayCommand(PrintPreviewClick));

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

        /// <summary>
        /// A separate collection holding the invoice's own SaleProduct objects. Changes that
        /// GenerateSalePrintFields makes to an item are seen through SalesInvoice.Products as well.
        /// </summary>
        public ObservableCollection<SaleProduct> SaleProducts
        {
            get
            {
                return saleProducts;
            }
            set
            {
                saleProducts = value;
                this.OnPropertyChanged("SaleProducts");
            }
        }

        /// <summary>
        /// Set by ToAssignCartValues as the configured currency text directly followed by the
        /// invoice's bill discount amount.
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

        /// <summary>
        /// Set by ToAssignCartValues as the bill discount percentage followed by "%", for example
        /// 10 becomes "10%".
        /// </summary>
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

        public System.Windows.Visibility IsAvailableCustomerDetails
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

        public System.Windows.Visibility OrderTypeVisibility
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

        public System.Windows.Visibility CounterSourceVisibility
        {
            get
            {
                return counterSourceVisibility;
            }
            set
            {
                counterSourceVisibility = value;
                this.OnPropertyChanged("CounterSourceVisibility");
            }
        }

        public System.Windows.Visibility SalesPersonVisibility
        {
            get
            {
                return salesPersonVisibility;
            }
            set
            {
                salesPersonVisibility = value;
                this.OnPropertyChanged("SalesPersonVisibility");
            }
        }

        public System.Windows.Visibility PANNumberVisibility
        {
            get
            {
                return pANNumberVisibility;
            }
            set
            {
                pANNumberVisibility = value;
                this.OnPropertyChanged("PANNumberVisibility");
            }
        }

        public System.Windows.Visibility ShippingMobileVisibility
        {
            get
            {
                return shippingMobileVisibility;
            }
            set
            {
                shippingMobileVisibility = value;
                this.OnPropertyChanged("ShippingMobileVisibility");
            }
        }

        public System.Windows.Visibility RegisterNameVisibility
        {
            get
            {
                return registerNameVisibility;
            }
            set
            {
                registerNameVisibility = value;
                this.OnPropertyChanged("RegisterNameVisibility");
            }
        }

        public System.Windows.Visibility IsAvailableAddress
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

        public System.Windows.Visibility ShowSalesMan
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

        /// <summary>
        /// ExecuteAsync runs LoadSale with a blurred screen, a wait indicator and the fetching
        /// message. It passes LoadSale's bool to LoadSaleCartSuccess and sends exceptions to
        /// ShowWindowHelper.ShowError.
        /// </summary>
        public async System.Threading.Tasks.Task LoadSalesView()
        {
            IsBusy = false;
                ExecuteAsync(LoadSale, null,
                        ShowWindowHelper.ShowError,
                        null,
                        LoadSaleCartSuccess,
                        blurRequired: true,
                        waitIndicatorRequired: true,
                        message: Resources.SalesInvoiceFetching);
        }

        /// <summary>
        /// Builds an on-screen preview of the invoice as a copy. When no print profile is
        /// configured and the app is not set to ask for a printer every time, it sends the user
        /// toward the printing settings instead.
        /// </summary>
        public async void PrintPreviewClick()
        {
            Model.ResetSalesMenu();
            // An invoice whose status is "Pending Collection" is treated as a due reprint, which
            // the configuration view uses when it picks the profile code.
            bool isDueReprint = SalesInvoice?.Status == "Pending Collection";
            // When the app asks for a printer every time, no profile is looked up and the empty
            // string lets the check below pass.
            string profile = AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime ? string.Empty : Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.GetProfileCode(CartType.Invoice, isDueReprint);
            try
            {
                // Stops the preview when no profile is set, whether the code is empty or "0".
                // Because isRestrictView is false, the warning is shown with true, and answering
                // Yes opens the configuration view at category 3. The method returns in both
                // cases.
                if (!AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime && (string.IsNullOrEmpty(profile) || profile == "0"))
                {
                    bool isRestrictView = false;
                    DialogResult dialogResult = AlertHelper.PrintPreviewConfigEnableWarning(!isRestrictView);
                    if (!isRestrictView && dialogResult == DialogResult.Yes)
                    {
                        Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(Model.Model.Model.Content);
                        Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                    }
                    return;
                }
                if (SalesInvoice is not null)
                {
                    // Refreshes the totals and line values on SalesInvoice from the current cart,
                    // so the flow document is built from up-to-date figures.
                    GenerateSalePrintFields(Model.Model.CartSegment);
                }
                // Marks the header as a copy without doubling the suffix: an empty header gives
                // "Invoice - Copy", "Tax Invoice" gives "Tax Invoice - Copy", and "Tax Invoice -
                // Copy" is left as it is.
                string invoiceTypeHeader = string.IsNullOrEmpty(SalesInvoice?.HeaderBillTypeName) ? "Invoice - Copy" : SalesInvoice?.HeaderBillTypeName + (SalesInvoice.HeaderBillTypeName.Contains(" - Copy") ? string.Empty : " - Copy");
                var result = await Model.Model.GetFlowDocument(SalesInvoice, CancellationToken.None, invoiceTypeHeader, CartType.Invoice);
                // A failed document build shows its error and stops before the preview window
                // opens.
                if (result.HasError)
                {
                    ClientException.ShowError(result.InternalException);
                    return;
                }
                Model.Model.ShowPrintPreview(result.Result, "Invoice");
            }
            catch (Exception ex)
            {
                // Any exception is wrapped with the print-preview error code, logged and shown to
                // the user, and is not rethrown.
                InternalException internalExp = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ExtensionProcess, ErrorCode.CL_PrintPreviewProcessError);
                Log.Error(internalExp, System.Reflection.MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalExp);
            }
        }

        /// <summary>
        /// Copies cart totals, discounts, offers, taxes and per-line details onto SalesInvoice and
        /// the matching SaleProducts items, so later calls that take SalesInvoice find the print
        /// fields on it. Callers check that SalesInvoice is not null. SaleProducts must already be
        /// loaded, because the loop below searches it for every bill-grid row.
        /// </summary>
        public void GenerateSalePrintFields(CartSegment cart)
        {

            // A single builder is used for the header name, the taxes, the tax summaries and the
            // fallback customer below.
            var saleBuilderAccess = new SaleBuilderAccess();
            SalesInvoice.UserName = AppSettings.WebReporter.CustomerId;
            SalesInvoice.TotalPriceWithoutTax = cart.TotalPriceWithoutTax;
            // The date is left empty when BillDateTime is empty, and otherwise is formatted from
            // BillDate. The custom format with more than four M characters gives the full month
            // name in the current culture.
            SalesInvoice.BillTime = string.IsNullOrEmpty(SalesInvoice.BillDateTime) ? string.Empty : DateHelper.ToDate(SalesInvoice.BillDate).Date.ToString("MMMMMMMMM dd, yyyy");
            SalesInvoice.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
            SalesInvoice.BillTypeName = "Retail Invoice";
            // The cart's customer is passed with an as-cast, so a customer object that is not a
            // Customer reaches the builder as null.
            SalesInvoice.HeaderBillTypeName = saleBuilderAccess.GetHeaderBillTypeName(Model.Model.BillGridViewModel.ModelBillItem, cart.Customer as Customer);

            // Tax rows are built from the cart only when the invoice has none, so tax rows already
            // on the invoice are kept.
            if (SalesInvoice.Taxes.Count() == 0)
            {
                SalesInvoice.Taxes = saleBuilderAccess.BuildTaxes(cart);
            }

            if (SalesInvoice.ProductTaxes.Count() == 0)
            {
                SalesInvoice.ProductTaxes = saleBuilderAccess.BuildProductTaxes(Model.Model.BillGridViewModel.ModelBillItem, cart);
            }
            // Both summaries are rebuilt on every call from whichever tax lists are now on the
            // invoice, whether they came with it or were just built.
            SalesInvoice.TotalSaleTaxSummary = saleBuilderAccess.BuildTotalSaleTaxSummary(SalesInvoice.Taxes?.ToList(), SalesInvoice.TaxType);
            SalesInvoice.SaleTaxSummary = saleBuilderAccess.BuildSaleTaxSummary(SalesInvoice.ProductTaxes?.ToList(), SalesInvoice.TaxType);
            // When prefix printing is off, the number is put together as prefix followed by
            // number, for example "INV" and 42 give "INV42". When it is on, the stored value with
            // prefix is kept.
            SalesInvoice.InvoiceNoWithPrefix = !AppSettings.WebReporter.AppType.IsPrintInvoiceWithPrefix ? SalesInvoice.InvoicePrefix + SalesInvoice.InvoiceNo : SalesInvoice.InvoiceNoWithPrefix;
            SalesInvoice.SalesActAsOrderNoWithPrefix = !AppSettings.WebReporter.AppType.IsPrintInvoiceWithPrefix ? SalesInvoice.SalesActAsOrderPrefix + SalesInvoice.SalesOrderNo : SalesInvoice.SalesActAsOrderNoWithPrefix;
            // The rep name is filled only when the cart's salesman is a SalesMan instance;
            // otherwise it is empty.
            SalesInvoice.RepName = cart.SalesMan is not null && cart.SalesMan is SalesMan SM ? SM.Name : string.Empty;
            // Balance is the total change given across all payments, for example payments with
            // BalanceGiven of 5 and 0 give 5. With no payments the stored balance is kept.
            SalesInvoice.Balance = SalesInvoice.Payments.Count > 0 ? SalesInvoice.Payments.Sum(i => i.BalanceGiven) : SalesInvoice.Balance;
            // Tendered amount is the cart total plus the change given, for example a total of 95
            // with a balance of 5 gives 100.
            SalesInvoice.TenderedAmount = cart.TotalAmount + SalesInvoice.Balance;
            SalesInvoice.TotalProducts = cart.TotalProduct;
            // When an offer is applied to the cart, the manual bill discount amount and percentage
            // print as 0. When any line has an offer, the item discount total prints as 0.
            SalesInvoice.TotalBillDiscountAmount = cart.IsOfferApplied ? 0 : cart.TotalBillDiscountAmount;
            SalesInvoice.TotalBillDiscountPercentage = cart.IsOfferApplied ? 0 : cart.BillDiscountPercentage;
            SalesInvoice.TotalItemDiscountAmount = IsItemOfferApplied(Model.Model.BillGridViewModel.ModelBillItem) ? 0 : cart.TotalItemDiscountAmount;
            SalesInvoice.TotalTaxAmount = cart.TotalTaxAmount;
            SalesInvoice.TotalPriceWithoutTax = cart.TotalPriceWithoutTax;
            SalesInvoice.BillOfferTotalAmount = cart.TotalSpecialBillDiscountAmount + cart.TotalSpecialItemDiscountAmount;
            // The offer amount is the special item discount plus the offer price of every
            // free-offer line, as CalculateOfferAmount adds them up.
            SalesInvoice.OfferAmount = CalculateOfferAmount(Model.Model.BillGridViewModel.ModelBillItem, cart.TotalSpecialItemDiscountAmount);
            SalesInvoice.BillOfferAmount = cart.TotalSpecialBillDiscountAmount;
            // For an amount-mode special bill discount, the percentage is worked out against the
            // pre-discount total, that is the cart total plus the bill, special and scheme bill
            // discounts. For example, a total of 900 with a special discount of 100 and no other
            // discounts gives 100/1000 = 10. Any other case uses the cart's stored percentage.
            SalesInvoice.BillOfferPercentage = cart.SpecialBillDiscountMode == DiscountMode.Amount && cart.TotalSpecialBillDiscountAmount > 0
                                            ? GetDiscountPercentageFromAmount(cart.TotalSpecialBillDiscountAmount, (cart.TotalAmount + cart.TotalBillDiscountAmount + cart.TotalSpecialBillDiscountAmount + cart.TotalSchemeBillDiscountAmount)) : cart.SpecialBillDiscountPercent;
            SalesInvoice.OfferCode = cart.OfferCode;

            // Customers are built from the cart only when the invoice has none, and the state
            // master passed has an empty name.
            if (SalesInvoice.Customers.IsNullOrEmpty())
            {
                SalesInvoice.Customers = saleBuilderAccess.BuildCustomer(cart, new GstStateMaster() { Name = string.Empty });
            }
            // Each bill-grid row is matched to its invoice line by row sequence and product id.
            // GetProductsAsync sets RowSeQ from the line's RowNo so that these match. Rows without
            // a match are skipped, and when ids repeat only the first match is updated.
            foreach (Product product in Model.Model.BillGridViewModel.ModelBillItem)
            {
                var saleProduct = SaleProducts.FirstOrDefault(i => i.RowNo == product.RowSeQ && i.Id == product.Id);
                if (saleProduct != null)
                {
                    double quantity = product.Quantity;
                    double quantityWithConversion = product.SelectedConversion is null ? quantity : quantity * product.ConversionFactor;
                    // The line amount is the edited price times quantity times meters, with no
                    // conversion factor applied. For example, price 50, quantity 2 and meters 1
                    // give 100. Rows built by GetProductsAsync have meters of at least 1, so a
                    // stored meters value of 0 does not zero the amount.
                    double amount = product.EditedPrice * (quantity * product.Meters);
                    saleProduct.Amount = amount;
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
                    // A line prints as free when it is flagged free or when the offer applied to
                    // it is of the Free type.
                    saleProduct.IsFree = product.IsFree || (product.IsOfferApplied && product.OfferAppliedType == OfferType.Free);
                    saleProduct.OfferItemDiscountAmount = product.SpecialOfferItemDiscountAmount;
                    // Free-offer lines print a 0 offer percentage, while the offer amount is still
                    // copied from the product.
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
                    saleProduct.TotalWithDiscount = product.TotalWithDiscount;
                    // Conversion rate and factor are copied only when a conversion is selected, so
                    // lines without one keep their stored values.
                    if (product.SelectedConversion is not null)
                    {
                        saleProduct.ConversionRate = product.SelectedConversion.Rate;
                        saleProduct.ConversionFactor = product.ConversionFactor;
                    }
                    // The expiry is converted to local time and written as "yyyy-MM-dd HH:mm:ss".
                    // Lines whose SKU has no expiry keep their stored value.
                    if (product.SkuDetail?.ExpiresAt is not null)
                    {
                        saleProduct.ExpiryDate = DateHelper.FormatDate(product.SkuDetail.ExpiresAt.ToLocalTime(), "yyyy-MM-dd HH:mm:ss");
                    }
                }
            }
        }
        /// <summary>
        /// Returns the discount as a rounded percentage of the total, for example 50 off 400 gives
        /// 12.5. It returns 0 unless both values are greater than zero, which also rules out
        /// dividing by zero. On an exception it logs and rethrows the wrapped exception's inner
        /// exception.
        /// </summary>
        private double GetDiscountPercentageFromAmount(double billDiscountAmount, double totalAmount)
        {
            double calDiscount = 0;
            try
            {
                if (billDiscountAmount > 0 && totalAmount > 0)
                {
                    calDiscount = (billDiscountAmount / totalAmount) * 100;
                    calDiscount = DoubleHelper.RoundedDouble(calDiscount);
                }
            }
            catch (Exception ex)
            {
                InternalException internalExp = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty,
                    InternalExceptionType.BusinessLogic, ErrorCode.OperationFailed);
                Log.Error(internalExp, System.Reflection.MethodBase.GetCurrentMethod());
                throw internalExp.InnerException;
            }
            return calDiscount;
        }

        /// <summary>
        /// Starts from the item offer total and adds OfferAppliedPrice for every Free-type line.
        /// For example, 20 with free lines priced 30 and 15 gives 65. If an exception occurs it is
        /// logged, and the sum reached so far is returned.
        /// </summary>
        private double CalculateOfferAmount(IEnumerable<Product> products, double totalItemOfferAmount)
        {
            double overalActualAmt = totalItemOfferAmount;
            try
            {
                if (products.Any(i => i.OfferAppliedType == OfferType.Free))
                {
                    foreach (var product in products.Where(i => i.OfferAppliedType == OfferType.Free))
                    {
                        overalActualAmt = overalActualAmt + product.OfferAppliedPrice;
                    }
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty,
                        InternalExceptionType.BusinessLogic, ErrorCode.OperationFailed);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
            }
            return overalActualAmt;
        }

        /// <summary>
        /// Puts the shared cart and payment screen into record-payment mode for this invoice and
        /// opens the payment flow with Pay(). IsProductAvailable stays true until
        /// RecordPaymentSuccess clears it.
        /// </summary>
        public async void RecordPayment()
        {
            // Both toasts are hidden first so that a message from an earlier action does not stay
            // on screen during the payment.
            Model.RecordToastMsgVisibility = System.Windows.Visibility.Collapsed;
            Model.ToastMsgVisibility = System.Windows.Visibility.Collapsed;
            Model.Model.CartSegment.CartType = CartType.Invoice;

            Model.Model.CartSegment.InvoiceRecordPaymentPending = SalesInvoice.PendingAmount;
            // The amount already paid is the difference between total and pending, for example a
            // total of 500 with 200 pending gives 300.
            Model.Model.PaymentViewModel.PaymentLibViewModel.AlreadyPaidAmt = Math.Abs(SalesInvoice.PendingAmount - SalesInvoice.TotalAmount);
            Model.Model.CartSegment.IsRecordPayment = true;
            Model.Model.IsProductAvailable = true;
            // SaleId is converted with Convert.ToInt64, which throws when the id is not a whole
            // number in range.
            Model.Model.PaymentViewModel.PaymentLibViewModel.RecordPaymentBillid = Convert.ToInt64(SalesInvoice.SaleId);
            
            Model.Model.PaymentViewModel.PaymentLibViewModel.Pay();
            Model.ResetSalesMenu();
        }

        /// <summary>
        /// Only a payment that succeeded reloads the invoice, resets the totals, works out the new
        /// payment status and shows the record toast. In every case it clears IsProductAvailable,
        /// which RecordPayment had set, and runs the selection action again for the invoice.
        /// </summary>
        public async void RecordPaymentSuccess()
        {
            if (Model.Model.PaymentViewModel.PaymentLibViewModel.IsRecordPaymentSucceded)
            {
                // Reloads the invoice through the parent before the totals are set, so the status
                // check below uses the payments and pending amount that now exist.
                await Model.SalesSelectionOption(SalesInvoice, CancellationToken.None, true);

                // Total and subtotal are both set to the invoice total, as numbers and as rounded
                // currency strings.
                Model.Model.TotalViewModel.TotalAmount = SalesInvoice.TotalAmount;
                Model.Model.TotalViewModel.SubTotal = SalesInvoice.TotalAmount;
                Model.Model.TotalViewModel.UITotalAmount = DoubleHelper.RoundedStringWithCurrency(SalesInvoice.TotalAmount);
                Model.Model.TotalViewModel.UISubTotal = DoubleHelper.RoundedStringWithCurrency(SalesInvoice.TotalAmount);

                string paymentStatus = string.Empty;
                // The status is Paid when the payments add up exactly to the total, Unpaid when
                // nothing has been paid, and Partially Paid in every other case. The comparison is
                // made in decimal, so payments of 33.33, 33.33 and 33.34 pay a total of 100.
                if ((decimal)SalesInvoice.TotalAmount == SalesInvoice.Payments.Sum(a => (decimal)a.Amount))
                    paymentStatus = Evvevo.POS.Core.Properties.Resources.Paid_Status;
                else if (SalesInvoice.PendingAmount == SalesInvoice.TotalAmount)
                    paymentStatus = Evvevo.POS.Core.Properties.Resources.UnPaid;
                else
                    paymentStatus = Evvevo.POS.Core.Properties.Resources.Partially_Paid_Status;
                // Writes the computed status to the invoice's row in the sales list. The second
                // argument is passed as an empty string.
                Model.UpdateSalesList(paymentStatus, "");
                Model.RecordToastMsgVisibility = System.Windows.Visibility.Visible;
            }
            Model.Model.IsProductAvailable = false;
            Model.SalesSelectionAction(SalesInvoice);
        }
        /// <summary>
        /// A failed payment only leads to a network connection check; no invoice state is changed.
        /// </summary>
        public void RecordPaymentFailed()
        {
            Model.CheckNetworkConnection();
        }

        /// <summary>
        /// Shared by confirm, mark as fulfilled and undo fulfilment. It posts the status string for
        /// this invoice and, on success, mirrors the change in the invoice's ShipmentStatus and
        /// shows the success toast. The callers set the toast text before they call it.
        /// </summary>
        public async void UpdateStatus(string status)
        {
            // Stops with the session-mandatory alert whenever IsSessionAvialble is true, before
            // any toast or menu is touched.
            if (Model.Model.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }
            Model.RecordToastMsgVisibility = System.Windows.Visibility.Collapsed;
            Model.ToastMsgVisibility = System.Windows.Visibility.Collapsed;
            Model.ResetSalesMenu();
            ConfirmInvoice confirmInvoice = new();
            // The request carries the current cart's id as the client id and the registered
            // register's id.
            confirmInvoice.ClientUID = Model.Model.CartSegment.CartId.ToString();
            confirmInvoice.RegisterId = Model.Model.Model.RegistrationData.Register.Id.ToString();
            confirmInvoice.Status = status;
            Evvevo.POS.CoreHelper.DataBase.Models.Session session = Model.Model?.PaymentViewModel?.PaymentLibViewModel?.PaymentToClientBridge?.SessionLibrary?.ActiveSession as Evvevo.POS.CoreHelper.DataBase.Models.Session;

            // The session id is chosen this way. With session tracking on, it is the active
            // session's id when third-party login or the vertical requires a session, and "0" when
            // there is no active session or neither applies. With tracking off, it is the session
            // id stored on the register.
            confirmInvoice.SessionId = AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled ? (((AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.CurrentVertical.HasSessionRequired) ? session?.Id.ToString() : "0") ?? "0") : Model.Model.Model.RegistrationData.SessionIdFromRegister.ToString();
            confirmInvoice.LocationId = AppSettings.WebReporter.LocationId;
            // Calls ConfirmSale with the invoice id, false for the third argument and the sync
            // engine, without a cancellation token that can be triggered.
            var result = await Model.SaleRepositry.ConfirmSale(confirmInvoice, SalesInvoice.SaleId, false, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

            if (result.Result)
            {
                Model.ToastMsgVisibility = System.Windows.Visibility.Visible;
                // Maps the posted status to the local shipment status. "sent" gives Fulfilled when
                // physical stock reconciliation is on and Pending otherwise, and also marks the
                // list row "Due Today". "markasshipped" gives Fulfilled and "unship" gives
                // Pending. Any other string leaves the local state as it is.
                if (status == "sent")
                {
                    SalesInvoice.ShipmentStatus = AppSettings.WebReporter.ConfigurationFactory.PhysicalStockReconcillation ? "Fulfilled" : "Pending";
                    Model.UpdateSalesList("Due Today", "");                    
                }
                else if (status == "markasshipped")
                {
                    SalesInvoice.ShipmentStatus = "Fulfilled";                    
                }
                else if (status == "unship")
                {
                    SalesInvoice.ShipmentStatus = "Pending";                  
                }
            }
            else
            {
                // On failure the error is shown and the method returns, so the toast hide and the
                // menu refresh below do not run.
                ClientException.ShowError(result.InternalException, Resources.UnableToProcess);
                return;
            }
            // The hide is started without being awaited, so the menus refresh at once and the
            // toast disappears after about 3 seconds.
            HideTextBlockAfterDelayAsync(3000);
            Model.AssignSalesSubMenuValues();
            Model.AssignSalesFooterMenu();
        }

        /// <summary>
        /// Marks the specified sale invoice as fulfilled.
        /// Performs internet and status validations before updating.
        /// </summary>

        public async void MarkAsFulFillSaleInvoice()
        {
            // The internet check comes first because the status change is posted over the network.
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                AlertHelper.SaleOrderInternetError();
                return;
            }
            // An "InActive" invoice gets the sync alert. An "Active" invoice shows the try-again
            // toast for about 3 seconds. Only invoices with other statuses reach the confirmation
            // dialog.
            if (SalesInvoice.Status.Equals("InActive"))
            {
                AlertHelper.SyncInvoice();
                return;
            }
            if(SalesInvoice.Status.Equals("Active"))
            {
                Model.TryAgainToast = System.Windows.Visibility.Visible;
                HideTextBlockAfterDelayAsync(3000);
                return;
            }
            // The toast text is set before UpdateStatus, which makes the toast visible only if
            // posting succeeds.
            if (AlertHelper.MarkAsFulfilledInvoice() != DialogResult.Yes) return;
            Model.ToastMsgContent = Resources.MarkAsFulfilledInvoiceToast;            
            UpdateStatus("markasshipped");
        }

        /// <summary>
        /// Confirms the specified sale invoice. Performs internet and status validations before updating.
        /// </summary>

        public async void ConfirmSaleInvoice()
        {
            // Needs internet, because confirming posts the "sent" status.
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                AlertHelper.SaleOrderInternetError();
                return;
            }
            // Only "Active" is blocked here, with the 3-second try-again toast. Any other status,
            // "InActive" included, goes on to the confirmation dialog.
            if (SalesInvoice.Status.Equals("Active"))
            {
                Model.TryAgainToast = System.Windows.Visibility.Visible;
                HideTextBlockAfterDelayAsync(3000);
                return;
            }
            if (AlertHelper.ConfirmInvoice() != DialogResult.Yes) return;
            Model.ToastMsgContent = Resources.ConfirmInvoiceSuccessMsg;            
            // On success, "sent" also moves the list row to "Due Today" and sets the shipment
            // status according to the stock reconciliation setting.
            UpdateStatus("sent");
        }

        /// <summary>
        /// Reverts the fulfillment status of the specified sale invoice back to pending. 
        /// Performs internet and status validations before updating.
        /// </summary>

        public async void UndoFulfillSaleInvoice()
        {
            // Same checks as mark as fulfilled: internet first, then the sync alert for "InActive"
            // and the try-again toast for "Active".
            if (!AppSettings.WebReporter.IsInternetAvailable())
            {
                AlertHelper.SaleOrderInternetError();
                return;
            }
            if (SalesInvoice.Status.Equals("InActive"))
            {
                AlertHelper.SyncInvoice();
                return;
            }
            if (SalesInvoice.Status.Equals("Active"))
            {
                Model.TryAgainToast = System.Windows.Visibility.Visible;
                HideTextBlockAfterDelayAsync(3000);
                return;
            }
            if (AlertHelper.UndoFulfillmetInvoice() != DialogResult.Yes) return;
            Model.ToastMsgContent = Resources.UndoFulfillmentInvoiceToast;            
            // "unship" sets the local shipment status back to Pending once posting succeeds.
            UpdateStatus("unship");
        }

        /// <summary>
        /// Reprints the invoice on the configured printer. When service sales are enabled, the
        /// service sale is posted first and its result is passed to PerformReprint. Otherwise
        /// PerformReprint gets a successful result directly.
        /// </summary>
        public async void ReprintClick()
        {
            Model.ResetSalesMenu();
            // A printer setting of "None" shows the export configuration alert and stops before
            // anything is posted or printed.
            if (ConfigFileResolver.ConfigInfo.Printer == "None")
            {
                AlertHelper.ConfigureExportAlert();
                return;
            }

            if (AppSettings.WebReporter.ConfigurationFactory.ShouldCallServiceSale)
            {
                // The service sale is built and posted on a thread-pool thread, behind a blurred
                // screen and a wait indicator.
                ExecuteAsync(async tempToken => { return await Task.Run(async () => await GetSalesServiceReprintAsync(tempToken, true)); },
                    null,
                    ShowWindowHelper.ShowError,
                    null,
                    PerformReprint,
                    blurRequired: true,
                    waitIndicatorRequired: true,
                    message: "Posting service sales",
                    true);
            }
            else
            {
                PerformReprint(new OperationResult<bool>() { Result = true });
            }
        }

        /// <summary>
        /// Builds a service sale from the invoice and the bill-grid rows, posts it, and turns the
        /// returned journal into the direct-print header, footer and QR text stored on Sale.
        /// Builder or post failures come back as a false result carrying their InternalException.
        /// Thrown exceptions are logged and rethrown.
        /// </summary>
        private async Task<OperationResult<bool>> GetSalesServiceReprintAsync(CancellationToken token, bool isCopyPosting = false)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // Sale is pointed at the invoice here, so the service sale is built from it and the
                // print text is stored on it.
                Sale = SalesInvoice;
                OperationResult<ServiceSales> operationServiceBuilderResult = await new SaleBuilderAccess().GetServiceSalesBuilderAsync(Sale, Model.Model.BillGridViewModel.ModelBillItem, true, token);

                if (!operationServiceBuilderResult.HasError && operationServiceBuilderResult.Result != null)
                {
                    OperationResult<ServiceSalesResult> result = await new SalesServiceRepositryAccess().PostSalesAsync(operationServiceBuilderResult.Result, token);

                    if (!result.HasError && result.Result != null)
                    {
                        string fiscalPrintString = result.Result.Journal;
                        // Drops the journal's final line break and everything after it, so the
                        // printed text ends at the last full line. A bare line feed counts as a
                        // line break when Environment.NewLine is absent, and with no line break
                        // left the header is empty.
                        int lastLineBreak = fiscalPrintString.LastLineBreakIndex();
                        fiscalPrintString = lastLineBreak >= 0 ? fiscalPrintString.Remove(lastLineBreak) : fiscalPrintString;
                        int headerEnd = fiscalPrintString.LastLineBreakIndex();

                        // After the trim, the footer is the text after the last "\n" and the
                        // header is everything before the last line break. For example,
                        // "A\nB\nC\n" is trimmed to "A\nB\nC", giving the footer "C" and the
                        // header "A\nB".
                        DirectPrintString directPrintString = new DirectPrintString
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
            catch (Exception exception)
            {
                Log.Error(exception, System.Reflection.MethodBase.GetCurrentMethod());
                throw;
            }
            return operationResult;
        }

        /// <summary>
        /// Reprint step reached from ReprintClick. A null result is treated as success, and only a
        /// result with an error stops it. It builds a reprint request for the invoice, refreshes
        /// the print fields, and then exports, triggers a printer reprint, or both, depending on
        /// the target printer.
        /// </summary>
        private async void PerformReprint(OperationResult<bool> operationResult)
        {
            if (operationResult != null && operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
                return;
            }
            ReprintProcessorAccess = new ReprintProcessorAccess();
            string saleId = SalesInvoice.SaleId;
            Sale = SalesInvoice;
            // For server printing, the id sent to the printer comes from a lookup by client id and
            // register name. The filter is "q=clientUID==<id>,registerName==<name>&". The first
            // match's SaleId is used, and no match shows an alert and stops the reprint.
            if (ConfigFileResolver.ConfigInfo.TargetPrinter.IsServerPrint())
            {
                string queryFilter = "q=" + "clientUID==" + Sale.ClientUID + ",registerName==" + Sale.RegisterName + "&";
                var salesResult = await new SalesReturnAccess().GetSaleReturnInfoAccess(queryFilter, CancellationToken.None);
                if (salesResult.Result != null && salesResult.Result.Count() > 0)
                {
                    saleId = salesResult.Result.FirstOrDefault().SaleId.ToString();
                }
                else
                {
                    AlertHelper.NoSaleRetunItem();
                    return;
                }
            }

            // DisableAutocut is 0 and the counter is the current register's name. PrintNo is the
            // invoice id or the id found by the server lookup above.
            Reprint reprint = new Reprint()
            {
                DisableAutocut = 0,
                PrintNo = saleId,
                CounterName = AppSettings.WebReporter.RegisterName
            };
            // A fresh export view model is built for this reprint, apart from the bound
            // ExportOptionViewModel property.
            ExportOptionViewModel exportOptionViewModel = new ExportOptionViewModel(Model.Model);
            if (SalesInvoice is not null)
            {
                // Print fields are refreshed before export, so the exported copy shows current
                // cart totals and line values.
                GenerateSalePrintFields(Model.Model.CartSegment);
            }
            // A Server target exports with the configured default type and also triggers the
            // printer reprint in the background. ReprintSuccess reports the printer outcome.
            if (ConfigFileResolver.ConfigInfo.TargetPrinter == TargetPrinter.Server)
            {
                string invoiceTypeHeader = string.IsNullOrEmpty(Sale?.HeaderBillTypeName) ? "Invoice - Copy" : Sale?.HeaderBillTypeName + (Sale.HeaderBillTypeName.Contains(" - Copy") ? string.Empty : " - Copy");
                exportOptionViewModel.Export(exportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, CartType.Invoice, Model.Model.GetHelperSale(Sale, invoiceTypeHeader), false);
                ExecuteAsync(async token => await Task.Run(() => ReprintProcessorAccess.TriggerReprint(reprint, token)),
                   ReprintSuccess,
                   ShowWindowHelper.ShowError,
                   null,
                    blurRequired: true,
                    waitIndicatorRequired: true,
                    message: Resources.WPF_Shared_Task_InProgress);
            }
            else if (ConfigFileResolver.ConfigInfo.TargetPrinter == TargetPrinter.Local && exportOptionViewModel?.AvailableTypes != null && exportOptionViewModel.AvailableTypes.Any() && !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo?.DefaultExport))
            {
                string invoiceTypeHeader = string.IsNullOrEmpty(Sale?.HeaderBillTypeName) ? "Invoice - Copy" : Sale?.HeaderBillTypeName + (Sale.HeaderBillTypeName.Contains(" - Copy") ? string.Empty : " - Copy");
                string export = ConfigFileResolver.ConfigInfo.DefaultExport.Equals("None") ? "Print" : ConfigFileResolver.ConfigInfo.DefaultExport;
                bool isDueReprint = Sale?.Status == "Pending Collection";
                exportOptionViewModel.Export(exportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == export),
                            false, CartType.Invoice, Model.Model.GetHelperSale(SalesInvoice, invoiceTypeHeader), false, isDueReprint: isDueReprint);
            }
            else
            {
                // Any other target, or a local one without export types or a default, triggers the
                // printer reprint alone.
                ExecuteAsync(async token => await Task.Run(() => ReprintProcessorAccess.TriggerReprint(reprint, token)),
                    ReprintSuccess,
                    ShowWindowHelper.ShowError,
                    null,
                    blurRequired: true,
                    waitIndicatorRequired: true,
                    message: Resources.WPF_Shared_Task_InProgress);
            }
        }

        /// <summary>
        /// Returns true when at least one product has an offer applied. Any exception is logged and
        /// the method returns false.
        /// </summary>
        private bool IsItemOfferApplied(IEnumerable<Product> products)
        {
            bool isAtLeastOneItemOfferApplied = false;
            try
            {
                List<Product> offerAppliedItems = products.Where(i => i.IsOfferApplied)?.ToList();
                if (offerAppliedItems.Any())
                {
                    isAtLeastOneItemOfferApplied = true;
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty,
                        InternalExceptionType.BusinessLogic, ErrorCode.OperationFailed);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
            }
            return isAtLeastOneItemOfferApplied;
        }

        /// <summary>
        /// Sales-order or kitchen-ticket variant of the reprint. The order number is formatted as
        /// "0.################" with the invariant culture, so 1205 becomes "1205" and 12.5 becomes
        /// "12.5", with no exponent and no trailing zeros. Server targets are refused with an alert
        /// before any work is done.
        /// </summary>
        private async void PerformReprint(bool isKOTPrint = false)
        {
            ReprintProcessorAccess = new ReprintProcessorAccess();
            string saleId = SalesInvoice.OrderNo.ToString("0.################", System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;

            if (ConfigFileResolver.ConfigInfo.TargetPrinter == TargetPrinter.Server)
            {
                AlertHelper.ReprintThroughServerRestrictions();
                return;
            }
            Reprint reprint = new Reprint()
            {
                DisableAutocut = 0,
                PrintNo = saleId,
                CounterName = Evvevo.POS.Core.Settings.AppSettings.WebReporter.RegisterName
            };
            ExportOptionViewModel exportOptViewModel = new ExportOptionViewModel(Model.Model);
            if (SalesInvoice is not null)
            {
                GenerateSalePrintFields(Model.Model.CartSegment);
            }
            var saleRepositryAccess = new SaleRepositryAccess();
            // For an order with a non-zero number and status "FullSales" or "Completed", when
            // online orders are enabled, the sale is fetched again by order number. It is stored
            // locally as a restaurant sale and Sale is replaced with the fetched copy.
            if (SalesInvoice.OrderNo != 0 && (SalesInvoice.Status == "FullSales" || SalesInvoice.Status == "Completed") && AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
            {
                var saleResult = await saleRepositryAccess.GetSaleFromID(new Sale { OrderNo = SalesInvoice.OrderNo }, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true);
                Sale = saleResult.Result;
                CommitSalesBill(new SaleConverter().ConvertSaleToRestaurantSale(Sale));
            }
            // isKOTPrint switches the export type between a kitchen order ticket and a sales
            // order.
            CartType cartType = isKOTPrint ? CartType.KitchenOrderTicket : CartType.SalesOrder;

            if (ConfigFileResolver.ConfigInfo.TargetPrinter == TargetPrinter.Local && exportOptViewModel?.AvailableTypes != null && exportOptViewModel.AvailableTypes.Any() && !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo?.DefaultExport))
            {
                // The default header here is "Sales Order - Copy". An existing header gets " -
                // Copy" added unless it already contains it, using an invariant-culture
                // comparison.
                string invoiceTypeHeader = string.IsNullOrEmpty(SalesInvoice?.HeaderBillTypeName) ? "Sales Order - Copy" : SalesInvoice?.HeaderBillTypeName + (SalesInvoice.HeaderBillTypeName.Contains(" - Copy", StringComparison.InvariantCulture) ? string.Empty : " - Copy");
                // With online orders, a sales-order reprint is exported as an Invoice from Sale.
                // Every other case is exported with the chosen cart type from SalesInvoice.
                if (Evvevo.POS.Core.Settings.AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders && CartType.SalesOrder.Equals(cartType))
                {
                    exportOptViewModel.Export(exportOptViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport),
                        false, CartType.Invoice, Model.Model.GetHelperSale(Sale, invoiceTypeHeader), false);
                }
                else
                {
                    exportOptViewModel.Export(exportOptViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, cartType, Model.Model.GetHelperSale(SalesInvoice, invoiceTypeHeader), false);
                }
            }
            else
            {
                ExecuteAsync(async token => await Task.Run(() => ReprintProcessorAccess.TriggerReprint(reprint, token)),
                    ReprintSuccess,
                    ShowWindowHelper.ShowError,
                    null,
                    blurRequired: true,
                    waitIndicatorRequired: true,
                    message: Resources.WPF_Shared_Task_InProgress);
            }
        }

        /// <summary>
        /// Locks on the shared SQLite connection object so other code that locks the same object
        /// cannot write at the same time. The sale is inserted or replaced inside a transaction,
        /// and the true argument makes the child records recursive, so they are written too.
        /// </summary>
        private void CommitSalesBill(RestaurantSale sale)
        {
            lock (Model.Model.Model.SyncHelper.SyncEngine.SQLiteConnection)
            {
                Model.Model.Model.SyncHelper.SyncEngine.SQLiteConnection.RunInTransaction(() =>
                {
                    Model.Model.Model.SyncHelper.SyncEngine.SQLiteConnection.InsertOrReplaceWithChildren(sale, true);
                });

                Model.Model.Model.SyncHelper.SyncEngine.SQLiteConnection.Commit();
            }
        }

        /// <summary>
        /// Shows the stored error when the result is false or has an error; otherwise shows the
        /// reprint success message.
        /// </summary>
        private void ReprintSuccess(OperationResult<bool> operationResult)
        {
            if (!operationResult.Result || operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
            }
            else
            {
                ShowWindowHelper.ShowMessage(Resources.Reprint, Resources.Transaction_Successful, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Runs inside ExecuteAsync from LoadSalesView and rebuilds the screen state from the
        /// invoice. It makes a new cart, sets the delivery display, binds customer and salesman,
        /// copies the lines, and builds the bill-grid rows. It returns false on any exception, and
        /// LoadSaleCartSuccess then shows an error.
        /// </summary>
        private async Task<bool> LoadSale(CancellationToken token)
        {
            try
            {
                bool isClientGuid = !string.IsNullOrEmpty(SalesInvoice.ClientUID) && Guid.TryParse(SalesInvoice.ClientUID, out _);
                // A new cart is made each time. It reuses the invoice's ClientUID when that parses
                // as a Guid, and gets a random Guid otherwise, for example when the id is empty or
                // "abc".
                Model.Model.CartSegment = !string.IsNullOrEmpty(SalesInvoice.ClientUID) && isClientGuid != false ? new CartSegment(new Guid(SalesInvoice.ClientUID)) : new CartSegment(Guid.NewGuid());
                Model.Model.CartSegment.IsPrintScreen = true;
                // The shipping address is shown only for delivery type 1.
                ShippingAddressVisibility = SalesInvoice.DeliveryType == 1 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                // The delivery types are fetched by blocking on the task's Result. The order type
                // is shown only when the list is non-empty and the invoice's delivery type is not
                // -1.
                var results = new DeliveryTypeRepositryAccess().GetAllDeliveryTypeAsync(Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result;
                if (!results.HasError && results.Result != null && results.Result.Any() && SalesInvoice.DeliveryType != -1)
                {
                    OrderTypeVisibility = System.Windows.Visibility.Visible;
                    // Delivery type 2 always shows as "fulfilled at checkout" and skips the
                    // lookup. Any other id is looked up in the delivery-type list, and an id
                    // missing from it leaves the name null.
                    OrderTypeName = SalesInvoice.DeliveryType == 2 ? Resources.FulfilledAtCheckout : results.Result.FirstOrDefault(i => i.Id == SalesInvoice.DeliveryType)?.DeliveryType;
                }
                // CustomerBinding clears and refills the new cart's Customer, so it must run after
                // the cart above is created. Its true or false result does not stop the load.
                var result = await CustomerBinding(token);
                await BuildSalesMan(SalesInvoice.RepCode);                
                IList<SaleProduct> saleProductList = SalesInvoice?.Products;
                // An invoice with no products gives an empty collection, not null.
                ObservableCollection<SaleProduct> saleProductsTemp = new ObservableCollection<SaleProduct>();
                if (saleProductList?.Count > 0)
                {
                    foreach (SaleProduct saleProduct in saleProductList)
                    {
                        saleProductsTemp.Add(saleProduct);
                    }
                }
                SaleProducts = saleProductsTemp;
                if (SaleProducts != null)
                {
                    // Cart values are set from the invoice before the rows are built.
                    // ToAssignCartValues reads SaleProducts for the special offer total, so
                    // SaleProducts must be assigned first.
                    Model.Model.CartSegment = ToAssignCartValues(Model.Model.CartSegment, SalesInvoice);
                    BillGridViewModel.BillItem = await GetProductsAsync(SaleProducts, SalesInvoice);
                    // Offers marked DontApply are removed, and then bill-level offers are filtered
                    // out, leaving only item-level offers in the list.
                    BillGridViewModel.MultipleOfferList?.RemoveAll(i => i.DontApply);
                    BillGridViewModel.MultipleOfferList = BillGridViewModel.MultipleOfferList?.Where(i => i.MultipleOffertype != MultipleOffertype.Bill)?.ToList();
                }
                // The first sales menu is selected, or null when there are none.
                Model.SelectedSalesMenus = Model.SalesMenus.FirstOrDefault();
                // The branch row is shown, and its name filled, only when location details are
                // configured.
                BranchVisibility = AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
                {
                    BranchName = AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Name;
                }
                return true;
            }
            catch (Exception exp)
            {
                // The grid's busy flag is cleared so the bill grid is not left marked as binding
                // after a failed load.
                BillGridViewModel.IsBindItemRunning = false;
                return false;
            }
        }

        /// <summary>
        /// Looks up the salesman by the invoice's rep code and binds him to the cart through the
        /// salesman view model. A new tab content view model is created first for the parent.
        /// </summary>
        private async System.Threading.Tasks.Task BuildSalesMan(long salesManCode)
        {
            Model.Model.TabViewContentViewModel = new TabViewContentViewModel(Model.Model);
            var result = await new SalesManRepositryAccess().GetSalesManByIdAsync(salesManCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            if (result != null && !result.HasError && result.Result != null)
            {
                ShowSalesMan = !string.IsNullOrEmpty(result.Result.Name) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                SalesMan model = result.Result;
                SalesPerson = model.Name;
                // The stored commission is kept only when the commission type is exactly "None"
                // (ordinal comparison); every other type sets it to 0 before the salesman is
                // bound.
                model.RepCommision = "None".Equals(model.CommissionType, StringComparison.Ordinal) ? model.RepCommision : 0;
                await Model.Model.SalesManViewModel.BindViewCart(model);
            }

            // When no name was found, including when the lookup failed, the sales person row is
            // collapsed.
            if (SalesPerson.IsNullOrEmpty())
            {
                SalesPersonVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fills the customer fields shown in the view and sets the cart's Customer from the
        /// invoice's first customer record. It looks the customer up live or in the local store by
        /// id or mobile, depending on settings. An invoice with no customer records shows "Walk-in
        /// Customer". Exceptions are logged and give false.
        /// </summary>
        private async Task<bool> CustomerBinding(CancellationToken token)
        {
            try
            {
                OperationResult<GstStateMaster> customerStateMaster = new OperationResult<GstStateMaster>();
                // The customer is cleared first, so when the lookup finds nothing the cart is left
                // without one.
                Model.Model.CartSegment.Customer = null;
                if (SalesInvoice.Customers != null && SalesInvoice.Customers.Any())
                {
                    SaleCustomer saleCustomer = SalesInvoice.Customers.FirstOrDefault();
                    Customer customerTemp = new Customer()
                    {
                        Id = saleCustomer.CustomerId,
                        Name = saleCustomer.Name,
                        Mobile = saleCustomer.Mobile,
                        Email = saleCustomer.Email,
                        Address1 = saleCustomer.Address1,
                        Address2 = saleCustomer.Address2
                    };
                    OperationResult<Customer> customerResult;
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
                        // The shipping state feeds the shipping address, and the billing state
                        // feeds the customer address line below.
                        var stateMaster = await new CustomerRepositryAccess().GetGstMasterByStateCode(SalesInvoice.Customers.FirstOrDefault()
                            .ShippingStateCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        customerStateMaster = await new CustomerRepositryAccess().GetGstMasterByStateCode(SalesInvoice.Customers.FirstOrDefault().StateCode,
                            Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        Customer customer = customerResult.Result;
                        customer.StateCode = saleCustomer.StateCode;
                        customer.IsGstExempted = saleCustomer.IsGstExempted;
                        Model.Model.CartSegment.Customer = customer;
                        // The fetched name is used when it is not empty, and the invoice's display
                        // name otherwise.
                        CustomerName = !string.IsNullOrEmpty(customerResult?.Result?.Name) ? customerResult?.Result?.Name : SalesInvoice.CustomerNameForDisplay;
                        // The mobile stored on the invoice takes priority, and the fetched mobile
                        // is used only when the invoice has none.
                        CustomerMobile = customerTemp.Mobile.IsNullOrEmpty() ? customerResult?.Result?.Mobile : customerTemp.Mobile;
                        CustomerEmail = customerResult?.Result?.Email;
                        CustomerAddress1 = customerResult?.Result?.Address1;
                        CustomerAddress2 = customerResult?.Result?.Address2;
                        ShippingAddress = FullAddress(stateMaster?.Result);
                        ShippingMobile = SalesInvoice.Customers.FirstOrDefault().ShippingMobile;
                        // The shipping mobile row is shown only when the invoice has a shipping
                        // mobile.
                        ShippingMobileVisibility = ShippingMobile.IsNullOrEmpty() ? Visibility.Collapsed : Visibility.Visible;
                        ShippingName = SalesInvoice.Customers.FirstOrDefault().ShippingName;
                        PANNumber = SalesInvoice.Customers.FirstOrDefault().PanNumber;
                        if (PANNumber.IsNullOrEmpty())
                        {
                            PANNumberVisibility = System.Windows.Visibility.Collapsed;
                        }
                        Model.Model.CartSegment.Customer = customer;
                    }
                    else
                    {
                        // When the lookup finds nothing, the name and mobile come from the invoice
                        // record. The address and email fields are not set in this case.
                        CustomerName = !string.IsNullOrEmpty(customerTemp.Name) ? customerTemp.Name : string.Empty;
                        CustomerMobile = !string.IsNullOrEmpty(customerTemp.Mobile) ? customerTemp.Mobile : string.Empty;
                    }

                    // Empty parts are skipped, so two address lines and a state give "line1,
                    // line2, state", and a state alone gives just "state".
                    if (CustomerAddress1 != null || CustomerAddress2 != null)
                    {
                        List<string> values = new List<string>();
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
                            values.Add(customerStateMaster?.Result?.Name);
                        }
                        CustomerAddressDetails = string.Join(", ", values);
                    }
                    if (!(string.IsNullOrEmpty(CustomerMobile) && string.IsNullOrEmpty(CustomerEmail)))
                    {
                        // Examples: mobile only gives the mobile, email only gives the email, and
                        // both give "mobile | email".
                        CustomerDetails = string.IsNullOrEmpty(CustomerMobile) && string.IsNullOrEmpty(CustomerEmail) ? string.Empty : CustomerMobile + (string.IsNullOrEmpty(CustomerMobile) && !string.IsNullOrEmpty(CustomerEmail) ? CustomerEmail : !string.IsNullOrEmpty(CustomerMobile) && !string.IsNullOrEmpty(CustomerEmail) ? " | " + CustomerEmail : string.Empty);
                    }
                    // Each detail row is made visible only when its text ended up non-empty;
                    // otherwise it keeps its earlier value.
                    if (!string.IsNullOrEmpty(CustomerDetails))
                    {
                        IsAvailableCustomerDetails = System.Windows.Visibility.Visible;
                    }
                    if (!string.IsNullOrEmpty(CustomerAddressDetails))
                    {
                        IsAvailableAddress = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    CustomerName = "Walk-in Customer";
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
        /// Joins the first customer's shipping address, street, place, state name and pincode, in
        /// that order, with ", ", skipping empty parts. For example, an address "A", a place "C"
        /// and a pincode "E" give "A, C, E".
        /// </summary>
        private string FullAddress(GstStateMaster gstStateMaster)
        {
            List<string> values = new List<string>();
            if (!string.IsNullOrEmpty(SalesInvoice.Customers.FirstOrDefault().ShippingAddress))
            {
                values.Add(SalesInvoice.Customers.FirstOrDefault().ShippingAddress);
            }
            if (!string.IsNullOrEmpty(SalesInvoice.Customers.FirstOrDefault().ShippingStreet))
            {
                values.Add(SalesInvoice.Customers.FirstOrDefault().ShippingStreet);
            }
            if (!string.IsNullOrEmpty(SalesInvoice.Customers.FirstOrDefault().ShippingPlace))
            {
                values.Add(SalesInvoice.Customers.FirstOrDefault().ShippingPlace);
            }
            if (!string.IsNullOrEmpty(gstStateMaster?.Name))
            {
                values.Add(gstStateMaster?.Name);
            }
            if (!string.IsNullOrEmpty(SalesInvoice.Customers.FirstOrDefault().ShippingPincode))
            {
                values.Add(SalesInvoice.Customers.FirstOrDefault().ShippingPincode);
            }
            return string.Join(", ", values);
        }

        /// <summary>
        /// Completion step for LoadSale. A null SaleProducts means LoadSale stopped before filling
        /// it, and the user is asked to select an item. With success, it shows the invoice view,
        /// updates the grid and totals, and then fills the print fields.
        /// </summary>
        private async void LoadSaleCartSuccess(bool result)
        {
            if (SaleProducts == null)
            {
                Model.Model.BillGridViewModel.IsBindItemRunning = false;
                AlertHelper.SelectAlteaseOneItem();
                return;
            }
            if (result)
            {
                // An invoice with no status shows the empty reprint view and an alert instead of
                // the invoice view, so the status checks in the actions never see it.
                if (SalesInvoice.Status is null)
                {
                    Model.Model.BillGridViewModel.IsBindItemRunning = false;
                    Model.Content = new ReprintSelectionEmpty();
                    AlertHelper.NullStatusdBillTransactionMessage();
                    return;
                }
                ModelBillItem = BillGridViewModel.BillItem;               
                // Marks the cart as a reprint and shares the invoice with the parent before the
                // view and the export options that read them are created.
                Model.Model.CartSegment.IsReprint = true;
                Model.Model.Sale = SalesInvoice;
                ExportOptionViewModel = new ExportOptionViewModel(Model.Model);
                SIInvoiceSelectionView reprintReturnSelection = new SIInvoiceSelectionView(this);
                Model.Content = reprintReturnSelection;
                // The boolean flags and the invoice's ConfigDetails set how the grid recalculates
                // the rows that were just loaded.
                BillGridViewModel.UpdateProductItem(false, false, false, true, true, false, true, SalesInvoice.ConfigDetails);
                // Totals are recalculated with the cart's tax-before-discount setting, which
                // ToAssignCartValues read from the invoice.
                Model.Model.TotalViewModel.GetTotalViewOrder(Model.Model.CartSegment.IsTaxBeforeDiscount);
                if (SalesInvoice is not null)
                {
                    // Print fields are filled only after the totals are recalculated, so the cart
                    // totals copied onto the invoice are current.
                    GenerateSalePrintFields(Model.Model.CartSegment);
                }
                Model.Model.Sale = SalesInvoice;
            }
            else
            {
                Model.Model.BillGridViewModel.IsBindItemRunning = false;
                // A false result from LoadSale clears the grid's busy flag and shows a generic
                // processing error.
                ShowWindowHelper.ShowError(new Exception("Unable to process the selected Sales Order!"));
            }
        }

        /// <summary>
        /// Copies the invoice's price level, remarks, bill discount, offers, dates, amounts and tax
        /// setting into the cart and the totals view, and fills the display strings for register,
        /// channel, creator and discount. It returns the same cart instance it was given.
        /// </summary>
        private CartSegment ToAssignCartValues(CartSegment cartSegment, Sale sale)
        {
            cartSegment.PriceLevelId = sale.PriceLevelId;
            cartSegment.SaleReturn = sale;
            cartSegment.BillRemarks = sale.Remark;
            Model.Model.BillDiscount = 0;
            // Amount mode is used only with third-party login and a BillDiscountMode of "amount"
            // (case ignored). Every other case uses percentage mode.
            DiscountMode discountMode = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Equals(sale.BillDiscountMode, "amount", StringComparison.OrdinalIgnoreCase) ? DiscountMode.Amount : DiscountMode.Percentage : DiscountMode.Percentage;
            if (discountMode == DiscountMode.Percentage)
            {
                cartSegment.BillDiscountPercentage = sale.TotalBillDiscountPercentage;
                cartSegment.BillDiscountMode = DiscountMode.Percentage;
                Model.Model.BillDiscount = cartSegment.BillDiscountPercentage;
                Model.Model.TotalViewModel.BillDiscountPercentage = sale.TotalBillDiscountPercentage;
            }
            else if (discountMode == DiscountMode.Amount)
            {
                cartSegment.BillDiscountAmount = sale.TotalBillDiscountAmount;
                cartSegment.BillDiscountMode = DiscountMode.Amount;
                Model.Model.BillDiscount = cartSegment.BillDiscountAmount;
                Model.Model.TotalViewModel.BillDiscountAmount = sale.TotalBillDiscountAmount;
            }
            // The special offer result is the sum of the lines' bill offer amounts, for example 10
            // and 5 give 15, or 0 when SaleProducts is null.
            Model.Model.TotalViewModel.SpecialOfferResult = SaleProducts?.Sum(i => i.OfferBillDiscountAmount) ?? 0;
            Model.Model.TotalViewModel.SpecialBillDiscountPercent = sale.BillOfferPercentage;
            // Scheme and special bill discounts are always handled as amounts when the cart is
            // rebuilt.
            cartSegment.SchemeBillDiscountMode = DiscountMode.Amount;
            cartSegment.SpecialBillDiscountMode = DiscountMode.Amount;
            Model.Model.TotalViewModel.SchemeBillDiscountPercent = sale.SchemeBillDiscountPercentage;
            cartSegment.SalesOrderNumber = SalesInvoice.OrderNo;
            // BillDate is used normally and BillDateTime with third-party login, both formatted
            // with the invariant culture and the full month name.
            ReprintOrderDate = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? DateHelper.ToDate(SalesInvoice.BillDate).Date.ToString("MMMMMMMMM dd, yyyy", System.Globalization.CultureInfo.InvariantCulture) :
                                                                                        DateHelper.ToDate(SalesInvoice.BillDateTime).Date.ToString("MMMMMMMMM dd, yyyy", System.Globalization.CultureInfo.InvariantCulture);
            RegisterName = SalesInvoice.RegisterName;
            Channel = SalesInvoice.Channel;
            RegisterNameVisibility = !string.IsNullOrEmpty(SalesInvoice.RegisterName) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            CreatedBy = sale.UserId;
            UiBillDiscountPercentage = sale.TotalBillDiscountPercentage + "%";
            UiBillDiscountAmount = ConfigFileResolver.ConfigInfo.Currency + sale.TotalBillDiscountAmount;
            Model.Model.BillDiscountMode = cartSegment.BillDiscountMode;
            // The tax-before-discount setting is read from the invoice's ConfigDetails through
            // JsonHelper.GetConfigValue.
            cartSegment.IsTaxBeforeDiscount = JsonHelper.GetConfigValue(sale.ConfigDetails);
            cartSegment.PackingCharge = sale.PackingCharge;
            cartSegment.WriteOffAmount = SalesInvoice.WriteOffAmount;
            cartSegment.CreditsAppliedAmount = SalesInvoice.CreditsAppliedAmount;
            cartSegment.PendingAmount = SalesInvoice.PendingAmount;
            cartSegment.PaidAmount = SalesInvoice.PaymentAmount;
            return cartSegment;
        }

        /// <summary>
        /// Turns each invoice line into a catalogue Product, then overlays the invoice's
        /// quantities, prices, discounts, offers, modifiers, SKU, serial, conversion and matrix
        /// details. Lines whose product is not found are left out, and the rest keep the invoice
        /// order. Each line costs several awaited lookups.
        /// </summary>
        private async Task<List<Product>> GetProductsAsync(ObservableCollection<SaleProduct> saleProducts, Sale sale)
        {
            List<Product> products = new List<Product>();

            foreach (SaleProduct saleProduct in saleProducts)
            {
                OperationResult<Product> result = await new ProductRepositryAccess().GetProuctByEanCodeAsync(saleProduct.Id.ToString(System.Globalization.CultureInfo.InvariantCulture), Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false);
                if (!result.HasError && result.Result != null)
                {
                    Product temp = result.Result.ToModel();
                    // A missing line type is filled on the SaleProduct itself from the catalogue
                    // product type.
                    if (string.IsNullOrEmpty(saleProduct.Type))
                    {
                        saleProduct.Type = temp.ProductType;
                    }
                    temp.BillNo = saleProduct.BillNo;
                    temp.RowNo = saleProduct.RowNo;
                    // RowSeQ is set to the invoice RowNo so that GenerateSalePrintFields can match
                    // the row back to its line.
                    temp.RowSeQ = saleProduct.RowNo;
                    temp.ItemDiscountPercentage = saleProduct.ItemDiscountPercentage;
                    temp.ItemDiscountAmount = saleProduct.ItemDiscountAmount;
                    temp.StatusColumnVisibility = System.Windows.Visibility.Collapsed;

                    // For the restaurant vertical, the item discount fields are replaced with the
                    // line's bill discount values.
                    if (AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                    {
                        temp.ItemDiscountPercentage = saleProduct.BillDiscountPercentage;
                        temp.ItemDiscountAmount = saleProduct.BillDiscountAmount;
                    }

                    // With third-party login the sale's discount mode decides the field:
                    // percentage mode copies the line's percentage, and any other mode sets the
                    // amount to the sale-level TotalBillDiscountAmount. Otherwise a non-zero line
                    // bill amount selects the sale-level amount, and a zero amount selects the
                    // line's percentage.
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

                    if (!saleProduct.SelectedModifierOptions.IsNullOrEmpty())
                    {
                        temp.SelectedModifierOptions = saleProduct.SelectedModifierOptions;
                    }
                    // Modifier options, whether they came from the invoice or the catalogue, mark
                    // the price as edited.
                    if (!temp.SelectedModifierOptions.IsNullOrEmpty())
                    {
                        temp.IsPriceEditApplied = true;
                    }
                    temp.AdditionalRowProducts = GetAddRowProducts(saleProduct, temp, sale);
                    temp.TaxId = saleProduct.TaxId;
                    temp.Quantity = saleProduct.Quantity;
                    // A stored meters value of 0 becomes 1, so the price times quantity times
                    // meters amount is not zeroed.
                    temp.Meters = saleProduct.Meters == 0 ? 1 : saleProduct.Meters;
                    temp.SkuNo = saleProduct?.SkuNo;
                    // For tax-inclusive lines ("Y"), when gross amount is set to count as the
                    // price, the catalogue price is used; otherwise the invoice price. The SKU
                    // step below can replace this value again.
                    temp.EditedPrice = saleProduct.IsInclusiveTax == "Y" && AppSettings.WebReporter.CurrentBaseProduct.ConsiderGrossAmountAsPriceForInclusiveItems ? result.Result.Price : saleProduct.Price;
                    temp.PriceLevelId = saleProduct.PriceLevelId;
                    temp.RepCode = saleProduct.RepCode;
                    temp.RepCommision = saleProduct.RepCommision;
                    temp.IsFree = saleProduct.IsFree;
                    // Free lines get the Free offer type, which CalculateOfferAmount uses to add
                    // their offer price.
                    temp.OfferAppliedType = saleProduct.IsFree ? OfferType.Free : OfferType.None;
                    // A negative quantity marks the line as a return.
                    temp.IsReturn = saleProduct.Quantity < 0;
                    temp.Volume = saleProduct.VolumePerUnit;
                    temp.IsInclusiveTax = saleProduct.IsInclusiveTax;
                    temp.ItemDiscountAmountPerLitre = saleProduct.ProductDiscountAmountPerLitre;
                    temp.ItemPLDiscMode = saleProduct.PriceListItemDiscMode;
                    temp.DiscountMode = saleProduct.ItemDiscountMode;

                    OperationResult<Variant> variant = await new VariantAccess().GetVariantById(Model.Model.Model.SyncHelper.SyncEngine, saleProduct.VariantId);
                    temp.SelectedVariant = variant.Result;

                    // A remark that is not blank is shown with a "Note: " prefix; otherwise the
                    // remark row is hidden.
                    if (!string.IsNullOrEmpty(saleProduct.Remark) && !string.IsNullOrWhiteSpace(saleProduct.Remark))
                    {
                        temp.ItemRemarks = saleProduct.Remark;
                        temp.ItemRemarksDetails = "Note: " + saleProduct.Remark;
                        temp.SaleCartItemRemarksVisiblity = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        temp.ItemRemarksDetails = string.Empty;
                        temp.SaleCartItemRemarksVisiblity = System.Windows.Visibility.Collapsed;
                    }

                    temp.OfferCode = saleProduct.OfferCode;
                    OfferRepositry offerRepositry = new OfferRepositry();
                    // A positive offer code marks the offer as applied. The offer name is set only
                    // when the lookup returns a non-empty name.
                    if (saleProduct.OfferCode > 0)
                    {
                        temp.IsOfferApplied = true;
                        var offerResult = await offerRepositry.GetOfferNameByOfferId(saleProduct.OfferCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (offerResult != null && !offerResult.HasError && !string.IsNullOrEmpty(offerResult.Result))
                        {
                            temp.SaleCartSpecialOfferName = offerResult.Result;
                        }
                    }

                    temp.SchemeitemOfferCode = saleProduct.SchemeitemOfferCode;
                    temp.SpecialOfferItemDiscountAmount = saleProduct.OfferItemDiscountAmount;
                    temp.SpecialOfferItemDiscountPercentage = saleProduct.OfferItemDiscountPercent;

                    // A scheme code gives the scheme offer's name. Without one, any scheme
                    // discount amount or percent is labelled "Flat Offer".
                    if (saleProduct.SchemeitemOfferCode > 0)
                    {
                        var offerResult = await offerRepositry.GetOfferNameByOfferId(saleProduct.SchemeitemOfferCode, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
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

                    // A non-zero special discount per volume marks the special offer as manually
                    // applied.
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

                    // The Unicode name is marked as mapped only when a non-empty name is returned.
                    var productUniCodeOperationResult = await Model.Model.SearchViewModel.ProductAccess.GetProductUniCodeName(temp.Id,
                        Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                    if (productUniCodeOperationResult != null && !productUniCodeOperationResult.HasError && !string.IsNullOrEmpty(productUniCodeOperationResult.Result))
                    {
                        temp.UnicodeName = productUniCodeOperationResult.Result;
                        temp.IsUnicodeMapped = true;
                    }
                    else
                    {
                        temp.IsUnicodeMapped = false;
                    }

                    if (temp.PriceLevelId > 0)
                    {
                        var resultPriceLevel = await new PriceLevelAccess().GetPriceLevelByIdAsync(temp.PriceLevelId, Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None, false);
                        if (resultPriceLevel != null && !resultPriceLevel.HasError && resultPriceLevel.Result != null)
                        {
                            temp.PriceLevelName = resultPriceLevel.Result.Name;
                        }
                    }

                    OperationResult<Product> productResult = new OperationResult<Product>();
                    // Child products take their SKU details from the parent item. If the parent is
                    // not found, the catalogue SKUs are kept.
                    if (temp.PreparationStatus == "Child")
                    {
                        productResult = await Model.Model.SearchViewModel.ProductAccess.GetProuctByIdAsync(temp.ParentItemCode,
                        Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (productResult?.Result != null)
                        {
                            temp.SkuDetails = productResult.Result.SkuDetails.ToList();
                        }
                    }
                    temp.PricePickedFrom = saleProduct.PricePickedFrom;

                    // With a SKU matching the invoice's SkuNo, price, MRP, cost, stock and barcode
                    // come from that SKU, and the price is the edited price chosen above. Without
                    // a match, or without any SKUs, price, edited price and MRP come from the
                    // invoice line.
                    if (temp?.SkuDetails.Count > 0)
                    {
                        var skuDetail = temp?.SkuDetails?.FirstOrDefault(i => saleProduct.SkuNo == i.SkuNo);
                        if (skuDetail != null)
                        {
                            temp.SkuNo = skuDetail.SkuNo;
                            temp.SupplierName = skuDetail.SupplierName;
                            temp.Price = temp.EditedPrice;
                            temp.Mrp = skuDetail.Mrp;
                            temp.Cost = skuDetail.Cost;
                            temp.Stock = skuDetail.StockQuantity;
                            temp.MinSellingPrice = skuDetail.MinSellingPrice;
                            temp.BarCode = skuDetail.BarCode;
                            temp.SkuDetail = skuDetail;
                            temp.CostWithoutTax = skuDetail.CostWithoutTax;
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

                    // This runs after the SKU step, so a free line always ends with an edited
                    // price of 0 unless the online-order step below changes it.
                    if (temp.IsFree)
                    {
                        temp.EditedPrice = 0;
                        temp.IsPriceEditApplied = true;
                    }
                    // For serialized products, a catalogue serial detail whose AId appears in the
                    // invoice's serial rows for this row is used. Failing that, one is built from
                    // the invoice's serial row for the line, with AId 0 and an empty serial number
                    // when there is none.
                    if (temp.ProductType.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "SERIALIZED" && SalesInvoice.SerialDetails != null)
                    {
                        var serialNumberDetail = temp?.SerialNumberDetailsInternal?.FirstOrDefault(j =>
                            SalesInvoice.SerialDetails.Any(i => i.AId == j.AId && i.RowNo == temp.RowNo));
                        if (serialNumberDetail != null)
                        {
                            temp.SerialNumber = serialNumberDetail;
                        }
                        else
                        {
                            temp.SerialNumber = new SerialNumberDetail()
                            {
                                AId = SalesInvoice.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.AId ?? 0,
                                ItemId = saleProduct.Id,
                                Price = saleProduct.Price,
                                SerialNo1 = SalesInvoice.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.SerialNumber ?? string.Empty,
                            };
                        }
                    }
                    // The conversion list always starts with a "None" entry (id 0, rate 0). The
                    // invoice's conversion is selected by name only when its ConversionId is
                    // non-zero and that name is in the list.
                    if (temp != null && temp.ConversionApplicable)
                    {
                        var conversionMapping = await new ConversionRepositryAccess().GetConversionMappingAsync(temp.Id, Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);
                        if (conversionMapping is not null && !conversionMapping.HasError && conversionMapping.Result is not null && conversionMapping.Result.Any())
                        {
                            temp.ConversionMappings = new List<ConversionMapping>();
                            temp.ConversionMappings.Add(new ConversionMapping() { Id = 0, Name = "None", Rate = 0 });
                            temp.ConversionMappings.AddRange(conversionMapping.Result?.Select(i => i.ToModel()));
                            if (saleProduct.ConversionId != 0 && temp.ConversionMappings.Any(i => i.Name == saleProduct.ConversionName))
                            {
                                temp.SelectedConversion = temp.ConversionMappings.FirstOrDefault(i => i.Name == saleProduct.ConversionName);
                                temp.NotAppliedConversion = true;
                            }
                        }
                    }                    
                    // The matrix detail for the line's row is fetched directly first. Failing
                    // that, it is rebuilt from category data with ItemId set to the line's
                    // product. Either way its display string is then computed.
                    if (sale != null && sale.MatrixDetails != null && sale.MatrixDetails.Any(i => i.RowNo == saleProduct.RowNo))
                    {
                        var saleMatrix = sale.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                        var matrixDetailResult = await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(saleMatrix, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                        if (matrixDetailResult != null && !matrixDetailResult.HasError && matrixDetailResult.Result != null)
                        {
                            temp.MatrixDetail = matrixDetailResult.Result;
                            var matrixValueOperation = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (matrixValueOperation != null && !matrixValueOperation.HasError && matrixValueOperation.Result != null)
                            {
                                temp.MatrixDetailValue = matrixValueOperation.Result;
                            }
                        }
                        else
                        {
                            var matrixDetail = await new CategoryRepositryAccess().GetMatrixDetailFromSaleMatrixDetailAsync(saleMatrix, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                            if (!matrixDetail.HasError)
                            {
                                MatrixDetail tempMatrix = matrixDetail.Result;
                                tempMatrix.ItemId = saleProduct.Id;
                                temp.MatrixDetail = tempMatrix;
                                var matrixValueOperation = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                                if (matrixValueOperation != null && !matrixValueOperation.HasError && matrixValueOperation.Result != null)
                                {
                                    temp.MatrixDetailValue = matrixValueOperation.Result;
                                }
                            }
                        }
                    }
                    // With online orders, the edited price is set to the variant's selling price
                    // plus the modifier prices, replacing every earlier price choice, including
                    // the 0 for free lines.
                    if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders)
                    {
                        temp.EditedPrice = temp.SelectedVariant.Selling + Model.GetSelectedModifierPrice(saleProduct, temp, sale);
                        temp.ShowcasePrice = DoubleHelper.RoundedStringWithCurrency(temp.EditedPrice);
                        temp.IsPriceEditApplied = true;
                    }
                    products.Add(temp);
                }
            }
            return products;
        }

        /// <summary>
        /// Gives the product a new list with one entry, name and price, for each sale modifier
        /// whose ItemRowNo equals the line's RowNo. It returns that same list, which the caller
        /// assigns back to the same property.
        /// </summary>
        private List<AdditionalRowProduct> GetAddRowProducts(SaleProduct SOProduct, Product product, Sale sale)
        {
            product.AdditionalRowProducts = new List<AdditionalRowProduct>();
            if (!ListHelper.IsNullOrEmpty(sale.Modifiers))
            {
                foreach (var item in sale.Modifiers.Where(a => a.ItemRowNo == SOProduct.RowNo))
                {
                    product.AdditionalRowProducts.Add(new AdditionalRowProduct() { Name = item.Name, Amount = item.Price });
                }
            }
            return product.AdditionalRowProducts;
        }

        /// <summary>
        /// Both the success toast and the try-again toast are hidden after the delay, whichever of
        /// them was shown.
        /// </summary>
        public async Task HideTextBlockAfterDelayAsync(int delayMilliseconds)
        {
            await Task.Delay(delayMilliseconds);

            Model.ToastMsgVisibility = System.Windows.Visibility.Collapsed;
            Model.TryAgainToast = System.Windows.Visibility.Collapsed;
        }
    }
}
