/*
 * Declares a settable cash movement within a session, keyed by a long SessionId, with a string
 * Type, a double Amount and the transaction time as a string in two forms.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISessionCashTransactions
    {
        long SessionId { get; set; }
        string Type { get; set; }
        double Amount { get; set; }
        string Remarks { get; set; }
        string UserName { get; set; }
        int PaymentId { get; set; }
        string TxnDateTime { get; set; }
        string TxnDateTimeUI { get; set; }
        string ClientUID { get; set; }
        string Status { get; set; }
    }
}
