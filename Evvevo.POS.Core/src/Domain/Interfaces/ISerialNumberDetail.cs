/*
 * Declares a settable stock serial record for an item, with five string serial slots, a location,
 * a double Price and a bool Used flag.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISerialNumberDetail
    {
        long AId { get; set; }
        long ItemId { get; set; }
        string SerialNo1 { get; set; }
        string SerialNo2 { get; set; }
        string SerialNo3 { get; set; }
        string SerialNo4 { get; set; }
        string SerialNo5 { get; set; }
        long LocationId { get; set; }
        string LocationName { get; set; }
        double Price { get; set; }
        bool Used { get; set; }
    }
}
