/*
 * Exposes the members of two enumerations as sequences through EnumHelper, and adds an item that
 * pairs a third-party reprint search value with a description.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Domain.Models
{
    public static class ReprintModeSettings
    {
        /// <summary>
        ///     Gets the possible values of the <see cref="ReprintMode" /> enumeration.
        /// </summary>
        public static IEnumerable<ReprintMode> Values => EnumHelper.GetValues<ReprintMode>();

        //third party
        public static IEnumerable<ThirdPartyReprintSearch> ThirdPartyReprintSearchValues =>
            EnumHelper.GetValues<ThirdPartyReprintSearch>();
    }

    /// <summary>
    /// Pairs a ThirdPartyReprintSearch value with a free description string.
    /// </summary>
    public class ThirdPartyReprintSearchItem
    {
        public ThirdPartyReprintSearch Name { get; set; }

        public string Description { get; set; }
    }
}
