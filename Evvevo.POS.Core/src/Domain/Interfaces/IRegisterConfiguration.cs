namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// A setting of this register: TagId names it and ConfigValue holds its value as text ("1" for
    /// on).
    /// </summary>
    public interface IRegisterConfiguration
    {
        int Id { get; set; }
        string TagId { get; set; }
        string ConfigValue { get; set; }
    }
}
