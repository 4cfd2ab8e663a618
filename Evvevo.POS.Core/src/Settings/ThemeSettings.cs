using System;
using System.Collections;
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Settings
{
    /// <summary>
    /// Provides the supported theme details
    /// </summary>
    public static class ThemeSettings
    {
        /// <summary>
        /// Every declared Theme value, for the theme selection screen.
        /// </summary>
        public static IEnumerable<Theme> Values { get { return EnumHelper.GetValues<Theme>(); } }
    }
    /// <summary>
    /// Class to hold the theme information
    /// </summary>
    public class ThemeItem
    {
        public Theme Name { get; set; }
        public string Description { get; set; }
        public Object Content { get; set; }
    }
}
