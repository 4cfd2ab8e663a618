/*
 * Declares an outlet record: name, type, domain, tax numbers, state code, and location,
 * registration and ledger codes as ints.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOutlet
    {
        int Id { get; set; }
        string Name { get; set; }
        string Type { get; set; }
        long SyncTS { get; set; }
        string Domain { get; set; }
        string TinNo { get; set; }
        string GstNo { get; set; }
        int StateCode { get; set; }
        int LocationType { get; set; }
        int RegistrationType { get; set; }
        int LedgerCode { get; set; }
    }
}
