/*
 * Builds a collection entry for a due-bill payment from the cart, the sales being settled and the
 * tenders of a payment event. The public method fills the header from the cart, the registration
 * data and the app settings, then takes one of two paths. With third-party login access, tenders
 * are sorted by processing type, one payment row is made per tender, and bill rows split each sale
 * across those tenders. Otherwise payment rows are made per sale, with an insurance-claim row
 * first, and one bill row per sale. Payments are always built before bills, because bill rows read
 * the payment rows and the bill split draws down the same wrapper amounts.
 */
namespace Evvevo.POS.DataAccess.BusinessAccess.CollectionEntry
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using Evvevo.POS.Core.Settings;

    public class CollectionEntryBuilder
    {
        /// <summary>
        /// Returns a result whose Result stays unset when the cart is null; any exception in
        /// building is caught and returned in InternalException rather than thrown.
        /// </summary>
        public virtual async Task<OperationResult<CollectionEntry>> GetDueBillCollectionBuilderAsync(
            IEnumerable<Sale> sale,
            CartSegment cart,
            RegistrationData registrationData,
            Session session,
            PaymentMadeEvent paymentEvent,
            SyncEngine syncEngine,
            CancellationToken token)
        {
            var result = new OperationResult<CollectionEntry>();
            try
            {
                if (cart != null)
                {
                    // CustomerCode is the cart customer's Id when positive, else 0. TranDate joins
                    // the bill's day with the current clock time. TotalAmount adds the advance, so
                    // 900 due plus 100 advance gives 1000. With session tracking on, SessionId is
                    // the session's id only for third-party login or a vertical that requires
                    // sessions, else 0; with tracking off it comes from the register.
                    var collectionEntry = new CollectionEntry
                    {
                        RegisterName = registrationData.Register.Name,
                        CustomerCode = cart.Customer != null
                                        ? (((Customer)cart.Customer).Id > 0 ? ((Customer)cart.Customer).Id : 0) : 0,
                        TranDate = cart.BillDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " "
                                    + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
                        TotalAmount = cart.TotalAmount + cart.AdvanceAmount,
                        SessionId = AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled ? ((AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.CurrentVertical.HasSessionRequired) ? session?.Id ?? 0 : 0)
                            : registrationData.SessionIdFromRegister,
                        UserId = AppSettings.WebReporter.UserName ?? string.Empty,
                        Organization = AppSettings.WebReporter.ConfigurationFactory.Organization,
                        LocationId =
                                       Convert.ToInt64(AppSettings.WebReporter.LocationId),
                        RegisterId =
                                       Convert.ToInt64(AppSettings.WebReporter.RegisterId),
                    };

                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        var wrapperList = paymentEvent.PaymentSplit.Keys.ToList().Select(j => j.ToModel()).ToList();
                        // Each tender's position in this list is its sort key; a processing type
                        // not listed gets -1 from Array.IndexOf and so sorts ahead of every listed
                        // type.
                        string[] categoryOrder = { "integrated_payment_terminal", "dynamic_upi_qrcode", "manual_entry", "credit_sale" };
                        // List.Sort is not stable, so tenders sharing a processing type may end up
                        // in any order among themselves.
                        wrapperList.Sort((x, y) => Array.IndexOf(categoryOrder, x.Payment.ProcessingType).CompareTo(Array.IndexOf(categoryOrder, y.Payment.ProcessingType)));
                        // The payment rows are numbered 1, 2, … in this sorted order, and the bill
                        // split below uses the same order to tie each bill row to its tender
                        // through DueBillId.
                        collectionEntry.Payments = this.BuildCollectionEntryNewPaymentDetails(paymentEvent, wrapperList);
                        collectionEntry.BillNos = this.BuildCollectionEntryNewBillDetails(sale, collectionEntry.Payments, wrapperList);
                    }
                    else
                    {
                        collectionEntry.Payments = this.BuildCollectionEntryPaymentDetails(paymentEvent, sale, syncEngine);
                        collectionEntry.BillNos = this.BuildCollectionEntryBillDetails(sale, collectionEntry.Payments);
                    }

                    result.Result = collectionEntry;
                }

                return result;
            }
            catch (Exception ex)
            {
                // The caught exception is passed through ExceptionHandler, logged with the current
                // method and stored on the result for the caller to inspect.
                var exceptionToThrow = ExceptionHandler.Exception(ex);
                Log.Error(exceptionToThrow, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = exceptionToThrow;
                return result;
            }
        }

        /// <summary>
        /// Makes exactly one bill row per sale. Its BillType is "SPLIT" when more than one payment
        /// row carries that sale's id, the single row's Type when there is one, or null when there
        /// is none.
        /// </summary>
        private List<CollectionEntryBill> BuildCollectionEntryBillDetails(
            IEnumerable<Sale> sale,
            List<CollectionEntryPayment> collectionEntryPayments)
        {
            List<CollectionEntryBill> collectionEntryBills = new();
            foreach (var saleItem in sale)
            {
                // The same long conversion of SaleId is used for BillId on payment rows, so the
                // two must match for the bill type lookup.
                long billPk = Convert.ToInt64(saleItem.SaleId);
                collectionEntryBills.Add(new CollectionEntryBill
                {
                    BillPk = billPk,
                    BillType = collectionEntryPayments.Where(i => i.BillId == billPk)?.Count() > 1 ? "SPLIT"
                    : collectionEntryPayments.FirstOrDefault(i => i.BillId == billPk)?.Type,
                    InvoiceNo = saleItem.InvoiceNo,
                    BillAmt = saleItem.TotalAmount,
                    TotalQuantity = saleItem.TotalQuantity
                });
            }

            return collectionEntryBills;
        }

        /// <summary>
        /// For each sale, an insurance claim adds one row for the claimed amount, using the first
        /// claim's payment looked up in the local SQLite Payment table. The rest of the sale is
        /// then covered by tenders with money left, in list order. Example: sale 500 with 200
        /// claimed leaves 300; tenders cash 100 and card 400 give rows of 100 and 200, and card
        /// keeps 200 for the next sale.
        /// </summary>
        private List<CollectionEntryPayment> BuildCollectionEntryPaymentDetails(PaymentMadeEvent paymentEvent, IEnumerable<Sale> sale, SyncEngine syncEngine)
        {
            List<CollectionEntryPayment> collectionEntryPayments = new List<CollectionEntryPayment>();
            var wrapperList = paymentEvent.PaymentSplit.Keys.ToList().Select(j => j.ToModel()).ToList();

            foreach (var saleItem in sale)
            {
                if (saleItem.InsuranceClaim != null && saleItem.InsuranceClaim.Count > 0)
                {
                    var insurance = saleItem.InsuranceClaim.FirstOrDefault();
                    var payment = syncEngine.SQLiteConnection.Table<Payment>().FirstOrDefault(i => i.Id == insurance.PaymentId);
                    collectionEntryPayments.Add(new CollectionEntryPayment
                    {
                        Id = payment.Id,
                        BillId = Convert.ToInt64(saleItem.SaleId),
                        Type = payment.Type,
                        Amount = saleItem.TotalClaimedAmount,
                        ReferenceId = string.Empty,
                        LedgerCode = payment.LedgerCode,
                        TxnId = string.Empty,
                        BalanceGiven = saleItem.TotalAmountToBePaid,
                        TotalAmountGiven = saleItem.TotalClaimedAmount,
                        ServiceChargePercentage = payment.ServiceCharge
                    });
                }

                // The unclaimed balance; when it is zero or less, the sale gets no tender rows.
                double finalAmount = saleItem.TotalAmount - saleItem.TotalClaimedAmount;
                if (finalAmount > 0)
                {
                    // The filter is evaluated again for each sale, so tenders drawn to zero by
                    // earlier sales are skipped.
                    foreach (var wrapper in wrapperList.Where(i => i.PaidAmount > 0))
                    {
                        // Takes the smaller of what the tender has left and what the sale still
                        // owes.
                        var final = wrapper.PaidAmount >= finalAmount ? finalAmount : wrapper.PaidAmount;
                        var payment = wrapper.Payment;
                        collectionEntryPayments.Add(new CollectionEntryPayment
                        {
                            Id = payment.Id,
                            BillId = Convert.ToInt64(saleItem.SaleId),
                            Type = payment.Type,
                            Amount = final,
                            ReferenceId = this.GetReferenceId(wrapper, paymentEvent),
                            LedgerCode = payment.LedgerCode,
                            TxnId = this.GetTransactionId(wrapper, paymentEvent),
                            BalanceGiven = 0.0,
                            TotalAmountGiven = final,
                            ServiceCharge = wrapper.ServiceChargeAmount,
                            ServiceChargePercentage = payment.ServiceCharge
                        });

                        finalAmount = (double)((decimal)finalAmount - (decimal)final);
                        // Reducing the wrapper carries any leftover tender amount on to the
                        // following sales.
                        wrapper.PaidAmount = (double)((decimal)wrapper.PaidAmount - (decimal)final);

                        // The amounts are subtracted in decimal, so the remainder is exactly zero
                        // once the tenders have covered the bill.
                        if (finalAmount == 0)
                        {
                            break;
                        }
                    }
                }
            }

            return collectionEntryPayments;
        }

        /// <summary>
        /// Makes one bill row per sale and tender pair that pays into it, recording the portion
        /// paid. Here i is the DueBillId of the tender being drawn from. Example: tenders A 300 (id
        /// 1) and B 200 (id 2), sales S1 400 and S2 100: S1 gets A 300 and B 100, both settling S1,
        /// with ids 1 and 2, then S2 gets B 100 with id 2.
        /// </summary>
        private List<CollectionEntryBill> BuildCollectionEntryNewBillDetails(
             IEnumerable<Sale> sale,
             List<CollectionEntryPayment> collectionEntryPayments,
             List<PaymentWrapper> wrapperList)
        {
            List<CollectionEntryBill> collectionEntryBills = new();
            var i = 1;
            // After sorting, this is the highest-priority tender; when its amount is zero, every
            // sale and every tender are included regardless of balance.
            var firstPaymentWrapper = wrapperList.FirstOrDefault();
            bool isFirstPaidAmountZero = firstPaymentWrapper != null && firstPaymentWrapper.PaidAmount == 0;

            foreach (var saleItem in sale)
            {
                double finalAmount = saleItem.TotalAmount - saleItem.TotalClaimedAmount;
                if (finalAmount > 0 || isFirstPaidAmountZero)
                {
                    foreach (var wrapper in wrapperList.Where(i => (i.PaidAmount > 0) || isFirstPaidAmountZero))
                    {
                        long billPk = Convert.ToInt64(saleItem.SaleId);
                        // When the tender has nothing left, final is 0, so a row is still added
                        // with a zero PaidAmount.
                        var final = wrapper.PaidAmount >= finalAmount ? finalAmount : wrapper.PaidAmount;

                        collectionEntryBills.Add(new CollectionEntryBill
                        {
                            BillPk = billPk,
                            CustomerId = saleItem.Customers.FirstOrDefault().CustomerId,
                            BillType = collectionEntryPayments.Where(i => i.BillId == billPk)?.Count() > 1 ? "SPLIT"
                                   : collectionEntryPayments.FirstOrDefault(i => i.BillId == billPk)?.Type,
                            InvoiceNo = saleItem.InvoiceNo,
                            InvoiceNoWithPrefix = saleItem.InvoiceNoWithPrefix,
                            BillAmt = saleItem.TotalAmount,
                            TotalQuantity = saleItem.TotalQuantity,
                            PaidAmount = final,
                            DueBillId = i
                        });

                        finalAmount = (double)((decimal)finalAmount - (decimal)final);
                        wrapper.PaidAmount = (double)((decimal)wrapper.PaidAmount - (decimal)final);

                        // When the sale is settled, i advances only if this tender is also used
                        // up, so a tender with money left keeps its id for the next sale.
                        if (finalAmount == 0)
                        {
                            if (wrapper.PaidAmount == 0 && !isFirstPaidAmountZero)
                            {
                                i++;
                            }

                            break;
                        }
                        else
                        {
                            // A remaining balance means this tender ran out, so the next tender's
                            // rows take the next id.
                            i++;
                        }
                    }
                }
            }

            return collectionEntryBills;
        }

        /// <summary>
        /// Makes one row per tender in the given order, with the tender's full amount, since it
        /// runs before the bill split draws the amounts down. DueBillId counts from 1, and
        /// CurrencyId is 0 when no CurrencyMaster is selected.
        /// </summary>
        private List<CollectionEntryPayment> BuildCollectionEntryNewPaymentDetails(PaymentMadeEvent paymentEvent, List<PaymentWrapper> wrapperList)
        {
            List<CollectionEntryPayment> collectionEntryPayments = new List<CollectionEntryPayment>();
            var i = 1;
            foreach (var wrapper in wrapperList)
            {
                collectionEntryPayments.Add(new CollectionEntryPayment
                {
                    Id = wrapper.Payment.Id,
                    GroupId = wrapper.Payment.GroupId,
                    Type = wrapper.Payment.Type,
                    ProcessingType = wrapper.Payment.ProcessingType,
                    Amount = wrapper.PaidAmount,
                    ReferenceId = this.GetReferenceId(wrapper, paymentEvent),
                    TxnId = this.GetTransactionId(wrapper, paymentEvent),
                    Note = wrapper.Note,
                    LedgerCode = wrapper.Payment.LedgerCode,
                    ReferenceDate = null,
                    BalanceGiven = 0.0,
                    TotalAmountGiven = wrapper.PaidAmount,
                    CurrencyId = (wrapper.SelectedCurrencyMaster as CurrencyMaster)?.Id ?? 0,
                    CurrencyAmount = wrapper.CurrencyAmount,
                    ExchangeRate = wrapper.ExchangeRate,
                    IsNewTender = true,
                    DueBillId = i
                });

                i++;
            }

            return collectionEntryPayments;
        }

        /// <summary>
        /// Card tenders give the card name, cheques the bank name and wallets the wallet reference.
        /// An integrated payment, by bill type or by category, gives its transaction id here only
        /// without third-party login access; otherwise the result is empty.
        /// </summary>
        private string GetReferenceId(PaymentWrapper paymentWrapper, PaymentMadeEvent paymentEvent)
        {
            if (paymentWrapper.PaymentCatagory == PaymentCatagory.CREDIT_CARD)
            {
                return paymentWrapper.CardName;
            }
            else if (paymentWrapper.PaymentCatagory == PaymentCatagory.CHEQUE)
            {
                return paymentWrapper.ChequeBankName;
            }
            else if (paymentWrapper.PaymentCatagory == PaymentCatagory.WALLET)
            {
                return paymentWrapper.WalletReferenceNumber;
            }
            else if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && (paymentEvent.BillType == "Integrated Payment" || paymentWrapper.PaymentCatagory == PaymentCatagory.IntegratedPayment))
            {
                return paymentWrapper.TransactionId;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Card tenders give the card number and cheques the cheque number. An integrated payment
        /// gives its transaction id here only with third-party login access, so the same id goes to
        /// ReferenceId or TxnId depending on that setting.
        /// </summary>
        private string GetTransactionId(PaymentWrapper paymentWrapper, PaymentMadeEvent paymentEvent)
        {
            if (paymentWrapper.PaymentCatagory == PaymentCatagory.CREDIT_CARD)
            {
                return paymentWrapper.CardNumber;
            }
            else if (paymentWrapper.PaymentCatagory == PaymentCatagory.CHEQUE)
            {
                return paymentWrapper.ChequeNumber;
            }
            else if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && (paymentEvent.BillType == "Integrated Payment" || paymentWrapper.PaymentCatagory == PaymentCatagory.IntegratedPayment))
            {
                return paymentWrapper.TransactionId;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
