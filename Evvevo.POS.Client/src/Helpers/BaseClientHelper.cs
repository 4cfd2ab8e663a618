/*
 * Resolves a branding value by field name at runtime, falling back to an empty string.
 */
using Evvevo.POS.Client.Settings;
using System.Linq;

namespace Evvevo.POS.Client.Helpers
{
    internal static class BaseClientHelper
    {
        public static string GetBrandingConstants(string value)
        {
            // Only public static fields of BrandingConstants are searched, matched by exact,
            // case-sensitive name; a missing field or a null value gives null here.
            var brandingValue = typeof(BrandingConstants).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static).FirstOrDefault(i => i.Name == value)?.GetValue(null)?.ToString();

            return brandingValue ?? string.Empty;
        }
    }
}
