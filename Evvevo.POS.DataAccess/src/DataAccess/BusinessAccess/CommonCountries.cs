/*
 * Supplies the default ICountrySpecific settings: preview shown, no tax labels, no fiscal
 * printing, and the tax ID caption "TIN Number". Each property can still be set after
 * construction.
 */
using Evvevo.POS.Core.Domain.Interfaces;

#pragma warning disable SA1649 // File name should match first type name
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class CommonCountries : ICountrySpecific
    {
        #region common properteies
        public bool ShowPreview { get; set; } = true;
        public bool ShowTaxLabels { get; set; } = false;
        public bool IsFiscalPrint { get; set; } = false;
        public string TINNumberCation { get; set; } = "TIN Number";
        #endregion
    }
}
