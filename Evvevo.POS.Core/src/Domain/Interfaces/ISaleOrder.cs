/*
 * Declares the settable header of a sale order: customer, totals, the tax split, salesman,
 * counter, company scope and order timing. OrderDate and OrderTime are strings, so the type system
 * does not check their format, while money and percentages are double. OrderNo, CustCode, RepCode,
 * CompanyId and LocationId are long, while DivisionId, DoctorCode, VoucherNo and other codes are
 * int.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISaleOrder
    {
        string Type { get; set; }
        long OrderNo { get; set; }
        string OrderDate { get; set; }
        long CustCode { get; set; }
        string CustInfo { get; set; }
        double OrderAmount { get; set; }
        int NumberOfItems { get; set; }
        double AdvanceAmount { get; set; }
        double RoundOff { get; set; }
        double DeliveryAmount { get; set; }
        double PackingAmount { get; set; }
        double FreightAmount { get; set; }
        double MiscellaneousAmount { get; set; }
        double TotalTaxAmount { get; set; }
        /// <summary>
        /// SgstAmount, CgstAmount, IgstAmount and the two cess amounts are separate doubles beside
        /// TotalTaxAmount, with no declared link between them; the code that sets them must keep
        /// them consistent.
        /// </summary>
        double SgstAmount { get; set; }
        double CgstAmount { get; set; }
        double IgstAmount { get; set; }
        double CessAmount { get; set; }
        double CalamityCessAmount { get; set; }
        long RepCode { get; set; }
        string SalesManName { get; set; }
        string Remarks { get; set; }
        string CounterCode { get; set; }
        string UserId { get; set; }
        long CompanyId { get; set; }
        int DivisionId { get; set; }
        long LocationId { get; set; }
        string OrderTime { get; set; }
        int DoctorCode { get; set; }
        double OtherTaxPercentage { get; set; }
        int OtherTaxOption { get; set; }
        int CustomerLocation { get; set; }
        int ChannelCode { get; set; }
        int VoucherNo { get; set; }
        int DeliveryMode { get; set; }
        string ClientUID { get; set; }
        double BillDiscountAmount { get; set; }
        double BillDiscountPercent { get; set; }
        string DeliveryName { get; set; }
    }
}
