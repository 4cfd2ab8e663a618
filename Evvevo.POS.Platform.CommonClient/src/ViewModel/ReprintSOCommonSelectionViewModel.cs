/*
 * Backs the reprint screen for one saved sales order: it loads the order into a fresh sales-order
 * cart, shows it, and offers reprint, print preview, cancel and edit. LoadSaleView runs LoadSale,
 * which rebuilds the cart from the order (customer, salesman, cart-level charges and discounts,
 * then each line as a catalogue Product). LoadSaleCartSuccess then rejects orders with a null or
 * "Cancelled" status, or shows the selection view and recomputes totals and tax.
 * GenerateSalePrintFields copies the recomputed cart and grid values back onto Sale and its
 * SaleProducts entries, so preview and reprint print current figures. Cancel and edit each check
 * the same four blocking conditions on Sale, then call CancelSalesOrder or switch the sales screen
 * into order-edit mode. State is shared through base.Model.Model, whose cart segment, bill grid
 * and totals view model each step reads and overwrites.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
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
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// View model for the detail pane of a single SalesOrderCommon. base.Model is the parent
    /// ReprintViewModel, and base.Model.Model is the object whose cart segment, bill grid, totals
    /// and customer views this class fills and drives.
    /// </summary>
    public class ReprintSOCommonSelectionViewModel : ViewModelBase<ReprintViewModel>
    {
        /// <summary>
        /// Line view of Sale.Products. It is rebuilt in the constructor and again in LoadSale, and
        /// GenerateSalePrintFields matches its entries by RowNo and Id.
        /// </summary>
        private ObservableCollection<SalesOrderCommonProduct> saleProducts;
        private ICommand reprintClickCommand;
        private ICommand salesPreviewClickCommand;
        private string uiBillDiscountAmount;
        private string uiBillDiscountPercentage;
        private ExportOptionViewModel exportOptionViewModel;
        private ICommand sOCancelClickCommand;
        private Visibility salesorderCancel;
        private ICommand sOEditClickCommand;
        private Visibility salesorderEdit;
        /// <summary>
        /// The four visibility fields start collapsed. CustomerBinding and BuildSalesMan only ever
        /// switch the customer, address and salesman rows to Visible, never back. ShowDONumber is
        /// decided once, in the constructor.
        /// </summary>
        private Visibility isAvailableAddress = Visibility.Collapsed;
        private Visibility isAvailableCustomerDetails = Visibility.Collapsed;
        private Visibility showDONumber = Visibility.Collapsed;
        private Visibility showSalesMan = Visibility.Collapsed;

        /// <summary>
        /// Captures the order and sets the DoNumber, cancel and edit visibilities from the order
        /// and configuration. Products are copied one by one into a new ObservableCollection, so a
        /// null or empty product list gives an empty collection rather than null. LoadSale repeats
        /// this copy after it replaces the sales model.
        /// </summary>
        public ReprintSOCommonSelectionViewModel(ReprintViewModel model, SalesOrderCommon sale)
            : base(model)
        {
            this.Sale = sale;
            // This grid belongs to the sales model present at construction. LoadSale replaces that
            // model and re-reads the grid from the new one.
            BillGridViewModel = base.Model.Model.BillGridViewModel;
            ShowDONumber = string.IsNullOrEmpty(sale.DoNumber) ? Visibility.Collapsed : Visibility.Visible;
            // Cancel and edit buttons are shown or hidden purely from configuration flags; the
            // order's own state is only checked when they are clicked.
            SalesorderCancel = AppSettings.WebReporter.ConfigurationFactory.SalesOrderCancel ? Visibility.Visible : Visibility.Collapsed;
            SalesorderEdit = AppSettings.WebReporter.ConfigurationFactory.SalesOrderEdit ? Visibility.Visible : Visibility.Collapsed;
            var saleProductList = sale?.Products;
            ObservableCollection<SalesOrderCommonProduct> saleProductsTemp = new ObservableCollection<SalesOrderCommonProduct>();
            if (saleProductList != null && saleProductList.Count > 0)
            {
                foreach (var saleProduct in saleProductList)
                {
                    saleProductsTemp.Add(saleProduct);
                }
            }

            SaleProducts = saleProductsTemp;
        }

        public BillGridLibViewModel BillGridViewModel { get; set; }

        /// <summary>
        /// A new instance is created on every PerformReprint call, before the server-printer check.
        /// </summary>
        public ReprintProcessorAccess ReprintProcessorAccess { get; set; }

        public Visibility ShowDONumber
        {
            get
            {
                return showDONumber;
            }

            set
            {
                showDONumber = value;
                OnPropertyChanged("ShowDONumber");
            }
        }

        public Visibility SalesorderCancel
        {
            get
            {
                return salesorderCancel;
            }

            set
            {
                salesorderCancel = value;
                OnPropertyChanged("SalesorderCancel");
            }
        }

        public Visibility SalesorderEdit
        {
            get
            {
                return salesorderEdit;
            }

            set
            {
                salesorderEdit = value;
                OnPropertyChanged("SalesorderEdit");
            }
        }

        /// <summary>
        /// These customer strings raise no change notification. CustomerBinding fills them during
        /// LoadSale, before LoadSaleCartSuccess creates the view, so they are already set when the
        /// view is built.
        /// </summary>
        public string CustomerName { get; set; }

        public string CustomerMobile { get; set; }

        public string CustomerEmail { get; set; }

        public string CustomerAddress1 { get; set; }

        public string CustomerAddress2 { get; set; }

        public string CustomerAddressDetails { get; set; }

        public string CustomerDetails { get; set; }

        /// <summary>
        /// Set in ToAssignCartValues from Sale.OrderDate, formatted with the invariant culture.
        /// </summary>
        public string ReprintOrderDate { get; set; }

        public SalesOrderCommon Sale { get; set; }

        /// <summary>
        /// Each command is created on first access and reused after that.
        /// </summary>
        public ICommand ReprintClickCommand => reprintClickCommand ?? (reprintClickCommand = new RelayCommand(ReprintClick));

        public ICommand PrintPreviewClickCommand => salesPreviewClickCommand ?? (salesPreviewClickCommand = new RelayCommand(PrintPreviewClick));

        public ICommand SOCancelClickCommand => sOCancelClickCommand ?? (sOCancelClickCommand = new RelayCommand(SOCancelClick));

        public ICommand SOEditClickCommand => sOEditClickCommand ?? (sOEditClickCommand = new RelayCommand(SOEditClick));

        public ExportOptionViewModel ExportOptionViewModel
        {
            get
            {
                return exportOptionViewModel;
            }

            set
            {
                exportOptionViewModel = value;
                OnPropertyChanged("ExportOptionViewModel");
            }
        }

        public ObservableCollection<SalesOrderCommonProduct> SaleProducts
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
        /// True when ToAssignCartValues stored a positive bill discount percentage or amount in
        /// BillDiscount. It is computed on each read and raises no change notification.
        /// </summary>
        public bool IsBillDiscountApplied => base.Model.Model.BillDiscount > 0.0;

        public string UiBillDiscountAmount
        {
            get
            {
                return uiBillDiscountAmount;
            }

            set
            {
                uiBillDiscountAmount = value;
                OnPropertyChanged("UiBillDiscountAmount");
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
                OnPropertyChanged("UiBillDiscountPercentage");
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
                OnPropertyChanged("IsAvailableCustomerDetails");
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
                OnPropertyChanged("IsAvailableAddress");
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
                OnPropertyChanged("ShowSalesMan");
            }
        }

        /// <summary>
        /// Holds the Description from the last cancel call; BillCancelSuccess shows it when the
        /// cancel fails.
        /// </summary>
        public string BillCancelFailed { get; set; }

        /// <summary>
        /// Starts the load by handing LoadSale to ExecuteAsync with the "Fetching Transaction
        /// details" message. ShowWindowHelper.ShowError receives exceptions, and
        /// LoadSaleCartSuccess receives LoadSale's bool result.
        /// </summary>
        public async Task LoadSaleView()
        {
            IsBusy = false;
            ExecuteAsync(token => LoadSale(token), null, ex => ShowWindowHelper.ShowError(ex), null, LoadSaleCartSuccess, true, true, "Fetching Transaction details", false, null, false, null);
        }

        /// <summary>
        /// Shows an on-screen preview of the order. When selection at every print is enabled, no
        /// profile is looked up. Otherwise a sales-order print profile that is empty or "0" blocks
        /// the preview and offers the configuration screen instead.
        /// </summary>
        public async void PrintPreviewClick()
        {
            string profile = AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime ? string.Empty : base.Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.GetProfileCode(CartType.SalesOrder, false);
            try
            {
                // Example: PrintingSelectionAtEveryTime is false and GetProfileCode returns "0".
                // The warning appears, a Yes answer opens the configuration view with category 3
                // selected, and nothing is previewed.
                if (!AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime && (string.IsNullOrEmpty(profile) || profile == "0"))
                {
                    bool isRestrictView = false;
                    DialogResult dialogResult = AlertHelper.PrintPreviewConfigEnableWarning(!isRestrictView);

                    if (!isRestrictView && dialogResult == DialogResult.Yes)
                    {
                        base.Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(base.Model.Model.Model.Content);
                        base.Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                    }
                }
                else
                {
                    // Refreshes Sale's print fields from the current cart before the document is
                    // built, so the preview shows the recomputed totals.
                    if (Sale != null)
                    {
                        GenerateSalePrintFields(base.Model.Model.CartSegment);
                    }

                    // Header rule: a missing HeaderBillTypeName gives "Invoice - Copy". "Tax
                    // Invoice" becomes "Tax Invoice - Copy", and a name already containing " -
                    // Copy" is kept unchanged, so repeated previews never stack the suffix.
                    var invoiceTypeHeader = string.IsNullOrEmpty(Sale?.HeaderBillTypeName) ? "Invoice - Copy" : Sale?.HeaderBillTypeName + (Sale.HeaderBillTypeName.Contains(" - Copy") ? string.Empty : " - Copy");
                    // Failures reported through HasError are shown from the result. Anything
                    // thrown is handled by the catch below.
                    var result = await base.Model.Model.GetFlowDocument(Sale, CancellationToken.None, invoiceTypeHeader, CartType.SalesOrder, false, false);
                    if (result.HasError)
                    {
                        ClientException.ShowError(result.InternalException, null);
                    }
                    else
                    {
                        base.Model.Model.ShowPrintPreview(result.Result, "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is wrapped, logged and shown, and the preview is not displayed.
                // This includes a FormatException from parsing OrderDate in
                // GenerateSalePrintFields.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException, null);
            }
        }

        /// <summary>
        /// Copies the recomputed cart and bill-grid values onto Sale and into the SaleProducts
        /// entries, so printing uses them. It must run after the grid items and cart totals exist;
        /// LoadSaleCartSuccess calls it only after the tax split-up. Preview and reprint call it
        /// again each time, so values always come from the cart as it is at that moment.
        /// </summary>
        public void GenerateSalePrintFields(CartSegment cart)
        {
            SalesOrderCommonBuilderAccess salesOrderCommonBuilderAccess = new SalesOrderCommonBuilderAccess();
            Sale.UserName = AppSettings.WebReporter.CustomerId;
            Sale.TotalPriceWithoutTax = cart.TotalPriceWithoutTax;
            // OrderTime keeps only the time of day from OrderDate. An OrderDate that does not
            // match "yyyy-MM-dd HH:mm:ss" throws FormatException out of this method, and an empty
            // one gives an empty OrderTime.
            Sale.OrderTime = !string.IsNullOrEmpty(Sale.OrderDate) ? DateTime.ParseExact(Sale.OrderDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToString("HH:mm:ss") : string.Empty;
            Sale.Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization;
            // BillTypeName is fixed, while HeaderBillTypeName comes from the builder. The copy
            // headers in preview and reprint are derived from this header name.
            Sale.BillTypeName = "Retail Invoice";
            Sale.HeaderBillTypeName = salesOrderCommonBuilderAccess.GetHeaderBillTypeName(true);
            Sale.Taxes = salesOrderCommonBuilderAccess.BuildTaxes(cart);
            Sale.ProductTaxes = salesOrderCommonBuilderAccess.BuildProductTaxes(base.Model.Model.BillGridViewModel.ModelBillItem, cart);
            // The tax summaries are built from the Taxes and ProductTaxes assigned just above, so
            // these lines must stay after those two Build calls.
            Sale.TotalSaleTaxSummary = salesOrderCommonBuilderAccess.BuildTotalSaleTaxSummary(Sale.Taxes?.ToList(), Sale.TaxType);
            Sale.SaleTaxSummary = salesOrderCommonBuilderAccess.BuildSaleTaxSummary(Sale.ProductTaxes?.ToList(), Sale.TaxType);
            // The rep name stays empty unless the cart's salesman is a SalesMan instance.
            Sale.RepName = (cart.SalesMan != null && cart.SalesMan is SalesMan) ? (cart.SalesMan as SalesMan).Name : string.Empty;
            Sale.RoundOffAmount = cart.RoundOffAmount;
            Sale.TotalProducts = cart.TotalProduct;
            // When the cart has an offer applied, bill discount amount and percentage print as 0.
            // The item discount total prints as 0 when any grid item has an offer applied.
            // Example: one of three items has IsOfferApplied set, so TotalItemDiscountAmount
            // prints 0 even though the cart holds a value.
            Sale.TotalBillDiscountAmount = cart.IsOfferApplied ? 0 : cart.TotalBillDiscountAmount;
            Sale.TotalBillDiscountPercentage = cart.IsOfferApplied ? 0 : cart.BillDiscountPercentage;
            Sale.TotalItemDiscountAmount = IsItemOfferApplied(base.Model.Model.BillGridViewModel.ModelBillItem) ? 0 : cart.TotalItemDiscountAmount;
            Sale.TotalTaxAmount = cart.TotalTaxAmount;
            Sale.TotalPriceWithoutTax = cart.TotalPriceWithoutTax;
            // A customer list is built from the cart only when the order carried none.
            if (ListHelper.IsNullOrEmpty(Sale.Customers))
            {
                Sale.Customers = salesOrderCommonBuilderAccess.BuildCustomer(cart, new GstStateMaster() { Name = "" });
            }
            // When the cart holds a Customer, its address and identity fields overwrite the
            // order's first customer. The list is then replaced by that single entry, so any
            // further order customers are dropped.
            if (!ListHelper.IsNullOrEmpty(Sale.Customers) && (object)cart.Customer != null && cart.Customer is Customer customer)
            {
                SalesOrderCommonCustomer saleCustomer = Sale.Customers.FirstOrDefault();
                saleCustomer.Pincode = customer.Pincode;
                saleCustomer.Street = customer.StreetName;
                saleCustomer.District = customer.DistrictName;
                saleCustomer.CustomerCode = customer.CustomerCode;
                saleCustomer.Address3 = customer.Address3;
                saleCustomer.City = customer.City;
                saleCustomer.ContactPerson = customer.ContactName;
                saleCustomer.CID = customer.CID;
                Sale.Customers = new List<SalesOrderCommonCustomer>() { saleCustomer };
            }
            // Only grid items whose RowNo and Id both match a SaleProducts entry are written back.
            // Unmatched entries on either side keep their values.
            foreach (var product in base.Model.Model.BillGridViewModel.ModelBillItem)
            {
                var saleProduct = SaleProducts.FirstOrDefault(i => i.RowNo == product.RowNo && i.Id == product.Id);
                if (saleProduct != null)
                {
                    var quantity = product.Quantity;
                    var conversionQuantity = product.SelectedConversion == null ? quantity : quantity * product.ConversionFactor;
                    // Amount is edited price times quantity times meters. Example: EditedPrice 20,
                    // Quantity 3 and Meters 1 give 60. GetProductsAsync turns a stored Meters of 0
                    // into 1, so plain items are not zeroed.
                    var amount = product.EditedPrice * (quantity * product.Meters);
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
                    // A line prints as free when it is flagged free or when its applied offer type
                    // is Free.
                    saleProduct.IsFree = product.IsFree || (product.IsOfferApplied && product.OfferAppliedType == OfferType.Free);
                    saleProduct.OfferItemDiscountAmount = product.SpecialOfferItemDiscountAmount;
                    saleProduct.OfferItemDiscountPercent = product.SpecialOfferItemDiscountPercentage;
                    saleProduct.FlatOfferItemDiscountAmount = product.FlatOfferItemDiscountAmount;
                    saleProduct.FlatOfferItemDiscountPercentage = product.FlatOfferItemDiscountPercentage;
                    saleProduct.OfferBillDiscountAmount = product.ItemSpecialBillDiscountAmount;
                    saleProduct.OfferBillDiscountPercent = product.ItemSpecialBillDiscountPercentage;
                    saleProduct.ItemSchemeOfferAmount = product.SchemeOfferItemDiscountAmount;
                    saleProduct.ItemSchemeOfferAmountPerVolume = product.SchemeOfferItemDiscountAmountPerVolume;
                    saleProduct.ItemSpecialOfferAmountPerVolume = product.SpecialOfferItemDiscountAmountPerVolume;
                    saleProduct.ItemSchemeOfferPercent = product.SchemeOfferItemDiscountPercentage;
                    saleProduct.SchemeofferCode = product.SchemeitemOfferCode;
                    saleProduct.BillSchemeOfferAmount = product.ItemSchemeBillDiscountAmount;
                    saleProduct.BillSchemeOfferPercent = product.ItemSchemeBillDiscountPercentage;
                    // OfferCode prints as 0 unless an offer is applied to the item.
                    saleProduct.OfferCode = product.IsOfferApplied ? product.OfferCode : 0;
                    saleProduct.TaxAmount = product.Tax;

                    // Conversion rate and factor are overwritten only when a conversion is
                    // selected; otherwise the order's stored values remain.
                    if (product.SelectedConversion != null)
                    {
                        saleProduct.ConversionRate = product.SelectedConversion.Rate;
                        saleProduct.ConversionFactor = product.ConversionFactor;
                    }

                    if (product.SkuDetail?.ExpiresAt != null)
                    {
                        // Expiry comes from the item's matched SKU. It is converted to local time
                        // and formatted in the same pattern OrderDate is parsed with.
                        saleProduct.ExpiryDate = DateHelper.FormatDate(product.SkuDetail.ExpiresAt.ToLocalTime(), "yyyy-MM-dd HH:mm:ss");
                    }
                }
            }
        }

        /// <summary>
        /// With DefaultExport configured as "None", the user is asked to configure an export and
        /// nothing is printed.
        /// </summary>
        public async void ReprintClick()
        {
            if (ConfigFileResolver.ConfigInfo.DefaultExport == "None")
            {
                AlertHelper.ConfigureExportAlert();
                return;
            }
            PerformReprint(new OperationResult<bool> { Result = true });
        }

        /// <summary>
        /// Returns true when any product has IsOfferApplied set. A null sequence makes Where throw
        /// ArgumentNullException; that exception, like any other, is logged and yields false.
        /// </summary>
        private bool IsItemOfferApplied(IEnumerable<Product> products)
        {
            bool status = false;
            try
            {
                List<Product> productsFiltered = products.Where(i => i.IsOfferApplied == true).ToList();
                if (productsFiltered.Any())
                {
                    status = true;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            return status;
        }

        /// <summary>
        /// Reprints the order by one of two routes. Server-targeted printing stops with an alert
        /// before anything else runs. Otherwise the print fields are refreshed, and then the export
        /// route or the reprint request route is chosen by the check below.
        /// </summary>
        private async void PerformReprint(OperationResult<bool> operationResult)
        {
            ReprintProcessorAccess = new ReprintProcessorAccess();
            // OrderNo is written without trailing zeros or group separators in the invariant
            // culture, so the decimal point does not depend on machine settings. Example: 1052
            // gives "1052" and 12.50 gives "12.5".
            var saleId = Sale.OrderNo.ToString("0.################", CultureInfo.InvariantCulture) ?? string.Empty;
            if (ConfigFileResolver.ConfigInfo.TargetPrinter == TargetPrinter.Server)
            {
                AlertHelper.ReprintThroughServerRestrictions();
                return;
            }
            var data = new Evvevo.POS.CoreHelper.HelperModels.Reprint() { DisableAutocut = 0, PrintNo = saleId, CounterName = AppSettings.WebReporter.RegisterName };
            // This fresh ExportOptionViewModel only supplies AvailableTypes and the Export call
            // for this reprint. It is separate from the ExportOptionViewModel property set in
            // LoadSaleCartSuccess.
            ExportOptionViewModel exportOptionViewModel = new ExportOptionViewModel(base.Model.Model);
            if (Sale != null)
            {
                GenerateSalePrintFields(base.Model.Model.CartSegment);
            }
            // The export route needs all three: a local target printer, at least one available
            // export type, and a non-empty DefaultExport. If any is missing, the reprint request
            // goes to ReprintProcessorAccess instead.
            if (ConfigFileResolver.ConfigInfo.TargetPrinter.IsLocalPrint() && exportOptionViewModel?.AvailableTypes != null && exportOptionViewModel.AvailableTypes.Any() && !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo?.DefaultExport))
            {
                // Same copy-header rule as the preview, but a missing header falls back to "Sales
                // Order - Copy". The export type used is the one whose UniqueName equals
                // DefaultExport.
                var invoiceTypeHeader = string.IsNullOrEmpty(Sale?.HeaderBillTypeName) ? "Sales Order - Copy" : Sale?.HeaderBillTypeName + (Sale.HeaderBillTypeName.Contains(" - Copy") ? string.Empty : " - Copy");
                exportOptionViewModel.Export(exportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, CartType.SalesOrder, base.Model.Model.GetHelperSale(Sale, invoiceTypeHeader), false, true, false);
            }
            else
            {
                // TriggerReprint runs inside Task.Run with the ExecuteAsync token. Its
                // OperationResult<bool> goes to ReprintSuccess, and exceptions go to ShowError.
                ExecuteAsync(async token => await Task.Run(() => ReprintProcessorAccess.TriggerReprint(data, token)), ReprintSuccess, ShowWindowHelper.ShowError, null, null, true, true, Evvevo.POS.Core.Properties.Resources.WPF_Shared_Task_InProgress, false, null, false, null);
            }
        }

        /// <summary>
        /// A false Result counts as failure even without HasError, and the error box shows whatever
        /// InternalException the result carries. Only Result true with no error gives the success
        /// message.
        /// </summary>
        private void ReprintSuccess(OperationResult<bool> operationResult)
        {
            if (!operationResult.Result || operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException, null);
            }
            else
            {
                ShowWindowHelper.ShowMessage(Evvevo.POS.Core.Properties.Resources.Reprint, Evvevo.POS.Core.Properties.Resources.Transaction_Successful, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "");
            }
        }

        /// <summary>
        /// Builds a fresh sales-order cart from Sale, in order: cart identity, customer, salesman,
        /// product list, cart-level values, then bill items. ToAssignCartValues sums SaleProducts,
        /// so the list must be rebuilt before it runs. Any exception clears IsBindItemRunning and
        /// returns false, which LoadSaleCartSuccess reports as an error.
        /// </summary>
        private async Task<bool> LoadSale(CancellationToken token)
        {
            try
            {
                // ToCreateNewSales yields a new model for a sales-order cart, and every later step
                // works on it through base.Model.
                base.Model = base.Model.ToCreateNewSales(CartType.SalesOrder);
                // Re-read because the grid captured in the constructor belongs to the replaced
                // model. Without this, the bill items would be written to the old grid.
                BillGridViewModel = base.Model.Model.BillGridViewModel;
                bool isValidGuid = false;
                if (!string.IsNullOrEmpty(Sale.ClientUID))
                    isValidGuid = Guid.TryParse(Sale.ClientUID, out Guid guid);
                // The cart keeps the order's ClientUID when it parses as a GUID. An empty or
                // unparsable ClientUID, such as "abc", gets a new random GUID instead, so the cart
                // always has an id.
                base.Model.Model.CartSegment = string.IsNullOrEmpty(Sale.ClientUID) || isValidGuid == false ? new CartSegment(Guid.NewGuid()) : new CartSegment(new Guid(Sale.ClientUID));
                // Marks the cart as being on the print screen; SOEditClick clears this flag before
                // editing.
                base.Model.Model.CartSegment.IsPrintScreen = true;
                // CustomerBinding logs and absorbs its own exceptions, so a customer lookup error
                // does not fail the load.
                bool result = await CustomerBinding(token);
                await BuildSalesMan(Sale.SalesmanId);
                var saleProductList = Sale?.Products;
                ObservableCollection<SalesOrderCommonProduct> saleProductsTemp = new ObservableCollection<SalesOrderCommonProduct>();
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
                    base.Model.Model.CartSegment = ToAssignCartValues(base.Model.Model.CartSegment, Sale);
                    BillGridViewModel.BillItem = await GetProductsAsync(SaleProducts, Sale);
                    // Offers flagged DontApply are removed in place, then bill-type multiple
                    // offers are filtered out, leaving item-level ones. A null list stays null.
                    BillGridViewModel.MultipleOfferList?.RemoveAll(i => i.DontApply);
                    BillGridViewModel.MultipleOfferList = BillGridViewModel.MultipleOfferList?.Where(i => i.MultipleOffertype != MultipleOffertype.Bill)?.ToList();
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
        /// Creates a new TabViewContentViewModel, then looks up the order's salesman by id. When
        /// one is found, the salesman row is shown only if its name is non-empty, and the salesman
        /// is bound into the cart's salesman view. A missing or failed lookup leaves ShowSalesMan
        /// collapsed and binds nothing.
        /// </summary>
        private async Task BuildSalesMan(Int64 salesManCode)
        {
            base.Model.Model.TabViewContentViewModel = new TabViewContentViewModel(base.Model.Model);
            var saleMan = new SalesManRepositryAccess();
            var salesMan = await saleMan.GetSalesManByIdAsync(salesManCode, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            if (salesMan != null && !salesMan.HasError && salesMan.Result != null)
            {
                ShowSalesMan = !string.IsNullOrEmpty(salesMan.Result.Name) ? Visibility.Visible : Visibility.Collapsed;
                SalesMan salesMan1 = salesMan.Result;
                // RepCommision is kept only when CommissionType is exactly "None" (ordinal,
                // case-sensitive). Any other type, including null, sets it to 0 before binding.
                salesMan1.RepCommision = "None".Equals(salesMan1.CommissionType, StringComparison.Ordinal) ? salesMan1.RepCommision : 0;
                await base.Model.Model.SalesManViewModel.BindViewCart(salesMan1);
            }
        }

        /// <summary>
        /// Resolves the order's first customer into a full Customer for the cart and fills the
        /// display strings. The cart customer is cleared first, so one from an earlier load cannot
        /// remain when the order has none. Returns true also when the order has no customers, and
        /// false only when an exception was caught and logged.
        /// </summary>
        private async Task<bool> CustomerBinding(CancellationToken token)
        {
            try
            {
                base.Model.Model.CartSegment.Customer = null;
                if (Sale.Customers != null && Sale.Customers.Any())
                {
                    SalesOrderCommonCustomer saleCustomer = Sale.Customers.FirstOrDefault();
                    Customer customerTemp = new Customer()
                    {
                        Id = saleCustomer.CustomerId,
                        Name = saleCustomer.Name,
                        Mobile = saleCustomer.Mobile,
                        Email = saleCustomer.Email,
                        Address1 = saleCustomer.Address1,
                        Address2 = saleCustomer.Address2,
                    };
                    // Live fetching is used only when the app type enables it and the connection
                    // check against WebReporterLink passes. Otherwise the local store is searched
                    // by customer id or mobile.
                    bool fetchLiveCustomer = AppSettings.WebReporter.AppType.LiveCustomerFetching && await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink, 2);
                    OperationResult<Customer> customerResult = fetchLiveCustomer ? await new CustomerBuildHelperAccess().GetLiveCustomerAsync(customerTemp, base.Model.Model.Model.SyncHelper.SyncEngine, token) : await new CustomerRepositryAccess().GetCustomerIdORMobileBySearchAsync(customerTemp.Id, customerTemp.Mobile, base.Model.Model.Model.SyncHelper.SyncEngine, token, false);
                    if (customerResult != null && customerResult.Result != null)
                    {
                        Customer customer = customerResult.Result;
                        // StateCode and IsGstExempted are taken from the order, not from the
                        // looked-up record, so the cart's tax treatment follows the saved order.
                        customer.StateCode = saleCustomer.StateCode;
                        customer.IsGstExempted = saleCustomer.IsGstExempted;
                        base.Model.Model.CartSegment.Customer = customer;

                        CustomerName = customerResult?.Result?.Name;
                        // The order's own mobile number wins over the fetched one whenever it is
                        // present.
                        CustomerMobile = string.IsNullOrEmpty(customerTemp.Mobile) ? customerResult?.Result?.Mobile : customerTemp.Mobile;
                        CustomerEmail = customerResult?.Result?.Email;
                        CustomerAddress1 = customerResult?.Result?.Address1;
                        CustomerAddress2 = customerResult?.Result?.Address2;
                        base.Model.Model.CartSegment.Customer = customer;
                    }
                    else
                    {
                        // Without a lookup result, only name and mobile come from the order. Email
                        // and address lines are not set here, and the cart customer stays null.
                        CustomerName = !string.IsNullOrEmpty(customerTemp.Name) ? customerTemp.Name : string.Empty;
                        CustomerMobile = !string.IsNullOrEmpty(customerTemp.Mobile) ? customerTemp.Mobile : string.Empty;
                    }

                    if (CustomerAddress1 != null || CustomerAddress2 != null)
                    {
                        // Joins the two address lines with ", " only when both are non-empty.
                        // Examples: "A" and "B" give "A, B"; empty and "B" give "B"; "A" and null
                        // give "A". When both are null, nothing is set.
                        CustomerAddressDetails = (CustomerAddress1 ?? string.Empty) + (string.IsNullOrEmpty(CustomerAddress1) && !string.IsNullOrEmpty(CustomerAddress2) ? CustomerAddress2 : (!string.IsNullOrEmpty(CustomerAddress1) && !string.IsNullOrEmpty(CustomerAddress2) ? ", " + CustomerAddress2 : ""));
                    }

                    if (!string.IsNullOrEmpty(CustomerMobile) || !string.IsNullOrEmpty(CustomerEmail))
                    {
                        // Same joining rule with " | " between mobile and email. Examples: "M" and
                        // "E" give "M | E"; empty mobile and "E" give "E".
                        CustomerDetails = (CustomerMobile ?? string.Empty) + (string.IsNullOrEmpty(CustomerMobile) && !string.IsNullOrEmpty(CustomerEmail) ? CustomerEmail : (!string.IsNullOrEmpty(CustomerMobile) && !string.IsNullOrEmpty(CustomerEmail) ? " | " + CustomerEmail : ""));
                    }

                    if (!string.IsNullOrEmpty(CustomerDetails))
                    {
                        IsAvailableCustomerDetails = Visibility.Visible;
                    }

                    if (!string.IsNullOrEmpty(CustomerAddressDetails))
                    {
                        IsAvailableAddress = Visibility.Visible;
                    }

                    // Only a resolved Customer is bound into the customer view; an order customer
                    // without a lookup match is shown through the strings alone.
                    if ((object)base.Model.Model.CartSegment.Customer != null && base.Model.Model.CartSegment.Customer is Customer cartCustomer)
                    {
                        await base.Model.Model.CustomerViewViewModel.BindViewCart(cartCustomer, false, false, false, false, true, true);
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
        /// Runs with LoadSale's result. Orders with a null Status or Status "Cancelled" are not
        /// shown: the content becomes the empty selection view and an alert explains why. Otherwise
        /// the cart is flagged as a reprint, the view is created, grid and totals are updated, and
        /// the tax split-up is recalculated. Only after that are print fields generated, so they
        /// use the new figures. IsBindItemRunning is cleared on every branch that does not show the
        /// order.
        /// </summary>
        private async void LoadSaleCartSuccess(bool result)
        {
            if (SaleProducts == null)
            {
                base.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                AlertHelper.SelectAlteaseOneItem();
                return;
            }

            if (result)
            {
                if (Sale.Status == null)
                {
                    base.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                    base.Model.Content = new View.ReprintSelectionEmpty();
                    AlertHelper.NullStatusdBillTransactionMessage();
                    return;
                }

                if (Sale.Status == "Cancelled")
                {
                    base.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                    base.Model.Content = new View.ReprintSelectionEmpty();
                    AlertHelper.CancelledBillTransactionMessage();
                    return;
                }

                base.Model.Model.CartSegment.IsReprint = true;
                base.Model.Model.SalesOrderCommon = Sale;
                // A new ExportOptionViewModel is built for the loaded model and published through
                // the notifying property.
                ExportOptionViewModel = new ExportOptionViewModel(base.Model.Model);
                View.ReprintSelectionSOCommon reprintReturnSelection = new View.ReprintSelectionSOCommon(this);
                base.Model.Content = reprintReturnSelection;
                BillGridViewModel.UpdateProductItem(false, false, false, true, true, false, true);
                // Totals use the cart's IsTaxBeforeDiscount, which ToAssignCartValues took from
                // the order's ConfigDetails.
                base.Model.Model.TotalViewModel.GetTotalViewOrder(base.Model.Model.CartSegment.IsTaxBeforeDiscount);
                // The tax split-up is awaited, so it completes before GenerateSalePrintFields
                // reads the cart's tax values.
                await new TaxCalculator().PerformUpdateTaxSplitUp(base.Model.Model.BillGridViewModel.ModelBillItem, base.Model.Model.CartSegment, CancellationToken.None);
                if (Sale != null)
                {
                    GenerateSalePrintFields(base.Model.Model.CartSegment);
                }
                base.Model.Model.SalesOrderCommon = Sale;
            }
            else
            {
                base.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                ShowWindowHelper.ShowError(new Exception("Unable to process the selected Sales Order!"));
            }
        }

        /// <summary>
        /// Copies the order's cart-level values onto the cart segment and totals view, and sets the
        /// display strings. A percentage bill discount wins over an amount. Example: percentage 5
        /// with amount 50 gives Percentage mode and BillDiscount 5. Percentage 0 with amount 50
        /// gives Amount mode and BillDiscount 50. Both 0 leave BillDiscount 0 and the cart's
        /// existing BillDiscountMode.
        /// </summary>
        private CartSegment ToAssignCartValues(CartSegment cartSegment, SalesOrderCommon saleOrder)
        {
            cartSegment.CartType = CartType.SalesOrder;
            cartSegment.PriceLevelId = saleOrder.PriceLevelId;
            cartSegment.SaleReturn = saleOrder;
            cartSegment.PackingCharge = saleOrder.PackingCharge;
            cartSegment.MiscCharges = saleOrder.MiscellaneousCharges;
            cartSegment.DeliveryCharge = saleOrder.ShippingCharge;
            cartSegment.BillRemarks = saleOrder.Remarks;
            base.Model.Model.BillDiscount = 0;
            if (saleOrder.TotalBillDiscountPercentage > 0)
            {
                cartSegment.BillDiscountPercentage = saleOrder.TotalBillDiscountPercentage;
                cartSegment.BillDiscountMode = DiscountMode.Percentage;
                base.Model.Model.BillDiscount = cartSegment.BillDiscountPercentage;
                base.Model.Model.TotalViewModel.BillDiscountPercentage = saleOrder.TotalBillDiscountPercentage;
            }
            else if (saleOrder.TotalBillDiscountAmount > 0)
            {
                cartSegment.BillDiscountAmount = saleOrder.TotalBillDiscountAmount;
                cartSegment.BillDiscountMode = DiscountMode.Amount;
                base.Model.Model.BillDiscount = cartSegment.BillDiscountAmount;
                base.Model.Model.TotalViewModel.BillDiscountAmount = saleOrder.TotalBillDiscountAmount;
            }

            // Special and scheme bill-offer results are sums of the per-line amounts. Example:
            // lines with OfferBillDiscountAmount 10 and 5 give SpecialOfferResult 15. A null
            // SaleProducts gives 0.
            base.Model.Model.TotalViewModel.SpecialOfferResult = this.SaleProducts?.Sum(i => i.OfferBillDiscountAmount) ?? 0;
            base.Model.Model.TotalViewModel.SpecialBillDiscountPercent = saleOrder.BillOfferPercentage;

            base.Model.Model.TotalViewModel.SchemeOfferResult = this.SaleProducts?.Sum(i => i.BillSchemeOfferAmount) ?? 0;
            cartSegment.SchemeBillDiscountMode = DiscountMode.Amount;
            cartSegment.SpecialBillDiscountMode = DiscountMode.Amount;
            base.Model.Model.TotalViewModel.SchemeBillDiscountPercent = saleOrder.SchemeBillDiscountAmount;
            // SalesOrderNumber receives OrderNo here; SOEditClick later sets it to Sale.Id.
            cartSegment.SalesOrderNumber = Sale.OrderNo;
            ReprintOrderDate = DateHelper.ToDate(Sale.OrderDate).Date.ToString("MMMMMMMMM dd, yyyy", CultureInfo.InvariantCulture);
            UiBillDiscountPercentage = $"{saleOrder.TotalBillDiscountPercentage}%";
            // Currency is prefixed directly, and the numbers follow the current culture's
            // formatting. Example: "$" and 50 give "$50", and a percentage of 10 gives "10%".
            UiBillDiscountAmount = $"{ConfigFileResolver.ConfigInfo.Currency}{saleOrder.TotalBillDiscountAmount}";
            base.Model.Model.BillDiscountMode = cartSegment.BillDiscountMode;
            // Tax-before-discount comes from the order's own ConfigDetails, not from current
            // settings.
            cartSegment.IsTaxBeforeDiscount = JsonHelper.GetConfigValue(saleOrder.ConfigDetails);

            return cartSegment;
        }

        /// <summary>
        /// Turns each order line into a catalogue Product for the bill grid. Each line is looked up
        /// by its Id, then order values are layered on top: discounts, offers, price, quantity,
        /// SKU, serial, conversion and matrix. Lines whose lookup fails or returns null are skipped
        /// without notice, and Key counts only kept lines. Example: three lines with the second
        /// missing give keys 1 and 2.
        /// </summary>
        private async Task<List<Product>> GetProductsAsync(ObservableCollection<SalesOrderCommonProduct> saleProducts, SalesOrderCommon sale, bool isEdit = false)
        {
            List<Product> products = new List<Product>();
            int key = 1;
            foreach (var saleProduct in saleProducts)
            {
                // The line's numeric Id is passed as an invariant-culture string to the EAN-code
                // lookup.
                OperationResult<Product> productResult = await new ProductRepositryAccess().GetProuctByEanCodeAsync(saleProduct.Id.ToString(CultureInfo.InvariantCulture), base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false);
                if (!productResult.HasError && productResult.Result != null)
                {
                    // ToModel builds the Product from the stored record. The line's Type is filled
                    // from it only when the line had none.
                    var temp = productResult.Result.ToModel();
                    if (string.IsNullOrEmpty(saleProduct.Type))
                    {
                        saleProduct.Type = temp.ProductType;
                    }
                    temp.BillNo = saleProduct.BillNo;
                    temp.RowNo = saleProduct.RowNo;
                    // RowSeQ mirrors RowNo. RowNo is the value GenerateSalePrintFields later
                    // matches on, together with Id.
                    temp.RowSeQ = saleProduct.RowNo;
                    temp.Key = key;
                    temp.ItemDiscountPercentage = saleProduct.ItemDiscountPercentage;
                    temp.ItemDiscountAmount = saleProduct.ItemDiscountAmount;
                    if (saleProduct.BillDiscountAmount != 0)
                    {
                        temp.ItemBillDiscountAmount = sale.TotalBillDiscountAmount;
                    }
                    else
                    {
                        temp.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                    }
                    temp.TaxId = saleProduct.TaxId;
                    // With isEdit, the stored quantity is divided by ConversionFactor. Example:
                    // Quantity 24 and factor 12 give 2, while a factor of 0 keeps 24 so there is
                    // no division by zero. Outside edit mode, the stored quantity is used as is.
                    temp.Quantity = (isEdit && saleProduct.ConversionFactor != 0) ? saleProduct.Quantity / saleProduct.ConversionFactor : saleProduct.Quantity;
                    // A stored Meters of 0 becomes 1, so price times quantity times meters in
                    // GenerateSalePrintFields does not come out as zero.
                    temp.Meters = saleProduct.Meters == 0 ? 1 : saleProduct.Meters;
                    temp.SkuNo = saleProduct?.SkuNo;
                    temp.EditedPrice = (saleProduct.IsInclusiveTax == "Y" && AppSettings.WebReporter.CurrentBaseProduct.ConsiderGrossAmountAsPriceForInclusiveItems) ? productResult.Result.Price : saleProduct.Price;
                    temp.PriceLevelId = saleProduct.PriceLevelId;
                    temp.RepCode = saleProduct.RepCode;
                    temp.RepCommision = saleProduct.RepCommision;
                    temp.IsFree = saleProduct.IsFree;
                    temp.OfferAppliedType = saleProduct.IsFree ? OfferType.Free : OfferType.None;
                    // A negative stored quantity marks the line as a return.
                    temp.IsReturn = saleProduct.Quantity < 0;
                    temp.Volume = saleProduct.VolumePerUnit;
                    // Whitespace-only remarks count as none and hide the remark row.
                    if (!string.IsNullOrEmpty(saleProduct.Remark) && !string.IsNullOrWhiteSpace(saleProduct.Remark))
                    {
                        temp.ItemRemarks = saleProduct.Remark;
                        temp.ItemRemarksDetails = $"Note: {saleProduct.Remark}";
                        temp.SaleCartItemRemarksVisiblity = Visibility.Visible;
                    }
                    else
                    {
                        temp.ItemRemarksDetails = string.Empty;
                        temp.SaleCartItemRemarksVisiblity = Visibility.Collapsed;
                    }
                    temp.OfferCode = saleProduct.OfferCode;
                    OfferRepositry offerRepositry = new OfferRepositry();
                    // A positive OfferCode marks the offer as applied and looks up its name. A
                    // failed or empty lookup leaves the name unset, but the offer stays applied.
                    if (saleProduct.OfferCode > 0)
                    {
                        temp.IsOfferApplied = true;
                        var offerNameData = await offerRepositry.GetOfferNameByOfferId(saleProduct.OfferCode, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (offerNameData != null && !offerNameData.HasError && !string.IsNullOrEmpty(offerNameData.Result))
                        {
                            temp.SaleCartSpecialOfferName = offerNameData.Result;
                        }
                    }
                    temp.SchemeitemOfferCode = saleProduct.SchemeofferCode;
                    temp.SpecialOfferItemDiscountAmount = saleProduct.OfferItemDiscountAmount;
                    temp.SpecialOfferItemDiscountPercentage = saleProduct.OfferItemDiscountPercent;
                    // A positive scheme code gets its name from the offer store. Without a code,
                    // any scheme amount or percentage is labelled as a flat offer. The flat-offer
                    // check further down can set the same label on its own.
                    if (saleProduct.SchemeofferCode > 0)
                    {
                        var offerNameData = await offerRepositry.GetOfferNameByOfferId(saleProduct.SchemeofferCode, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (offerNameData != null && !offerNameData.HasError && !string.IsNullOrEmpty(offerNameData.Result))
                        {
                            temp.SaleCartSchemeOfferName = offerNameData.Result;
                        }
                    }
                    else if (saleProduct.ItemSchemeOfferAmount > 0 || saleProduct.ItemSchemeOfferPercent > 0)
                    {
                        temp.SaleCartFlatOfferName = "Flat Offer";
                    }

                    temp.SchemeOfferItemDiscountAmount = saleProduct.ItemSchemeOfferAmount;
                    temp.SchemeOfferItemDiscountPercentage = saleProduct.ItemSchemeOfferPercent;
                    temp.SchemeOfferItemDiscountAmountPerVolume = saleProduct.ItemSchemeOfferAmountPerVolume;
                    temp.SpecialOfferItemDiscountAmountPerVolume = saleProduct.ItemSpecialOfferAmountPerVolume;
                    temp.FlatOfferItemDiscountAmount = saleProduct.FlatOfferItemDiscountAmount;
                    temp.FlatOfferItemDiscountPercentage = saleProduct.FlatOfferItemDiscountPercentage;
                    if (saleProduct.FlatOfferItemDiscountAmount > 0 || saleProduct.FlatOfferItemDiscountPercentage > 0)
                    {
                        temp.SaleCartFlatOfferName = "Flat Offer";
                    }
                    temp.ItemSchemeBillDiscountAmount = saleProduct.BillSchemeOfferAmount;
                    temp.ItemSchemeBillDiscountPercentage = saleProduct.BillSchemeOfferPercent;
                    temp.ItemSpecialBillDiscountAmount = saleProduct.OfferBillDiscountAmount;
                    temp.ItemSpecialBillDiscountPercentage = saleProduct.OfferBillDiscountPercent;
                    // A non-empty unicode name marks the item as mapped; any failure or empty
                    // result marks it unmapped.
                    OperationResult<string> productMailIdResult = await base.Model.Model.SearchViewModel.ProductAccess.GetProductUniCodeName(temp.Id, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                    if (productMailIdResult != null && !productMailIdResult.HasError && !string.IsNullOrEmpty(productMailIdResult.Result))
                    {
                        temp.UnicodeName = productMailIdResult.Result;
                        temp.IsUnicodeMapped = true;
                    }
                    else
                    {
                        temp.IsUnicodeMapped = false;
                    }

                    // Price level names are looked up only for a positive PriceLevelId; a failed
                    // lookup leaves the name unset.
                    if (temp.PriceLevelId > 0)
                    {
                        var priceLevelResult = await new PriceLevelAccess().GetPriceLevelByIdAsync(temp.PriceLevelId, base.Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);
                        if (priceLevelResult != null && !priceLevelResult.HasError && priceLevelResult.Result != null)
                        {
                            temp.PriceLevelName = priceLevelResult.Result.Name;
                        }
                    }

                    var productResultForSku = new OperationResult<Product>();
                    // Child items take their SKU list from the parent item, so the SKU matching
                    // below searches the parent's SKUs.
                    if (temp.PreparationStatus == "Child")
                    {
                        productResultForSku = await base.Model.Model.SearchViewModel.ProductAccess.GetProuctByIdAsync(temp.ParentItemCode, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (productResultForSku?.Result != null)
                        {
                            temp.SkuDetails = productResultForSku.Result.SkuDetails.ToList();
                        }
                    }

                    temp.PricePickedFrom = saleProduct.PricePickedFrom;
                    SkuDetail skuDetail = null;
                    // SKU matching narrows in three steps: SkuNo plus Mrp plus OriginalPrice, then
                    // Mrp plus OriginalPrice, then OriginalPrice alone, and that last step only
                    // when the price policy is enabled. A match copies the SKU's data and stores
                    // the SKU itself. With no match or no SKUs, the order's prices are kept.
                    if (temp?.SkuDetails.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(saleProduct?.SkuNo))
                        {
                            skuDetail = temp?.SkuDetails?.FirstOrDefault(i => i.SkuNo == saleProduct?.SkuNo && i.Mrp == saleProduct.Mrp && i.Price == saleProduct.OriginalPrice);
                        }

                        if (skuDetail == null)
                        {
                            skuDetail = temp?.SkuDetails?.FirstOrDefault(i => i.Mrp == saleProduct.Mrp && i.Price == saleProduct.OriginalPrice);
                            if (skuDetail == null && AppSettings.WebReporter.ConfigurationFactory.IsPricePolicyEnabled)
                            {
                                skuDetail = temp?.SkuDetails?.FirstOrDefault(j => j.Price == saleProduct.OriginalPrice);
                            }
                        }

                        if (skuDetail != null)
                        {
                            temp.SkuNo = skuDetail.SkuNo;
                            temp.SupplierName = skuDetail.SupplierName;
                            temp.Price = saleProduct.OriginalPrice;
                            temp.Mrp = skuDetail.Mrp;
                            temp.Cost = skuDetail.Cost;
                            temp.Stock = skuDetail.StockQuantity;
                            temp.MinSellingPrice = skuDetail.MinSellingPrice;
                            temp.BarCode = skuDetail.BarCode;
                            temp.SkuDetail = skuDetail;
                            temp.CostWithoutTax = skuDetail.CostWithoutTax;
                            temp.EditedPrice = saleProduct.IsFree ? 0 : saleProduct.Price;
                        }
                        else
                        {
                            temp.Price = saleProduct.OriginalPrice;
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

                    // Price edits are flagged for free lines, which get EditedPrice 0. They are
                    // also flagged when EditedPrice differs from Price and the line's Price
                    // differs from its OriginalPrice. Example: OriginalPrice 100 and Price 90
                    // after a SKU match give Price 100, EditedPrice 90, and the flag set.
                    if (temp.IsFree)
                    {
                        temp.EditedPrice = 0;
                        temp.IsPriceEditApplied = true;
                    }
                    else if (temp.Price != temp.EditedPrice && saleProduct.OriginalPrice != saleProduct.Price)
                    {
                        temp.IsPriceEditApplied = true;
                    }

                    // Serialized items (type matched case-insensitively) first reuse an existing
                    // serial detail whose AId appears in the order's serial details for this row.
                    // Otherwise one is built from the order's serial detail for the row, falling
                    // back to AId 0 and an empty serial number when the row has none.
                    if (temp.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED" && this.Sale.SerialDetails != null)
                    {
                        var serial = temp.SerialNumberDetailsInternal?.FirstOrDefault(j => this.Sale.SerialDetails.Any(i => i.AId == j.AId && i.RowNo == temp.RowNo));
                        if (serial != null)
                        {
                            temp.SerialNumber = serial;
                        }
                        else
                        {
                            temp.SerialNumber = new SerialNumberDetail()
                            {
                                AId = this.Sale.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.AId ?? 0,
                                ItemId = saleProduct.Id,
                                Price = saleProduct.Price,
                                SerialNo1 = this.Sale.SerialDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo)?.SerialNumber ?? string.Empty
                            };
                        }
                    }

                    // The conversion list always starts with a "None" entry (Id 0, rate 0) ahead
                    // of the stored mappings. The order's conversion is selected by name only when
                    // ConversionId is non-zero and that name exists. Without mappings,
                    // ConversionMappings is left untouched.
                    if (temp != null && temp.ConversionApplicable)
                    {
                        var conversionData = await new ConversionRepositryAccess().GetConversionMappingAsync(temp.Id, base.Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);
                        if (conversionData != null && !conversionData.HasError && conversionData.Result != null && conversionData.Result.Any())
                        {
                            temp.ConversionMappings = new List<ConversionMapping>();
                            temp.ConversionMappings.Add(new ConversionMapping() { Id = 0, Name = "None", Rate = 0 });
                            temp.ConversionMappings.AddRange(conversionData.Result.Select(i => i.ToModel()));
                            if (saleProduct.ConversionId != 0 && temp.ConversionMappings.Any(i => i.Name == saleProduct.ConversionName))
                            {
                                temp.SelectedConversion = temp.ConversionMappings.FirstOrDefault(i => i.Name == saleProduct.ConversionName);
                                temp.NotAppliedConversion = !(isEdit);
                            }
                        }
                    }

                    // Matrix details for the row are first fetched using the order's matrix
                    // record. If that lookup fails, they are rebuilt through the category store
                    // and tagged with the line's item id. On both paths, the display string is set
                    // only when its own lookup succeeds.
                    if (sale != null && sale.MatrixDetails != null && sale.MatrixDetails.Any(i => i.RowNo == saleProduct.RowNo))
                    {
                        var saleMatrix = sale.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                        var matrixDetailResponse = await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(saleMatrix, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (matrixDetailResponse != null && !matrixDetailResponse.HasError && matrixDetailResponse.Result != null)
                        {
                            temp.MatrixDetail = matrixDetailResponse.Result;
                            var updateResponseForMatrixValue = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (updateResponseForMatrixValue != null && !updateResponseForMatrixValue.HasError && updateResponseForMatrixValue.Result != null)
                            {
                                temp.MatrixDetailValue = updateResponseForMatrixValue.Result;
                            }
                        }
                        else
                        {
                            var matrixDetailForSaleMatrix = await new CategoryRepositryAccess().GetMatrixDetailFromSaleMatrixDetailAsync(saleMatrix, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (!matrixDetailForSaleMatrix.HasError)
                            {
                                var matrixDetailForSaleMatrix1 = matrixDetailForSaleMatrix.Result;
                                matrixDetailForSaleMatrix1.ItemId = saleProduct.Id;
                                temp.MatrixDetail = matrixDetailForSaleMatrix1;
                                var updateResponse = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                                if (updateResponse != null && !updateResponse.HasError && updateResponse.Result != null)
                                {
                                    temp.MatrixDetailValue = updateResponse.Result;
                                }
                            }
                        }
                    }

                    // Images are loaded only when the configuration asks for product images in the
                    // cart.
                    if (AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart)
                    {
                        temp.ImageSource = ImageSourcHelper.GetBitmapImage(temp, base.Model.Model.Model.SyncHelper.SyncEngine);
                    }

                    key++;
                    products.Add(temp);
                }
            }
            return products;
        }

        /// <summary>
        /// Cancels the order after four guards, each of which stops with an alert:
        /// IsSessionAvialble being true, a non-empty DoNumber, a positive AdvanceAmount, or a
        /// Status of exactly "Partial supply" or "Full supply". An order that passes all four is
        /// cancelled by SOBillCancelAsync on a worker thread, and BillCancelSuccess receives the
        /// result.
        /// </summary>
        public async void SOCancelClick()
        {
            if (base.Model.Model.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }
            if (!string.IsNullOrEmpty(Sale.DoNumber))
            {
                AlertHelper.SalesOrderCancelDoNumberAlert();
                return;
            }
            Window window = ShowWindowHelper.ShowLoadingWindow("Fetching paid status", null, false, null, false, false);
            try
            {
                ShowWindowHelper.ShowLoadingClose(window);
                if (Sale.AdvanceAmount > 0)
                {
                    AlertHelper.SOBillCancelFailureDutoAdditionalAmount();
                }
                else if (Sale.Status.Equals("Partial supply") ||
                    Sale.Status.Equals("Full supply"))
                {
                    AlertHelper.SOBillCancelFailureDutoPartial();
                }
                else
                {
                    ExecuteAsync(async (CancellationToken tempToken) => await Task.Run(() =>
                        SOBillCancelAsync(tempToken, window)), null, ex => ShowWindowHelper.ShowError(ex), null, BillCancelSuccess,
                        true, true, "Cancel sales order", false, null, false, null);
                }
            }
            catch (Exception ex)
            {
                if (window != null)
                {
                    ShowWindowHelper.ShowLoadingClose(window);
                }
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // The full wrapped exception is logged, but only its inner exception is shown to
                // the user.
                ShowWindowHelper.ShowError(internalException.InnerException);
            }
        }

        /// <summary>
        /// Stamps the device id on Sale, calls CancelSalesOrder, and reads success and description
        /// from the APIResult in its Result. The description is kept in BillCancelFailed for the
        /// failure alert. Any exception is logged, and the result object is returned as
        /// constructed.
        /// </summary>
        private async Task<OperationResult<bool>> SOBillCancelAsync(CancellationToken token, Window window)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                Sale.DeviceId = AppSettings.WebReporter.DeviceId;
                var result = await base.Model.SalesOrderCommonAccess.CancelSalesOrder(Sale, base.Model.Model.Model.SyncHelper.SyncEngine, token);
                var resource = result.Result as APIResult;
                operationResult.Result = resource.IsSuccess;
                BillCancelFailed = resource.Description;
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            return operationResult;
        }
        /// <summary>
        /// A null result or a false Result counts as failure and shows BillCancelFailed. On
        /// success, the sales order screen is refreshed after the confirmation alert.
        /// </summary>
        private void BillCancelSuccess(OperationResult<bool> result)
        {
            if (result != null && result.Result)
            {
                AlertHelper.SObillCancelledSuccessfully();
                base.Model.Model.SalesOrderViewModel.RefreshSalesOrderScreen();
            }
            else
            {
                AlertHelper.SOBillCancelFailure(BillCancelFailed);
            }
        }

        /// <summary>
        /// Refreshes the parent list after a status change by re-reading the order by Id. When
        /// found, its list entry takes the new Status and every other entry is deselected. When not
        /// found, the entry is dropped. The list is then replaced by a new ObservableCollection and
        /// the detail pane is emptied.
        /// </summary>
        private async void UpdateSalesOrderList()
        {
            var orders = base.Model.SalesItems as IEnumerable<SalesOrderCommon>;
            Window window = ShowWindowHelper.ShowLoadingWindow("Fetching Cancelled status", null, false, null, false, false);
            var result = await base.Model.SalesOrderCommonAccess.GetSaleFromID(Sale.Id, base.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false);
            ShowWindowHelper.ShowLoadingClose(window);
            if (result.Result != null)
            {
                foreach (var item in orders)
                {
                    if (item.Id == Sale.Id)
                    {
                        item.Status = result.Result.Status;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }
            else
            {
                orders = orders.Where(x => x.Id != Sale.Id);
            }

            base.Model.SalesItems = new ObservableCollection<SalesOrderCommon>(orders);
            base.Model.Content = new View.ReprintSelectionEmpty();
        }

        /// <summary>
        /// Switches the sales screen into order-edit mode for this order, after the same four
        /// guards as cancelling. The cart is reconfigured as an order edit (not a bill edit, not
        /// the print screen). Lines are rebuilt with isEdit, fresh payment and customization view
        /// models are created, and the header and buttons are set up before the sales view is
        /// shown. Any exception shows the bill-edit load failure alert and is logged.
        /// </summary>
        public async void SOEditClick()
        {
            try
            {
                if (base.Model.Model.IsSessionAvialble)
                {
                    AlertHelper.SessionMandatoryTransaction();
                    return;
                }
                if (!string.IsNullOrEmpty(Sale.DoNumber))
                {
                    AlertHelper.SalesOrderEditDoNumberAlert();
                    return;
                }

                if (Sale.AdvanceAmount > 0)
                {
                    AlertHelper.SalesOrderEditAdvanceAmountAlert();
                    return;
                }

                if (Sale.Status.Equals("Partial supply") ||
                    Sale.Status.Equals("Full supply"))
                {
                    AlertHelper.SalesOrderEditPartialValidation();
                    return;
                }

                DateTime datetimeResult;
                // An OrderDate not in the pattern leaves datetimeResult at DateTime.MinValue, so
                // BillDate takes that date instead of an exception being thrown.
                DateTime.TryParseExact(Sale.OrderDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out datetimeResult);
                base.Model.Model.CartSegment.BillDate = datetimeResult.Date;
                base.Model.Model.CartSegment.IsPrintScreen = false;
                base.Model.Model.CartSegment.IsBillEdit = false;
                base.Model.Model.CartSegment.IsOrderEdit = true;
                base.Model.Model.CartSegment.BillEditInvoiceNo = Sale.OrderNo;
                // SaleId is cleared and the order is kept in EditedSale, with BillEditInvoiceNo
                // holding OrderNo.
                base.Model.Model.CartSegment.SaleId = "";
                base.Model.Model.CartSegment.EditedSale = Sale;
                // Grid items are replaced by lines rebuilt in edit mode, discarding the
                // reprint-mode items built by LoadSale.
                BillGridViewModel.BillItem = await GetProductsAsync(SaleProducts, Sale, true);
                base.Model.Model.CartSegment.CartType = CartType.SalesOrder;
                base.Model.Model.Model.CartType = CartType.SalesOrder.ToString();
                // New payment and customization view models are created on the sales view model,
                // and the same instances are assigned to base.Model.Model, so both references
                // point to one object.
                base.Model.Model.Model.SalesViewModel.PaymentViewModel = new PaymentViewModel(base.Model.Model.Model.SalesViewModel, false);
                base.Model.Model.PaymentViewModel = base.Model.Model.Model.SalesViewModel.PaymentViewModel;
                base.Model.Model.Model.SalesViewModel.SalesCustomizationClientViewModel = new SalesCustomizationClientViewModel(base.Model.Model.Model.SalesViewModel, false);
                base.Model.Model.SalesCustomizationClientViewModel = base.Model.Model.Model.SalesViewModel.SalesCustomizationClientViewModel;
                base.Model.Model.HeaderContentVisibility = AppSettings.WebReporter.AppType.HeaderContentType ? Visibility.Visible : Visibility.Collapsed;
                base.Model.Model.HeaderTypeContentVisibility = !AppSettings.WebReporter.AppType.HeaderContentType ? Visibility.Visible : Visibility.Collapsed;
                base.Model.Model.SetHeaderMenu();
                base.Model.Model.SetHeaderLogo();
                var salesOrderNo = Sale.Id;
                base.Model.Model.BillGridViewModel.SONoVisiblity = Visibility.Visible;
                // The banner shows the OrderNo resource text followed by "SO" and OrderNo, while
                // SalesOrderNumber is set to Sale.Id.
                base.Model.Model.BillGridViewModel.SONoContent = $"{Evvevo.POS.Core.Properties.Resources.OrderNo} : SO{Sale.OrderNo}";
                base.Model.Model.CartSegment.SalesOrderNumber = salesOrderNo;
                // A remark or DoNumber that is empty or a single space hides its tag. Both values
                // are copied to the cart and to the sales model.
                base.Model.Model.SalesCustmizationViewModel.ShowRemarks = (string.IsNullOrEmpty(Sale.Remarks) || Sale.Remarks == " ") ? Visibility.Collapsed : Visibility.Visible;
                base.Model.Model.SalesCustmizationViewModel.ShowDoNoTag = (string.IsNullOrEmpty(Sale.DoNumber) || Sale.DoNumber == " ") ? Visibility.Collapsed : Visibility.Visible;
                base.Model.Model.CartSegment.BillRemarks = Sale.Remarks;
                base.Model.Model.CartSegment.DONumber = Sale.DoNumber;
                base.Model.Model.BillRemarks = Sale.Remarks;
                base.Model.Model.DONumber = Sale.DoNumber;
                Prescription prescription = (base.Model.Model.CartSegment.VerticalObjects != null && base.Model.Model.CartSegment.VerticalObjects.ContainsKey("Prescription")) ? base.Model.Model.CartSegment.VerticalObjects["Prescription"] as Prescription : null;
                // While editing, clear, hold, recall, load-SO and edit-SO are hidden and Back is
                // shown.
                base.Model.Model.SalesCustmizationViewModel.ShowClearOption = Visibility.Collapsed;
                base.Model.Model.SalesCustmizationViewModel.ShowBackOption = Visibility.Visible;
                base.Model.Model.SalesCustmizationViewModel.ShowHold = Visibility.Collapsed;
                base.Model.Model.SalesCustmizationViewModel.IsShowRecallButton = false;
                base.Model.Model.SalesCustmizationViewModel.ShowLoadSO = Visibility.Collapsed;
                base.Model.Model.SalesCustmizationViewModel.ShowEditSO = Visibility.Collapsed;
                if (base.Model.Model.CartSegment.Customer != null)
                {
                    Customer customer = base.Model.Model.CartSegment.Customer as Customer;
                    // Takes this order's credit-sale payments off the customer's outstanding
                    // balance, so the edit does not count them twice. A null payments list takes
                    // nothing off.
                    customer.Outstanding = (customer.Outstanding - (Sale.Payments?.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount) ?? 0));
                    // The adjusted customer is stored back on the cart and the customer view, then
                    // rebound with the edit-mode flags.
                    base.Model.Model.CartSegment.Customer = customer;
                    base.Model.Model.CustomerViewViewModel.Customer = customer;
                    await base.Model.Model.CustomerViewViewModel.BindViewCart(customer, true, false, true, true, true, true);
                }
                BillGridViewModel.UpdateProductItem(false, false, false, true, true, true, true);
                base.Model.Model.PaymentViewModel.PaymentLibViewModel.SalesOrderButtonContent = Evvevo.POS.Core.Properties.Resources.SaveOrderContent;
                // The payment panel's sales-order button gets the SaveOrderContent label before
                // the main content switches to the view from GetView.
                base.Model.Model.Model.AssignNewContent(base.Model.Model.Model.GetView(null));
            }
            catch (Exception ex)
            {
                AlertHelper.BillEditLoadFailure();
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
    }
}
