/*
 * Lists cart and document kinds as an enum whose integer values are fixed, so a stored or sent
 * number keeps its meaning. Only the first ten members, 0 through 9, carry a Description
 * attribute. Values rise strictly down the list and end at 183.
 */
using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Values are explicit, so reordering members does not change them. Description holds a short
    /// code, for example "SR" for SalesReturn.
    /// </summary>
    public enum CartType
    {
        /// <summary>
        /// Invoice is 0, so default(CartType) and any unset field of this type read as Invoice.
        /// </summary>
        [Description("Invoice")]
        Invoice = 0,

        [Description("SR")]
        SalesReturn = 1,

        [Description("SO")]
        SalesOrder = 2,

        [Description("Reprint")]
        Reprint = 3,

        [Description("DeliveryBill")]
        DeliveryBill = 4,

        /// <summary>
        /// Description codes do not always match the member name: JobOrder gives "JO", while
        /// Invoice and Receipt repeat their own names.
        /// </summary>
        [Description("JO")]
        JobOrder = 5,
        /// <summary>
        /// The attribute still applies to the member below, even across the blank line.
        /// </summary>
        [Description("ItemWiseSalesReturn")]

        ItemWiseSalesReturn = 6,

        [Description("Receipt")]
        Receipt = 7,

        [Description("CollectionEntry")]
        CollectionEntry = 8,

        [Description("KitchenOrderTicket")]
        KitchenOrderTicket = 9,
        /// <summary>
        /// From Advance onward no member has a Description, so reading that attribute finds nothing
        /// for these values.
        /// </summary>
        Advance = 10,
        AdvanceInvoice = 11,
        AnyAmountSale = 12,
        Appointment = 13,
        /// <summary>
        /// Numbering skips values from here down, for example 14, 15, 17 and 18. Casting such an
        /// integer to CartType gives an unnamed value that Enum.IsDefined reports as undefined.
        /// </summary>
        BaseAppSales = 16,
        BillRetrieved = 19,
        Both = 21,
        CartViewOnly = 23,
        Cash = 24,
        CASHOUT = 25,
        ChallanSales = 27,
        ConsumerIndent = 30,
        Counter = 31,
        Covid19 = 32,
        Credit = 33,
        CreditCartType = 34,
        CreditNote = 35,
        CustomerOrder = 36,
        DC = 37,
        DeliveryChallan = 42,
        DeliveryOrder = 43,
        DYNAMICSALE = 45,
        Estimate = 46,
        EstimateNormal = 48,
        EstimateSale = 49,
        Estimation = 50,
        Exchange = 51,
        Expense = 54,
        FARMERS_PUCHASE = 55,
        FastSales = 56,
        FromSale = 57,
        GCLoad = 58,
        Generic = 60,
        Home = 61,
        HOME_SERVICE = 62,
        HomeDelivery = 63,
        Import = 64,
        ImportPo = 65,
        Issue = 67,
        IssueReturn = 68,
        KitchenOrderProcess = 71,
        LayBy = 74,
        Loan = 75,
        ManufacturingModule = 76,
        MobInvoiceitem = 77,
        MultipleDelivery = 78,
        Offline = 81,
        OnHold = 82,
        OnScreenReceipts = 83,
        OrderProcessing = 88,
        OrderReturn = 89,
        OrderSales = 92,
        OrderToBill = 93,
        OutPatient = 94,
        Pcs = 95,
        PENDING_ORDER = 96,
        PettyCash = 98,
        PI = 99,
        Pick = 100,
        PORequest = 101,
        Pos = 102,
        /// <summary>
        /// Pos (102) and POS (103) are separate members that differ only in letter case, so
        /// matching names while ignoring case cannot tell them apart.
        /// </summary>
        POS = 103,
        POSIN = 104,
        POSPharmacy = 105,
        PostSale = 107,
        PreAccount = 108,
        Prescription = 109,
        Purchase = 111,
        PURCHASE_ORDER = 112,
        PURCHASE_RETURN = 113,
        QuickSales = 114,
        Recall = 116,
        Receiving = 120,
        Refund = 121,
        Regular = 122,
        RentalPickUp = 124,
        RentalReturn = 125,
        RepairBill = 126,
        Replacement = 127,
        ReSales = 128,
        Restaurant = 129,
        RestaurantRetail = 130,
        Retail = 131,
        ReturnToWareHouse = 137,
        RFTReturn = 138,
        SALES_ORDER_APPROVAL = 152,
        SalesInvoice = 155,
        SalesmanOrder = 156,
        SalesOrderReturn = 157,
        Scanner = 159,
        Services = 160,
        SG = 161,
        SGRI = 162,
        Shipment = 163,
        SpecialOrder = 165,
        SplitSales = 166,
        Suspended = 168,
        SuspendedBills = 169,
        SuspendSale = 170,
        V1ParkBill = 173,
        Vat = 176,
        Void = 177,
        VSG = 178,
        WalkIn = 179,
        WalkInEnableMerge = 180,
        WebOrder = 181,
        WholeSale = 182,
        /// <summary>
        /// ScanPay, at 183, is the highest value. A member added after it keeps the rising order
        /// only if it takes a larger number.
        /// </summary>
        ScanPay = 183
    }
}
