/*
 * Reprint search fields for third party orders, by order number or invoice number, each with a
 * resource key and English text.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Core.Domain.Models
{
    public enum ThirdPartyReprintSearch
    {
        [LocalizedDescription("Order_Number", typeof(Resources), "Order Number")]
        OrderNumber,
        [LocalizedDescription("Invoice_Number", typeof(Resources), "Invoice Number")]
        InvoiceNumber
    }
}
