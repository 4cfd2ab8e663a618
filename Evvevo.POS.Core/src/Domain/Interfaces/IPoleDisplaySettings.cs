/*
 * Declares pole display settings, with a flag to show the currency symbol.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPoleDisplaySettings
    {
        int Id { get; set; }
        bool DisplayCurrencySymbol { get; set; }
    }
}
