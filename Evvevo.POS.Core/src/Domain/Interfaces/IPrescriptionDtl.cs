/*
 * Declares one prescribed item: its item code, quantity, dosage and usage text, linked by
 * PrescriptionFK.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPrescriptionDtl
    {
        long PrescriptionFK { get; set; }
        long PrescriptonItemCode { get; set; }
        double PrescribedQty { get; set; }
        double Dosage { get; set; }
        string UsageDetails { get; set; }
    }
}
