/*
 * One disease entry with a name, a string id and a numeric key.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.InsuranceClaim
{
    public interface IDiseaseMaster
    {
        string DiseaseName { get; set; }

        string DiseaseId { get; set; }

        long DiseasePk { get; set; }
    }
}
