/*
 * Builds a SaleReturn record from a cart segment, its returned product lines, a payment event and
 * register and session data. The public async method fills the header fields straight from the
 * cart, the original sale and AppSettings. Private builders each turn the products, cart or
 * payment event into one child list. After the object exists, two tax summaries are computed from
 * its tax lists, and the product lines get their SGST, CGST and IGST figures copied from the
 * product-tax rows, so that order of steps matters. Product, product-tax, serial, ingredient and
 * matrix rows all number products from 1 in the order products is enumerated, which is what lets
 * rows be matched by RowNo. Any exception during the build is logged and returned in the result
 * instead of thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using SQLite;
using SQLiteNetExtensions.Extensions;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using static SQLite.SQLite3;
using System.Resources;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    /// <summary>
    /// Has no fields, so each call depends only on its arguments and the static AppSettings
    /// configuration.
    /// </summary>
    public class SaleReturnBuilder
    {
        /// <summary>
        /// Although declared async, the body contains no await, so the whole build runs
        /// synchronously on the caller's thread and the returned task is already complete.
        /// saleReturn is the sale being returned against: for non-offline carts its bill, invoice
        /// and transaction numbers and register name are read, so it must then be non-null. For
        /// offline carts those numbers are written as "0" and the register name comes from
        /// registrationData.
        /// </summary>
        public virtual async Task<OperationResult<SaleReturn>> GetSaleReturnBuilderAsync(CartSegment cart, IEnumerable<Product> products, PaymentMadeEvent paymentEvent, RegistrationData registrationData, Session session, Sale saleReturn,CancellationToken token)
        {
            // One result object serves both paths: on success only Result is set, and on failure
            // only InternalException is set.
            OperationResult<SaleReturn> result = new OperationResult<SaleReturn>();

            try
            {
                // Formatting with the invariant culture keeps the yyyy-MM-dd digits fixed whatever
                // the device locale is. The time part is always written as midnight, whatever time
                // BillDate carries.
                string date = cart.BillDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                // Next(10000) yields a value from 0 to 9999, which is passed to the customer and
                // doctor builders.
                int invoiceNo = new Random().Next(10000);
                // SessionId picks the register's session id when ThirdPartyLoginAccess is set.
                // Otherwise it uses session.Id, or 0 for a null session, when the vertical
                // requires sessions, and 0 in every other case. In Amount mode with a positive
                // discount, the bill discount percentage is derived against the pre-discount
                // total: a discount of 10 on a TotalAmount of 90 gives 10 / (90 + 10) × 100 = 10.
                // A configured "GVAT" tax type, in any case, is stored as "GST". IsGstExempted is
                // false only for an exact "GST". OfferAmount is the cart's special item discount
                // plus the prices of Free-offer products.
                SaleReturn bill = new SaleReturn
                {
                    AdjustedBillNo = cart.CartType == CartType.Offline ? "0" : saleReturn.BillNo,
                    BillNo = cart.CartType == CartType.Offline ? "0" : saleReturn.SaleId.ToString(),
                    InvoiceNo = cart.CartType == CartType.Offline ? "0" : saleReturn.InvoiceNo.ToString(),
                    ClientUID = cart.CartId.ToString(),
                    SessionId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? registrationData.SessionIdFromRegister : AppSettings.WebReporter.CurrentVertical.HasSessionRequired ? session?.Id ?? 0 : 0,
                    ReturnDate = date,
                    BillRegisterName = cart.CartType != CartType.Offline ? saleReturn.RegisterName : registrationData.Register.Name,
                    RegisterName = registrationData.Register.Name,
                    DeviceId = AppSettings.WebReporter.DeviceId,
                    CompanyId = registrationData.Register.CompanyId,
                    DivisionId = registrationData.Register.DivisionId,
                    LocationId = registrationData.Register.LocationId,
                    CustomerId = cart?.Customer == null ? 0 : (cart.Customer as Customer).Id,
                    TotalAmount = cart.TotalAmount,
                    TotalTaxAmount = cart.TotalTaxAmount,
                    TotalInclusiveTaxAmount = cart.TotalInclusiveTaxAmount,
                    IsGstExempted = AppSettings.WebReporter.ConfigurationFactory.TaxType == "GST" ? false : true,
                    TaxType = string.Equals(AppSettings.WebReporter.ConfigurationFactory.TaxType, "GVAT", StringComparison.OrdinalIgnoreCase) ? "GST" : AppSettings.WebReporter.ConfigurationFactory.TaxType,
                    RoundOffAmount = cart.RoundOffAmount,
                    PriceLevelId = cart.PriceLevelId,
                    Status = registrationData.Register.Status,
                    TotalBillDiscountAmount = cart.TotalBillDiscountAmount,
                    TotalBillDiscountPercentage = cart.BillDiscountMode == DiscountMode.Amount && cart.TotalBillDiscountAmount > 0 ? GetDiscountPercentageFromAmount(cart.TotalBillDiscountAmount, cart.TotalAmount + cart.TotalBillDiscountAmount) : cart.BillDiscountPercentage,
                    TotalItemDiscountAmount = cart.TotalItemDiscountAmount,
                    ConfigDetails = string.IsNullOrEmpty(saleReturn?.ConfigDetails) ? AppSettings.WebReporter.GetConfigStringValues("POSCONFIG") : saleReturn.ConfigDetails,
                    UserId = AppSettings.WebReporter.UserName ?? string.Empty,
                    UserName = AppSettings.WebReporter.CustomerId,
                    BillType = paymentEvent.BillType,
                    Remarks = string.IsNullOrEmpty(cart.BillRemarks) ? " " : cart.BillRemarks,
                    PaymentAmount = paymentEvent.TotalAmountPaid,
                    TotalProducts = cart.TotalProduct,
                    TotalQuantity = cart.TotalQuantity,
                    TotalFreeQuantity = cart.TotalFreeQuantity,
                    Products = BuildProduct(products, cart, registrationData),
                    Taxes = BuildTaxes(products, cart),
                    Payments = BuildPayments(paymentEvent, cart),
                    Denominations = BuildDenominations(paymentEvent, cart),
                    ProductTaxes = BuildProductTaxes(products, cart),
                    SerialDetails = BuildSerialDetails(products, cart),
                    Ingredients = BuildIngredients(products, cart),
                    Customers = BuildCustomer(products, cart, invoiceNo),
                    RepCode = cart.SalesMan is SalesMan ? (cart.SalesMan as SalesMan).UserId : 0,
                    Doctors = BuildDoctor(products, cart, invoiceNo),
                    Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization,
                    BillTypeName = "Sale Return Invoice",
                    BillDate = cart.BillDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    TotalPriceWithoutTax = cart.TotalPriceWithoutTax,
                    Balance = paymentEvent.Balance,
                    TenderedAmount = cart.TotalAmount,
                    TransactionRefNo = cart.CartType == CartType.Offline ? "0" : saleReturn.TransactionRefNo,
                    SalesType = AppSettings.WebReporter.ConfigurationFactory.Organization.TaxType == "GVAT" ? true : false,                
                    TotalExtraCessAmount = products.Sum(i => i.ItemExtraCessAmount),
                    ReturnDateTime = DateTime.Now,
                    MatrixDetails = BuildMatrixDetails(products, cart),
                    SchemeBillDiscountOfferCode = cart.SchemeOfferCode,
                    SchemeBillDiscountAmount = cart.TotalSchemeBillDiscountAmount,
                    SchemeBillDiscountPercentage = cart.SchemeBillDiscountPercent,
                    TotalFlatOfferAmount = cart.TotalFlatItemDiscountAmount,
                    ManualBillNo = cart.ManualBillNumber,
                    ManualBillAmount = cart.ManualBillAmount,
                    ManualBillDate = cart.ManualBillDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00",
                    BillOfferTotalAmount = cart.TotalSpecialBillDiscountAmount + cart.TotalSpecialItemDiscountAmount,
                    BillOfferPercentage = cart.SpecialBillDiscountPercent,
                    OfferAmount = CalculateOfferAmount(products, cart.TotalSpecialItemDiscountAmount),
                    BillOfferAmount = cart.TotalSpecialBillDiscountAmount,
                    OfferCode = cart.OfferCode
                };
                // Runs after the initializer because it reads bill.Taxes and the already mapped
                // bill.TaxType, so a GVAT configuration is summarised as GST.
                bill.TotalSaleTaxSummary = BuildTotalSaleTaxSummary(bill.Taxes?.ToList(), bill.TaxType);
                // Groups the per-product tax rows by rate. It yields an empty list unless the
                // mapped tax type is "GST".
                bill.SaleTaxSummary = BuildSaleTaxSummary(bill.ProductTaxes?.ToList(), bill.TaxType);
                // Copies per-line GST rates and amounts onto the product lines. This relies on
                // product-tax RowNo and product-line RowNo both counting products from 1 in the
                // same order.
                bill.Products = AssignProductProperties(bill.Products, bill.ProductTaxes);
                result.Result = bill;
                return result;
            }
            catch (Exception ex)
            {
                // Wraps the failure with the SaleReturnFailed code. Result stays unset, so callers
                // must test InternalException before using Result.
                InternalException exception = ExceptionHandler.Exception(ex, exceptionErrorCode: ErrorCode.SaleReturnFailed);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                result.InternalException = exception;
                return result;
            }
        }

        /// <summary>
        /// For each line it takes the first product-tax row with the same ProductId, RowNo and type
        /// for each of SGST, CGST and IGST. It uses 0 when no such row exists, as for a line with
        /// no tax. The list is changed in place and the same instance is returned. Each line scans
        /// productTaxes six times, so the cost grows with lines times tax rows.
        /// </summary>
        private IList<SaleProductReturn> AssignProductProperties(IList<SaleProductReturn> products, IList<SaleProductTax> productTaxes)
        {

            foreach (var item in products)
            {
                item.SGSTPercentage = productTaxes.FirstOrDefault(i => i.ProductId == item.Id && i.RowNo == item.RowNo && i.Type == "SGST")?.Value ?? 0;
                item.CGSTPercentage = productTaxes.FirstOrDefault(i => i.ProductId == item.Id && i.RowNo == item.RowNo && i.Type == "CGST")?.Value ?? 0;
                item.IGSTPercentage = productTaxes.FirstOrDefault(i => i.ProductId == item.Id && i.RowNo == item.RowNo && i.Type == "IGST")?.Value ?? 0;
                item.SGSTAmount = productTaxes.FirstOrDefault(i => i.ProductId == item.Id && i.RowNo == item.RowNo && i.Type == "SGST")?.Amount ?? 0;
                item.CGSTAmount = productTaxes.FirstOrDefault(i => i.ProductId == item.Id && i.RowNo == item.RowNo && i.Type == "CGST")?.Amount ?? 0;
                item.IGSTAmount = productTaxes.FirstOrDefault(i => i.ProductId == item.Id && i.RowNo == item.RowNo && i.Type == "IGST")?.Amount ?? 0;
            }
            return products;
        }

        /// <summary>
        /// Adds up the offer value of products whose IsOfferApplied is set. A Free offer counts its
        /// OfferAppliedPrice, and any other offer counts the line's ItemDiscountAmount. For
        /// example, a free item priced 20 and a discounted line with 5 off give 25. An exception is
        /// logged, and the sum reached so far is returned.
        /// </summary>
        private double CalculateOfferAmount(IEnumerable<Product> products)
        {
            double offerAmount = 0;
            try
            {
                foreach (Product product in products.Where(i => i.IsOfferApplied).ToList())
                {
                    offerAmount = offerAmount + (product.OfferAppliedType == OfferType.Free ? product.OfferAppliedPrice : product.ItemDiscountAmount);
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
            }
            return offerAmount;
        }

        /// <summary>
        /// Returns an empty list when the cart has no customer, and otherwise exactly one row.
        /// cart.Customer is cast with as, so it must be a Customer instance for its fields to be
        /// read.
        /// </summary>
        private List<SaleReturnCustomer> BuildCustomer(IEnumerable<Product> products, CartSegment cart, int invoiceNo)
        {
            List<SaleReturnCustomer> customers = new List<SaleReturnCustomer>();

            if (cart.Customer != null)
            {
                Customer customer = cart.Customer as Customer;

                // A customer Id of zero or less is stored as 0. An empty or null mobile number is
                // stored as "0".
                SaleReturnCustomer cust = new SaleReturnCustomer()
                {
                    Name = customer.Name,
                    CustomerId = customer.Id > 0 ? customer.Id : 0,
                    AadharNumber = customer.AadharNumber,
                    Address1 = customer.Address1,
                    Address2 = customer.Address2,
                    CreditLimit = customer.CreditLimit,
                    CreditDays = customer.CreditDays,
                    Email = customer.Email,
                    GstNumber = customer.GstNumber,
                    IsCreditAllowed = customer.IsCreditAllowed,
                    IsGstExempted = customer.IsGstExempted,
                    Mobile = string.IsNullOrEmpty(customer.Mobile) ? "0" : customer.Mobile,
                    Outstanding = customer.Outstanding,
                    PanNumber = customer.PanNumber,
                    StateCode = customer.StateCode,
                    Pincode = customer.Pincode,
                    Street = customer.StreetName,
                    Address3 = customer.Address3,
                    City = customer.City,
                    CustomerCode = customer.CustomerCode,
                    District = customer.DistrictName,
                    ContactPerson = customer.ContactName,
                    CID = customer.CID
                };
                customers.Add(cust);
            }
            return customers;
        }

        /// <summary>
        /// Produces at most one row, taken from the "Doctor" entry of the cart's VerticalObjects.
        /// The list stays empty when the dictionary is null, the key is absent or its value is
        /// null. The entry must be a Doctor instance for its fields to be read.
        /// </summary>
        private List<SaleDoctor> BuildDoctor(IEnumerable<Product> products, CartSegment cart, int invoiceNo)
        {
            List<SaleDoctor> doctors = new List<SaleDoctor>();

            if (cart.VerticalObjects != null)
            {
                if (cart.VerticalObjects.ContainsKey("Doctor") && cart.VerticalObjects["Doctor"] != null)
                {
                    Doctor doctor = (cart.VerticalObjects["Doctor"] as Doctor);

                    // As with customers, a missing mobile number is stored as "0".
                    SaleDoctor doc = new SaleDoctor()
                    {
                        DoctorId = doctor.Id,
                        Name = doctor.Name,
                        Address1 = doctor.Address1,
                        Address2 = doctor.Address2,
                        Mobile = string.IsNullOrEmpty(doctor.Mobile) ? "0" : doctor.Mobile,
                        DefaultDoctor = doctor.DefaultDoctor,
                        Gender = doctor.Gender,
                        RegistrationNo = doctor.RegistrationNo,
                        Status = doctor.Status,
                        PracticeNumber = doctor.PracticeNumber,
                        PrescriberBhfNumber = doctor.PrescriberBhfNumber
                    };
                    doctors.Add(doc);
                }
            }
            return doctors;
        }

        /// <summary>
        /// Emits one row per entry of the cart's CartTaxSplitUp, taking the amount from the
        /// dictionary value and the type and rate from the key. Offline carts store Id 0 in place
        /// of the tax's Id. Row order follows the dictionary's enumeration order.
        /// </summary>
        private List<SaleTax> BuildTaxes(IEnumerable<Product> products, CartSegment cart)
        {
            List<SaleTax> saleTaxes = new List<SaleTax>();

            foreach (KeyValuePair<ITaxBase, double> cartTaxSplitUp in cart.CartTaxSplitUp)
            {
                double amount = cartTaxSplitUp.Value;
                ITaxBase taxBase = cartTaxSplitUp.Key;

                SaleTax saleTax = new SaleTax()
                {
                    ClientUID = cart.CartId.ToString(),
                    Id = cart.CartType == CartType.Offline ? 0 : taxBase.Id,
                    Amount = amount,
                    Type = taxBase.Type,
                    Value = taxBase.Value
                };
                saleTaxes.Add(saleTax);
            }
            return saleTaxes;
        }

        /// <summary>
        /// TaxType is always set. All totals stay at their defaults when the list is null or empty.
        /// </summary>
        private TotalSaleTaxSummary BuildTotalSaleTaxSummary(List<SaleTax> saleTaxes, string taxType)
        {
            TotalSaleTaxSummary saleTaxSummary = new TotalSaleTaxSummary()
            {
                TaxType = taxType
            };

            if (!ListHelper.IsNullOrEmpty(saleTaxes))
            {
                // Per-type amounts and totals are filled only for "GST"; other tax types get only
                // the cess totals below.
                if (taxType == "GST")
                {
                    saleTaxSummary.TotalCGSTAmount = saleTaxes.FindAll(i => i.Type == "CGST").Sum(j => j.Amount);
                    saleTaxSummary.TotalSGSTAmount = saleTaxes.FindAll(i => i.Type == "SGST").Sum(j => j.Amount);
                    saleTaxSummary.TotalIGSTAmount = saleTaxes.FindAll(i => i.Type == "IGST").Sum(j => j.Amount);
                    saleTaxSummary.TotalTaxAmount = saleTaxes.Sum(j => j.Amount);
                    // The percentage is the sum of the rates of every cart tax entry. CGST at 9
                    // and SGST at 9 give a TotalTaxPercentage of 18.
                    saleTaxSummary.TotalTaxPercentage = saleTaxes.Sum(j => j.Value);
                }
                // The cess totals are filled for every tax type, not only GST.
                saleTaxSummary.TotalCalamityCessAmount = saleTaxes.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0;
                saleTaxSummary.TotalCessAmount = saleTaxes.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0;
            }
            return saleTaxSummary;
        }

        /// <summary>
        /// Produces one summary per distinct rate value, and only for the GST tax type with a
        /// non-null list. Any other case returns an empty list.
        /// </summary>
        private List<SaleTaxSummary> BuildSaleTaxSummary(List<SaleProductTax> saleTaxes, string taxType)
        {
            List<SaleTaxSummary> saleTaxSummaries = new List<SaleTaxSummary>();

            if (taxType == "GST" && saleTaxes != null)
            {
                // Grouping is by rate value alone, so rows of different tax types with equal rates
                // share a group. A product taxed CGST 9 and SGST 9 puts both rows in the group for
                // 9, while its IGST rows at 18 form another group.
                var groupVal = saleTaxes?.GroupBy(x => x.Value);

                foreach (var grp in groupVal)
                {
                    // Treats a null group as a group with no rows, so that no summary is added for
                    // it.
                    var saleTaxs = grp?.ToList();
                    if (saleTaxs != null)
                    {
                        // Taxable value and single-quantity value are summed from CGST and IGST
                        // rows only. This makes each product line count once in a group rather
                        // than once per tax type. TotalTaxPercentage is the sum of the rates of the first
                        // product found in the group.
                        SaleTaxSummary saleTaxSummary = new SaleTaxSummary()
                        {
                            TotalCGSTAmount = saleTaxs.FindAll(i => i.Type == "CGST").Sum(j => j.Amount),
                            TotalSGSTAmount = saleTaxs.FindAll(i => i.Type == "SGST").Sum(j => j.Amount),
                            TotalIGSTAmount = saleTaxs.FindAll(i => i.Type == "IGST").Sum(j => j.Amount),
                            TotalCalamityCessAmount = saleTaxs.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0,
                            TotalCessAmount = saleTaxs.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0,
                            TotalTaxAmount = saleTaxs.Sum(j => j.Amount),
                            TotalPriceWithoutTax = saleTaxs.FindAll(i => i.Type == "CGST" || i.Type == "IGST").Sum(i => i.GoodsAmount),
                            GoodsAmountForSingleQty = saleTaxs.FindAll(i => i.Type == "CGST" || i.Type == "IGST").Sum(i => i.GoodsAmountForSingleQty),
                            TaxType = taxType,
                            TotalTaxPercentage = saleTaxs.GroupBy(i => i.ProductId).FirstOrDefault()?.Sum(j => j.Value) ?? 0,
                            CGSTPercentage = saleTaxs.FindAll(i => i.Type == "CGST")?.FirstOrDefault()?.Value ?? 0,
                            SGSTPercentage = saleTaxs.FindAll(i => i.Type == "SGST")?.FirstOrDefault()?.Value ?? 0,
                            IGSTPercentage = saleTaxs.FindAll(i => i.Type == "IGST")?.FirstOrDefault()?.Value ?? 0
                        };
                        saleTaxSummaries.Add(saleTaxSummary);
                    }

                }

            }
            return saleTaxSummaries;
        }

        /// <summary>
        /// With a non-empty PaymentSplit it returns one row per payment, and otherwise it returns
        /// an empty list. PaymentSplit must be non-null for the Count check.
        /// </summary>
        private List<SaleReturnPayment> BuildPaymentList(PaymentMadeEvent paymentEvent, CartSegment cart)
        {
            if (paymentEvent.PaymentSplit.Count > 0)
            {
                return BuildPayments(paymentEvent, cart);
            }
            else
            {
                return BuildZeroPayments(paymentEvent);
            }
        }

        /// <summary>
        /// Returns a new empty list each time, whatever the payment event holds.
        /// </summary>
        private List<SaleReturnPayment> BuildZeroPayments(PaymentMadeEvent paymentEvent)
        {
            return new List<SaleReturnPayment>();
        }

        /// <summary>
        /// Emits one row per key of PaymentSplit. The key supplies the payment type, paid amount
        /// and transaction id, and the dictionary value supplies the reference id.
        /// </summary>
        private List<SaleReturnPayment> BuildPayments(PaymentMadeEvent paymentEvent, CartSegment cart)
        {
            List<SaleReturnPayment> payments = new List<SaleReturnPayment>();
            foreach (PaymentWrapper paymentWrapper in paymentEvent.PaymentSplit.Keys)
            {
                string transactionId = paymentWrapper.TransactionId;
                string referenceId = paymentEvent.PaymentSplit[paymentWrapper];
                SaleReturnPayment salePayment = BuildSalePayment(paymentWrapper.Payment, paymentWrapper.PaidAmount, referenceId, transactionId, cart);
                payments.Add(salePayment);
            }
            return payments;
        }

        /// <summary>
        /// Copies the payment type's id, type and ledger code together with the given amount and
        /// ids. The cart id is stored as ClientUID, as on every other child row.
        /// </summary>
        private SaleReturnPayment BuildSalePayment(PaymentType payment, double amount, string referenceId, string transactionId, CartSegment cart)
        {
            SaleReturnPayment salePayment = new SaleReturnPayment()
            {
                ClientUID = cart.CartId.ToString(),
                Id = payment.Id,
                Amount = amount,
                Type = payment.Type,
                LedgerCode = payment.LedgerCode,
                TxnId = transactionId,
                ReferenceId = referenceId
            };
            return salePayment;
        }

        /// <summary>
        /// Flattens the payment event's nested denomination lists into one list, keeping the inner
        /// order. Each row is tagged with the cart id.
        /// </summary>
        private List<SaleDenomination> BuildDenominations(PaymentMadeEvent paymentEvent, CartSegment cart)
        {
            List<SaleDenomination> denominations = new List<SaleDenomination>();
            foreach (List<DenominationHelper> denominationHelpers in paymentEvent.Denominations)
            {
                foreach (DenominationHelper denominationHelper in denominationHelpers)
                {
                    SaleDenomination saleDenomination = new SaleDenomination()
                    {
                        ClientUID = cart.CartId.ToString(),
                        Count = denominationHelper.Count,
                        CouponId = denominationHelper.CouponId,
                        PaymentId = denominationHelper.PaymentId,
                        Value = denominationHelper.Value
                    };
                    denominations.Add(saleDenomination);
                }
            }
            return denominations;
        }

        /// <summary>
        /// Emits one row per non-zero tax entry of each product, with all of a product's rows
        /// sharing that product's RowNo. Only Amount is rounded, and GoodsAmount keeps full
        /// precision. GoodsSplitUp must hold an entry for every key of NonZeroTaxSplitUp, or the
        /// dictionary lookup throws.
        /// </summary>
        private List<SaleProductTax> BuildProductTaxes(IEnumerable<Product> products, CartSegment cart)
        {
            List<SaleProductTax> saleTaxes = new List<SaleProductTax>();
            int rowNumber = 1;

            // Reads the TAXROUND setting as the number of decimal places for tax amounts.
            int round = AppSettings.WebReporter.GetConfigIntValues(2, "TAXROUND");
            // A result of 0 is replaced by 2, so amounts are never rounded to whole units through
            // a zero setting.
            round = round == 0 ? 2 : round;

            foreach (Product product in products)
            {
                // Quantity times Meters is the divisor for the single-quantity goods value. Goods
                // of 200 for 4 units at 1 meter give 50. A zero product yields an infinite or NaN
                // double rather than an exception.
                double totalQuantity = product.Quantity * product.Meters;
                var nonZeroTaxSplitUp = product.NonZeroTaxSplitUp;
                var goodsSplitUp = product.GoodsSplitUp;
                var productTaxes = new List<SaleProductTax>();
                foreach (ITaxBase taxBase in nonZeroTaxSplitUp.Keys)
                {
                    double amount = nonZeroTaxSplitUp[taxBase];
                    SaleProductTax saleTax = new SaleProductTax()
                    {
                        ClientUID = cart.CartId.ToString(),
                        Id = cart.CartType == CartType.Offline ? 0 : taxBase.Id,
                        Amount = DoubleHelper.RoundedDouble(amount, round),
                        ProductId = product.Id,
                        RowNo = rowNumber,
                        Type = taxBase.Type,
                        Value = taxBase.Value,
                        GoodsAmount = goodsSplitUp[taxBase],
                        GoodsAmountForSingleQty = goodsSplitUp[taxBase] / totalQuantity
                    };
                    productTaxes.Add(saleTax);
                }
                saleTaxes.AddRange(productTaxes);
                // Increments once per product, even for a product with no tax rows, so that RowNo
                // stays equal to that product's line number in BuildProduct.
                rowNumber++;
            }

            return saleTaxes;
        }

        /// <summary>
        /// Emits a row only for products whose type, upper-cased, is "SERIALIZED" and that carry a
        /// SerialNumber. The row keeps the serial number's AId and location.
        /// </summary>
        private List<SaleSerialDetail> BuildSerialDetails(IEnumerable<Product> products, CartSegment cart)
        {
            List<SaleSerialDetail> serialDetails = new List<SaleSerialDetail>();
            int rowNumber = 1;
            foreach (var product in products)
            {
                if (StringHelper.ConvertUpper(product.ProductType) == "SERIALIZED" && product.SerialNumber != null)
                {
                    SaleSerialDetail saleSerialDetail = new SaleSerialDetail()
                    {
                        ClientUID = cart.CartId.ToString(),
                        AId = product.SerialNumber.AId,
                        LocationId = product.SerialNumber.LocationId,
                        RowNo = rowNumber
                    };
                    serialDetails.Add(saleSerialDetail);
                }
                // Counts every product, serialized or not, so that RowNo points at the matching
                // product line.
                rowNumber++;
            }
            return serialDetails;
        }

        /// <summary>
        /// Only products whose PreparationStatus is exactly "Assembly", compared case-sensitively,
        /// contribute rows. Such products must have a non-null Ingredients list.
        /// </summary>
        private List<SaleIngredient> BuildIngredients(IEnumerable<Product> products, CartSegment cart)
        {
            List<SaleIngredient> ingredients = new List<SaleIngredient>();
            int rowNumber = 1;
            foreach (Product product in products)
            {
                if (product.PreparationStatus == "Assembly")
                {
                    List<Ingredient> productIngredients = product.Ingredients;
                    foreach (Ingredient ingredient in productIngredients)
                    {
                        SaleIngredient saleIngredient = new SaleIngredient()
                        {
                            ClientUID = cart.CartId.ToString(),
                            ProductCode = ingredient.ProductCode,
                            LocationId = ingredient.LocationId,
                            RowNumber = rowNumber,
                            IngredientProductCode = ingredient.IngredientProductCode,
                            Description = ingredient.Description,
                            Quantity = ingredient.Quantity * (product.Quantity * product.Meters),
                            BatchNo = ingredient.BatchNo,
                        };
                        ingredients.Add(saleIngredient);
                    }
                }
                // Counts every product, so that all ingredients of one product share that
                // product's line number.
                rowNumber++;
            }
            return ingredients;
        }

        /// <summary>
        /// Builds one line per product, numbering them from 1. With a selected conversion,
        /// quantities are multiplied by ConversionFactor: 2 returned packs at factor 12 give
        /// Quantity 24, while ConversionQuantity keeps 2. Amount uses the unconverted quantity
        /// times Meters and EditedPrice.
        /// </summary>
        private List<SaleProductReturn> BuildProduct(IEnumerable<Product> products, CartSegment cart, RegistrationData registrationData)
        {
            List<SaleProductReturn> saleProducts = new List<SaleProductReturn>();
            int count = 1;

            foreach (Product product in products)
            {
                double totalBilledReturningQuantity = product.Quantity;
                double totalBilledReturningFreeQuantity = product.FreeQuantity;
                double quantity = product.SelectedConversion == null ? totalBilledReturningQuantity : totalBilledReturningQuantity * product.ConversionFactor;
                double freeQuantity = product.SelectedConversion == null ? totalBilledReturningFreeQuantity : totalBilledReturningFreeQuantity * product.ConversionFactor;

                double amount = product.EditedPrice * (totalBilledReturningQuantity * product.Meters);              
                // Divides the edited price by ConversionFactor to get a per-base-unit price even
                // when no conversion is selected. A price of 120 at factor 12 gives 10.
                double priceInMl = product.EditedPrice / product.ConversionFactor;

                // RowId takes the SKU id for Invoice carts that have a SkuDetail, and otherwise
                // the product's RowId. LocationId falls back to the register location when there
                // is no SKU. Free lines keep product.Price instead of the converted price.
                // TaxAmount excludes the extra cess, which is stored separately in
                // ExtraCessAmount. OfferItemSlno is the line's own RowNo when an offer applies,
                // and 0 otherwise.
                SaleProductReturn saleProduct = new SaleProductReturn()
                {
                    ClientUID = cart.CartId.ToString(),
                    BillRefRowNo = product.RowNo,
                    RowId = cart.CartType == CartType.Invoice && product.SkuDetail != null ? (int)product.SkuDetail.Id : product.RowId,
                    RowNo = count,
                    Id = product.Id,
                    Name = product.Name,
                    Type = product.ProductType,
                    VerticalType = product.VerticalType,
                    PreparationStatus = product.PreparationStatus,
                    SupplierId = 1,
                    LocationId = product.SkuDetail?.LocationId ?? registrationData.Register.LocationId,
                    SkuNo = product.SkuNo,
                    OriginalPrice = product.Price,
                    Price = product.IsFree || product.OfferAppliedType == OfferType.Free ? product.Price : priceInMl,
                    Mrp = product.Mrp,
                    Quantity = quantity,
                    FreeQuantity = freeQuantity,
                    Meters = product.Meters,
                    AllowUnit = product.AllowUnit,
                    TaxId = product.TaxId,
                    Amount = amount,
                    TaxAmount = product.Tax - product.ItemExtraCessAmount,
                    IsInclusiveTax = product.IsInclusiveTax,
                    SaleAbatementPercentage = product.SalesAbatementPercentage,
                    GstCalculationBasedOn = product.GstCalculationBasedOn,                   
                    Remark = string.IsNullOrEmpty(product.ItemRemarks) ? " " : product.ItemRemarks,
                    HsnCode = product.HsnCode,                    
                    ItemDiscountPercentage = product.ItemDiscountPercentage,
                    ItemDiscountAmount = product.ItemDiscountAmount,
                    BillDiscountPercentage = product.ItemBillDiscountPercentage,
                    BillDiscountAmount = product.ItemBillDiscountAmount,
                    OfferBillDiscountAmount = product.ItemSpecialBillDiscountAmount,
                    OfferBillDiscountPercent = product.ItemSpecialBillDiscountPercentage,
                    OfferItemDiscountAmount = product.SpecialOfferItemDiscountAmount,
                    OfferItemDiscountPercent = product.IsOfferApplied && product.OfferAppliedType == OfferType.Free ? 100 : product.SpecialOfferItemDiscountPercentage,
                    SpecialItemOfferType = product.SpecialOfferType.ToString(),
                    FlatOfferDiscountAmount = product.FlatOfferItemDiscountAmount,
                    FlatOfferDiscountPercent = product.FlatOfferItemDiscountPercentage,
                    FlatOfferDiscountAmountPerVolume = product.FlatOfferDiscountAmountPerVolume,
                    SchemeOfferItemDiscountAmount = product.SchemeOfferItemDiscountAmount,
                    SchemeOfferItemDiscountAmountPerVolume = product.SchemeOfferItemDiscountAmountPerVolume,
                    SchemeItemDiscountPercent = product.SchemeOfferItemDiscountPercentage,
                    SchemeItemOfferType = product.SchemeOfferType.ToString(),
                    SchemeitemOfferCode = product.SchemeitemOfferCode,
                    SchemeBillDiscountAmount = product.ItemSchemeBillDiscountAmount,
                    SchemeBillDiscountPercentage = product.ItemSchemeBillDiscountPercentage,
                    OfferCode = product.IsOfferApplied ? product.OfferCode : 0,
                    OfferItemSlno = product.IsOfferApplied ? count : 0,
                    ConversionQuantity = totalBilledReturningQuantity,
                    ConversionFreeQuantity = totalBilledReturningFreeQuantity,                
                    RepCode = product.RepCode,
                    RepCommision = product.RepCommision,
                    IsFree = product.IsFree || product.OfferAppliedType == OfferType.Free,
                    ExtraCessAmount = product.ItemExtraCessAmount,
                    VolumePerUnit = product.Volume,
                    WarrantyMonth = product.WarrantyMonth,
                    ProductDiscountAmountPerLitre = product.ItemDiscountAmountPerLitre,
                    BilledReturnQuantity = quantity,
                    BilledReturnFreeQuantity = freeQuantity,
                    Box = product.Box,
                    ParentItemcode = product.ParentItemCode,
                    ParentItemConversion = product.ParentItemConversion,
                    ChildItemConversion = product.ChildItemConversion,                   
                };
                // Only SKU-tracked products get an expiry date, converted to local time and
                // written as dd-MM-yyyy.
                if (product?.SkuDetail is SkuDetail)
                {
                    saleProduct.ExpiryDate = DateHelper.FormatDate(product.SkuDetail.ExpiresAt.ToLocalTime(), "dd-MM-yyyy");
                }
                // For serialized products, the serial number's location replaces the SKU or
                // register location set in the initializer.
                if (product?.ProductType.ConvertUpper() == "SERIALIZED" && product.SerialNumber != null)
                {
                    saleProduct.LocationId = product.SerialNumber.LocationId;
                }
                // The price level is cleared to 0 when item-wise price-list discount is enabled,
                // or when the product's level is negative.
                saleProduct.PriceLevelId = AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable || product.PriceLevelId < 0 ? 0 : product.PriceLevelId;
                saleProduct.PricePickedFrom = product.PricePickedFrom;
                // Conversion details are copied only when a conversion is selected. Without one,
                // Dividend and Divisor are both 1, a one-to-one ratio.
                if (product.SelectedConversion != null)
                {
                    saleProduct.ConversionId = product.SelectedConversion.ConversionId;
                    saleProduct.ConversionName = product.SelectedConversion.Name;
                    saleProduct.ConversionRate = product.SelectedConversion.Rate;
                    saleProduct.Dividend = product.SelectedConversion.Dividend;
                    saleProduct.Divisor = product.SelectedConversion.Divisor;
                    saleProduct.ConversionVolume = product.SelectedConversion.ConversionVolume;
                    saleProduct.ConversionFactor = product.ConversionFactor;
                }
                else
                {
                    saleProduct.Dividend = 1;
                    saleProduct.Divisor = 1;
                }
                saleProducts.Add(saleProduct);
                count++;
            }
            return saleProducts;
        }

        /// <summary>
        /// Emits a row only for products whose type is "matrix", in any case, and that carry a
        /// MatrixDetail, copying its ten category values. The row number counts every product, so
        /// it matches the product line number.
        /// </summary>
        private List<SaleMatrixDetail> BuildMatrixDetails(IEnumerable<Product> products, CartSegment cart)
        {
            List<SaleMatrixDetail> saleMatrixDetails = new List<SaleMatrixDetail>();
            int rowNumber = 1;
            foreach (var product in products)
            {
                if (product.ProductType.Equals("matrix", StringComparison.OrdinalIgnoreCase) && product.MatrixDetail != null)
                {
                    SaleMatrixDetail saleMatrixDetail = new SaleMatrixDetail()
                    {
                        ClientUID = cart.CartId.ToString(),
                        RowNo = rowNumber,
                        Category1 = product.MatrixDetail.Category1,
                        Category2 = product.MatrixDetail.Category2,
                        Category3 = product.MatrixDetail.Category3,
                        Category4 = product.MatrixDetail.Category4,
                        Category5 = product.MatrixDetail.Category5,
                        Category6 = product.MatrixDetail.Category6,
                        Category7 = product.MatrixDetail.Category7,
                        Category8 = product.MatrixDetail.Category8,
                        Category9 = product.MatrixDetail.Category9,
                        Category10 = product.MatrixDetail.Category10
                    };
                    saleMatrixDetails.Add(saleMatrixDetail);
                }
                rowNumber++;
            }
            return saleMatrixDetails;
        }

        /// <summary>
        /// Returns the discount as a percentage of the given total, rounded by
        /// DoubleHelper.RoundedDouble with its default precision. A discount of 10 on a total of
        /// 100 gives 10. It returns 0 when either value is zero or negative.
        /// </summary>
        private double GetDiscountPercentageFromAmount(double billDiscountAmount, double totalAmount)
        {
            double billDisPercent = 0;
            try
            {
                if (billDiscountAmount > 0 && totalAmount > 0)
                {

                    billDisPercent = (billDiscountAmount / totalAmount) * 100;

                    billDisPercent = DoubleHelper.RoundedDouble(billDisPercent);

                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                // After logging, this throws the InnerException of the wrapper built by
                // ExceptionHandler. It propagates into GetSaleReturnBuilderAsync, whose catch
                // turns it into a failed result.
                throw exception.InnerException;
            }
            return billDisPercent;
        }

        /// <summary>
        /// Starts from the cart's special item discount total and adds the OfferAppliedPrice of
        /// every product whose offer type is Free. This does not check IsOfferApplied. A total of
        /// 30 with free items priced 15 and 5 gives 50. An exception is logged, and the amount
        /// reached so far is returned.
        /// </summary>
        private double CalculateOfferAmount(IEnumerable<Product> products, double totalItemOfferAmount)
        {
            double offerAmount = totalItemOfferAmount;

            try
            {
                // When no product has a Free offer, the incoming total is returned unchanged.
                if (products.Any(i => i.OfferAppliedType == OfferType.Free))
                {
                    foreach (Product product in products.Where(i => i.OfferAppliedType == OfferType.Free))
                    {
                        offerAmount = offerAmount + product.OfferAppliedPrice;
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
            }
            return offerAmount;
        }

    }
}
