/*
 * Online order statuses. The first five carry a resource key, the Resources type and English text,
 * while Confirmed, New and Pending carry none.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    public enum OnlineOrderStatus
    {
        [LocalizedDescription("AllOrders", typeof(Resources), "All orders")]
        AllOrders,
        [LocalizedDescription("SOOrdered", typeof(Resources), "Ordered")]
        Ordered,
        [LocalizedDescription("SOAccepted", typeof(Resources), "Accepted")]
        Accepted,
        [LocalizedDescription("SOCancelled", typeof(Resources), "Cancelled")]
        Cancelled,
        [LocalizedDescription("SOCompleted", typeof(Resources), "Completed")]
        Completed,
        /// <summary>
        /// Confirmed, New and Pending take the values 5, 6 and 7 implicitly.
        /// </summary>
        Confirmed,
        New,
        Pending
    }
}
