using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evvevo.POS.Platform.Sales.Helpers
{
    /// <summary>
    /// Choices offered in the prescription dialog for each lens row.
    /// </summary>
    internal static class OpticalConstants
    {
        /// <summary>
        /// Cylinder axis in whole degrees, 0 to 180.
        /// </summary>
        public static readonly IEnumerable<string> AxisValueList = Enumerable.Range(0, 181).Select(i => i.ToString(CultureInfo.InvariantCulture)).ToList();

        /// <summary>
        /// Pupillary distance in millimetres, 20 to 80.
        /// </summary>
        public static readonly IEnumerable<string> PdValueList = Enumerable.Range(20, 61).Select(i => i.ToString(CultureInfo.InvariantCulture)).ToList();

        /// <summary>
        /// Prism in dioptres, 0.00 to 10.00 in steps of 0.25.
        /// </summary>
        public static readonly IEnumerable<string> PrismValueList = Enumerable.Range(0, 41).Select(i => (i * 0.25).ToString("0.00", CultureInfo.InvariantCulture)).ToList();
    }
}
