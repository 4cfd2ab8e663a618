/*
 * Finds a region that uses a given ISO currency code. It scans every specific culture the runtime
 * knows, builds a RegionInfo from each one, and returns the first whose ISOCurrencySymbol matches
 * exactly, or null if none does. When several regions share a currency, the first one in
 * GetCultures order wins.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.Core.Helpers
{
    public static class CurrencyHelper
    {
        public static RegionInfo GetRegionFromISOSymbol(string isoCurrencySymbol)
        {
            var regionInfo = CultureInfo.GetCultures(CultureTypes.AllCultures)
               .Where(c => !c.IsNeutralCulture) // only specific cultures contain region data
               .Select(culture =>
               {
                   try
                   {
                       return !string.IsNullOrEmpty(culture.Name) ? new RegionInfo(culture.Name) : null;
                   }
                   catch
                   {
                       // A culture name that RegionInfo rejects becomes null, and the match filter
                       // drops it instead of ending the scan.
                       return null;
                   }
               })
               .Where(ri => ri?.ISOCurrencySymbol == isoCurrencySymbol)
               .FirstOrDefault();
            return regionInfo;
        }
    }
}
