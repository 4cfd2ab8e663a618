/*
 * The view model behind the confirmation screen that appears once a sale, sales order, return,
 * receipt or due-bill collection has been saved. Its constructor reads the shared SalesViewModel
 * (Model) and sets the screen's labels, messages and show/hide flags from the cart type, the
 * payment tender and app settings. When the parent holds several saved bills, the arrow commands
 * step through them, and ModifyBillItem reloads the bill grid for the chosen one. The constructor
 * sets IsSaveSalesScreen and IsSaveSalesView on the shared model; the OK command later builds a
 * fresh sales model, points Model at it and clears those flags there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Model is the SalesViewModel given to the constructor; this class both reads it and writes to
    /// it, and ClearScreen can point it at a newly built SalesViewModel.
    /// </summary>
    public class SaveSalesViewModel : ViewModelBase<SalesViewModel>
    {
        private ICommand okCommand;
        private ICommand cashDrawerCommand;
        private ICommand multipleBillLeftArrowCommand;
        private ICommand multipleBillRightArrowCommand;
        private ExportOptionViewModel exportOptionViewModel;
        private string invoiceContent;
        private string invoiceDetails;
        private string paymentDoneContent;
        private string salesActAsOrderDetails;
        private string salesActAsOrderContent;
        private string transactionTypeMessage;
        private string paymentTotalAmountcontent;
        private string receiptTenderType;
        private int noOfBills;
        /// <summary>
        /// Starts hidden; the constructor always sets it again once the order number is known.
        /// </summary>
        private Visibility salesActAsOrderVisiblity = Visibility.Collapsed;
        private Visibility salesOrderVisibility;
        private Visibility receiptDataShow;
        private Visibility collectionEntryDataShow;
        private Visibility receiptDataNotShow;
        private object content;
        private object collectionEntryContent;
        private Thickness scrollViewerMargin;
        private List<Sale> saveSalesList ;
        private Visibility multipleBillVisibility = Visibility.Collapsed;
        private Sale saveSales;
        /// <summary>
        /// Zero-based position in saveSalesList of the bill being shown, kept one below
        /// selectedBillIndex, which is the one-based number shown to the user.
        /// </summary>
        private int saveSaleIndex = 0;
        private int selectedBillIndex;
        /// <summary>
        /// Matches the first bill being selected at start: there is nothing to the left, and the
        /// right arrow begins enabled.
        /// </summary>
        private bool enableMultipleBillLeftArrow = false;
        private bool enableMultipleBillRightArrow = true;
        private string billNo;
        private Visibility showDeliveryOption = Visibility.Collapsed;
        private string deliveryType;
        private Visibility salesManVisibility = Visibility.Collapsed;
        private Visibility showDeliveryAddress = Visibility.Collapsed;
        private string summaryContent;
        private Visibility paymentsSummaryVisibility;
        private string paymentType;
        private Visibility dueBillPaymentVisibility;
        private Visibility collectionEntryDataVisibility;

        /// <summary>
        /// returnItem is shown as the document number for sales orders, receipts and collection
        /// entries, and for any cart whose Sale is null; otherwise the sale's prefixed invoice
        /// number is used.
        /// </summary>
        public SaveSalesViewModel(SalesViewModel model, string returnItem = "") : base(model)
        {
            SaleProductsToProducts = new SaleProductsToProductsConvertor();
            // These flags stay set for as long as this screen is active; ClearScreen clears them
            // on the replacement model.
            model.CartSegment.IsSaveSalesScreen = true;
            Model.IsSaveSalesView = true;
            // A sales order has not been paid yet, so the balance row is shown only for the other
            // cart types.
            ShowBalanceVisibility = (Model.CartSegment.CartType == CartType.SalesOrder) ? Visibility.Collapsed : Visibility.Visible;
            ExportOptionViewModel = new ExportOptionViewModel(Model);
            // Uses the type of the first payment in Receipts; when Receipts is null the value
            // stays null.
            ReceiptTenderType = Model.Receipts?.Payments.First().Type;
            // Picks the number caption by cart type: Receipt gives "Receipt No ", SalesOrder gives
            // "Order Number ", CollectionEntry uses its resource, and every other type uses
            // Invoice_Number.
            InvoiceContent = Model.CartSegment.CartType == CartType.Receipt ? "Receipt No " : Model.CartSegment.CartType == CartType.SalesOrder ? "Order Number " : Model.CartSegment.CartType == CartType.CollectionEntry ? Resources.DueBill_Collection_Number : Resources.Invoice_Number;
            InvoiceDetails = Model.CartSegment.CartType == CartType.SalesOrder || Model.CartSegment.CartType == CartType.Receipt || Model.CartSegment.CartType == CartType.CollectionEntry ? returnItem : (Model.Sale != null) ? Model.Sale?.InvoiceNoWithPrefix : returnItem;
            // Caption for the button that starts the next transaction; Invoice, SalesOrder,
            // SalesReturn/GCLoad, Receipt and CollectionEntry each get their own text, and any
            // other cart type gets Done.
            PaymentDoneContent = Model.CartSegment.CartType == CartType.Invoice ? Resources.New_Sale : Model.CartSegment.CartType == CartType.SalesOrder ? Resources.New_Order : Model.CartSegment.CartType == CartType.SalesReturn || Model.CartSegment.CartType == CartType.GCLoad ? Resources.New_Return : Model.CartSegment.CartType == CartType.Receipt ? Resources.Back_To_Receipt : Model.CartSegment.CartType == CartType.CollectionEntry ? Resources.New_DueBill_Collection : Resources.Done;
            SalesActAsOrderContent = Resources.Order_Number;
            // Only Invoice, Exchange and SalesOrder get a summary header. An Invoice or Exchange
            // with no SO number gets the invoice summary, while one that has an SO number, or any
            // SalesOrder, gets the order summary. Every other cart type gets an empty string.
            SummaryContent = (Model.CartSegment.CartType == CartType.Invoice || Model.CartSegment.CartType == CartType.Exchange || Model.CartSegment.CartType == CartType.SalesOrder) ? (Model.CartSegment.CartType == CartType.Invoice || Model.CartSegment.CartType == CartType.Exchange) && string.IsNullOrEmpty(Model.CartSegment.SONOContent) ? Resources.InvoiceSummary : Resources.OrderSummary_Header : string.Empty;
            // With third-party login access, an SO number already on the bill grid takes priority.
            // Without one, AutoSOEnabled picks the prefixed act-as-order number or SalesOrderNo,
            // and with AutoSO off the value is empty.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                if (!string.IsNullOrEmpty(model.BillGridViewModel.SONoContent))
                {
                    SalesActAsOrderDetails = model.BillGridViewModel.SONoContent;
                }

                else
                {
                    SalesActAsOrderDetails = AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled ? AppSettings.WebReporter.AppType.SalesActAsOrder ? model.Sale?.SalesActAsOrderNoWithPrefix : model.Sale?.SalesOrderNo : string.Empty;
                }
            }
            else
            {
                // Without third-party access, SalesActAsOrder mode shows the prefixed act-as-order
                // number. Otherwise ConsiderSalesOrderPkForPosting chooses between OrderNo as text
                // and SalesOrderNo.
                SalesActAsOrderDetails = !AppSettings.WebReporter.AppType.SalesActAsOrder ? !AppSettings.WebReporter.CurrentBaseProduct.ConsiderSalesOrderPkForPosting ? model.Sale?.SalesOrderNo : model.Sale?.OrderNo.ToString() : model.Sale?.SalesActAsOrderNoWithPrefix;
            }
            // In SalesActAsOrder mode any non-empty number is shown. Otherwise the number must
            // also differ from "0" and the cart must be an Invoice. For example, an OrderNo of 0
            // turns into "0" above and the row stays collapsed.
            SalesActAsOrderVisiblity = ((AppSettings.WebReporter.AppType.SalesActAsOrder && !string.IsNullOrEmpty(SalesActAsOrderDetails)) || (!AppSettings.WebReporter.AppType.SalesActAsOrder && !string.IsNullOrEmpty(SalesActAsOrderDetails) && SalesActAsOrderDetails != "0" && Model.CartSegment.CartType == CartType.Invoice)) ? Visibility.Visible : Visibility.Collapsed;
            // Falls back to false when there is no loaded config.
            IsLocalPrint = ConfigFileResolver.ConfigInfo?.TargetPrinter.IsLocalPrint() ?? false;
            // A first payment of type "DUE BILL" gives the saved message rather than a paid one;
            // for other sales the text comes from the Sale itself.
            TransactionTypeMessage = Model.CartSegment.CartType == CartType.SalesOrder ? Resources.SavedSuccessfully : Model.CartSegment.CartType == CartType.Receipt ? Resources.Receipt_Paid_Successfully : Model.CartSegment.CartType == CartType.CollectionEntry ? Resources.Paid_Successfully : (Model?.Sale != null && Model.Sale?.Payments.Any() == true && Model.Sale.Payments.FirstOrDefault().Type == "DUE BILL") ? Resources.SavedSuccessfully : Model?.Sale?.TransactionTypeMessage;
            // Runs after the assignment above, so for an Invoice paid with a tender named "Credit
            // Sale" or "Due Bill" the saved message always wins.
            if (Model.CartSegment.CartType == CartType.Invoice && (Model.PaymentViewModel.PaymentLibViewModel.SelectedTenderPayment?.Name == "Credit Sale" || Model.PaymentViewModel.PaymentLibViewModel.SelectedTenderPayment?.Name == "Due Bill"))
            {
                TransactionTypeMessage = Resources.SavedSuccessfully;
            }
            PaymentTotalAmountcontent = Model.CartSegment.CartType == CartType.SalesOrder ? Resources.Tobepaid : Resources.Amount_Paid;
            SalesOrderVissibility = Model.CartSegment.CartType == CartType.SalesOrder? Visibility.Collapsed : Visibility.Visible;
            // Plain auto-property set once here. The payment summary is hidden for sales orders,
            // receipts and sales whose first payment is "DUE BILL".
            PaymentSummaryVisibility = (Model.CartSegment.CartType == CartType.SalesOrder || Model.CartSegment.CartType == CartType.Receipt || (Model.Sale?.Payments.Any() == true && Model.Sale.Payments.FirstOrDefault().Type == "DUE BILL")) ? Visibility.Collapsed : Visibility.Visible;
            // ReceiptDataShow and ReceiptDataNotShow are always opposites: one is visible only for
            // Receipt carts, the other for every other cart type.
            ReceiptDataShow = Model.CartSegment.CartType == CartType.Receipt ? Visibility.Collapsed : Visibility.Visible;
            CollectionEntryDataVisibility = Model.CartSegment.CartType == CartType.Receipt || Model.CartSegment.CartType == CartType.CollectionEntry ? Visibility.Collapsed :  Visibility.Visible ;
            DueBillPaymentVisibility = (Model.Sale?.Payments.Any() == true && Model.Sale.Payments.FirstOrDefault().Type == "DUE BILL") ? Visibility.Visible : Visibility.Collapsed;
            ReceiptDataNotShow = Model.CartSegment.CartType != CartType.Receipt ? Visibility.Collapsed : Visibility.Visible;
            CollectionEntryDataShow = Model.CartSegment.CartType == CartType.CollectionEntry ? Visibility.Visible : Visibility.Collapsed;
            // Passes the collection-entry flag to the totals panel and hides the normal sales
            // totals only for collection entries.
            model.TotalViewModel.CollectionEntryVisibility = CollectionEntryDataShow;
            model.TotalViewModel.SalesViewVisibility = Model.CartSegment.CartType != CartType.CollectionEntry ? Visibility.Visible : Visibility.Collapsed;
            PaymentType = (Model.Sale?.Payments.Any() == true && Model.Sale.Payments.FirstOrDefault().Type == "DUE BILL") ? Resources.PaymentsExtension_Due_Bill : string.Empty;
            SaveSalesList = Model.SaleList;
            // Defaults to the single saved sale; the block below replaces it with the first list
            // entry when the parent holds a list of bills.
            SaveSales = Model.Sale;
            model.TotalViewModel.IsSalesSummaryCollapsed = model.IsTouchView ? model.TotalViewModel.IsTouchSaleSummaryCollapse : model.TotalViewModel.IsStandardsalesSummaryCollapse;
            // Multi-bill case: records the bill count, shows bill 1 of N (SaveSaleIndex is still
            // 0) and loads that bill's products into the grid.
            if (SaveSalesList != null)
            {
                NoOfBills = SaveSalesList.Count();
                SelectedBillIndex = SaveSaleIndex + 1;
                MultipleBillVisibility = Visibility.Visible;
                SaveSales = SaveSalesList[SaveSaleIndex];
                ModifyBillItem(SaveSales.Products, SaveSales);
            }
            // ReceiptSuccess and CollectionEntrySuccess are async void and not awaited, so the
            // constructor carries on while they run.
            if (Model.CartSegment.CartType == CartType.Receipt)
            {
                ReceiptSuccess();
            }
            if (Model.CartSegment.CartType == CartType.CollectionEntry)
            {
                CollectionEntrySuccess();
            }
            Model?.BillGridViewModel?.SetSalesCartProperties("", false);
            // The address fields are plain auto-properties filled only here; the address block
            // becomes visible only when an address exists.
            if (Model.DeliveryViewModel.DeliveryAddress != null)
            {
                ShippingName = Model.DeliveryViewModel.DeliveryAddress.ShippingName;
                MailingAddressVisibility = string.IsNullOrEmpty(Model.DeliveryViewModel.DeliveryAddress.MailingAddress) ? Visibility.Collapsed : Visibility.Visible;
                MailingAddress = Model.DeliveryViewModel.DeliveryAddress.MailingAddress;
                Mobile = Model.DeliveryViewModel.DeliveryAddress.Mobile;
                FullAddress = Model.DeliveryViewModel.DeliveryAddress.FullAddress;
                ShowDeliveryAddress = Visibility.Visible;
            }
            // For invoices with no delivery type name yet, the name is taken from the
            // home-delivery attribute's DeliveryType.
            if (Model.CartSegment.HomeDeliveryAttribute is HomeDeliveryAttribute && Model.CartSegment.HomeDeliveryAttribute != null)
            {
                if(string.IsNullOrEmpty(Model.DeliveryTypeName) && Model.CartSegment.CartType == CartType.Invoice)
                {
                    Model.DeliveryTypeName = (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryType.ToString();
                }
                // Hidden when the name is empty or equals StringHelper.ConvertUpper("None").
                ShowDeliveryOption = string.IsNullOrEmpty(Model.DeliveryTypeName) || Model.DeliveryTypeName == StringHelper.ConvertUpper("None") ? Visibility.Collapsed : Visibility.Visible;
                // When DeliveryId equals 2, the FulfilledAtCheckout resource is shown in place of
                // the delivery type name.
                DeliveryType = (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId == 2 ? Resources.FulfilledAtCheckout : Model.DeliveryTypeName;
            }
            else
            {
                // Without a home-delivery attribute the label is always FulfilledAtCheckout, and
                // visibility follows the same empty/"None" rule as above.
                DeliveryType = Resources.FulfilledAtCheckout;
                ShowDeliveryOption = string.IsNullOrEmpty(Model.DeliveryTypeName) || Model.DeliveryTypeName == StringHelper.ConvertUpper("None") ? Visibility.Collapsed : Visibility.Visible;
            }

            if (Model.CartSegment != null)
            {
                Model.CartSegment.IsPaymentSuccessPage = true;
            }

            // The salesman row appears only when the parent has a salesman name.
            if (!string.IsNullOrEmpty(Model.SalesManName))
            {
                SalesManVisibility = Visibility.Visible;
                SalesmanName = Model.SalesManName;
            }

            // Third-party login hides the salesman view on the parent model whatever the name is.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                model.ShowSalesManViewVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Each command is created on first read and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new RelayCommand(Sales));
            }
        }
        public ICommand CashDrawerCommand
        {
            get
            {
                return cashDrawerCommand ?? (cashDrawerCommand = new RelayCommand(OpenCashDrawer));
            }
        }
        public ICommand MultipleBillLeftArrowCommand
        {
            get
            {
                return multipleBillLeftArrowCommand ?? (multipleBillLeftArrowCommand = new RelayCommand(MultipleBillLeftArrow));
            }
        }
        public ICommand MultipleBillRightArrowCommand
        {
            get
            {
                return multipleBillRightArrowCommand ?? (multipleBillRightArrowCommand = new RelayCommand(MultipleBillRightArrow));
            }
        }

        public Visibility ShowBalanceVisibility { get; set; }

        public bool IsLocalPrint { get; set; }

        /// <summary>
        /// Not assigned anywhere in this class; the shown bill is held in SaveSales.
        /// </summary>
        public Sale Sale { get; set; }

        /// <summary>
        /// Converter that ModifyBillItem uses to turn SaleProduct lines into grid Products.
        /// </summary>
        public SaleProductsToProductsConvertor SaleProductsToProducts { get; set; }

        public Thickness ScrollViewerMargin
        {
            get
            {
                return scrollViewerMargin;
            }
            set
            {
                scrollViewerMargin = value;
                OnPropertyChanged("ScrollViewerMargin");
            }
        }



        public string InvoiceDetails
        {
            get
            {
                return invoiceDetails;
            }
            set
            {
                invoiceDetails = value;
                OnPropertyChanged("InvoiceDetails");
            }
        }

        public string SummaryContent
        {
            get
            {
                return summaryContent;
            }
            set
            {
                summaryContent = value;
                OnPropertyChanged("SummaryContent");
            }
        }
        public int NoOfBills
        {
            get
            {
                return noOfBills;
            }
            set
            {
                noOfBills = value;
                OnPropertyChanged("NoOfBills");
            }
        }

        public string BillNo
        {
            get
            {
                return billNo;
            }
            set
            {
                billNo = value;
                OnPropertyChanged("BillNo");
            }
        }

        public int SelectedBillIndex
        {
            get
            {
                return selectedBillIndex;
            }
            set
            {
                selectedBillIndex = value;
                OnPropertyChanged("SelectedBillIndex");
            }
        }

        public bool EnableMultipleBillLeftArrow
        {
            get
            {
                return enableMultipleBillLeftArrow;
            }
            set
            {
                enableMultipleBillLeftArrow = value;
                OnPropertyChanged("EnableMultipleBillLeftArrow");
            }
        }
        public bool EnableMultipleBillRightArrow
        {
            get
            {
                return enableMultipleBillRightArrow;
            }
            set
            {
                enableMultipleBillRightArrow = value;
                OnPropertyChanged("EnableMultipleBillRightArrow");
            }
        }

        /// <summary>
        /// Zero-based index into SaveSalesList; the arrow methods change it together with
        /// SelectedBillIndex so the two stay one apart.
        /// </summary>
        public int SaveSaleIndex
        {
            get
            {
                return saveSaleIndex;
            }
            set
            {
                saveSaleIndex = value;
                OnPropertyChanged("SaveSaleIndex");
            }
        }

        /// <summary>
        /// The bill currently shown: Model.Sale in the single-bill case, or
        /// SaveSalesList[SaveSaleIndex] when stepping through several bills.
        /// </summary>
        public Sale SaveSales
        {
            get
            {
                return saveSales;
            }
            set
            {
                saveSales = value;
                OnPropertyChanged("SaveSales");
            }
        }
        public List<Sale> SaveSalesList
        {
            get
            {
                return saveSalesList;
            }
            set
            {
                saveSalesList = value;
                OnPropertyChanged("SaveSalesList");
            }
        }

        public string InvoiceContent
        {
            get
            {
                return invoiceContent;
            }
            set
            {
                invoiceContent = value;
                OnPropertyChanged("InvoiceContent");
            }
        }

        public string ReceiptTenderType
        {
            get
            {
                return receiptTenderType;
            }
            set
            {
                receiptTenderType = value;
                OnPropertyChanged("ReceiptTenderType");
            }
        }

        public string PaymentDoneContent
        {
            get
            {
                return paymentDoneContent;
            }
            set
            {
                paymentDoneContent = value;
                OnPropertyChanged("PaymentDoneContent");
            }
        }

        public string SalesActAsOrderDetails
        {
            get
            {
                return salesActAsOrderDetails;
            }
            set
            {
                salesActAsOrderDetails = value;
                OnPropertyChanged("SalesActAsOrderDetails");
            }
        }

        public Visibility SalesActAsOrderVisiblity
        {
            get
            {
                return salesActAsOrderVisiblity;
            }
            set
            {
                salesActAsOrderVisiblity = value;
                OnPropertyChanged("SalesActAsOrderVisiblity");
            }
        }

        /// <summary>
        /// Holds the receipts selection view that ReceiptSuccess builds for Receipt carts.
        /// </summary>
        public object Content
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
                OnPropertyChanged("Content");
            }
        }

        /// <summary>
        /// Holds the collection entry selection view that CollectionEntrySuccess builds.
        /// </summary>
        public object CollectionEntryContent
        {
            get
            {
                return collectionEntryContent;
            }
            set
            {
                collectionEntryContent = value;
                OnPropertyChanged("CollectionEntryContent");
            }
        }


        public Visibility CollectionEntryDataVisibility
        {
            get
            {
                return collectionEntryDataVisibility;
            }
            set
            {
                collectionEntryDataVisibility = value;
                OnPropertyChanged("CollectionEntryDataVisibility");
            }
        }

        public Visibility ReceiptDataShow
        {
            get
            {
                return receiptDataShow;
            }
            set
            {
                receiptDataShow = value;
                OnPropertyChanged("ReceiptDataShow");
            }
        }

        public Visibility CollectionEntryDataShow
        {
            get
            {
                return collectionEntryDataShow;
            }
            set
            {
                collectionEntryDataShow = value;
                OnPropertyChanged("CollectionEntryDataShow");
            }
        }

        public Visibility ReceiptDataNotShow
        {
            get
            {
                return receiptDataNotShow;
            }
            set
            {
                receiptDataNotShow = value;
                OnPropertyChanged("ReceiptDataNotShow");
            }
        }
        public Visibility MultipleBillVisibility
        {
            get
            {
                return multipleBillVisibility;
            }
            set
            {
                multipleBillVisibility = value;
                OnPropertyChanged("MultipleBillVisibility");
            }
        }

        public Visibility SalesOrderVissibility
        {
            get
            {
                return salesOrderVisibility;
            }
            set
            {
                salesOrderVisibility = value;
                OnPropertyChanged("SalesOrderVissibility");
            }
        }

        public Visibility PaymentSummaryVisibility { get; set; }

        public string SalesActAsOrderContent
        {
            get
            {
                return salesActAsOrderContent;
            }
            set
            {
                salesActAsOrderContent = value;
                OnPropertyChanged("SalesActAsOrderContent");
            }
        }


        public string TransactionTypeMessage
        {
            get
            {
                return transactionTypeMessage;
            }
            set
            {
                transactionTypeMessage = value;
                OnPropertyChanged("TransactionTypeMessage");
            }
        }

        public string PaymentTotalAmountcontent
        {
            get
            {
                return paymentTotalAmountcontent;
            }
            set
            {
                paymentTotalAmountcontent = value;
                OnPropertyChanged("PaymentTotalAmountcontent");
            }
        }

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

        /// <summary>
        /// Read-only and raises no change notification. Concatenating nulls gives an empty string,
        /// so a missing Sale yields ""; a prefix "INV" with number 42 yields "INV42".
        /// </summary>
        public string InvoiceNumber
        {
            get
            {
                return Model.Sale?.InvoicePrefix + Model.Sale?.InvoiceNo;
            }
        }

        public Visibility ShowDeliveryOption
        {
            get
            {
                return showDeliveryOption;
            }
            set
            {
                showDeliveryOption = value;
                OnPropertyChanged("ShowDeliveryOption");
            }
        }

        /// <summary>
        /// The delivery fields through SalesmanName raise no change notification, so the view sees
        /// only the values set in the constructor.
        /// </summary>
        public string ShippingName { get; set; }

        public Visibility MailingAddressVisibility { get; set; }

        public string MailingAddress { get; set; }

        public string Mobile { get; set; }

        public string FullAddress { get; set; }

        public Visibility ShowDeliveryAddress
        {
            get
            {
                return showDeliveryAddress;
            }
            set
            {
                showDeliveryAddress = value;
                OnPropertyChanged("ShowDeliveryAddress");
            }
        }

        public string DeliveryType
        {
            get
            {
                return deliveryType;
            }
            set
            {
                deliveryType = value;
                OnPropertyChanged("DeliveryType");
            }
        }

        public Visibility SalesManVisibility
        {
            get
            {
                return salesManVisibility;
            }
            set
            {
                salesManVisibility = value;
                OnPropertyChanged("SalesManVisibility");
            }
        }
        public string SalesmanName { get; set; }

        public string PaymentType
        {
            get
            {
                return paymentType;
            }
            set
            {
                paymentType = value;
                OnPropertyChanged("PaymentType");
            }
        }
        public Visibility DueBillPaymentVisibility
        {
            get
            {
                return dueBillPaymentVisibility;
            }
            set
            {
                dueBillPaymentVisibility = value;
                OnPropertyChanged("DueBillPaymentVisibility");
            }
        }

        /// <summary>
        /// Builds the next sales model and points Model at it. A sales return starts the new model
        /// with the return view model's MainCartType, or the app's default cart type if that is
        /// unavailable. SalesOrder and GCLoad carts keep their type, and every other type restarts
        /// as Invoice.
        /// </summary>
        public void ClearScreen(bool isMenuClicked = true)
        {
            if (Model.CartSegment.CartType == CartType.SalesReturn)
            {
                Model.Model.CreateNewSalesModel(false, Model.CartSegment.CartType != CartType.SalesReturn? Model.CartSegment.CartType : Model?.SalesReturnViewModel?.MainCartType ?? AppSettings.WebReporter.DefaultCartType,false,false);       
                // When opened from the menu, a new SalesReturnViewModel is attached to the fresh
                // SalesViewModel and synced with an empty string.
                if (isMenuClicked)
                {
                    Model.SalesReturnViewModel = new SalesReturnViewModel(Model.Model.SalesViewModel);
                    Model.SalesReturnViewModel.SaleReturnSyncAlone(string.Empty, false);
                }
                 // Must come after CreateNewSalesModel, which replaces Model.Model.SalesViewModel;
                 // reading it earlier would return the old model.
                 Model = Model.Model.SalesViewModel;
            }
            else
            {
                Model.Model.CreateNewSalesModel(false,Model.CartSegment.CartType == CartType.SalesOrder ? CartType.SalesOrder : Model.CartSegment.CartType == CartType.GCLoad ? CartType.GCLoad : CartType.Invoice,false,false);
                Model = Model.Model.SalesViewModel;
            }
            // These run on the model Model now points to, which is the new one, not the model this
            // screen was created with.
            Model.CartSegment.IsSaveSalesScreen = false;
            Model.IsSaveSalesView = false;
        }
        /// <summary>
        /// Copies the bill's lines into an ObservableCollection and empties ModelBillItem. It then
        /// waits for the converter through Result, so BillItem is filled before UpdateProductItem
        /// refreshes the grid. Finally it shows the bill's prefixed invoice number.
        /// </summary>
        public void ModifyBillItem(List<SaleProduct> currentSaleProducts, Sale currentSale)
        {
            ObservableCollection<SaleProduct> directProduct = new ObservableCollection<SaleProduct>(currentSaleProducts);
            Model.BillGridViewModel.ModelBillItem = new List<Product>();
            Model.BillGridViewModel.BillItem = SaleProductsToProducts.GetProductsAsync(directProduct, currentSale, Model?.Model?.SyncHelper?.SyncEngine, Model.CartSegment).Result;
            Model.BillGridViewModel.UpdateProductItem(false, true, false, false, false, false, true);
            BillNo = currentSale.InvoiceNoWithPrefix;
        }
         /// <summary>
         /// Opens the drawer only when the config reports one; otherwise it shows an error toast on
         /// the payment view model.
         /// </summary>
         public async void OpenCashDrawer()
         {
            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                PeripheralsHelper.OpenCashDrawer(System.Threading.CancellationToken.None);
            }
            else
            {
                Model.PaymentViewModel.PaymentLibViewModel.ToastAlertMessage = Resources.Cash_Drawer_Err_msg;
                // Setting Collapsed before Visible makes the property change even when the toast
                // is already showing.
                Model.PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Collapsed;
                Model.PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Visible;
            }
        }
        /// <summary>
        /// Steps back one bill. With 3 bills, moving from bill 2 gives SelectedBillIndex 1 and
        /// SaveSaleIndex 0, which disables the left arrow and enables the right. There is no bounds
        /// check, so it relies on the left arrow being disabled at bill 1.
        /// </summary>
        public void MultipleBillLeftArrow()
        {
            SelectedBillIndex--; SaveSaleIndex--;
            EnableMultipleBillLeftArrow = SelectedBillIndex == 1 ? false : true;
            EnableMultipleBillRightArrow = SelectedBillIndex == NoOfBills ? false : true;
            SaveSales = SaveSalesList[SaveSaleIndex];
            ModifyBillItem(SaveSales.Products, SaveSales);
        }

        /// <summary>
        /// Steps forward one bill. With 3 bills, moving from bill 2 gives SelectedBillIndex 3 and
        /// SaveSaleIndex 2, which disables the right arrow and enables the left. It relies on the
        /// right arrow being disabled at the last bill.
        /// </summary>
        public void MultipleBillRightArrow()
        {
            SelectedBillIndex++; SaveSaleIndex++;
            EnableMultipleBillLeftArrow = SelectedBillIndex == 1 ? false : true;
            EnableMultipleBillRightArrow = SelectedBillIndex == NoOfBills ? false : true;
            SaveSales = SaveSalesList[SaveSaleIndex];
            ModifyBillItem(SaveSales.Products, SaveSales);
        }
        /// <summary>
        /// OK handler that starts the next transaction of the same kind. Receipt and
        /// CollectionEntry build their own fresh screens here, and every other cart type goes
        /// through ClearScreen. Each path ends by calling Dispose on this view model.
        /// </summary>
        public void Sales()
        {
            if (Model.CartSegment.CartType == CartType.Receipt)
            {
                Model.Model.CreateNewSalesModel(false, CartType.Receipt, false, false);
                Model.Model.SalesViewModel.IsReceiptPage = true;
                Model.Model.SalesViewModel.PaymentViewModel = new PaymentViewModel(Model.Model.SalesViewModel,false);
                Model.Model.SalesViewModel.ReceiptsViewModel.InitialReceiptsScreen(false);
                // In this branch Model has not been repointed, so this keypad flag is set on the
                // model this screen was created with.
                Model.HasVirtualKeypadVisibility = Model.HasVirtualKeypad.ToVisibility();
            }
            else if (Model.CartSegment.CartType == CartType.CollectionEntry)
            {
                Model.Model.CreateNewSalesModel(false, CartType.CollectionEntry, false, false);
                Model.Model.SalesViewModel.CollectionEntryViewModel = new CollectionEntryViewModel(Model.Model.SalesViewModel);
                Model.Model.AssignNewContent(Model.Model.GetView());
                // Swaps in the new view before syncing the collection entry screen with null
                // arguments.
                Model.Model.SalesViewModel.CollectionEntryViewModel.CollectionEntrySyncAlone(null, null);
            }
            else
            {               
                // ClearScreen repoints Model, so the calls below act on the new sales model.
                ClearScreen(true);
                PoleDisplayHelper.WelcomePoleDisplay();
                Model.Model.AssignNewContent(Model.Model.GetView());
                if (Model.Model.CommonClientBridge.IsSaleTouchView)
                {
                    Model.HasVirtualKeypad = Model.IsVirtualKeyBoardRequired;
                }
            }
            Dispose();
        }

        /// <summary>
        /// Locks the receipt list into read-only form: it hides the checkboxes, keeps only the
        /// bills whose CheckStatus is true, and shows them in a selection view. It then rebinds the
        /// customer view cart for the receipt's selected customer.
        /// </summary>
        private async void ReceiptSuccess()
        {
            Model.ReceiptsViewModel.ShowCheckBox = Visibility.Collapsed;
            Model.ReceiptsViewModel.HideCheckBox = true;
            Model.ReceiptsViewModel.IsSelected = false;
            Model.ReceiptsViewModel.OutstandingBills = Model.ReceiptsViewModel.OutstandingBills.Where(i => i.CheckStatus == true);
            ReceiptsSelectionView receiptsView = new ReceiptsSelectionView(Model.ReceiptsViewModel);
            Content = receiptsView;
            OnPropertyChanged("HideCheckBox");
            await Model.CustomerViewViewModel.BindViewCart(Model.ReceiptsViewModel.SelectedCustomer, true, false, true, false, true, true);
        }

        /// <summary>
        /// Hides the delete/close command on the collection entry view model and shows that view
        /// model in a selection view.
        /// </summary>
        private async void CollectionEntrySuccess()
        {
            Model.CollectionEntryViewModel.DeleteCloseCommandVisiblity = Visibility.Collapsed;
            CollectionEntrySelectionView collectionEntrySelectionView = new CollectionEntrySelectionView(Model.CollectionEntryViewModel);
            CollectionEntryContent = collectionEntrySelectionView;
        }
    }
}
