/*
 * Peripheral devices: weighing scale, pole display, cash drawer and EDC device, valued 0 to 3.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum PeripheralType
    {
        WeighingScale,
        PoleDisplay,
        CashDrawer,
        EDCDevice
    }
}
