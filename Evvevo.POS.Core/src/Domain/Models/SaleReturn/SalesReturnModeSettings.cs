using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Domain.Models.SaleReturn
{
    /// <summary>
    /// Each read enumerates SalesReturnType again, so new members appear in the returned list
    /// without other edits.
    /// </summary>
    public static class SalesReturnModeSettings
    {
        /// <summary>
        ///     Gets the possible values of the <see cref="SalesReturnType" /> enumeration.
        /// </summary>
        public static IEnumerable<SalesReturnType> Values => EnumHelper.GetValues<SalesReturnType>();
    }
}
