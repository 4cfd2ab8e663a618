namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// An organisation setting: TagId names it and ConfigValue holds its value as text ("1" for
    /// on).
    /// </summary>
    public interface IConfiguration
    {
        long Id { get; set; }
        string TagId { get; set; }
        string ConfigValue { get; set; }
        string Lov { get; set; }
    }
}
