/*
 * Declares one prescription detail row for a customer under a reference name and number.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOptPrescriptionDtl
    {        
        /// <summary>
        /// CustCode repeats the customer key held by IOptPrescription, so each row can stand on its
        /// own.
        /// </summary>
        int CustCode { get; set; }        
        string ReferenceName { get; set; }        
        int ReferenceNo { get; set; }        
        string Lenses { get; set; }        
        string Svkry { get; set; }        
        /// <summary>
        /// All the measures, from Sph through Lensdia, are kept as strings, so numeric checks
        /// happen elsewhere.
        /// </summary>
        string Sph { get; set; }        
        string Cyl { get; set; }        
        string Axis { get; set; }        
        string Addi { get; set; }        
        string Pd { get; set; }        
        string Va { get; set; }        
        string Prism { get; set; }        
        string Fh { get; set; }        
        string Us { get; set; }        
        string Lensdia { get; set; }       
    }
}
