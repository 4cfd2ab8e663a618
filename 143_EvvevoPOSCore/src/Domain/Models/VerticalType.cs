namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// None is 0. Pharamacy is spelled as declared.
    /// </summary>
    public enum VerticalType
    {
        None = 0,
        Pharamacy = 1
    }
}
