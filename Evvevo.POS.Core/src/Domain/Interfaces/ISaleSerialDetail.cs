/*
 * Declares a settable record attaching a string SerialNumber to a long RowNo, AId and LocationId,
 * plus an int Id.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISaleSerialDetail
    {
        string ClientUID { get; set; }
        long RowNo { get; set; }
        long AId { get; set; }
        long LocationId { get; set; }
        string SerialNumber { get; set; }
        int Id { get; set; }
    }
}
