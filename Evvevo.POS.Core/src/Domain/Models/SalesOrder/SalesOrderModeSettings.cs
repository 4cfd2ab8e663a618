/*
 * Lists the members of the third-party sales order search and online order status enumerations
 * through EnumHelper. It also defines items that pair each such value with a description.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    public static class SalesOrderModeSettings
    {
        //third party
        public static IEnumerable<ThirdPartySalesOrderSearch> ThirdPartySalesOrderSearchValues =>
            EnumHelper.GetValues<ThirdPartySalesOrderSearch>();

        /// <summary>
        /// The property is expression-bodied, so EnumHelper.GetValues runs again on each read
        /// rather than once.
        /// </summary>
        public static IEnumerable<OnlineOrderStatusFilter> ThirdPartyOnlineOrderStatusValues =>
          EnumHelper.GetValues<OnlineOrderStatusFilter>();
    }
    public class ThirdPartyOnlineOrderStatusItem
    {
        public OnlineOrderStatusFilter Name { get; set; }
        public string Description { get; set; }
    }
    public class ThirdPartySalesOrderSearchItem
    {
        public ThirdPartySalesOrderSearch Name { get; set; }

        public string Description { get; set; }
    }
}
