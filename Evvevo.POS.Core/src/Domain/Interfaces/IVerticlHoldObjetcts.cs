/*
 * One hold record: a hold id, a key, a vertical id and its own id. OnCreateVerticalHold produces
 * these records and OnCreateVerticalObjects consumes them.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IVerticlHoldObjetcts
    {
        string HoldId { get; set; }

        string Key { get; set; }

        int VerticalId { get; set; }

        int Id { get; set; }
    }
}
