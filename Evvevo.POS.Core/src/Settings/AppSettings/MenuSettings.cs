/*
 * Offers three read-only sequences from EnumHelper.GetValues, for MenuList, GeneralMenuList and
 * HelpMenuList; nothing is cached, so every property read calls GetValues again.
 */
using Evvevo.POS.Core.Helpers;
using System.Collections.Generic;

namespace Evvevo.POS.Core.Settings
{
    public static partial class AppSettings
    {
    public static class MenuSettings
    {
        public static IEnumerable<MenuList> Values { get { return EnumHelper.GetValues<MenuList>(); } }

        public static IEnumerable<GeneralMenuList> GeneralMenuValues { get { return EnumHelper.GetValues<GeneralMenuList>(); } }

        public static IEnumerable<HelpMenuList> HelpMenuValues { get { return EnumHelper.GetValues<HelpMenuList>(); } }
    }
    }
}
