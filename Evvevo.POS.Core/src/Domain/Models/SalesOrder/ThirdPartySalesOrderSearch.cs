/*
 * Search fields for third party sales orders: order number or customer, each with a resource key
 * and English text.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    public enum ThirdPartySalesOrderSearch
    {
        [LocalizedDescription("Order_Number", typeof(Resources), "Order Number")]
        OrderNumber,
        [LocalizedDescription("CustomerAddOnExtension_Customer_Name1",typeof(Resources), "Customer")]
        Customer
     }
}
