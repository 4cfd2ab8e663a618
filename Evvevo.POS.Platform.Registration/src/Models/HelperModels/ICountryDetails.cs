using System.Collections.Generic;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
    /// <summary>
    /// Wrapper holding the country list for serialization.
    /// </summary>
    public interface ICountryDetails<T> where T : ICountry
    {
        List<T> CountryList { get; set; }
    }
}
