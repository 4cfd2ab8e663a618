/*
 * Declares the data sent after a payment is made: the total paid, the split across methods, the
 * group and bill type, prefixes, and gift voucher details.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPaymentMadeEvent<T, U>
        where T : ICouponDenomination
        where U : ISaleGiftVoucherDetail
    {
        /// <summary>
        /// PaymentGroupRepository is typed as object, so callers must cast it.
        /// </summary>
        object PaymentGroupRepository { get; set; }
        double TotalAmountPaid { get; set; }
        /// <summary>
        /// PaymentSplit maps each PaymentWrapper to a string, so each payment object can appear
        /// only once as a key.
        /// </summary>
        Dictionary<PaymentWrapper, string> PaymentSplit { get; set; }
        bool IsAllPaymentsSuccessful { get; set; }
        long PaymentGroupId { get; set; }
        string BillType { get; set; }
        string InvoicePrefix { get; set; }
        string OrderPrefix { get; set; }
        List<U> GiftVoucherDetails { get; set; }
    }
}
