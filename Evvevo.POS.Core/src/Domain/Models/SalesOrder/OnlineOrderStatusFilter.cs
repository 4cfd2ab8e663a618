/*
 * Online order filter choices numbered 0 to 3. The first three reuse the status resource keys,
 * while NewOrder has no localized description.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    public enum OnlineOrderStatusFilter
    {
        [LocalizedDescription("AllOrders", typeof(Resources), "All orders")]
        AllOrders,
        [LocalizedDescription("SOCancelled", typeof(Resources), "Cancelled")]
        Cancelled,
        [LocalizedDescription("SOCompleted", typeof(Resources), "Completed")]
        Completed,
        NewOrder
    }
}
