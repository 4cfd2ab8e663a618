/*
 * Declares an optical prescription header with a doctor code, string dates and an unconstrained
 * list of detail rows.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOpticalPrescription<T>
    {        
        string PrescriptionName { get; set; }                
        int DoctorCode { get; set; }
        string PrescriptionDate { get; set; }
        string DueDate { get; set; }
        List<T> PrescriptionDtls { get; set; }
    }
}
