using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using System;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    /// <summary>
    /// Member names mix casing, so any name-based parsing must match them exactly. Display text
    /// comes from the resource key.
    /// </summary>
    public enum InvoiceType
    {
        [LocalizedDescription("AllInvoice", typeof(Resources), "All Invoices")]
        All,

        [LocalizedDescription("Unsynced", typeof(Resources), "Unsynced")]
        unsync,

        [LocalizedDescription("Unpaid", typeof(Resources), "Unpaid")]
        unpaid,
        [LocalizedDescription("PartiallyPaid", typeof(Resources), "Partially Paid")]
        partiallypaid,
        [LocalizedDescription("Paid", typeof(Resources), "Paid")]
        paid,

        [LocalizedDescription("Void", typeof(Resources), "Void")]
        voided
    }
}
