/*
 * Builds the selection screen for returning items from an earlier sale and turns the chosen rows
 * into a sales-return cart. The constructor copies customer details from the sale, works out each
 * row's remaining returnable quantity and status text, and enriches each row with product flags,
 * an alternate name, matrix text and serial numbers, waiting on each lookup synchronously.
 * SelectAll, TabCheckValitation and the CheckCommand handler keep each row's CheckStatus and
 * IsButtonEnabled in step with the return rules, and explain refusals through ShowToast on the
 * parent model. LoadSale then validates the bill, resets the parent cart, binds customer, salesman
 * and doctor through ToAssignCartValues, copies bill-level discounts and fills the bill grid with
 * products that GetProductsAsync builds from the checked rows.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Works over one past sale and is owned by a SalesReturnViewModel reached through Model; the
    /// longer chains Model.Model and Model.Model.Model lead to the cart, search, totals, customer
    /// and sync engine objects used throughout.
    /// </summary>
    public class SalesReturnSelectionViewModel : WPF.Shared.ViewModel.ViewModelBase<SalesReturnViewModel>
    {
        /// <summary>
        /// Rows of the past sale offered for return; a row's CheckStatus marks it for return, and
        /// the checked rows are the only ones LoadSale and GetProductsAsync carry into the cart.
        /// </summary>
        private ObservableCollection<SaleProduct> saleProducts;
        private SaleProduct selectedSaleProduct;
        /// <summary>
        /// The three command fields stay null until their property is first read, then hold the
        /// same command instance for every later read.
        /// </summary>
        private ICommand loadSaleCartCommand = null;
        private ICommand checkCommand = null;
        private ICommand showToastMsgCommand = null;
        private bool selectAll;
        /// <summary>
        /// Backs the load button; after selection changes it is recomputed as whether any row is
        /// checked.
        /// </summary>
        private bool isButtonEnabled;
        /// <summary>
        /// Re-entry guard for LoadSale: set when a load starts and cleared on every exit path, so a
        /// second click while the first load is still awaiting does nothing.
        /// </summary>
        private bool isPaymentRunning = false;
        private Visibility isAvailableCustomerName;
        private Visibility isAvailableAddress;
        private Visibility isAvailableCustomerDetails;
        /// <summary>
        /// All setup work happens here, and every lookup is waited on with .Result, so status text,
        /// flags and serial strings are filled in before the object is returned. saleReturn must
        /// not be null, because its Customers collection is read without a null check.
        /// </summary>
        public SalesReturnSelectionViewModel(SalesReturnViewModel model, Sale saleReturn) : base(model)
        {
            // Every customer block starts hidden and is switched to Visible below only when its
            // text turns out non-empty.
            this.isButtonEnabled = false;
            this.isAvailableCustomerName = Visibility.Collapsed;
            this.isAvailableAddress = Visibility.Collapsed;
            this.isAvailableCustomerDetails = Visibility.Collapsed;
            SaleReturn = saleReturn;
            if (SaleReturn.Customers != null && SaleReturn.Customers.Any())
            {
                // Only the first customer on the sale is shown; any further entries are not read.
                SaleCustomer saleReturncustomer = SaleReturn.Customers.FirstOrDefault();
                CustomerName = saleReturncustomer.Name;
                CustomerMobile = saleReturncustomer.Mobile;
                CustomerEmail = saleReturncustomer.Email;
                CustomerAddress1 = saleReturncustomer.Address1;
                CustomerAddress2 = saleReturncustomer.Address2;
            }

            // Joins the two address lines with ", " only when both are present: "A" and "B" give
            // "A, B", while only Address2 "B" gives "B" and only Address1 "A" gives "A".
            if (!string.IsNullOrEmpty(CustomerAddress1) || !string.IsNullOrEmpty(CustomerAddress2))
            {
                CustomerAddressDetails = (String.IsNullOrEmpty(CustomerAddress1) ? string.Empty : CustomerAddress1)
                            + (string.IsNullOrEmpty(CustomerAddress1) && !string.IsNullOrEmpty(CustomerAddress2) ?
                            CustomerAddress2 : (!string.IsNullOrEmpty(CustomerAddress1) && !string.IsNullOrEmpty(CustomerAddress2) ? ", " + CustomerAddress2 : string.Empty));

            }
            // Same joining rule as the address but with " | " as separator: mobile "M" and email
            // "E" give "M | E"; either one alone appears without the separator.
            if (!string.IsNullOrEmpty(CustomerMobile) || !string.IsNullOrEmpty(CustomerEmail))
            {
                CustomerDetails = (String.IsNullOrEmpty(CustomerMobile) ? string.Empty : CustomerMobile)
                            + (string.IsNullOrEmpty(CustomerMobile) && !string.IsNullOrEmpty(CustomerEmail) ?
                            CustomerEmail : (!string.IsNullOrEmpty(CustomerMobile) && !string.IsNullOrEmpty(CustomerEmail) ? " | " + CustomerEmail : string.Empty));
            }
            // Visibility is decided from the combined strings, so a customer with only an email
            // still shows the details line.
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
            // Free-quantity columns show only when free quantities are enabled and entered inline;
            // both settings are also required for the "+ free" part of the status text below.
            this.FreeQuantityVisibility = (AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity && (AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity)).ToVisibility();
            var products = saleReturn?.Products;
            var tempSaleProducts = new ObservableCollection<SaleProduct>();
            if (products != null && products.Count > 0)
            {
                foreach (var saleProduct in products)
                {
                    // Remaining quantity in the unit the item was sold in. With a conversion,
                    // ReturnQuantity is in base units and is divided back: ConversionQuantity 2,
                    // ReturnQuantity 12, ConversionVolume 12 gives 2 - 1 = 1. Without one,
                    // Quantity 5 and ReturnQuantity 2 give 3.
                    var returnableqty = (saleProduct.ConversionId != 0 && !string.IsNullOrEmpty(saleProduct.ConversionName)) ? saleProduct.ConversionQuantity - (saleProduct.ReturnQuantity / saleProduct.ConversionVolume) : saleProduct.Quantity - saleProduct.ReturnQuantity;
                    var returnablefqty = saleProduct.FreeQuantity - saleProduct.ReturnFreeQuantity;
                    // 0.001 is used as zero so tiny floating-point remainders count as fully
                    // returned; a row is "Completed" only when both paid and free quantities are
                    // used up. LoadSale compares against this exact text.
                    if (returnableqty < 0.001 && returnablefqty < 0.001)
                    {
                        saleProduct.SaleReturnStatus = "Completed";
                    }
                    else
                    {
                        // With both free-quantity settings on, 3 paid and 1 free remaining read
                        // "Pending(3 + 1)"; otherwise the same row reads "Pending(3)".
                        if (AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity && AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity)
                        {
                            saleProduct.SaleReturnStatus = $"Pending({returnableqty} + {returnablefqty})";
                        }
                        else
                        {
                            saleProduct.SaleReturnStatus = $"Pending({returnableqty})";
                        }
                    }
                    // Current product data supplies the unit and refund flags; if the lookup fails
                    // or returns nothing, the row keeps the values it came with.
                    var prResult = Model.Model.SearchViewModel.ProductAccess.GetProuctByIdAsync(saleProduct.Id, Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None)?.Result;
                    if (prResult != null && !prResult.HasError && prResult.Result != null)
                    {
                        // A missing AllowUnit is stored as "N", and AllowRefund is true only for
                        // the exact value "Y"; both feed the selection rules in SelectAllAction,
                        // TabCheckValitation and CheckValitation.
                        saleProduct.AllowUnit = prResult.Result?.AllowUnit == null ? "N" : prResult.Result.AllowUnit;
                        saleProduct.AllowRefund = (prResult.Result?.AllowRefund == "Y") ? true : false;
                    }
                    // The foreach variable is mutated above, so SaleProduct is a reference type;
                    // the row is added here and the values set after this line still show in the
                    // collection.
                    tempSaleProducts.Add(saleProduct);
                    // An alternate product name, when one exists, is stored with IsUnicodeMapped
                    // set; an empty or failed result clears the flag.
                    var upcResult = Model.Model.SearchViewModel.ProductAccess.GetProductUniCodeName(saleProduct.Id, Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None)?.Result;
                    if (upcResult != null && !upcResult.HasError && !string.IsNullOrEmpty(upcResult.Result))
                    {
                        saleProduct.UnicodeName = upcResult.Result;
                        saleProduct.IsUnicodeMapped = true;
                    }
                    else
                    {
                        saleProduct.IsUnicodeMapped = false;
                    }
                    // Matrix rows are matched to products by RowNo; two lookups turn the stored
                    // detail into a readable combination string, and the row is left without one
                    // if either step fails.
                    if (SaleReturn.MatrixDetails != null && SaleReturn.MatrixDetails.Count > 0)
                    {
                        var matrixDetail = SaleReturn.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                        if (matrixDetail != null)
                        {
                            var matrixDetailResult = new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(matrixDetail, Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None)?.Result;
                            if (matrixDetailResult != null && !matrixDetailResult.HasError && matrixDetailResult.Result != null)
                            {
                                var matrixCombinationString = new MatrixRepositryAccess().GetMatrixValueString(matrixDetailResult.Result, Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None)?.Result;
                                if (matrixCombinationString != null && !matrixCombinationString.HasError && matrixCombinationString.Result != null)
                                {
                                    saleProduct.MatrixCombination = matrixCombinationString.Result;
                                }
                            }
                        }                       
                    }
                    // Serial text is built only when the sale carries serial details and the row's
                    // type is "SERIALIZED", compared case-insensitively; the details are matched
                    // to the row by RowNo.
                    if (!ListHelper.IsNullOrEmpty(this.SaleReturn.SerialDetails) && saleProduct?.Type?.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED")
                    {
                        var saleSerialNumberDetails =
                                this.SaleReturn?.SerialDetails?.FirstOrDefault(j => saleProduct.RowNo == j.RowNo);
                        if (saleSerialNumberDetails != null)
                        {
                            // The serial record is fetched by the detail's AId.
                            var serialNumberDetailsAPIResult = new SerialItemRepositryAccess().GetSerialNumberDataAsync(saleSerialNumberDetails.AId, Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                            if (serialNumberDetailsAPIResult != null)
                            {
                                // The first Result waits for the task and the second takes the
                                // operation's payload.
                                saleProduct.SerialNumber = serialNumberDetailsAPIResult.Result.Result;
                                string serialNumberStringList = string.Empty;
                                if (saleProduct.Type != null && !string.IsNullOrEmpty(Convert.ToString(saleProduct.Type, CultureInfo.InvariantCulture))
                                    && StringHelper.ConvertUpper(Convert.ToString(saleProduct.Type, CultureInfo.InvariantCulture)) == "SERIALIZED")
                                {
                                    if (saleProduct.SerialNumber is SerialNumberDetail productSerialNumber)
                                    {
                                        // The label for the first serial depends on whether any of
                                        // the other four are set, so a lone serial is not
                                        // numbered.
                                        bool hasSerailsBesidesSerial1 = !string.IsNullOrEmpty(productSerialNumber.SerialNo2)
                                                                    || !string.IsNullOrEmpty(productSerialNumber.SerialNo3)
                                                                    || !string.IsNullOrEmpty(productSerialNumber.SerialNo4)
                                                                    || !string.IsNullOrEmpty(productSerialNumber.SerialNo5);

                                        string serialNumberLists = string.Empty;
                                        // Each present serial is appended, with a comma before
                                        // every entry after the first: SerialNo1 "X" alone gives
                                        // "SerialNo: X", while "X" plus SerialNo3 "Z" gives
                                        // "SerialNo1: X,SerialNo3: Z".
                                        serialNumberLists += (string.IsNullOrEmpty(productSerialNumber.SerialNo1) ? string.Empty :
                                                $"{(hasSerailsBesidesSerial1 == false ? "SerialNo: " : "SerialNo1: ")}{productSerialNumber.SerialNo1}");

                                        serialNumberLists += (string.IsNullOrEmpty(productSerialNumber.SerialNo2) ? string.Empty :
                                                $"{(string.IsNullOrEmpty(serialNumberLists.ToString()) ? string.Empty : ",")}" +
                                                $"SerialNo2: {productSerialNumber.SerialNo2}");

                                        serialNumberLists += (string.IsNullOrEmpty(productSerialNumber.SerialNo3) ? string.Empty :
                                                $"{(string.IsNullOrEmpty(serialNumberLists.ToString()) ? string.Empty : ",")}" +
                                                $"SerialNo3: {productSerialNumber.SerialNo3}");

                                        serialNumberLists += (string.IsNullOrEmpty(productSerialNumber.SerialNo4) ? string.Empty :
                                                $"{(string.IsNullOrEmpty(serialNumberLists.ToString()) ? string.Empty : ",")}" +
                                                $"SerialNo4: {productSerialNumber.SerialNo4}");

                                        serialNumberLists += (string.IsNullOrEmpty(productSerialNumber.SerialNo5) ? string.Empty :
                                                $"{(string.IsNullOrEmpty(serialNumberLists.ToString()) ? string.Empty : ",")}" +
                                                $"SerialNo5: {productSerialNumber.SerialNo5}");

                                        serialNumberStringList += serialNumberLists;
                                    }
                                }

                                // The serial line is shown only when at least one serial produced
                                // text; otherwise it is collapsed.
                                if (!string.IsNullOrEmpty(serialNumberStringList?.ToString()))
                                {
                                    saleProduct.ProductSerialNumberVisibility = Visibility.Visible;
                                    saleProduct.ProductSerialNumberString = serialNumberStringList.ToString();
                                }
                                else
                                {
                                    saleProduct.ProductSerialNumberVisibility = Visibility.Collapsed;
                                }
                            }
                            else
                            {
                                // Hidden when no lookup task came back.
                                saleProduct.ProductSerialNumberVisibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
            }
            // The collection is assigned once, after every row is prepared, so bindings see one
            // change with complete data.
            SaleProducts = tempSaleProducts;
        }
        public string CustomerName { get; set; }
        public string CustomerMobile { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerAddress1 { get; set; }
        public string CustomerAddress2 { get; set; }
        public string CustomerAddressDetails { get; set; }
        public string CustomerDetails { get; set; }
        /// <summary>
        /// The past sale being returned; LoadSale and GetProductsAsync read its totals, discounts,
        /// matrix and serial details.
        /// </summary>
        public Sale SaleReturn { get; set; }
        /// <summary>
        /// Bound to the load button and runs LoadSale.
        /// </summary>
        public ICommand LoadSaleCartCommand
        {
            get { return loadSaleCartCommand ?? (loadSaleCartCommand = new RelayCommand(LoadSale)); }
        }
        /// <summary>
        /// Runs CheckValitation with the row whose checkbox was used.
        /// </summary>
        public ICommand CheckCommand
        {
            get { return checkCommand ?? (checkCommand = new RelayCommand<SaleProduct>(CheckValitation)); }
        }
        /// <summary>
        /// Runs ShowToastMsgAction so a row that cannot be returned can explain why.
        /// </summary>
        public ICommand ShowToastMsgCommand
        {
            get { return showToastMsgCommand ?? (showToastMsgCommand = new RelayCommand<SaleProduct>(ShowToastMsgAction)); }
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
        public SaleProduct SelectedSaleProduct
        {
            get
            {
                return selectedSaleProduct;
            }
            set
            {
                selectedSaleProduct = value;
                OnPropertyChanged(nameof(this.SelectedSaleProduct));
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
                this.OnPropertyChanged(nameof(this.IsAvailableCustomerName));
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
                this.OnPropertyChanged(nameof(this.IsAvailableCustomerDetails));
            }
        }
        /// <summary>
        /// Set only in the constructor and raises no change notification.
        /// </summary>
        public Visibility FreeQuantityVisibility { get; set; }
        public Visibility IsAvailableAddress
        {
            get
            {
                return isAvailableAddress;
            }
            set
            {
                isAvailableAddress = value;
                this.OnPropertyChanged(nameof(this.IsAvailableAddress));
            }
        }
        /// <summary>
        /// Selecting all checks every eligible row; clearing it unchecks every row. The list is
        /// refreshed after each change.
        /// </summary>
        public bool SelectAll
        {
            get { return selectAll; }
            set
            {
                // With full bill return on, the whole bill must be returned, so clearing the box
                // is refused with a toast, and the field and the rows are left as they were.
                if (AppSettings.WebReporter.ConfigurationFactory.IsFullBillReturnEnabled && !value)
                {
                    this.ShowToast(Resources.FullBillReturnValidation);
                    return;
                }
                selectAll = value;
                SelectAllAction(value);
                OnPropertyChanged(nameof(this.SelectAll));
                OnPropertyChanged(nameof(this.SaleProducts));
            }
        }
        public bool IsButtonEnabled
        {
            get
            {
                return isButtonEnabled;
            }
            set
            {
                isButtonEnabled = value;
                OnPropertyChanged(nameof(this.IsButtonEnabled));
            }
        }
        /// <summary>
        /// Eligibility here uses base quantities, Quantity minus ReturnQuantity, without the
        /// conversion step used for the status text.
        /// </summary>
        public void SelectAllAction(bool checkedStatus)
        {
            if (checkedStatus)
            {
                foreach (var tempItem in SaleProducts)
                {
                    double qty = tempItem.Quantity - tempItem.ReturnQuantity;
                    double fqty = tempItem.FreeQuantity - tempItem.ReturnFreeQuantity;
                    // A row stays unchecked when nothing paid or free is left, when it is sold by
                    // unit (AllowUnit "Y") or over more than 1 meter, when its quantity is
                    // negative, when it is not refundable, or when its type is "Service". Example:
                    // a row with Meters 2 is skipped even if stock remains.
                    if (((qty < 0.001 && fqty < 0.001) || tempItem.AllowUnit == "Y" || tempItem.Meters > 1 || tempItem.Quantity < 0 || !tempItem.AllowRefund) || tempItem.Type == "Service")
                    {
                        tempItem.CheckStatus = false;
                        OnPropertyChanged("SaleProducts");
                        continue;
                    }
                    tempItem.CheckStatus = true;
                }
            }
            else
            {
                foreach (var tempItem in SaleProducts)
                {
                    tempItem.CheckStatus = false;
                }
            }

            // The button is enabled only when at least one row ended up checked, so selecting all
            // on a bill with no eligible rows leaves it disabled.
            IsButtonEnabled = SaleProducts.Any(x => x.CheckStatus);
            OnPropertyChanged("SaleProducts");
        }
        /// <summary>
        /// Shows one reason why a row cannot be returned, checked in order: negative quantity,
        /// refund not allowed, sold by unit or meters, then service item. Only the first matching
        /// reason is shown.
        /// </summary>
        private async void ShowToastMsgAction(SaleProduct saleProduct)
        {
            if (saleProduct == null) return;
            if (saleProduct.Quantity < 0)
            {
                this.ShowToast(Resources.CheckSaleReturnProduct);
            }
            else if (saleProduct != null && !saleProduct.AllowRefund)
            {
                this.ShowToast(Resources.Sales_return_Refund_Toast);
            }
            else if (saleProduct != null && (saleProduct.AllowUnit == "Y" || saleProduct.Meters > 1))
            {
                this.ShowToast(Resources.Meter_Return_Info);
            }
            else if (saleProduct != null && saleProduct.Type == "Service")
            {
                this.ShowToast(Resources.ServiceItem_Return_Toast);
            }
        }
        /// <summary>
        /// The message is set first, then visibility goes to Collapsed and back to Visible, so
        /// every call goes through a hidden-to-shown change even if a toast is already on screen.
        /// </summary>
        private void ShowToast(string content)
        {
            this.Model.ToastMessage = content;
            this.Model.ShowToastMsg = Visibility.Collapsed;
            this.Model.ShowToastMsg = Visibility.Visible;
        }
        /// <summary>
        /// Toggles the selected row from a tab or key action and applies the same rules as the
        /// checkbox path. The button state is recomputed before each return except the final
        /// explanatory branch.
        /// </summary>
        public async void TabCheckValitation()
        {
            if (SelectedSaleProduct == null) return;
            // Under full bill return a checked row cannot be unchecked; it is kept checked and the
            // reason is shown. Unchecked rows go on to the normal rules.
            if (AppSettings.WebReporter.ConfigurationFactory.IsFullBillReturnEnabled && SelectedSaleProduct.CheckStatus)
            {
                SelectedSaleProduct.CheckStatus = true;
                this.OnPropertyChanged(nameof(this.SelectedSaleProduct));
                this.ShowToast(Resources.FullBillReturnValidation);
                IsButtonEnabled = SaleProducts.Any(x => x.CheckStatus);
                return;
            }
            // A negative quantity row can never be selected.
            if (SelectedSaleProduct.Quantity < 0)
            {
                SelectedSaleProduct.CheckStatus = false;
                this.ShowToast(Resources.CheckSaleReturnProduct);
                this.OnPropertyChanged("SaleProducts");
                IsButtonEnabled = SaleProducts.Any(x => x.CheckStatus);
                return;
            }
            else if (SelectedSaleProduct.CheckStatus)
            {
                // An already checked row is simply unchecked; the eligibility rules below apply
                // only when checking.
                SelectedSaleProduct.CheckStatus = false;
                this.OnPropertyChanged("SaleProducts");
                IsButtonEnabled = SaleProducts.Any(x => x.CheckStatus);
                return;
            }
            // Uses base quantities; free quantity is not considered on this path.
            double qty = SelectedSaleProduct.Quantity - SelectedSaleProduct.ReturnQuantity;
            // Nothing left to return: the row stays unchecked and a toast is shown.
            if (Math.Abs(qty) < 0.001 && !SelectedSaleProduct.CheckStatus)
            {
                SelectedSaleProduct.CheckStatus = false;
                this.OnPropertyChanged("SaleProducts");
                this.ShowToast(Resources.CheckSaleReturnProduct);
                IsButtonEnabled = SaleProducts.Any(x => x.CheckStatus);
                return;
            }
            // The row is checked only when quantity remains and it is refundable, not a service,
            // not sold by unit and not over 1 meter, the same limits SelectAllAction applies.
            if (Math.Abs(qty) > 0.001 && !SelectedSaleProduct.CheckStatus && SelectedSaleProduct.AllowRefund && SelectedSaleProduct.Type != "Service" && SelectedSaleProduct.AllowUnit != "Y" && !(SelectedSaleProduct.Meters > 1))
            {
                SelectedSaleProduct.CheckStatus = true;
                this.OnPropertyChanged("SaleProducts");
                IsButtonEnabled = SaleProducts.Any(x => x.CheckStatus);
                return;
            }
            // Any remaining refusal is explained through ShowToastMsgAction, which picks the first
            // matching reason.
            if (!SelectedSaleProduct.AllowRefund || SelectedSaleProduct.AllowUnit == "Y" || SelectedSaleProduct.Meters > 1 || SelectedSaleProduct.Type == "Service")
            {
                ShowToastMsgAction(SelectedSaleProduct);
            }
        }
        /// <summary>
        /// Builds the return cart from the checked rows. Checks run in order: connection, open
        /// session, zero total, bill age. After that the parent cart is reset and filled. Any
        /// exception is logged and shown as a load error, and the guard flag is released in every
        /// case.
        /// </summary>
        public async void LoadSale()
        {
            try
            {
                // A click that arrives while an earlier load is still running is ignored.
                if (!this.isPaymentRunning)
                {
                    this.isPaymentRunning = true;
                    // Without internet the load stops with a server-connection warning.
                    if (!AppSettings.WebReporter.IsInternetAvailable())
                    {
                        OperationResult<bool> operationResult = new OperationResult<bool>();
                        InternalException internalException = ExceptionHandler.Exception(ExceptionHelper.CustomException(Evvevo.POS.Core.Properties.Resources.UnableToConnectServerWarning), Evvevo.POS.Core.Properties.Resources.UnableToConnectServerWarning, "", "", "", InternalExceptionType.Common, ErrorCode.Occuerd150, ExceptionType.WARNING, false, false, false, false, false);
                        operationResult.InternalException = internalException;
                        ShowException.ShowError(internalException);
                        operationResult.Result = false;
                        this.isPaymentRunning = false;
                        return;
                    }
                    // The load stops with a session-related alert when IsSessionAvialble is set.
                    if (this.Model.Model.IsSessionAvialble)
                    {
                        AlertHelper.SessionMandatorySaleReturn();
                        this.isPaymentRunning = false;
                        return;
                    }
                    // A bill with a total of 0 cannot be refunded.
                    if (SaleReturn.TotalAmount == 0)
                    {
                        AlertHelper.RefundsZeroBillAmountMessage();
                        this.isPaymentRunning = false;
                        return;
                    }
                    // SaleDate's text must match "yyyy-MM-dd HH:mm:ss" exactly; any other form
                    // throws, and the catch below shows the load error.
                    DateTime billDate = DateTime.ParseExact(SaleReturn.SaleDate.ToString(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    int configDays = AppSettings.WebReporter.GetConfigIntValues(0, "SR_NDAYS");
                    // SR_NDAYS limits how old a bill may be; 0 or less turns the check off. With
                    // 30, a bill 31.5 days old is refused and one 29.9 days old passes.
                    if (configDays > 0)
                    {
                        var betweendays = (DateTime.Now - billDate).TotalDays;
                        if (betweendays > configDays)
                        {
                            AlertHelper.AcceptLastNDaysNotification(configDays);
                            this.isPaymentRunning = false;
                            return;
                        }
                    }
                    // The parent cart is reset before the selection is checked, so it is cleared
                    // even when the alerts below end the load.
                    this.Model.ToCreateNewSales();
                    // The new cart keeps the sale's ClientUID when it is a valid GUID; empty, "0"
                    // or unparsable values give the empty GUID.
                    this.Model.Model.CartSegment = new CartSegment(!string.IsNullOrEmpty(SaleReturn.ClientUID) && SaleReturn.ClientUID != "0" && Guid.TryParse(SaleReturn.ClientUID, out Guid guidOutput) ? new Guid(SaleReturn.ClientUID) : default(Guid));
                    if (this.SaleProducts != null && this.SaleProducts.Any(i => i.CheckStatus))
                    {
                        // A return made up only of free items is refused.
                        if (this.SaleProducts.Where(i => i.CheckStatus).All(j => j.IsFree))
                        {
                            AlertHelper.OnlyFreeItemsCannotBeSoldMessage();
                            this.isPaymentRunning = false;
                            return;
                        }

                        // Customer, salesman and doctor are bound to the cart first; if the
                        // customer cannot be loaded the error is shown and nothing more is done.
                        var cartResult = await this.ToAssignCartValues(this.Model.Model.CartSegment, SaleReturn);
                        if (cartResult.HasError)
                        {
                            ClientException.ShowError(cartResult.InternalException);
                            this.isPaymentRunning = false;
                            return;
                        }
                        this.Model.Model.CartSegment = cartResult.Result;

                        // The bill discount is reset, then copied from the sale. A percentage
                        // takes precedence over an amount, so a sale with both carries only the
                        // percentage.
                        this.Model.Model.BillDiscount = 0;
                        if (SaleReturn.TotalBillDiscountPercentage > 0)
                        {
                            this.Model.Model.CartSegment.BillDiscountPercentage = SaleReturn.TotalBillDiscountPercentage;
                            this.Model.Model.CartSegment.BillDiscountMode = DiscountMode.Percentage;
                            this.Model.Model.BillDiscount = this.Model.Model.CartSegment.BillDiscountPercentage;
                            this.Model.Model.TotalViewModel.BillDiscountPercentage = SaleReturn.TotalBillDiscountPercentage;
                        }
                        else if (SaleReturn.TotalBillDiscountAmount > 0)
                        {
                            // With an amount discount only the checked rows' shares are carried:
                            // checked rows with 5 and 3 give 8.
                            this.Model.Model.CartSegment.BillDiscountAmount = this.SaleProducts?.Where(i => i.CheckStatus).Sum(i =>i.BillDiscountAmount) ?? 0;
                            this.Model.Model.CartSegment.BillDiscountMode = DiscountMode.Amount;
                            this.Model.Model.BillDiscount = this.Model.Model.CartSegment.BillDiscountAmount;
                            this.Model.Model.TotalViewModel.BillDiscountAmount = this.Model.Model.CartSegment.BillDiscountAmount;
                        }
                        // Special-offer and scheme bill discounts are likewise summed over the
                        // checked rows only, and both are applied in amount mode.
                        this.Model.Model.TotalViewModel.SpecialOfferResult = this.SaleProducts?.Where(i => i.CheckStatus).Sum(i => i.OfferBillDiscountAmount) ?? 0;
                        this.Model.Model.TotalViewModel.SpecialBillDiscountPercent = SaleReturn.BillOfferPercentage;
                        this.Model.Model.TotalViewModel.SchemeOfferResult = this.SaleProducts?.Where(i => i.CheckStatus).Sum(i => i.SchemeBillDiscountAmount) ?? 0;
                        this.Model.Model.CartSegment.SchemeBillDiscountMode = DiscountMode.Amount;
                        this.Model.Model.CartSegment.SpecialBillDiscountMode = DiscountMode.Amount;
                        this.Model.Model.TotalViewModel.SchemeBillDiscountPercent = SaleReturn.SchemeBillDiscountAmount;

                        // Bill Grid
                        this.Model.Model.BillGridViewModel.BillItem =
                                await this.GetProductsAsync(this.SaleProducts);

                        // Bill Grid Buttons enable
                        this.Model.Model.BillGridViewModel.UpdateProductItem(false, true, false, true, false, false, true);

                        // Runs only after the cart, totals and bill grid are filled.
                        this.Model.Model.Model.CommonClientBridge.AssignSaleCartContent();
                    }
                    else
                    {
                        // With nothing checked, the alert tells apart a bill whose rows are all
                        // "Completed" from one where the user simply picked nothing.
                        if (SaleProducts.All(i => i.SaleReturnStatus == "Completed"))
                        {
                            AlertHelper.LoadSaleReturnCompleted();
                        }
                        else
                        {
                            AlertHelper.SelectAlteaseOneItem();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An error anywhere in the load, including the date parse, ends here with a log
                // entry and an alert.
                Log.Error(ex);
                AlertHelper.LoadSaleReturnError();
                this.isPaymentRunning = false;
            }
            finally
            {
                // Releases the guard even on early returns inside the try, so the button works
                // again.
                this.isPaymentRunning = false;
            }
        }
        /// <summary>
        /// Handles a checkbox change for one row and reads CheckStatus as it stands when the
        /// command runs. The button state is recomputed only when the row passes every check; the
        /// early returns leave IsButtonEnabled as it was.
        /// </summary>
        private async void CheckValitation(SaleProduct saleProduct)
        {
            // Under full bill return an unchecked row is forced back to checked and the reason is
            // shown.
            if (AppSettings.WebReporter.ConfigurationFactory.IsFullBillReturnEnabled && !saleProduct.CheckStatus)
            {
                saleProduct.CheckStatus = true;
                this.OnPropertyChanged("SaleProducts");
                this.ShowToast(Resources.FullBillReturnValidation);
                return;
            }
            // Unit, meter and service rows are unchecked and explained through ShowToastMsgAction.
            if (saleProduct.AllowUnit == "Y" || saleProduct.Meters > 1 || saleProduct.Type == "Service")
            {
                saleProduct.CheckStatus = false;
                this.OnPropertyChanged("SaleProducts");
                ShowToastMsgAction(saleProduct);
                return;
            }
            // Negative quantity rows are unchecked with a toast.
            if (saleProduct.Quantity < 0)
            {
                saleProduct.CheckStatus = false;
                this.ShowToast(Resources.CheckSaleReturnProduct);
                this.OnPropertyChanged("SaleProducts");
                return;
            }
            double qty = saleProduct.Quantity - saleProduct.ReturnQuantity;
            double fqty = saleProduct.FreeQuantity - saleProduct.ReturnFreeQuantity;
            // A row with less than 0.001 left in both paid and free quantity is unchecked; a row
            // with only free quantity left still passes.
            if (qty < 0.001 && fqty < 0.001)
            {
                saleProduct.CheckStatus = false;
                this.ShowToast(Resources.CheckSaleReturnProduct);
                this.OnPropertyChanged("SaleProducts");
                return;
            }
            IsButtonEnabled = SaleProducts.Any(x => x.CheckStatus);
        }
        /// <summary>
        /// Sets the cart's type, price level and source sale, then binds customer, salesman and
        /// doctor in that order. If the customer fails, the operation comes back with its exception
        /// and no Result, and salesman and doctor are not bound.
        /// </summary>
        private async Task<OperationResult<CartSegment>> ToAssignCartValues(CartSegment cartSegment, Sale saleReturn)
        {
            OperationResult<CartSegment> operationResult = new OperationResult<CartSegment>();
            // Marks the cart as a sales return so later steps treat its lines as returns.
            cartSegment.CartType = CartType.SalesReturn;
            cartSegment.PriceLevelId = saleReturn.PriceLevelId;
            cartSegment.SaleReturn = saleReturn;

            var customerResult = await this.BuildCustomer(saleReturn.Customers);
            if (customerResult.HasError)
            {
                operationResult.InternalException = customerResult.InternalException;
                return operationResult;
            }

            // Salesman binding reports no failure; when the salesman is not found the cart simply
            // gets none.
            await this.BuildSalesMan(saleReturn.RepCode);

            this.BuildDoctor(cartSegment, saleReturn.Doctors);

            operationResult.Result = cartSegment;
            return operationResult;
        }

        /// <summary>
        /// Binds the sale's first customer to the cart. With no customers nothing is bound, and the
        /// result carries no exception.
        /// </summary>
        private async Task<OperationResult<bool>> BuildCustomer(IList<SaleCustomer> saleCustomers)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            if (saleCustomers != null && saleCustomers.Any())
            {
                // Set as soon as the sale has a customer, before the lookup succeeds.
                this.Model.Model.IsAlreadyCustomerInSaleReturn = true;
                var saleReturnCustomer = saleCustomers.FirstOrDefault();
                // The stored customer is found by id, locally first and then live, as done in
                // GetCustomer.
                Customer customer = await this.GetCustomer(saleReturnCustomer.CustomerId);
                if (customer != null)
                {
                    // The live record replaces the stored one only when the live call returns a
                    // customer; otherwise the stored record is bound.
                    OperationResult<Customer> customerResult = await this.Model.Model.CustomerViewViewModel.GetCustomerLiveInfoAsync
                                                                      (customer, System.Threading.CancellationToken.None);
                    if (customerResult != null && customerResult.Result != null)
                    {
                        customer = customerResult.Result;
                    }
                    await this.Model.Model.CustomerViewViewModel.BindViewCart(customer
                                        , true, false, true, false, true, true);
                }
                else
                {
                    // A sale customer that cannot be found becomes an error that
                    // ToAssignCartValues passes back up and LoadSale shows.
                    Exception exception = ExceptionHelper.CustomException(Resources.Customer_fetching_Error);
                    InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.Occuerd153, ExceptionType.ERROR, false, false, false, false, false);
                    operationResult.InternalException = internalException;
                }
            }
            operationResult.Result = true;
            return operationResult;
        }
        /// <summary>
        /// Looks the customer up locally and, only when the local result is null, asks the live
        /// service. A local result that is non-null but marked as an error gets no live fallback
        /// and yields null.
        /// </summary>
        private async Task<Customer> GetCustomer(long customerId)
        {
            Customer customer = null;
            var customerResult = await new CustomerRepositryAccess().GetAllCustomerIdORMobileBySearchAsync
                             (customerId, string.Empty, this.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
            if (customerResult.Result != null && !customerResult.HasError)
            {
                customer = customerResult.Result;
            }
            else if (customerResult.Result == null)
            {
                var customerResultResult = await new CustomerBuildHelperAccess().GetLiveCustomerByIdAsync(customerId, this.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                if (customerResultResult.Result != null && !customerResultResult.HasError)
                {
                    customer = customerResultResult.Result;
                }
            }
            return customer;
        }
        /// <summary>
        /// Finds the sale's salesman by rep code and binds a copy to the cart.
        /// </summary>
        private async Task BuildSalesMan(long salesManCode)
        {
            var result = await new SalesManRepositryAccess().GetSalesManByIdAsync(salesManCode, this.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
            if (result != null && !result.HasError && result.Result != null)
            {
                SalesMan salesMan = result.Result;
                // Only a few fields are copied. The commission value is kept only when
                // CommissionType is exactly "None" (ordinal, case-sensitive); any other type gives
                // 0.
                var resutSalesMan = new SalesMan
                {
                    Name = salesMan.Name
                       ,
                    RepCommision = "None".Equals(salesMan.CommissionType, StringComparison.Ordinal) ? salesMan.RepCommision : 0,
                    SyncTS = salesMan.SyncTS,
                    UserId = salesMan.UserId,
                    Version = salesMan.Version
                };
                await this.Model.Model.SalesManViewModel.BindViewCart(resutSalesMan);
            }
        }
        /// <summary>
        /// Rebuilds the sale's first doctor as a Doctor and puts it in the "Doctor" smart search
        /// slot. An empty mobile becomes "0". If no search entry is named "Doctor", nothing is
        /// assigned.
        /// </summary>
        private void BuildDoctor(CartSegment cart, IList<SaleDoctor> saleDoctors)
        {
            if (saleDoctors != null && saleDoctors.Any())
            {
                var saleReturnDoctor = saleDoctors.FirstOrDefault();
                var doctor = new Doctor
                {
                    Id = saleReturnDoctor.DoctorId,
                    Name = saleReturnDoctor.Name,
                    Address1 = saleReturnDoctor.Address1,
                    Address2 = saleReturnDoctor.Address2,
                    Gender = saleReturnDoctor.Gender,
                    Mobile = string.IsNullOrEmpty(saleReturnDoctor.Mobile) ? "0" : saleReturnDoctor.Mobile,
                    DefaultDoctor = saleReturnDoctor.DefaultDoctor,
                    RegistrationNo = saleReturnDoctor.RegistrationNo,
                    Status = saleReturnDoctor.Status,
                    PracticeNumber = saleReturnDoctor.PracticeNumber,
                    PrescriberBhfNumber = saleReturnDoctor.PrescriberBhfNumber
                };
                var smartSearch = this.Model.Model.SearchViewModel.SmartSearches.FirstOrDefault(i => i.Name == "Doctor");
                if (smartSearch != null)
                {
                    this.Model.Model.SearchViewModel.AssingVerticalContent(doctor, smartSearch);
                }
            }
        }

        /// <summary>
        /// Turns each checked row into a cart product, using the sale's values for quantities,
        /// prices, discounts and offers and fresh lookups for catalog data, names, price level,
        /// SKU, serial, conversions, matrix and image. A row whose product lookup fails is left
        /// out.
        /// </summary>
        private async Task<List<Product>> GetProductsAsync(ObservableCollection<SaleProduct> saleProducts)
        {
            List<Product> products = new List<Product>();
            // Only checked rows are used; a null collection returns an empty list.
            var saleProductsTemp = saleProducts?.Where(i => i.CheckStatus);
            // Running line number used as each product's Key.
            int sNo = 1;
            if (saleProductsTemp != null)
            {
                foreach (var saleProduct in saleProductsTemp)
                {
                    var productResult =
                        await new ProductRepositryAccess().GetProuctByEanCodeAsync(saleProduct.Id.ToString(CultureInfo.InvariantCulture),
                            this.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                    // A failed lookup still uses up a number, so keys can have gaps: if the first
                    // row fails, the second gets Key 2.
                    if (productResult.HasError)
                    {
                        sNo++;
                        continue;
                    }
                    Product temp = productResult.Result.ToModel();
                    // Fills a missing row type from the catalog, because later type checks such as
                    // "SERIALIZED" and "Service" depend on it.
                    if (string.IsNullOrEmpty(saleProduct.Type))
                    {
                        saleProduct.Type = temp.ProductType;
                    }
                    temp.Key = sNo;
                    temp.BillNo = saleProduct.BillNo;
                    temp.RowNo = saleProduct.RowNo;
                    temp.RowSeQ = saleProduct.RowNo;
                    temp.RowId = saleProduct.RowId;
                    temp.ParentItemCode = saleProduct.ParentItemcode;
                    temp.ParentItemConversion = saleProduct.ParentItemConversion;
                    temp.ChildItemConversion = saleProduct.ChildItemConversion;
                    temp.ItemDiscountPercentage = saleProduct.ItemDiscountPercentage;
                    temp.ItemDiscountAmount = saleProduct.ItemDiscountAmount;
                    // An amount bill discount, when the sale had no bill percentage, puts the sum
                    // over every checked row on each product: checked rows with 5 and 3 give 8 on
                    // each. Otherwise the row's own percentage is copied.
                    if (saleProduct.BillDiscountAmount != 0 && this.SaleReturn.TotalBillDiscountPercentage == 0)
                    {
                        temp.ItemBillDiscountAmount = saleProducts.Where(i => i.CheckStatus).Sum(i => i.BillDiscountAmount);
                    }
                    else
                    {
                        temp.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                    }
                    temp.TaxId = saleProduct.TaxId;
                    // A Meters value of 0 is stored as 1.
                    temp.Meters = saleProduct.Meters == 0 ? 1 : saleProduct.Meters;
                    // Quantity uses the same sold-unit formula as the status text:
                    // ConversionQuantity 2, ReturnQuantity 12, ConversionVolume 12 gives 1.
                    temp.Quantity = (saleProduct.ConversionId != 0 && !string.IsNullOrEmpty(saleProduct.ConversionName)) ? saleProduct.ConversionQuantity - (saleProduct.ReturnQuantity / saleProduct.ConversionVolume) : saleProduct.Quantity - saleProduct.ReturnQuantity;
                    temp.FreeQuantity = saleProduct.FreeQuantity - saleProduct.ReturnFreeQuantity;
                    // These return quantities stay in base units: Quantity 24 and ReturnQuantity
                    // 12 give 12 even when the line above gives 1.
                    temp.SaleReturnQty = saleProduct.Quantity - saleProduct.ReturnQuantity;
                    temp.SaleReturnFreeQty = saleProduct.FreeQuantity - saleProduct.ReturnFreeQuantity;
                    temp.SkuNo = saleProduct?.SkuNo;
                    // Free items get a price of 0. Inclusive-tax items ("Y") take the catalog
                    // price when ConsiderGrossAmountAsPriceForInclusiveItems is on. Every other
                    // row keeps the sale price. A matching SKU below can replace this.
                    temp.EditedPrice = saleProduct.IsFree ? 0 : ((saleProduct.IsInclusiveTax == "Y") &&
                                      AppSettings.WebReporter.CurrentBaseProduct.ConsiderGrossAmountAsPriceForInclusiveItems ? productResult.Result.Price : saleProduct.Price);
                    temp.IsPriceEditApplied = saleProduct.IsFree;
                    temp.Price = saleProduct.Price;
                    temp.PriceLevelId = saleProduct.PriceLevelId;
                    temp.RepCode = saleProduct.RepCode;
                    temp.RepCommision = saleProduct.RepCommision;
                    temp.IsFree = saleProduct.IsFree;
                    temp.OfferAppliedType = saleProduct.IsFree ? OfferType.Free : OfferType.None;
                    temp.Volume = saleProduct.VolumePerUnit;
                    temp.ItemDiscountAmount = saleProduct.ItemDiscountAmount;
                    temp.ItemDiscountPercentage = saleProduct.ItemDiscountPercentage;
                    // Amount mode is set only when an item discount amount exists without a
                    // percentage; otherwise the mode from the catalog product stays.
                    if (saleProduct.ItemDiscountAmount != 0 && saleProduct.ItemDiscountPercentage == 0)
                    {
                        temp.DiscountMode = DiscountMode.Amount.ToString();
                    }
                    temp.OfferCode = saleProduct.OfferCode;
                    OfferRepositry offerRepositry = new OfferRepositry();
                    // A special-offer code marks the product as having an offer, and the offer
                    // name is looked up for the cart label.
                    if (saleProduct.OfferCode > 0)
                    {
                        temp.IsOfferApplied = true;
                        var offerNameResult = await offerRepositry.GetOfferNameByOfferId(saleProduct.OfferCode,
                        this.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                        if (offerNameResult != null && !offerNameResult.HasError && !string.IsNullOrEmpty(offerNameResult.Result))
                        {
                            temp.SaleCartSpecialOfferName = offerNameResult.Result;
                        }
                    }
                    temp.SpecialOfferItemDiscountAmount = saleProduct.OfferItemDiscountAmount;
                    temp.SpecialOfferItemDiscountPercentage = saleProduct.OfferItemDiscountPercent;
                    temp.SchemeitemOfferCode = saleProduct.SchemeitemOfferCode;
                    // The scheme name is looked up through the same repository instance as the
                    // offer name.
                    if (saleProduct.SchemeitemOfferCode > 0)
                    {
                        var schemeNameResult = await offerRepositry.GetOfferNameByOfferId(saleProduct.SchemeitemOfferCode,
                                                this.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                        if (schemeNameResult != null && !schemeNameResult.HasError && !string.IsNullOrEmpty(schemeNameResult.Result))
                        {
                            temp.SaleCartSchemeOfferName = schemeNameResult.Result;
                        }
                    }
                    // Any positive flat amount or percentage gets the fixed label "Flat Offer".
                    if (saleProduct.FlatOfferDiscountAmount > 0 || saleProduct.FlatOfferDiscountPercent > 0)
                    {
                        temp.SaleCartFlatOfferName = "Flat Offer";
                    }
                    temp.SchemeOfferItemDiscountAmount = saleProduct.SchemeOfferItemDiscountAmount;
                    temp.SchemeOfferItemDiscountPercentage = saleProduct.SchemeItemDiscountPercent;
                    temp.SchemeOfferItemDiscountAmountPerVolume = saleProduct.SchemeOfferItemDiscountAmountPerVolume;
                    temp.SpecialOfferItemDiscountAmountPerVolume = saleProduct.SpecialOfferItemDiscountAmountPerVolume;
                    temp.FlatOfferItemDiscountAmount = saleProduct.FlatOfferDiscountAmount;
                    temp.FlatOfferItemDiscountPercentage = saleProduct.FlatOfferDiscountPercent;
                    temp.FlatOfferDiscountAmountPerVolume = saleProduct.FlatOfferDiscountAmountPerVolume;
                    temp.ItemSchemeBillDiscountAmount = saleProduct.SchemeBillDiscountAmount;
                    temp.ItemSchemeBillDiscountPercentage = saleProduct.SchemeBillDiscountPercentage;
                    temp.ItemSpecialBillDiscountAmount = saleProduct.OfferBillDiscountAmount;
                    temp.ItemSpecialBillDiscountPercentage = saleProduct.OfferBillDiscountPercent;

                    // The alternate name is looked up by the catalog product's id, as the
                    // constructor does for rows.
                    var upcResult = await this.Model.Model.SearchViewModel.ProductAccess.GetProductUniCodeName(temp.Id, this.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                    if (upcResult != null && !upcResult.HasError && !string.IsNullOrEmpty(upcResult.Result))
                    {
                        temp.UnicodeName = upcResult.Result;
                        temp.IsUnicodeMapped = true;
                    }
                    else
                    {
                        temp.IsUnicodeMapped = false;
                    }
                    // Price levels are named only when the id is positive.
                    if (temp.PriceLevelId > 0)
                    {
                        var priceLevelResult = await new PriceLevelAccess().GetPriceLevelByIdAsync(temp.PriceLevelId, this.Model?.Model?.Model?.SyncHelper?.SyncEngine, System.Threading.CancellationToken.None);
                        if (priceLevelResult != null && !priceLevelResult.HasError && priceLevelResult.Result != null)
                        {
                            temp.PriceLevelName = priceLevelResult.Result.Name;
                        }
                    }
                    temp.PricePickedFrom = saleProduct.PricePickedFrom;
                    OperationResult<Product> parentObject = new OperationResult<Product>();
                    // Child items take their SKU list from the parent product named by
                    // ParentItemCode.
                    if (temp.PreparationStatus == "Child")
                    {
                        var parent = await this.Model.Model.SearchViewModel.ProductAccess.GetProuctByIdAsync(temp.ParentItemCode, this.Model?.Model?.Model?.SyncHelper?.SyncEngine, System.Threading.CancellationToken.None);
                        parentObject = parent;
                        if (parentObject?.Result != null)
                        {
                            temp.SkuDetails = parentObject.Result.SkuDetails.ToList();
                        }
                    }
                    // The SKU is matched by RowId first, then by SkuNo. A match brings in
                    // supplier, MRP, cost, stock, minimum price and barcode, and keeps the sale
                    // price.
                    if (temp?.SkuNo != null && temp?.SkuDetails?.Count() > 0)
                    {
                        var skuObject = temp?.SkuDetails?.FirstOrDefault(i => i.Id == temp?.RowId);
                        if (skuObject == null)
                        {
                            skuObject = temp?.SkuDetails?.FirstOrDefault(i => i.SkuNo == temp?.SkuNo);
                        }
                        if (skuObject != null)
                        {
                            temp.SkuNo = skuObject.SkuNo;
                            temp.SupplierName = skuObject.SupplierName;
                            temp.Price = saleProduct.Price;
                            temp.Mrp = skuObject.Mrp;
                            temp.Cost = skuObject.Cost;
                            temp.Stock = skuObject.StockQuantity;
                            temp.MinSellingPrice = skuObject.MinSellingPrice;
                            temp.BarCode = skuObject.BarCode;
                            temp.SkuDetail = skuObject;
                            temp.CostWithoutTax = skuObject.CostWithoutTax;
                            // With a matched SKU the edit price is recomputed. Free gives 0. A
                            // conversion gives volume times price, for example 12 × 2 = 24.
                            // Otherwise it is the sale price.
                            temp.EditedPrice = saleProduct.IsFree ? 0 : ((saleProduct.ConversionId != 0) ? saleProduct.ConversionVolume * saleProduct.Price : saleProduct.Price);
                        }
                    }

                    // Picks the product's first internal serial whose AId matches a serial detail
                    // of this sale on the same row.
                    if (temp.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED" && this.SaleReturn.SerialDetails != null)
                    {
                        var serialNumber = temp?.SerialNumberDetailsInternal?.FirstOrDefault(j => this.SaleReturn.SerialDetails.Any(i => i.AId == j.AId && i.RowNo == temp.RowNo));
                        if (serialNumber != null)
                            temp.SerialNumber = serialNumber;
                    }
                    // A "None" entry with Id 0 is put before the fetched mappings, and the sale's
                    // conversion is selected by name when it is in the list.
                    if (temp.ConversionApplicable)
                    {
                        var conversionMappingsResult = await new ConversionRepositryAccess().GetConversionMappingAsync(temp.Id,
                        this.Model?.Model?.Model?.SyncHelper?.SyncEngine, System.Threading.CancellationToken.None);
                        if (conversionMappingsResult != null && !conversionMappingsResult.HasError &&
                        conversionMappingsResult.Result != null && conversionMappingsResult.Result.Any())
                        {
                            temp.ConversionMappings = new List<Evvevo.POS.CoreHelper.DataBase.Models.ConversionMapping>();
                            temp.ConversionMappings.Add(new Evvevo.POS.CoreHelper.DataBase.Models.ConversionMapping { Id = 0, Name = "None", Rate = 0 });
                            temp.ConversionMappings.AddRange(conversionMappingsResult.Result.Select(i => i.ToModel()));
                            if (saleProduct.ConversionId != 0 && temp.ConversionMappings.Any(i => i.Name == saleProduct.ConversionName))
                            {
                                temp.SelectedConversion = temp.ConversionMappings.FirstOrDefault(i => i.Name == saleProduct.ConversionName);
                                temp.NotAppliedConversion = true;
                            }
                        }
                    }
                    // Matrix detail and its readable value are attached when the sale has a matrix
                    // row with this RowNo.
                    if (this.SaleReturn != null && this.SaleReturn.MatrixDetails != null && this.SaleReturn.MatrixDetails.Any(i => i.RowNo == saleProduct.RowNo))
                    {
                        var matrixDetail = this.SaleReturn.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                        var matrixDetailResult = await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(matrixDetail, this.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                        if (matrixDetailResult != null && !matrixDetailResult.HasError && matrixDetailResult.Result != null)
                        {
                            temp.MatrixDetail = matrixDetailResult.Result;
                            var matrixCombinationString = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, this.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                            if (matrixCombinationString != null && !matrixCombinationString.HasError && matrixCombinationString.Result != null)
                            {
                                temp.MatrixDetailValue = matrixCombinationString.Result;
                            }
                        }
                    }
                    // Product images are loaded only when the cart is set to show them.
                    if (AppSettings.WebReporter.ConfigurationFactory.ShowProductImageInCart)
                    {
                        temp.ImageSource =
                            Evvevo.POS.DataAccess.Helpers.ImageSourcHelper.GetBitmapImage(temp,
                                this.Model.Model.Model.SyncHelper.SyncEngine);
                    }
                    products.Add(temp);
                    // Numbering advances for every row processed, added or skipped.
                    sNo++;
                }
            }
            return products;
        }
    }
}
