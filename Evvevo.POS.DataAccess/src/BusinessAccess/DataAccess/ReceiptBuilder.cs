/*
 * Turns a cart, the customer's outstanding bills and a payment event into one Receipts object that
 * covers the bills marked with CheckStatus. GetReceiptBuilderAsync takes the totals straight from
 * the checked bills and hands the lists to the private builders. Adjustment-bill and customer
 * entries come one per checked bill. Payment and bank entries come one per key of the payment
 * event's PaymentSplit. Dates are sent as text with the time fixed at midnight, and failures come
 * back inside the OperationResult rather than being thrown.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Product = Evvevo.POS.CoreHelper.DataBase.Models.Product;


namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class ReceiptBuilder
    {
        /// <summary>
        /// Result is set only when at least one bill has CheckStatus true. With no checked bills,
        /// or an empty sequence, the method returns a result that has neither Result nor
        /// InternalException set.
        /// </summary>
        public virtual async Task<Core.Common.OperationResult<Receipts>> GetReceiptBuilderAsync(
            CartSegment cart,
            IEnumerable<OutstandingBill> outstandingBills,
            RegistrationData registrationData,
            CustomerOutstanding customerOutstandings,
            Customer customer,
            PaymentMadeEvent paymentMadeEvent,
            CancellationToken token)
        {
            var result = new Core.Common.OperationResult<Receipts>();

            try
            {
                // Only the calendar date of the bill is kept, with a literal midnight as the time.
                // The invariant culture keeps the digits and separators fixed whatever the
                // machine's locale.
                var date = cart.BillDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";

                // A receipt is rebuilt for every checked bill and each one overwrites Result.
                // The lists, TotalDiscount, TotalAdjustedAmount and Balance all cover every
                // checked bill, so each rebuilt receipt carries the same values.
                foreach (var outstandingBill in outstandingBills)
                {
                    if (outstandingBills != null && outstandingBill.CheckStatus)
                    {
                        // TotalDiscount casts the summed discounts to long, which drops any
                        // fraction, so discounts of 10.4 and 5.3 give 15. TotalAdjustedAmount
                        // falls back to 0 when the sequence is null. UserId and Organization come
                        // from the global WebReporter settings, not from the arguments.
                        var receipts = new Receipts
                        {
                            CompanyId = customerOutstandings.CompanyId.ToString(),
                            Register = registrationData.Register.Name,
                            Remarks = string.Empty,
                            TotalDiscount = (long)outstandingBills.Where(i => i.CheckStatus).Sum(i => i.DiscountAmount),
                            TotalAdjustedAmount = outstandingBills
                                                  ?.Where(i => i.CheckStatus)
                                                  .Sum(i => i.AdjustmentAmount) ?? 0,
                            OtherAdjustments = 0,
                            SalesmanId = customerOutstandings.SalesmanId.ToString(),
                            TxnDate = date,
                            BillAdjustmentMode = "manual",
                            UserId = AppSettings.WebReporter.UserName ?? string.Empty,
                            AdjustmentBills = BuildAdjustmentbill(outstandingBills, customer),
                            Customers = BuildCustomer(customer, outstandingBills),
                            Payments = BuildReceiptPayment(paymentMadeEvent, outstandingBills, cart),
                            Bank = BuildBankDetails(paymentMadeEvent),
                            Balance = outstandingBills.Where(i => i.CheckStatus).Sum(i => i.Balance),
                            Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization,
                            Name = customer.Name,
                        };

                        result.Result = receipts;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // The caught exception is converted by ExceptionHandler, logged against this
                // method and returned in InternalException. If the failure comes after a receipt
                // was already stored, Result still holds that receipt.
                var exception = ExceptionHandler.Exception(ex);

                Log.Error(exception, System.Reflection.MethodBase.GetCurrentMethod());

                result.InternalException = exception;

                return result;
            }
        }


        /// <summary>
        /// Adds one bank entry per PaymentSplit key, whatever the payment category. Missing cheque
        /// fields become empty strings, so non-cheque payments still appear as entries with blank
        /// bank details.
        /// </summary>
        private List<ReceiptBanks> BuildBankDetails(PaymentMadeEvent paymentEvent)
        {
            var receiptBanks = new List<ReceiptBanks>();

            foreach (var pay in paymentEvent.PaymentSplit.Keys)
            {
                var d = new ReceiptBanks
                {
                    ShortName = pay.ChequeBankShortName ?? string.Empty,
                    Branch = pay.ChequeBranch ?? string.Empty,
                    BarCode = pay.ChequeBsrCode ?? string.Empty,
                    Name = pay.ChequeBankName ?? string.Empty,
                };

                receiptBanks.Add(d);
            }

            return receiptBanks;
        }

        /// <summary>
        /// Adds one entry per checked bill and skips null ones, so a customer with three checked
        /// bills appears three times. The Id comes from each bill, while the name, address and
        /// mobile all come from the single customer argument.
        /// </summary>
        private List<ReceiptCustomers> BuildCustomer(Customer customer, IEnumerable<OutstandingBill> outstandingBill)
        {
            var customers = new List<ReceiptCustomers>();

            foreach (var adjust in outstandingBill)
            {
                if (adjust != null && adjust.CheckStatus)
                {
                    var d = new ReceiptCustomers
                    {
                        Id = adjust.CustomerId,
                        Name = customer.Name,
                        Address1 = customer.Address1,
                        Address2 = customer.Address2,
                        Mobile = customer.Mobile
                    };
                    customers.Add(d);
                }
            }
            return customers;
        }

        private List<ReceiptAdjustmentBill> BuildAdjustmentbill(IEnumerable<OutstandingBill> outstanding, Customer customer)
        {
            var adjustmentBills = new List<ReceiptAdjustmentBill>();

            foreach (var outstand in outstanding)
            {
                // Formats the bill date the same way as the receipt date, keeping only the day and
                // fixing the time at midnight.
                var billDate = outstand.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";

                // Copies each checked bill's own amount, adjustment, discount and balance; these
                // are the same figures summed into the receipt totals.
                if (outstand != null && outstand.CheckStatus)
                {
                    var d = new ReceiptAdjustmentBill
                    {
                        AdjustedAmount = outstand.AdjustmentAmount,
                        BillAmount = outstand.Amount,
                        BillReferenceNumber = outstand.InvoiceNumber,
                        BillNo = outstand.Id,
                        BillDate = billDate,
                        DiscountAmount = outstand.DiscountAmount,
                        DiscountPercentage = outstand.DiscountPercent,
                        EditedAdjustedAmount = 0,
                        Balance = outstand.Balance
                    };

                    adjustmentBills.Add(d);
                }
            }

            return adjustmentBills;
        }


        /// <summary>
        /// Builds one payment per PaymentSplit key. Cheque payments are dated by their cheque date
        /// and every other category by the cart's bill date.
        /// </summary>
        private List<ReceiptPayments> BuildReceiptPayment(PaymentMadeEvent paymentEvent, IEnumerable<OutstandingBill> outstandingBill, CartSegment cart)
        {
            var receiptPayments = new List<ReceiptPayments>();

            foreach (var pay in paymentEvent.PaymentSplit.Keys)
            {
                var txnDate = pay.PaymentCatagory == PaymentCatagory.CHEQUE
                    ? pay.ChequeDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00"
                    : cart.BillDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";

                var chequeId = pay.ChequeNumber;

                var type = pay.POSPaymentType;

                var referenceId = paymentEvent.PaymentSplit[pay];

                // The cheque number is passed as the transaction id, so it becomes the payment's
                // TxnId.
                var receiptPayment = BuildPayment(txnDate, type, pay.PaidAmount, referenceId, chequeId, outstandingBill, cart);

                receiptPayments.Add(receiptPayment);
            }
            return receiptPayments;
        }

        /// <summary>
        /// Only the amount, type, transaction id and date reach the payment entry. A null
        /// transaction id is sent as an empty string.
        /// </summary>
        private ReceiptPayments BuildPayment(string date, string type, double amount, string referenceId, string transactionId, IEnumerable<OutstandingBill> outstandingBill, CartSegment cart)
        {
            var d = new ReceiptPayments
            {
                Amount = amount,
                Type = type,
                TxnId = transactionId ?? string.Empty,
                TxnDate = date
            };
            return d;
        }

    }
}
