/*
 * Reasons for cancelling a sales order, numbered 1 to 8, each with Description text for display.
 * None uses 0, so the enum default names no reason.
 */
using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    public enum SalesOrderCancelReason
    {
        [Description("Item out of stock")]
        OutOfStock = 1,

        [Description("Store Closed")]
        StoreClosed = 2,

        [Description("Store Busy")]
        StoreBusy = 3,

        [Description("Rider Not Available")]
        RiderNotAvailable = 4,

        [Description("Out of Delivery Zone")]
        OutOfDeliveryZone = 5,

        [Description("Connectivity Issue")]
        ConnectivityIssue = 6,

        [Description("Total Mismatch")]
        TotalMismatch = 7,

        [Description("Invalid Item")]
        InvalidItem = 8
    }
}
