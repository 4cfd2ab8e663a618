using System.Collections;
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Settings
{
    /// <summary>
    /// Provide the supported language details
    /// </summary>
    public static class LanguageSettings
    {
        /// <summary>
        /// Every declared Language value, for the language selection screen.
        /// </summary>
        public static IEnumerable<Language> Values { get { return EnumHelper.GetValues<Language>(); } }
    }
}
