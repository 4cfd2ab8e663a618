/*
 * Declares settable fields that are all strings; TotalNoOfBills and TotalBillValue must be parsed
 * before any arithmetic.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISubCategory
    {
        string TotalNoOfBills { get; set; }
        string TotalBillValue { get; set; }
        string LoginTime { get; set; }
        string GoBillType { get; set; }
        string AppVersion { get; set; }
        string View { get; set; }
        string CounterName { get; set; }
        string BaseProductName { get; set; }
    }
}
