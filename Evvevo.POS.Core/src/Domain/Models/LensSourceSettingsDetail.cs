/*
 * Exposes the LensSource enum values through a static property and pairs one value with a
 * description text.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Domain.Models
{
    public static class LensSourceSettings
    {
        /// <summary>
        /// An expression-bodied property, so EnumHelper.GetValues runs again on every read instead
        /// of caching a sequence.
        /// </summary>
        public static IEnumerable<LensSource> Values => EnumHelper.GetValues<LensSource>();
    }

    public class LensSourceSettingsDetail
    {
        public string Description { get; set; }

        public LensSource LensSource { get; set; }
    }
}
