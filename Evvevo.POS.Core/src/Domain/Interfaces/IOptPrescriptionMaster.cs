/*
 * Declares a prescription master record with order, row and prescription ids, doctor details and
 * right and left lens strings.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOptPrescriptionMaster
    {
        int OrderNo { get; set; }        
        int RowId { get; set; }        
        int PrescriptionId { get; set; }        
        string PrescriptionName { get; set; }        
        int DoctorCode { get; set; }        
        string DoctorInfo { get; set; }        
        /// <summary>
        /// PrescriptionDate and DueDate are strings.
        /// </summary>
        string PrescriptionDate { get; set; }        
        string DueDate { get; set; }        
        string RightLens { get; set; }        
        string LeftLens { get; set; }        
        int AutoId { get; set; }
    }
}
