using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Values are explicit, so reordering members does not change them. Description holds a short
    /// code, for example "SR" for SalesReturn.
    /// </summary>
    public enum CartType
    {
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
        KitchenOrderTicket = 9
    }
}
