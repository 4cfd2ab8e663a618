/*
 * Search fields for third party sales. OrderNumber is labelled with the Invoice_Number key, and
 * Customer shares its key with the sales order search.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    public enum ThirdPartySalesSearch
    {
        [LocalizedDescription("Invoice_Number", typeof(Resources), "Invoice Number")]
        OrderNumber,
        [LocalizedDescription("CustomerAddOnExtension_Customer_Name1",typeof(Resources), "Customer")]
        Customer
     }
}
