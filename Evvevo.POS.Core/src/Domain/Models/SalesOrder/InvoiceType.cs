/*
 * Invoice filter choices. Each is tagged with a resource key, the Resources type and English text
 * for display.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using System;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    public enum InvoiceType
    {
        [LocalizedDescription("AllInvoice", typeof(Resources), "All Invoices")]
        AllInvoice,

        [LocalizedDescription("Unsynced", typeof(Resources), "Unsynced")]
        UnsynedInvoice,

        /// <summary>
        /// Member names mix casing, and ToString and Enum.Parse use these exact spellings, such as
        /// partially_paid.
        /// </summary>
        [LocalizedDescription("Unpaid", typeof(Resources), "Unpaid")]
        unpaid,
        [LocalizedDescription("PartiallyPaid", typeof(Resources), "Partially Paid")]
        partially_paid,
        [LocalizedDescription("Paid", typeof(Resources), "Paid")]
        paid,

        [LocalizedDescription("Void", typeof(Resources), "Void")]
        Void
    }
}
