/*
 * Declares a customer's prescription details list. T has no constraint.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOptPrescription<T>
    {
        int CustCode { get; set; }
        List<T> PrescriptionDtls { get; set; }        
    }
}
