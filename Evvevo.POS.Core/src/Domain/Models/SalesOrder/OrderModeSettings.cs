using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    /// <summary>
    /// Lists every OrderType value, so adding an enum member adds it here with no further change.
    /// </summary>
    public static class OrderModeSettings
    {
        /// <summary>
        /// Gets the possible values of the <see cref="OrderType"/> enumeration.
        /// </summary>
        public static IEnumerable<OrderType> Values => EnumHelper.GetValues<OrderType>();
    }

    /// <summary>
    /// Pairs an OrderType with its display name for binding to selection lists.
    /// </summary>
    public class OrderTypeSettings
    {
        public OrderType Type { get; set; }
        public string Name { get; set; }
    }
}
