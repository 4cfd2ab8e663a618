namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Country-dependent behaviour, chosen from the organisation's country and kept in
    /// AppSettings.WebReporter.CountrySpecific.
    /// </summary>
    public interface ICountrySpecific
    {
        bool ShowPreview { get; set; }
        bool IsFiscalPrint { get; set; }
        string TINNumberCation { get; set; }
    }
}
