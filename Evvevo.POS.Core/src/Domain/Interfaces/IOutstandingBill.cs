/*
 * Declares one outstanding bill of a customer, with amount, balance, discount and age.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOutstandingBill
    {
        long Id { get; set; }
        long Age { get; set; }
        /// <summary>
        /// IsSalesBill is a long, not a bool, so callers compare it as a number.
        /// </summary>
        long IsSalesBill { get; set; }
        double DiscountAmount { get; set; }
        double DiscountPercent { get; set; }
        string CompanyCode { get; set; }
        long CompanyId { get; set; }
        double Amount { get; set; }
        double Balance { get; set; }
        long CustomerId { get; set; }
        /// <summary>
        /// Date is a DateTimeOffset, so it keeps its offset from UTC.
        /// </summary>
        DateTimeOffset Date { get; set; }
        string InvoiceNumber { get; set; }
        long SyncTs { get; set; }
    }
}
