/*
 * Spreads the tenders of one payment event over a list of sales, turning each slice into a
 * SalePayment attached to its sale. GetSales walks the sales in order and draws from the tenders
 * in the payment split's key order. It reduces each tender's PaidAmount as it goes, so earlier
 * sales consume tenders before later ones. BuildPayment picks the transaction and reference fields
 * that fit the tender's category and hands them to BuildSalePayment, which fills the SalePayment
 * record.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class PaymentBuilder
    {
        public List<Sale> GetSales(PaymentMadeEvent paymentMadeEvent, CartSegment cart, List<Sale> sales)
        {

            // A new list is made, but it holds the same Sale objects, so the payments and cash
            // amounts set below also change the caller's sales.
            List<Sale> newSales = sales.ToList();
            // Each payment type key is converted to a PaymentWrapper whose PaidAmount serves as
            // the running balance left on that tender. The dictionary value is the tender's
            // reference id.
            var paymentDictionary = paymentMadeEvent.PaymentSplit.ToDictionary(kvp => kvp.Key.ToModel(), kvp => kvp.Value);
            List<PaymentWrapper> paymentWrappers = paymentDictionary.Keys.ToList();

            foreach (Sale sale in newSales)
            {
                double totalamount = sale.TotalAmount;
                List<SalePayment> salePayments = new List<SalePayment>();
                double paymentAmount = 0;
                // The filter runs lazily, so a tender drained to zero by an earlier sale, or
                // earlier in this loop, is skipped when reached. Example: with sales of 60 and 40
                // and tenders of cash 50 then card 70, the first sale takes cash 50 and card 10.
                // The second sale skips the empty cash and takes card 40.
                foreach (PaymentWrapper paymentWrapper in paymentWrappers.Where(i => i.PaidAmount > 0))
                {
                    double deductableAmount = 0;
                    string referenceId = paymentDictionary[paymentWrapper];
                    // A tender large enough covers the rest of the sale and keeps its surplus. A
                    // smaller tender is used up, and the sale keeps an open remainder for the next
                    // tender.
                    if (paymentWrapper.PaidAmount >= totalamount)
                    {
                        deductableAmount = totalamount;
                        paymentWrapper.PaidAmount = paymentWrapper.PaidAmount - deductableAmount;
                        totalamount = totalamount - deductableAmount;
                    }
                    else
                    {
                        deductableAmount = paymentWrapper.PaidAmount;
                        totalamount = totalamount - deductableAmount;
                        paymentWrapper.PaidAmount = 0;
                    }
                    salePayments.Add(BuildPayment(paymentWrapper, cart, referenceId, paymentMadeEvent.BillType, deductableAmount, deductableAmount, 0));
                    // The sale's PaymentAmount counts only cash slices, while other categories
                    // still appear in Payments. In the example above, the first sale gets a
                    // PaymentAmount of 50.
                    if (paymentWrapper.PaymentCatagory == PaymentCatagory.CASH)
                    {
                        paymentAmount += deductableAmount;
                    }
                    // If the tenders run out before the sale is covered, the loop just ends and
                    // the sale holds payments that sum to less than its total.
                    if (totalamount == 0)
                    {
                        break;
                    }
                }
                sale.Payments = salePayments;
                sale.PaymentAmount = paymentAmount;
            }
            return newSales;
        }
        /// <summary>
        /// Copies the tender's type data and the given amounts into a new SalePayment, marked as a
        /// new tender, with the cart id as its client id.
        /// </summary>
        private SalePayment BuildSalePayment(PaymentType payment, double amount, string referenceId,
            string note, string transactionId, CartSegment cart, string referenceDate, double balanceGiven, double totalAmountGiven, CurrencyMaster currencyMaster, double exchangeRate, double currencyAmount, double serviceChargeAmount)
        {
            // A negative balance is stored as 0, and a missing currency master gives a currency id
            // of 0.
            var obj = new SalePayment
            {
                ClientUID = cart.CartId.ToString(),
                Id = payment.Id,
                Amount = amount,
                Type = payment.Type,
                LedgerCode = payment.LedgerCode,
                GroupId = payment.GroupId,
                ProcessingType = payment.ProcessingType,
                TxnId = transactionId,
                ReferenceId = referenceId,
                Note = note,
                BalanceGiven = 0 < balanceGiven ? balanceGiven : 0,
                TotalAmountGiven = totalAmountGiven,
                CurrencyId = (currencyMaster?.Id) ?? 0,
                CurrencyAmount = currencyAmount,
                ExchangeRate = exchangeRate,
                IsNewTender = true,
                ServiceChargeAmount = serviceChargeAmount,
                ServiceChargePercentage = payment.ServiceCharge
            };
            // ReferenceDate is set only for a non-empty date, so non-cheque payments keep the
            // model's default.
            if (!string.IsNullOrEmpty(referenceDate))
            {
                obj.ReferenceDate = referenceDate;
            }
            return obj;
        }

        /// <summary>
        /// GetSales passes each slice's amount as both the amount and the total given, with a
        /// balance of zero.
        /// </summary>
        private SalePayment BuildPayment(PaymentWrapper paymentWrapper, CartSegment cart, string referenceId, string billType, double deductableAmount, double paidAmount, double balance)
        {
            string txnId = paymentWrapper.TransactionId;
            string referenceDate = string.Empty;
            string note = paymentWrapper.Note;

            // The branches are checked in order, so a credit card, cheque or wallet tender never
            // takes the integrated payment path, even when the bill type names it.
            if (paymentWrapper.PaymentCatagory == PaymentCatagory.CREDIT_CARD)
            {
                txnId = paymentWrapper.CardNumber;
                referenceId = paymentWrapper.CardName;
            }
            else if (paymentWrapper.PaymentCatagory == PaymentCatagory.CHEQUE)
            {
                // Cheque dates are sent in invariant yyyy-MM-dd form with the time fixed to
                // 00:00:00. The cheque number replaces the transaction id and the bank name
                // replaces the reference.
                string chequeReferenceDate = paymentWrapper.ChequeDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                txnId = paymentWrapper.ChequeNumber;
                referenceId = paymentWrapper.ChequeBankName;
                referenceDate = chequeReferenceDate;
            }
            else if (paymentWrapper.PaymentCatagory == PaymentCatagory.WALLET)
            {
                referenceId = paymentWrapper.WalletReferenceNumber;
            }
            else if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && (billType == "Integrated Payment" || paymentWrapper.PaymentCatagory == PaymentCatagory.IntegratedPayment))
            {
                // Integrated payments, chosen by bill type or by category, move the transaction id
                // into the reference and clear the transaction id. This applies only when the app
                // type lacks third-party login access.
                txnId = string.Empty;
                referenceId = paymentWrapper.TransactionId;
            }
            else if (paymentWrapper.PaymentCatagory == PaymentCatagory.CUSTOM_TENDER)
            {
                txnId = paymentWrapper.CardNumber;
            }

            // The as cast yields null for a currency object of another type, and BuildSalePayment
            // turns that into a currency id of 0.
            return BuildSalePayment(paymentWrapper.Payment, deductableAmount, referenceId, note, txnId, cart, referenceDate, balance, paidAmount, paymentWrapper.SelectedCurrencyMaster as CurrencyMaster, paymentWrapper.ExchangeRate, paymentWrapper.CurrencyAmount, paymentWrapper.ServiceChargeAmount);

        }
    }
}
