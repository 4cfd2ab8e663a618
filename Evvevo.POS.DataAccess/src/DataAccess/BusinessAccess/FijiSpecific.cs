/*
 * Supplies the ICountrySpecific settings for Fiji, each unlike the default: preview hidden, tax
 * labels shown, fiscal printing on, and the tax ID caption "TRN Number".
 */
using Evvevo.POS.Core.Domain.Interfaces;

#pragma warning disable SA1649 // File name should match first type name
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class FijiSpecific : ICountrySpecific
    {
        #region fiji specific
        public bool ShowPreview { get; set; } = false;
        public bool ShowTaxLabels { get; set; } = true;
        public bool IsFiscalPrint { get; set; } = true;
        public string TINNumberCation { get; set; } = "TRN Number";
        #endregion
    }
}
