namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
    /// <summary>
    /// A country, given as a code and a name.
    /// </summary>
    public interface ICountry
    {
        string Code { get; set; }
        string Name { get; set; }
    }
}
