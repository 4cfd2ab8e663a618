/*
 * Declares settable item names and a HexacodeItemCode string for a long ItemId.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IUnicodeProduct
    {
        long ItemId { get; set; }
        string ItemName { get; set; }
        string Name { get; set; }
        string HexacodeItemCode { get; set; }
        long SyncTS { get; set; }
    }
}
