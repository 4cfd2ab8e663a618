/*
 * Declares a prescription with repeat and refill counts and an unconstrained list of detail rows.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPrescription<A>
    {
        string UserPrescriptionid { get; set; }
        long Prescriptionforcustomer { get; set; }
        long PrescriptionPK { get; set; }
        long RepeatNumber { get; set; }
        long RefillNumber { get; set; }
        List<A> PrescriptionDtl { get; set; }
    }
}
