/*
 * Collects the fixed string keys of the POS client, one constant per screen, command, search field
 * or displayed value, so that every piece of code passing or comparing a key uses the same
 * spelling. The values are case-sensitive literals that follow no single convention. Some are
 * PascalCase, some camelCase, and some contain spaces or punctuation, so a constant's value cannot
 * be derived from its name.
 */
namespace Evvevo.POS.Core.Common
{
    public static class POSClientConstants
    {
        public const string Tender = "Tender";
        public const string CashDrawer = "CashDrawer";
        public const string SaveSalesCashDrawer = "SaveSalesCashDrawer";
        public const string PaymentCashDrawer = "PaymentCashDrawer";
        public const string LastSaleInfo = "lastSaleInfo";
        public const string Search = "search";
        public const string ShortcutScreenSearch = "shortcutScreenSearch";
        public const string MatrixSearch = "MatrixSearch";
        public const string MatrixCartFocus = "MatrixCartFocus";
        public const string SerialViewSearch = "SerialViewSearch";
        public const string SerialViewFocus = "SerialViewFocus";
        /// <summary>
        /// Unlike most values here, which are single identifier-like words, this one holds spaces
        /// and a hyphen, and it must match exactly wherever it is compared.
        /// </summary>
        public const string WalkInCustomer = "Walk-in Customer";
        /// <summary>
        /// The value differs from the name: Exit holds "exitApp", so a search of the code for the
        /// literal "exit" will not find it.
        /// </summary>
        public const string Exit = "exitApp";
        public const string Payments = "Payments";
        /// <summary>
        /// PaymentsView holds "PaymentView", without the plural in its name.
        /// </summary>
        public const string PaymentsView = "PaymentView";
        public const string SalesCart = "SalesCart";
        public const string SalesReturnSelectionCart = "SalesReturnSelectionCart";
        public const string SalesReturnCheckBoxGridSelectionCart = "SalesReturnCheckBoxGridSelectionCart";
        public const string SalesReturnSelectionSpace = "SalesReturnSelectionSpace";
        public const string SalesReturnSubmit = "SalesReturnSubmit";
        public const string SalesReturnProceed = "salesReturnProceed";
        public const string Customer = "Customer";
        public const string ItemName = "ItemName";
        /// <summary>
        /// SalesMan holds "SalesPerson"; any compared key must equal that value, not the member
        /// name.
        /// </summary>
        public const string SalesMan = "SalesPerson";
        public const string DeliveryAddress = "DeliveryAddress";
        public const string Favorite = "Favorite";
        public const string Category = "Category";
        public const string SaleReturnSearch = "SaleReturnSearch";
        public const string SalesReturnCashDrawer = "SalesReturnCashDrawer";
        public const string CollectionEntrySearch = "CollectionEntrySearch";
        public const string PaymentShortcut = "PaymentShortcut";
        public const string ReprintSearch = "ReprintSearch";
        public const string InvoiceSearch = "InvoiceSearch";
        public const string ReprintCashDrawer = "ReprintCashDrawer";
        public const string BillGridCustomizations = "BillGridCustomizations";
        /// <summary>
        /// The two bill discount switches are named after the switch but hold "percentageDiscount"
        /// and "cashDiscount".
        /// </summary>
        public const string BillDiscountPercentageSwitch = "percentageDiscount";
        public const string BillDiscountAmountSwitch = "cashDiscount";
        /// <summary>
        /// The value follows the WPF PART_ prefix convention for named template parts. If it is
        /// used to look up a template part, it must equal the name given inside that control
        /// template.
        /// </summary>
        public const string PARTListBox = "PART_ListBox";
        public const string Logs = "logs";
        public const string DynamicAssemblySpaceSelection = "DynamicAssemblySpaceSelection";
        /// <summary>
        /// Hold and Recall hold "holdBill" and "recallBill", which are longer than their member
        /// names.
        /// </summary>
        public const string Hold = "holdBill";
        public const string Recall = "recallBill";
        public const string BillDiscount = "BillDiscount";
        public const string ClearCart = "ClearCart";
        public const string SalesReturn = "salesReturn";
        public const string Sessions = "sessions";
        public const string EditCustomer = "EditCustomer";
        /// <summary>
        /// This is a three-character separator, not a key like its neighbours. Text joined with it
        /// can be split on the same string only if the joined fields do not themselves contain
        /// "-:-".
        /// </summary>
        public const string ShippingDetailsSeparator = "-:-";
        public const string CancelTransaction = "CancelTransaction";
        /// <summary>
        /// CheckStatus and CancelTask hold camelCase values, while the payment-mode keys below them
        /// use snake_case, as do the member names Dynamic_upi_qrcode and Payment_link.
        /// </summary>
        public const string CheckStatus = "checkStatus";
        public const string CancelTask = "cancelTask";
        public const string Dynamic_upi_qrcode = "dynamic_upi_qrcode";
        public const string Payment_link = "payment_link";
        public const string Paytm = "paytm";
        public const string RateHistory = "rateHistory";
        public const string AllCustomerRateHistory = "allCustomerRateHistory";
        /// <summary>
        /// This value is two letters, shorter than any other value here.
        /// </summary>
        public const string TransactionTypeSalesConstant = "SA";
        public const string PriceList = "priceList";
        public const string DeliveryOptions = "deliveryOptions";
        public const string SelectCustomer = "selectCustomer";
        public const string EditAssociatedCustomer = "editAssociatedCustomer";
        public const string RemoveCustomerFromSale = "removeCustomerFromSale";
        public const string OtherPayments = "otherPayments";
        public const string Sales = "sales";
        public const string Invoices = "invoices";
        public const string GenerateInvoice = "generateInvoice";
        public const string Transactions = "transactions";
        public const string Settings = "settings";
        public const string ViewShortcuts = "viewShortcuts";
        public const string CreateNew = "createNew";
        /// <summary>
        /// The value contains spaces where the member name uses underscores, so the name and the
        /// value differ.
        /// </summary>
        public const string In_Store_PickUp = "In Store PickUp";
        public const string IncrementalSync = "incrementalSync";
        public const string OpenSidePanel = "openSidePanel";
        public const string OpenProfilePanel = "openProfilePanel";
        public const string MinimizeApp = "minimizeApp";
        public const string BillRemarks = "billRemarks";
        public const string OtherCharges = "otherCharges";
        public const string LoadSO = "loadSO";
        public const string BillDate = "billDate";
        public const string DoNumber = "doNumber";
        public const string ManualBillNo = "manualBillNo";
        public const string SalesOrder = "salesOrder";
        public const string CreateOrder = "createOrder";
        public const string CreateCollectionEntry = "createCollectionEntry";
        /// <summary>
        /// Cart holds "checkout", a value unrelated to its name, while SalesCart holds "SalesCart".
        /// </summary>
        public const string Cart = "checkout";
        public const string Receipts = "receipts";
        public const string CollectionEntry = "collectionEntry";
        public const string BulkSalesorder = "bulkSalesorder";
        public const string Reports = "reports";
        public const string EditItemPrice = "editItemPrice";
        public const string EditItemQuantity = "editItemQuantity";
        public const string EditPriceListAppliedOnItem = "editPriceListAppliedOnItem";
        public const string NoteOnItem = "noteOnItem";
        public const string Add = "add";
        public const string Remove = "remove";
        public const string DeleteSelectedLineItem = "deleteSelectedLineItem";
        public const string MeterOnItem = "meterOnItem";
        public const string FreeOnItem = "freeOnItem";
        public const string ReturnOnItem = "returnOnItem";
        public const string SalesPersonOnItem = "salesPersonOnItem";
        public const string ConversionOnItem = "conversionOnItem";
        public const string OpenPriceOnItem = "openPriceOnItem";
        /// <summary>
        /// The clear-cart keys for collection entry and receipts drop the word Cart: their values
        /// are "collectionEntryClear" and "receiptsClear".
        /// </summary>
        public const string CollectionEntryClearCart = "collectionEntryClear";
        public const string CollectionEntryDelete = "collectionEntryDelete";
        public const string ReceiptsClearCart = "receiptsClear";
        public const string OpenSession = "openSession";
        public const string CloseSession = "closeSession";
        public const string CashIn = "cashIn";
        public const string CashOut = "cashOut";
        public const string SessionSummary = "sessionSummary";
        public const string SessionCashActivity = "sessionCashActivity";
        public const string SessionCashTxnPrinting = "sessionCashTxnPrinting";
        public const string RemoveSalesperson = "removeSalesperson";
        public const string SelectSalesperson = "selectSalesperson";
        public const string SaveOrder = "saveOrder";
        public const string SessionPrint = "sessionPrint";
    }
}
