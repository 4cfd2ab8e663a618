/*
 * Carries the outcome of a payment step: totals, the per-payment split, a success flag, group and
 * prefix data, denominations, reference details, gift vouchers and collection entries. It has no
 * serialisation attributes and is used as an in-memory object.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class PaymentMadeEvent : IPaymentMadeEvent<CouponDenomination, SaleGiftVoucherDetail>
    {
        /// <summary>
        /// This property is typed as object, so readers must cast it to the repository type they
        /// expect.
        /// </summary>
        public object PaymentGroupRepository { get; set; }

        public double TotalAmountPaid { get; set; }

        public double Balance { get; set; }

        public Dictionary<PaymentWrapper, string> PaymentSplit { get; set; }

        public bool IsAllPaymentsSuccessful { get; set; }

        public long PaymentGroupId { get; set; }

        public string BillType { get; set; }

        public string InvoicePrefix { get; set; }

        public string OrderPrefix { get; set; }

        public List<List<DenominationHelper>> Denominations { get; set; }

        public List<RrnCnDetails> RrnCnDetails { get; set; }

        public List<SaleGiftVoucherDetail> GiftVoucherDetails { get; set; }

        public List<CollectionEntry> collectionEntries { get; set; }

    }
}
