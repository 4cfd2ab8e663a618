/*
 * Exposes the OpticalSource enum values through a static property and pairs one value with a
 * description text.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Domain.Models
{
    public static class OpticalSourceSettings
    {
        /// <summary>
        /// Evaluated on each read: every access calls EnumHelper.GetValues again rather than
        /// returning a stored sequence.
        /// </summary>
        public static IEnumerable<OpticalSource> Values => EnumHelper.GetValues<OpticalSource>();
    }

    public class OpticalSourceSettingsDetail
    {
        public string Description { get; set; }

        public OpticalSource OpticalSource { get; set; }
    }
}
