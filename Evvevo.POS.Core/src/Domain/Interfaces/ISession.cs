/*
 * Declares a settable register session, generic over P for payment-summary elements and D for
 * denomination elements, neither of which is constrained. It holds identity and sequence counters,
 * start and end times as strings plus UI-formatted copies, cash movement and count totals, and
 * settlement state. SalesAmount is a string while the related values are doubles, and counts such
 * as SalesCount and RefundCount are doubles rather than integers.
 */
using System;
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISession
    <P, D>
    {
        long Id { get; set; }
        string UserName { get; set; }
        long UserId { get; set; }
        long InvoiceSequence { get; set; }
        string SessionNo { get; set; }
        double PreviousSessionClosure { get; set; }
        long SalesActAsOrderSequence { get; set; }
        string Status { get; set; }
        string RegisterName { get; set; }
        long RegisterId { get; set; }
        string RegisterKey { get; set; }
        string StartTime { get; set; }
        string EndTime { get; set; }
        string StartTimeUI { get; set; }
        string SessionTimeUI { get; set; }
        string EndTimeUI { get; set; }
        double OpeningCash { get; set; }
        string SalesAmount { get; set; }
        double SalesCount { get; set; }
        double TotalSalesValue { get; set; }
        double OrdersCount { get; set; }
        double TotalOrdersValue { get; set; }
        double RefundCount { get; set; }
        double DiscountCount { get; set; }
        double DiscountAmount { get; set; }
        double RefundAmount { get; set; }
        string Remarks { get; set; }
        double CashIn { get; set; }
        double CashOut { get; set; }
        double ActualCash { get; set; }
        double ExpectedCash { get; set; }
        double Shortage { get; set; }
        long SyncTS { get; set; }
        bool IsAutoMode { get; set; }
        List<P> PaymentSummaries { get; set; }
        List<D> Denominations { get; set; }
        double CloseCashInHand { get; set; }
        string CashShowcaseText { get; set; }
        /// <summary>
        /// SettlementDate is a DateTime, unlike the string StartTime and EndTime.
        /// </summary>
        DateTime SettlementDate { get; set; }
        string SettlementStatus { get; set; }
    }
}
