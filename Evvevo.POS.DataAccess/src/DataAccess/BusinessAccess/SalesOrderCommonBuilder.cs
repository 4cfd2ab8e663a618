/*
 * Builds the sales-order payload (SalesOrderCommon) from a cart segment, its product lines, a
 * payment event, register data, a session and a GST state record, and separately builds a small
 * OrderBillSave record for a saved order. The main builder fills header fields from the cart and
 * from the static AppSettings.WebReporter configuration, then calls one builder per section:
 * products, cart taxes, product taxes, matrix, serial, customer, modifier taxes and payments.
 * Product rows, product taxes, matrix rows, serial rows and modifier taxes each number the
 * products 1, 2, 3 in the order the sequence yields them, and they join on that row number. So the
 * product sequence must enumerate in the same order every time it is walked. Some steps read
 * values back from the half-built sale, so they must run after the initializer. A failure while
 * building is logged and returned inside OperationResult instead of being thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// Keeps no fields of its own. Every method works only from its arguments and the static
    /// AppSettings.WebReporter settings, so the output follows whatever configuration is loaded at
    /// the time of the call. The two entry points are virtual and can be overridden.
    /// </summary>
    public class SalesOrderCommonBuilder
    {

        /// <summary>
        /// On success the returned result carries the sale in Result; on any exception it carries
        /// InternalException instead. SessionId comes from the session only when session tracking
        /// is on and either third-party login or the vertical's session requirement is set; a null
        /// session gives 0. Tracking on without either flag gives 0. Tracking off takes
        /// SessionIdFromRegister. Initializer members run top to bottom, so BuildProduct, which may
        /// change products in place, runs before the tax, matrix, serial and modifier builders read
        /// those same products.
        /// </summary>
        public virtual async Task<OperationResult<SalesOrderCommon>> GetSaleOrderBuilderAsync(CartSegment cart,
                                                                                              IEnumerable<Product> products,
                                                                                              PaymentMadeEvent paymentEvent,
                                                                                              RegistrationData registrationData,
                                                                                              Session session,
                                                                                              GstStateMaster stateMaster,
                                                                                              long invoiceNo,
                                                                                              CancellationToken token)
        {
            // Created before the try so that both the success path and the catch path return the
            // same object; only one of Result and InternalException is set.
            OperationResult<SalesOrderCommon> result = new OperationResult<SalesOrderCommon>();
            // This try covers the whole initializer, so an exception from any section builder it
            // calls aborts the whole build and is returned through the catch below. That includes
            // a calamity cess start date in the wrong format, a cart whose DONumber is null (it is
            // trimmed), and a non-numeric shipping state.
            try
            {
                // The time is captured once. The date string carries that time only for
                // third-party login; otherwise it is midnight. The same date also becomes
                // CreatedAt.
                string time = DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                // With third-party login, the 12-hour time string such as "03:05 PM" is passed to
                // DateHelper.ToDate and written back in 24-hour HH:mm:ss form, so the date becomes
                // the day plus "15:05:00". Without third-party login, OrderTime still holds the
                // 12-hour string even though the date carries midnight.
                string date = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + (
                   AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ?
                   DateHelper.ToDate(time, "").ToString("HH:mm:ss") : "00:00:00");

                // The header is always the non-reprint name here. The order type is fixed as
                // "visit". GVAT is reported as GST.
                SalesOrderCommon sale = new SalesOrderCommon
                {
                    ClientUID = cart.CartId.ToString(),
                    OrderDate = date,
                    OrderTime = time,
                    Id = cart.SalesOrderNumber,
                    SessionId =
                                AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled ?
                                    (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.CurrentVertical.HasSessionRequired) ? session?.Id ?? 0
                                :
                                0
                              : registrationData.SessionIdFromRegister,
                    RegisterName = registrationData.Register.Name,
                    DeviceId = AppSettings.WebReporter.DeviceId,
                    LocationId = registrationData.Register.LocationId,
                    CompanyId = registrationData.Register.CompanyId,
                    DivisionId = registrationData.Register.DivisionId,
                    TotalAmount = cart.TotalAmount,
                    TotalTaxAmount = cart.TotalTaxAmount,
                    TotalPriceWithoutTax = cart.TotalPriceWithoutTax,
                    IsGstExempted = AppSettings.WebReporter.ConfigurationFactory.TaxType != "GST",
                    RoundOffAmount = cart.RoundOffAmount,
                    TaxType = String.Equals(AppSettings.WebReporter.ConfigurationFactory.TaxType, "GVAT", StringComparison.OrdinalIgnoreCase) ? "GST" :
                    AppSettings.WebReporter.ConfigurationFactory.TaxType,
                    PriceLevelId = cart.PriceLevelId,
                    ConfigDetails = AppSettings.WebReporter.GetConfigStringValues("POSCONFIG"),
                    TotalProducts = cart.TotalProduct,
                    TotalQuantity = cart.TotalQuantity,
                    Products = BuildProduct(products, cart, registrationData),
                    Taxes = BuildTaxes(cart),
                    ProductTaxes = BuildProductTaxes(products, cart),
                    MatrixDetails = BuildMatrixDetails(products, cart),
                    Customers = BuildCustomer(cart, stateMaster),
                    IsCalamityCessDuration = IsCalamityCessApplicable(AppSettings.WebReporter.ConfigurationFactory?.Organization),
                    OrderRefNo = invoiceNo,
                    DoNumber = cart.DONumber.Trim(),
                    OrderType = "visit",
                    Remarks = !String.IsNullOrEmpty(cart.BillRemarks) ? cart.BillRemarks : " ",
                    TotalInclusiveTaxAmount = 0,
                    TotalBillDiscountAmount = cart.TotalBillDiscountAmount,
                    TotalBillDiscountPercentage = (cart.BillDiscountMode == DiscountMode.Amount && cart.TotalBillDiscountAmount > 0) ? 0 : cart.BillDiscountPercentage,
                    OrderNo = registrationData.Register.SalesActAsOrderSequence,
                    OrderPrefix = registrationData.Register.OrderPrefix,
                    OrderSequenceDigit = registrationData.Register.OrderSequenceDigits,
                    TotalItemDiscountAmount = cart.TotalItemDiscountAmount,
                    UserCode = AppSettings.WebReporter.UserId,
                    UserName = AppSettings.WebReporter.CustomerId,
                    UserId = AppSettings.WebReporter.UserName,
                    Organization = (AppSettings.WebReporter.ConfigurationFactory?.Organization),
                    BillTypeName = "Retail Invoice",
                    HeaderBillTypeName = GetHeaderBillTypeName(false),
                    RepName = cart.SalesMan != null && cart.SalesMan is SalesMan ? (cart.SalesMan as SalesMan).Name : String.Empty,
                    SalesmanId = cart.SalesMan != null && cart.SalesMan is SalesMan ? (cart.SalesMan as SalesMan).UserId : 0,
                    SerialDetails = BuildSerialDetails(products, cart),
                    BillDiscountMode = GetDiscountMode(cart.TotalBillDiscountAmount, cart.BillDiscountPercentage, cart.BillDiscountMode.ToString()),
                    SchemeBillDiscountOfferCode = cart.SchemeOfferCode,
                    SchemeBillDiscountAmount = cart.TotalSchemeBillDiscountAmount,
                    SchemeBillDiscountPercentage = (cart.SchemeBillDiscountMode == DiscountMode.Amount && cart.TotalSchemeBillDiscountAmount > 0) ?
                                                    GetDiscountPercentageFromAmount(cart.TotalSchemeBillDiscountAmount,
                                                                                    (cart.TotalAmount + cart.TotalBillDiscountAmount + cart.TotalSpecialBillDiscountAmount + cart.TotalSchemeBillDiscountAmount))
                                                                                    : cart.SchemeBillDiscountPercent,
                    Channel = ConfigFileResolver.ConfigInfo.AppName,
                    TotalFlatOfferAmount = cart.TotalFlatItemDiscountAmount,
                    PackingCharge = cart.PackingCharge,
                    ShippingCharge = cart.DeliveryCharge,
                    MiscellaneousCharges = cart.MiscCharges,
                    RegisterId = registrationData.Register.Id,
                    OrderTypeId = cart.OrderType == null ? 0 : (cart.OrderType as OrderType).Id,
                    CreatedAt = date,
                    ModifierTaxes = BuildModifierTaxes(products),
                };
                // Payments are built only when advance prompting is off and there is no DO number.
                // Otherwise the order goes out with an empty payment list, and the advance amount
                // below carries the money taken.
                sale.Payments = (!AppSettings.WebReporter.ConfigurationFactory.PromptAdvanceAmount &&
                                   String.IsNullOrEmpty(cart.DONumber)) ?
                                              BuildPayments(paymentEvent, cart)
                                            : new List<SalesOrderCommonPayment>();
                // AdvanceAmount is copied in every case, whether or not the payment list was built
                // above.
                sale.AdvanceAmount = cart.AdvanceAmount;
                // Both delivery fields read the same HomeDeliveryAttribute but apply different
                // rules. A HomeDeliveryAttribute with DeliveryId 2 gives IsDeliveryBill false and
                // DeliveryType 2. A null attribute gives false and 0.
                sale.IsDeliveryBill = BuildIsDelivery(cart);
                // DeliveryType is 0 unless the attribute really is a HomeDeliveryAttribute, so an
                // attribute of another type counts as a delivery bill but sends type 0.
                sale.DeliveryType = BuildDeliveryBill(cart);
                // This must run after Products and ModifierTaxes are assigned in the initializer,
                // since it reads both from the sale.
                sale.Modifiers = BuildModifiers(sale.Products, sale.ModifierTaxes);
                // BillOfferTotalAmount adds the special bill discount to the special item
                // discount. For example, a bill part of 30 and an item part of 20 give 50, while
                // BillOfferAmount below keeps only the 30.
                sale.BillOfferTotalAmount = cart.TotalSpecialBillDiscountAmount + cart.TotalSpecialItemDiscountAmount;
                // Free-offer lines add their offer price on top of the cart's special item
                // discount. A failure while summing is logged and whatever was summed so far is
                // returned.
                sale.OfferAmount = CalculateOfferAmount(products, cart.TotalSpecialItemDiscountAmount);
                // Only the bill-level special discount is kept here; the item-level part goes into
                // OfferAmount above.
                sale.BillOfferAmount = cart.TotalSpecialBillDiscountAmount;
                // An amount-mode special bill discount is turned back into a percentage of the
                // pre-discount total. The total is the cart total plus all three bill discounts.
                // For example, 50 off with total 450 and other discounts 0 gives 50 / 500 = 10%.
                sale.BillOfferPercentage = (cart.SpecialBillDiscountMode == DiscountMode.Amount && cart.TotalSpecialBillDiscountAmount > 0) ?
                                                    GetDiscountPercentageFromAmount(cart.TotalSpecialBillDiscountAmount,
                                                       (cart.TotalAmount + cart.TotalBillDiscountAmount + cart.TotalSpecialBillDiscountAmount + cart.TotalSchemeBillDiscountAmount))
                                                    : cart.SpecialBillDiscountPercent;
                // The offer code is copied from the cart as is, with no check that any offer was
                // applied.
                sale.OfferCode = cart.OfferCode;
                // The summaries are built after Taxes, ProductTaxes and TaxType are set on the
                // sale, because they read those values back from it.
                sale.TotalSaleTaxSummary = BuildTotalSaleTaxSummary(sale.Taxes?.ToList(), sale.TaxType);
                // Uses sale.TaxType, which has already turned a configured "GVAT" into "GST", so
                // GVAT setups also get per-rate summaries. Any other type gives an empty list.
                sale.SaleTaxSummary = BuildSaleTaxSummary(sale.ProductTaxes?.ToList(), sale.TaxType);

                // Result is set only after every derived field is filled, so a caller never sees a
                // half-built sale on success.
                result.Result = sale;
                return result;
            }
            catch (Exception ex)
            {
                // The raw exception is wrapped by ExceptionHandler with an empty message and
                // logged against this method.
                InternalException exception = ExceptionHandler.Exception(ex, String.Empty);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                // Result is left unset on this path, so callers have to check InternalException
                // before they use Result.
                result.InternalException = exception;
                return result;
            }
        }

        /// <summary>
        /// Answers whether calamity cess applies now. A null organization or an empty start date
        /// gives false. There is no end date, so once the start time has passed, the answer stays
        /// true. For example, a start time of 10:00:00 and a current time of 10:00:00 on the same
        /// day give true, because the comparison includes equality.
        /// </summary>
        public bool IsCalamityCessApplicable(IOrganization organization)
        {
            if (!String.IsNullOrEmpty(organization?.CalamityCessStartDate))
            {
                // The start date must match "yyyy-MM-dd HH:mm:ss" exactly. When called from the
                // main builder, a mismatch fails the whole sale build, which then returns an
                // InternalException.
                DateTime parsedDate = DateTime.ParseExact(organization.CalamityCessStartDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                // The current time is round-tripped through the same format so seconds-level
                // precision matches the start date. A start date in any other format throws
                // FormatException.
                DateTime currentDate = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                // The comparison is inclusive, so the start second itself already counts as
                // applicable.
                if (parsedDate <= currentDate)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the DeliveryId of a HomeDeliveryAttribute. It returns 0 for a null attribute and
        /// for an attribute of any other type.
        /// </summary>
        private long BuildDeliveryBill(CartSegment cart)
        {
            if (cart.HomeDeliveryAttribute is HomeDeliveryAttribute product)
            {
                return product.DeliveryId;
            }

            return 0;
        }

        /// <summary>
        /// Sets the IsDeliveryBill flag, paired with BuildDeliveryBill. For example, DeliveryId 5
        /// gives true here and DeliveryType 5. DeliveryId 2 gives false here but DeliveryType 2.
        /// </summary>
        private bool BuildIsDelivery(CartSegment cart)
        {
            if (cart.HomeDeliveryAttribute == null)
            {
                return false;
            }
            else if (cart.HomeDeliveryAttribute is HomeDeliveryAttribute product)
            {
                // A delivery id of 2 counts as not a delivery bill. Any other id counts as one,
                // and so does an attribute of another type. Only a null attribute gives false
                // without a check.
                return product.DeliveryId == 2 ? false : true;
            }

            return true;
        }

        /// <summary>
        /// Totals the cart-level taxes that BuildTaxes built into sale.Taxes. Every entry counts
        /// toward TotalTaxAmount, cess entries included.
        /// </summary>
        public TotalSaleTaxSummary BuildTotalSaleTaxSummary(List<SaleTax> saleTaxes, string taxType)
        {
            TotalSaleTaxSummary summary = new TotalSaleTaxSummary { TaxType = taxType };
            // A null or empty list returns a summary that carries only TaxType, with every amount
            // left at its default.
            if (!ListHelper.IsNullOrEmpty(saleTaxes))
            {
                // Only the exact strings "GST" and "VAT" fill the totals. Cess totals are filled
                // for any tax type. A null or empty list returns a summary carrying only the type.
                if (taxType == "GST")
                {
                    // Tax type names are matched case-sensitively, so a component typed "cgst"
                    // would count toward TotalTaxAmount but not toward TotalCGSTAmount.
                    summary.TotalCGSTAmount = saleTaxes.FindAll(i => i.Type == "CGST").Sum(j => j.Amount);
                    summary.TotalIGSTAmount = saleTaxes.FindAll(i => i.Type == "IGST").Sum(j => j.Amount);
                    summary.TotalSGSTAmount = saleTaxes.FindAll(i => i.Type == "SGST").Sum(j => j.Amount);
                    // TotalTaxAmount sums every entry, so CGST 45, SGST 45 and CESS 5 give 95,
                    // while the CGST total stays 45.
                    summary.TotalTaxAmount = saleTaxes.Sum(j => j.Amount);
                    // The percentage adds the rate of every entry. For example, CGST 9, SGST 9 and
                    // CESS 1 give 19. Two entries of the same type would each add their rate.
                    summary.TotalTaxPercentage = saleTaxes.Sum(j => j.Value);
                }
                else if (taxType == "VAT")
                {
                    // For VAT only the overall amount and rate totals are filled; the
                    // per-component GST totals stay at their defaults.
                    summary.TotalTaxAmount = saleTaxes.Sum(j => j.Amount);
                    summary.TotalTaxPercentage = saleTaxes.Sum(j => j.Value);
                }

                // Cess totals are filled after the tax-type branch, so they are also set for types
                // other than GST and VAT.
                summary.TotalCalamityCessAmount = saleTaxes.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0;
                summary.TotalCessAmount = saleTaxes.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0;
            }

            return summary;
        }

        /// <summary>
        /// Builds one summary row per distinct component rate from sale.ProductTaxes, which
        /// BuildProductTaxes built. A null list or a non-GST type returns an empty list.
        /// </summary>
        public List<SaleTaxSummary> BuildSaleTaxSummary(List<SaleProductTax> saleTaxes, string taxType)
        {
            List<SaleTaxSummary> summaryList = new List<SaleTaxSummary>();

            // Per-rate summaries exist only for GST. Every other type returns an empty list.
            if (taxType == "GST" && saleTaxes != null)
            {
                // Product taxes are grouped by rate value, so each summary row covers one
                // percentage. TotalPriceWithoutTax and the single-quantity goods amount come from
                // CGST and IGST rows only, so each product line counts once.
                var productTaxeGroup = saleTaxes?.GroupBy(x => x.Value);
                // Grouping by component rate puts CGST 9 and SGST 9 in the same group. For
                // example, product A at 9 and 9 and product B at 6 and 6 give two rows, keyed 9
                // and 6. An IGST 18 line would form its own group at 18.
                foreach (var taxes in productTaxeGroup)
                {
                    var productTaxes = taxes?.ToList();
                    if (!ListHelper.IsNullOrEmpty(productTaxes))
                    {
                        // TotalTaxPercentage groups the rows by product and sums the rates of the
                        // first product only. For group 9 holding product A's CGST 9 and SGST 9,
                        // that gives 18. The CGST, SGST and IGST percentages each come from the
                        // first matching row in the group.
                        var summary = new SaleTaxSummary
                        {
                            TotalCGSTAmount = productTaxes.FindAll(i => i.Type == "CGST").Sum(j => j.Amount),
                            TotalSGSTAmount = productTaxes.FindAll(i => i.Type == "SGST").Sum(j => j.Amount),
                            TotalIGSTAmount = productTaxes.FindAll(i => i.Type == "IGST").Sum(j => j.Amount),
                            TotalCalamityCessAmount = productTaxes.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0,
                            TotalCessAmount = productTaxes.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0,
                            TotalTaxAmount = productTaxes.Sum(j => j.Amount),
                            TotalPriceWithoutTax = productTaxes.FindAll(i => i.Type == "CGST" || i.Type == "IGST")?.Sum(i => i.GoodsAmount) ?? 0,
                            GoodsAmountForSingleQty = productTaxes.FindAll(i => i.Type == "CGST" || i.Type == "IGST")?.Sum(i => i.GoodsAmountForSingleQty) ?? 0,
                            TaxType = taxType,
                            TotalTaxPercentage = productTaxes.GroupBy(i => i.ProductId).FirstOrDefault()?.Sum(j => j.Value) ?? 0,
                            CGSTPercentage = productTaxes.FindAll(i => i.Type == "CGST")?.FirstOrDefault()?.Value ?? 0,
                            SGSTPercentage = productTaxes.FindAll(i => i.Type == "SGST")?.FirstOrDefault()?.Value ?? 0,
                            IGSTPercentage = productTaxes.FindAll(i => i.Type == "IGST")?.FirstOrDefault()?.Value ?? 0,
                        };
                        // A group is added even when it holds no CGST, SGST or IGST row, for
                        // example a group of cess rows only. Its GST totals and percentages are
                        // then 0.
                        summaryList.Add(summary);
                    }
                }
            }

            return summaryList;
        }

        /// <summary>
        /// Emits one SaleProductTax per non-zero tax component of each product, with the goods
        /// amount for that component beside it. The rows feed BuildSaleTaxSummary by way of
        /// sale.ProductTaxes.
        /// </summary>
        public List<SaleProductTax> BuildProductTaxes(IEnumerable<Product> products, CartSegment cart)
        {
            List<SaleProductTax> saleTaxes = new List<SaleProductTax>();
            int i = 1;
            // A configured value of 0 cannot mean zero decimals, because the next line turns it
            // into 2. For example, TAXROUND 3 keeps three digits of each component amount.
            int roundoff = AppSettings.WebReporter.GetConfigIntValues(2, "TAXROUND");
            roundoff = roundoff == 0 ? 2 : roundoff;
            foreach (Product product in products)
            {
                // The quantity is product quantity times meters. A zero gives an infinite or NaN
                // per-unit goods amount below, not an exception.
                double qty = product.Quantity * product.Meters;
                // NonZeroTaxSplitUp decides which rows exist. GoodsSplitUp is then looked up with
                // the same keys, so a tax key that is missing from GoodsSplitUp throws
                // KeyNotFoundException.
                Dictionary<ITaxBase, double> taxSplitUp = product.NonZeroTaxSplitUp;
                Dictionary<ITaxBase, double> goodsAmount = product.GoodsSplitUp;
                List<SaleProductTax> productTaxes = new List<SaleProductTax>();
                foreach (ITaxBase tax in taxSplitUp.Keys)
                {
                    // Only non-zero tax components are emitted, and each is rounded to the
                    // TAXROUND config digits, 2 by default. The goods amount is taken unrounded
                    // from GoodsSplitUp and must hold a key for every tax key.
                    double amount = taxSplitUp[tax];
                    SaleProductTax productTax = new SaleProductTax
                    {
                        ClientUID = cart.CartId.ToString(),
                        Id = tax.Id,
                        Amount = DoubleHelper.RoundedDouble(amount, roundoff),
                        ProductId = product.Id,
                        RowNo = i,
                        Type = tax.Type,
                        Value = tax.Value,
                        GoodsAmount = goodsAmount[tax],
                        GoodsAmountForSingleQty = goodsAmount[tax] / qty,
                    };
                    productTaxes.Add(productTax);
                }
                // All rows of one product are added together, so the rows stay grouped by product
                // in product order.
                saleTaxes.AddRange(productTaxes);
                // RowNo counts products, not tax rows, so all taxes of one product share its row
                // number, matching RowNo in BuildProduct.
                i++;
            }
            return saleTaxes;
        }

        /// <summary>
        /// Returns an empty list when the cart has no customer, and otherwise a list with exactly
        /// one entry.
        /// </summary>
        public List<SalesOrderCommonCustomer> BuildCustomer(CartSegment cart, GstStateMaster stateMaster)
        {
            List<SalesOrderCommonCustomer> saleCustomer = new List<SalesOrderCommonCustomer>();

            if (cart.Customer != null)
            {
                // The cart customer is used through the concrete Customer type for every field
                // below.
                Customer customer = cart.Customer as Customer;
                // Ids of 0 or below are sent as 0. GstNumber is sent only when the tax type is GST
                // or GVAT, in any letter case, and is empty otherwise. An empty mobile becomes an
                // empty string with third-party login and "0" otherwise. An empty GstType falls
                // back to the configured default registration type. StateName comes from the
                // passed state record, or is empty when that record is null.
                var sale = new SalesOrderCommonCustomer
                {
                    Name = customer.Name,
                    CustomerId = customer.Id > 0 ? customer.Id : 0,
                    AadharNumber = customer.AadharNumber,
                    Address1 = customer.Address1,
                    Address2 = customer.Address2,
                    CreditLimit = customer.CreditLimit,
                    CreditDays = customer.CreditDays,
                    Email = customer.Email,
                    GstNumber = (String.Equals(AppSettings.WebReporter.ConfigurationFactory.TaxType, "GST", StringComparison.OrdinalIgnoreCase)
                                                               || String.Equals(AppSettings.WebReporter.ConfigurationFactory.TaxType, "GVAT", StringComparison.OrdinalIgnoreCase))
                                                               ? customer.GstNumber : String.Empty,
                    IsCreditAllowed = customer.IsCreditAllowed,
                    IsGstExempted = customer.IsGstExempted,
                    Mobile = String.IsNullOrEmpty(customer.Mobile) ? (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? String.Empty : "0") : customer.Mobile,
                    Outstanding = customer.Outstanding,
                    PanNumber = customer.PanNumber,
                    StateCode = customer.StateCode,
                    AdditionalCustAttribs = GetAdditionalCustAttribs(customer),
                    StateName = stateMaster?.Name ?? String.Empty,
                    CustomerGstType = String.IsNullOrEmpty(customer.GstType) ? AppSettings.WebReporter.AppType.DefaultCustomerRegType.ToString() : customer.GstType,
                    Pincode = customer.Pincode,
                    Street = customer.StreetName,
                    Address3 = customer.Address3,
                    City = customer.City,
                    CustomerCode = customer.CustomerCode,
                    District = customer.DistrictName,
                    ContactPerson = customer.ContactName,
                    CID = customer.CID,
                    Id = customer.Id > 0 ? customer.Id : 0,
                    BillingId = customer.BillingId,
                    IsCustomerUpdate = customer.IsCustomerEdit,
                };

                // Shipping fields are filled only when the cart's delivery address is a
                // DeliveryAddress. Otherwise they stay at their defaults and IsCustomerUpdate
                // keeps the customer's own edit flag.
                if (cart.DeliveryAddress is DeliveryAddress address)
                {
                    // Ids of 0 or below are sent as 0 so that a new address is not sent with a
                    // temporary negative id.
                    sale.ShippingId = address.Id <= 0 ? 0 : address.Id;
                    sale.ShippingName = address.ShippingName;
                    sale.ShippingDoorNo = address.DoorNo;
                    sale.ShippingStreet = address.Street;
                    sale.ShippingPlace = address.Place;
                    sale.ShippingMobile = address.Mobile;
                    sale.ShippingAddress = address.Address;
                    sale.ShippingCountryCode = address.ShippingCountryCode;
                    // The shipping state is converted to int and throws on a non-numeric state.
                    sale.ShippingStateCode = Convert.ToInt32(address.State);
                    sale.ShippingPinCode = address.PinCode;
                    sale.IsShippingEdit = address.IsEdited;
                    // The customer is flagged for update only when the address was added or
                    // edited. An added address is never marked as an edited shipping address.
                    sale.IsCustomerUpdate = (!address.IsEdited && !address.IsAdded) ? false : true;
                    // An untouched address saves its current values as the old address.
                    if (!address.IsAdded && !address.IsEdited)
                    {
                        // This changes the cart's address object itself, not only the outgoing
                        // sale, so calling the builder has a side effect on the cart.
                        address.SaveOldAddress();
                    }
                    // The net result of the flags: an added address gives IsCustomerUpdate true
                    // and IsShippingEdit false. An edited address that was not added gives both
                    // true. An untouched address gives both false. In every case, the customer's
                    // own IsCustomerEdit value is replaced.
                    if (address.IsAdded)
                    {
                        sale.IsShippingEdit = false;
                    }
                    else
                    {
                        // For an address that was not added, this sets IsCustomerUpdate again to
                        // the edited flag alone, which gives the same value as the earlier
                        // assignment.
                        sale.IsCustomerUpdate = address.IsEdited;
                    }
                }

                // Unicode name and address fields are copied only when the cart's UnicodeCustomer
                // is of the concrete UnicodeCustomer type, and are left unset otherwise.
                if (cart.UnicodeCustomer is UnicodeCustomer unicodeCustomer)
                {
                    sale.UnicodeAddress1 = unicodeCustomer.CustomerUnicodeAddress1;
                    sale.UnicodeAddress2 = unicodeCustomer.CustomerUnicodeAddress2;
                    sale.UnicodeName = unicodeCustomer.CustomerUnicodeName;
                }

                // One entry is added, whether or not shipping or Unicode details were found.
                saleCustomer.Add(sale);
            }
            return saleCustomer;
        }

        /// <summary>
        /// Turns the cart-level tax split-up into one SaleTax per component. Amounts are copied
        /// unrounded here, unlike the per-product rows in BuildProductTaxes, and each row carries
        /// the tax group key.
        /// </summary>
        public List<SaleTax> BuildTaxes(CartSegment cart)
        {
            List<SaleTax> saleTaxes = new List<SaleTax>();
            foreach (KeyValuePair<ITaxBase, double> im in cart.CartTaxSplitUp)
            {
                double amount = im.Value;
                ITaxBase taxBase = im.Key;
                SaleTax tax = new SaleTax
                {
                    ClientUID = cart.CartId.ToString(),
                    Id = taxBase.Id,
                    Amount = amount,
                    Type = taxBase.Type,
                    Value = taxBase.Value,
                    TaxGroupPk = taxBase.GroupPk
                };
                // The order of the rows follows the enumeration order of CartTaxSplitUp.
                saleTaxes.Add(tax);
            }
            return saleTaxes;
        }

        /// <summary>
        /// Returns "Sales Order - Copy" for a reprint and "Sales Order" otherwise. The main builder
        /// passes false.
        /// </summary>
        public string GetHeaderBillTypeName(bool isreprint)
        {
            String headerBillTypeName =
                isreprint ? "Sales Order - Copy"
                : "Sales Order";

            return headerBillTypeName;
        }

        /// <summary>
        /// Turns a discount amount into a percentage of the given total. For example, 25 off a
        /// total of 1000 gives 2.5 before rounding. When the amount or the total is 0 or negative,
        /// it returns 0.
        /// </summary>
        private double GetDiscountPercentageFromAmount(double billDiscountAmount, double totalAmount)
        {
            double billDiscountPercentage = 0;

            try
            {
                // A percentage is computed only when both values are positive; otherwise it is 0,
                // so a zero total cannot divide.
                if (billDiscountAmount > 0 && totalAmount > 0)
                {
                    // Both operands have already been checked as positive, so the division cannot
                    // be by zero.
                    billDiscountPercentage = (billDiscountAmount / totalAmount) * 100;
                    billDiscountPercentage = DoubleHelper.RoundedDouble(billDiscountPercentage);
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, String.Empty);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                // After logging, this rethrows the inner exception of the wrapped one. Inside the
                // main builder, that is then caught and returned as the sale's InternalException.
                throw exception.InnerException;
            }

            return billDiscountPercentage;
        }

        /// <summary>
        /// Emits one tax row per component of each modifier on each product. GoodsAmount is set
        /// equal to the tax amount itself. Products must have non-null SelectedModifierOptions, and
        /// each line needs at least as many modifiers as it has modifier split-ups, because the
        /// split-up index m also picks modifiers[m].
        /// </summary>
        public List<SalesOrderCommonModifierTax> BuildModifierTaxes(IEnumerable<Product> products)
        {
            List<SalesOrderCommonModifierTax> saleModifierTaxes = new List<SalesOrderCommonModifierTax>();

            // Each line's modifier split-ups follow its modifiers in order (TaxCalculator.GetModifiers),
            // and its row number is its place in the lines, as BuildProduct numbers them.
            int rowNo = 1;
            foreach (Product product in products)
            {
                // Modifiers are flattened across options in option order, so the index lines up
                // with the split-up list only if both follow that same order.
                List<Modifier> modifiers = product.SelectedModifierOptions.SelectMany(i => i.Modifiers).ToList();
                // A null split-up list is treated as empty, so the product gives no rows but still
                // uses up a row number.
                List<Dictionary<ITaxBase, double>> modifierTaxSplitUps = product.NonZeroModifierTaxSplitUp ?? new List<Dictionary<ITaxBase, double>>();
                for (int m = 0; m < modifierTaxSplitUps.Count; m++)
                {
                    foreach (KeyValuePair<ITaxBase, double> im in modifierTaxSplitUps[m])
                    {
                        double amount = im.Value;
                        ITaxBase taxBase = im.Key;
                        SalesOrderCommonModifierTax tax = new SalesOrderCommonModifierTax
                        {
                            RowNo = rowNo,
                            ItemId = product.Id,
                            ModifierId = modifiers[m].Id,
                            Id = taxBase.Id,
                            Amount = amount,
                            Type = taxBase.Type,
                            GoodsAmount = amount
                        };
                        saleModifierTaxes.Add(tax);
                    }
                }
                // The row number advances for every product, including products without modifiers,
                // so it keeps matching the product rows.
                rowNo++;
            }
            return saleModifierTaxes;
        }

        /// <summary>
        /// Builds one SalesOrderCommonModifier per modifier chosen on each product row. It reads
        /// the product rows and modifier taxes already placed on the sale, so the main builder
        /// calls it after the initializer. Quantity is fixed at 1, Amount equals the modifier
        /// price, and ItemId holds the modifier's id.
        /// </summary>
        private List<SalesOrderCommonModifier> BuildModifiers(List<SalesOrderCommonProduct> saleProducts, List<SalesOrderCommonModifierTax> modifierTaxes)
        {
            List<SalesOrderCommonModifier> saleModifiers = new List<SalesOrderCommonModifier>();
            // A modifier's tax is matched to its line by item id, modifier id and row number
            // together, as BuildModifierTaxes stamps them.
            foreach (SalesOrderCommonProduct item in saleProducts)
            {
                // Reads the options that BuildProduct copied onto each row, so it sees the same
                // modifiers that BuildModifierTaxes walked.
                foreach (ModifierOption modifierOption in item.SelectedModifierOptions)
                {
                    foreach (Modifier modifier in modifierOption.Modifiers)
                    {
                        // TaxAmount is the sum of all component rows for this modifier on this
                        // line. For example, CGST 0.9 and SGST 0.9 give 1.8, with each share also
                        // stored in its own field below.
                        var itemTax = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo)?.Sum(j => j.Amount) ?? 0;
                        var cgst = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo && i.Type == "CGST")?.Sum(j => j.Amount) ?? 0;
                        var sgst = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo && i.Type == "SGST")?.Sum(j => j.Amount) ?? 0;
                        var igst = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo && i.Type == "IGST")?.Sum(j => j.Amount) ?? 0;
                        var cess = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo && i.Type == "CESS")?.Sum(j => j.Amount) ?? 0;
                        SalesOrderCommonModifier saleModifier = new SalesOrderCommonModifier
                        {
                            Name = modifier.Name,
                            Price = modifier.Price,
                            OriginalPrice = modifier.OriginalPrice,
                            Cost = modifier.Cost,
                            ItemRowNo = item.RowNo,
                            ItemId = modifier.Id,
                            Quantity = 1,
                            Amount = modifier.Price,
                            TaxAmount = itemTax,
                            BillDiscountAmount = 0,
                            BillDiscountPercentage = 0,
                            CgstAmount = cgst,
                            SgstAmount = sgst,
                            IgstAmount = igst,
                            CessAmount = cess
                        };
                        saleModifiers.Add(saleModifier);
                    }
                }
            }
            return saleModifiers;
        }

        /// <summary>
        /// Builds one row per product, numbered from 1 in the sequence's order. That number is the
        /// RowNo that the product taxes, matrix rows, serial rows and modifier taxes point at.
        /// </summary>
        private List<SalesOrderCommonProduct> BuildProduct(IEnumerable<Product> products, CartSegment cart, RegistrationData registrationData)
        {
            List<SalesOrderCommonProduct> saleProducts = new List<SalesOrderCommonProduct>();
            int i = 1;
            Customer customer = null;
            if (cart.Customer != null)
            {
                customer = cart.Customer as Customer;
            }
            Organization organization = AppSettings.WebReporter.ConfigurationFactory?.Organization as Organization;
            // Each product yields exactly one row, so the row count equals the product count.
            foreach (Product product in products)
            {
                // While loading a sales order, a product with sub-products takes its prices as the
                // sums of its parts. This changes the product object in place, and the changed
                // values also feed the later builders.
                if (cart.IsSOLoading && product.SubProducts != null && product.SubProducts.Count > 0)
                {
                    // For example, two sub-products priced 40 and 60 give the parent a price of
                    // 100, and the same goes for edited price and MRP.
                    product.EditedPrice = product.SubProducts.Sum(sub => sub.EditedPrice);
                    product.Price = product.SubProducts.Sum(sub => sub.Price);
                    product.Mrp = product.SubProducts.Sum(sub => sub.Mrp);
                }
                double qty = product.Quantity;
                // With a unit conversion, the sent quantity is in base units. For example, 2 boxes
                // at a factor of 12 give 24.
                double convertedQty = product.SelectedConversion != null ? qty * product.ConversionFactor : qty;
                // The amount uses the edited price times quantity times meters. Price is per base
                // unit, the edited price divided by the conversion factor, so a factor of 0 gives
                // infinity.
                double amount = product.EditedPrice * (qty * product.Meters);
                // For example, an edited price of 240, quantity 2 and meters 1 give an amount of
                // 480, and a factor of 12 gives a per-unit price of 20.
                double price = product.EditedPrice / product.ConversionFactor;
                double originalPrice = product.EditedPrice;
                // For inclusive items, when so configured, the tax is stripped from the price. For
                // example, 118 at 18% gives 118 / 118 * 100 = 100.
                if (AppSettings.WebReporter.CurrentBaseProduct.ConsiderGrossAmountAsPriceForInclusiveItems && product.IsInclusiveTax != null && product.IsInclusiveTax == "Y")
                {
                    // The rate adds only the tax components whose id equals the product's TaxId,
                    // as GetItemTaxPerc does.
                    var itemTaxPerc = GetItemTaxPerc(product);
                    // The stripped price is then divided by the conversion factor. For example,
                    // 118 at 18% with a factor of 1 gives a price of 100.
                    originalPrice = DoubleHelper.RoundedDouble((product.EditedPrice / (100 + itemTaxPerc) * 100));
                    price = originalPrice / product.ConversionFactor;
                }
                // Location comes from the SKU or the register, unless custom register validation
                // is on, in which case it comes from the registration data. A paid line carrying a
                // free offer is priced at its OfferAppliedPrice. IsFree is set for free lines and
                // for free-offer lines, whose offer discount percent is then 100. OfferItemSlno
                // holds the row number, and OfferCode holds the offer code, only when an offer is
                // applied; otherwise each is 0. SkuId falls back to the product id. OriginalPrice
                // takes product.Price, not the stripped inclusive price.
                SalesOrderCommonProduct saleProduct = new SalesOrderCommonProduct
                {
                    RowNo = i,
                    Id = product.Id,
                    Name = product.Name,
                    Type = product.ProductType,
                    PreparationStatus = product.PreparationStatus,
                    LocationId = !AppSettings.WebReporter.AppType.CustomRegisterValidation ? product.SkuDetail?.LocationId ?? registrationData.Register.LocationId : registrationData.LocationId,
                    SkuNo = String.Empty,
                    OriginalPrice = product.Price,
                    Price = (!product.IsFree && product.IsOfferApplied && product.OfferAppliedType == OfferType.Free) ? product.OfferAppliedPrice : price,
                    Mrp = product.Mrp,
                    Quantity = convertedQty,
                    Meters = product.Meters,
                    TaxId = product.TaxId,
                    Amount = amount,
                    Rack = product.Rack,
                    Shelf = product.Shelf,
                    TaxAmount = product.Tax,
                    ItemTaxAmount = product.Tax,
                    IsInclusiveTax = product.IsInclusiveTax,
                    GstCalculationBasedOn = product.GstCalculationBasedOn,
                    Remark = product.ItemRemarks,
                    ItemDiscountPercentage = product.ItemDiscountPercentage,
                    ItemDiscountAmount = product.ItemDiscountAmount,
                    BillDiscountPercentage = product.ItemBillDiscountPercentage,
                    BillDiscountAmount = product.ItemBillDiscountAmount,
                    IsFree = product.IsFree || (product.IsOfferApplied && product.OfferAppliedType == OfferType.Free),
                    MeterDetails = String.Empty,
                    OpenItemRemarks = !String.IsNullOrEmpty(product.OpenItemRemarks) ? product.OpenItemRemarks : String.Empty,
                    BarcodeValue = product.BarCode,
                    AllowUnit = product.AllowUnit,
                    CategoryId = product.CategoryId,
                    HsnCode = product.HsnCode,
                    CategoryName = product.CategoryName,
                    WarrantyMonth = product.WarrantyMonth,
                    OfferItemSlno = product.IsOfferApplied ? i : 0,
                    PriceWithoutTax = product.PriceWithoutTax,
                    RepCode = product.RepCode,
                    RepCommision = product.RepCommision,
                    OfferBillDiscountAmount = product.ItemSpecialBillDiscountAmount,
                    OfferBillDiscountPercent = product.ItemSpecialBillDiscountPercentage,
                    WarehouseId = registrationData.Register.WarehouseId,
                    ExemptedItemRemark = product.ExemptedItemRemark,
                    FlatOfferItemDiscountAmount = product.FlatOfferItemDiscountAmount,
                    FlatOfferItemDiscountPercentage = product.FlatOfferItemDiscountPercentage,
                    OfferItemDiscountAmount = product.SpecialOfferItemDiscountAmount,
                    OfferItemDiscountPercent = (product.IsOfferApplied && product.OfferAppliedType == OfferType.Free) ? 100 : product.SpecialOfferItemDiscountPercentage,
                    ItemSchemeOfferAmount = product.SchemeOfferItemDiscountAmount,
                    ItemSchemeOfferAmountPerVolume = product.SchemeOfferItemDiscountAmountPerVolume,
                    ItemSpecialOfferAmountPerVolume = product.SpecialOfferItemDiscountAmountPerVolume,
                    ItemSchemeOfferPercent = product.SchemeOfferItemDiscountPercentage,
                    SchemeofferCode = product.SchemeitemOfferCode,
                    BillSchemeOfferAmount = product.ItemSchemeBillDiscountAmount,
                    BillSchemeOfferPercent = product.ItemSchemeBillDiscountPercentage,
                    OfferCode = product.IsOfferApplied ? product.OfferCode : 0,
                    SchemeItemOfferType = product.SchemeOfferType.ToString(),
                    SpecialItemOfferType = product.SpecialOfferType.ToString(),
                    VolumePerUnit = product.Volume,
                    FlatOfferDiscountAmountPerVolume = product.FlatOfferDiscountAmountPerVolume,
                    Box = product.Box,
                    ParentItemcode = product.ParentItemCode,
                    ParentItemConversion = product.ParentItemConversion,
                    ChildItemConversion = product.ChildItemConversion,
                    VariantId = product.SelectedVariant == null ? 0 : product.SelectedVariant.Id,
                    VariantName = product.SelectedVariant == null ? null : product.SelectedVariant.Option1,
                    GstCode = product.TaxId,
                    DoNumber = product.DoNumber,
                    SelectedModifierOptions = product.SelectedModifierOptions,
                    SkuId = product.SkuDetail != null ? product.SkuDetail.Id : product.Id,
                    ItemDiscountMode = GetDiscountMode(product.ItemDiscountAmount, product.ItemDiscountPercentage, product.DiscountMode)
                };

                // A serialized item takes its location from the serial number, overriding the
                // location chosen above.
                if (product?.ProductType?.ConvertUpper() == "SERIALIZED" && product.SerialNumber != null)
                {
                    // This replaces the location chosen in the initializer, whatever custom
                    // register validation says.
                    saleProduct.LocationId = product.SerialNumber.LocationId;
                }
                if (product.SkuDetail?.ExpiresAt != null)
                {
                    // The SKU expiry is turned into local time before formatting, so the sent text
                    // shows device-local time.
                    saleProduct.ExpiryDate = DateHelper.FormatDate(product.SkuDetail.ExpiresAt.ToLocalTime(), "yyyy-MM-dd HH:mm:ss");
                }
                // These three fields are set after the initializer and are copied straight from
                // the product.
                saleProduct.PriceLevelId = product.PriceLevelId;
                saleProduct.PricePickedFrom = product.PricePickedFrom;
                saleProduct.TotalWithDiscount = product.TotalWithDiscount;
                // When a unit conversion is chosen, Quantity holds the converted amount and
                // ConversionQuantity keeps the entered quantity.
                if (product.SelectedConversion != null)
                {
                    // For example, 2 boxes at a factor of 12 leave Quantity at 24 and
                    // ConversionQuantity at 2, together with the conversion's id, name, rate and
                    // ratio parts.
                    saleProduct.ConversionQuantity = qty;
                    saleProduct.ConversionId = product.SelectedConversion.ConversionId;
                    saleProduct.ConversionName = product.SelectedConversion.Name;
                    saleProduct.ConversionRate = product.SelectedConversion.Rate;
                    saleProduct.Dividend = product.SelectedConversion.Dividend;
                    saleProduct.Divisor = product.SelectedConversion.Divisor;
                    saleProduct.ConversionVolume = product.SelectedConversion.ConversionVolume;
                    saleProduct.ConversionFactor = product.ConversionFactor;
                }
                saleProducts.Add(saleProduct);
                // The counter moves once per product, in step with the counters of the other
                // row-numbered builders.
                i++;
            }
            return saleProducts;
        }

        /// <summary>
        /// Emits one row per product whose type is "matrix" in any letter case and which has a
        /// matrix detail, copying its ten category fields. ProductType is read without a null check
        /// here, so every product must have it set.
        /// </summary>
        private List<SaleMatrixDetail> BuildMatrixDetails(IEnumerable<Product> products, CartSegment cart)
        {
            List<SaleMatrixDetail> matrixDetails = new List<SaleMatrixDetail>();
            int rowNo = 1;
            foreach (var product in products)
            {
                if (product.ProductType.Equals("matrix", StringComparison.OrdinalIgnoreCase) && product.MatrixDetail != null)
                {
                    SaleMatrixDetail matrixDetail = new SaleMatrixDetail
                    {
                        ClientUID = cart.CartId.ToString(),
                        RowNo = rowNo,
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
                    matrixDetails.Add(matrixDetail);
                }
                // The row number advances for every product, not only matrix ones, so it stays
                // aligned with product RowNo.
                rowNo++;
            }
            return matrixDetails;
        }

        /// <summary>
        /// Builds one payment entry per key of the split, in the split's enumeration order. The
        /// dictionary value for each key is the default reference text, which some categories
        /// replace below.
        /// </summary>
        private List<SalesOrderCommonPayment> BuildPayments(PaymentMadeEvent paymentEvent, CartSegment cart)
        {
            List<SalesOrderCommonPayment> paymentList = new List<SalesOrderCommonPayment>();

            int paymentCount = 0;
            SalesOrderCommonPayment salePayment = null;
            // The count of keys is read again on every pass to decide whether the current key is
            // the last one.
            foreach (PaymentWrapper p in paymentEvent.PaymentSplit.Keys)
            {
                // The counter starts at 1 for the first key, so it equals the key count only on
                // the last key.
                paymentCount++;
                string transactionId = p.TransactionId;
                string referenceId = paymentEvent.PaymentSplit[p];
                string referenceDate = String.Empty;
                string note = p.Note;
                // Card, cheque, wallet and BNPL payments reuse the transaction and reference
                // fields for their own details, as noted below. Other categories keep the
                // wrapper's transaction id and the split's value.
                if (p.PaymentCatagory == PaymentCatagory.CREDIT_CARD)
                {
                    // Here transaction number replaced with card number
                    transactionId = p.CardNumber;
                    // Here reference number replaced with Name on Credit/Debit card
                    referenceId = p.CardName;
                }
                else if (p.PaymentCatagory == PaymentCatagory.CHEQUE)
                {
                    // Cheque dates are sent as a date with a midnight time, in invariant culture.
                    string chequeDate = p.ChequeDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                    // Here transaction number replaced with Cheque number
                    transactionId = p.ChequeNumber;
                    // Here cheque Bank Name
                    referenceId = p.ChequeBankName;
                    referenceDate = chequeDate;
                }
                else if (p.PaymentCatagory == PaymentCatagory.WALLET)
                {
                    // Here reference number replaced with wallet transaction id
                    referenceId = p.WalletReferenceNumber;
                }
                else if (p.PaymentCatagory == PaymentCatagory.CUSTOM_TENDER)
                {
                    // Here transaction number replaced with Card Number
                    transactionId = p.CardNumber;
                }

                // Only the last payment in the split, and only when its type allows excess, is
                // recorded net of change. For example, paid 500 with balance 20 records 480. Every
                // other payment records the full paid amount.
                if (paymentCount == paymentEvent.PaymentSplit.Keys.Count() && p.Payment.IsAllowExcess)
                {
                    // For example, a last cash payment of 500 with a balance of 20 is sent as 480,
                    // so the sum of the payments matches the bill rather than the cash handed
                    // over.
                    salePayment = BuildSalePayment(p.Payment,
                                                    p.PaidAmount - p.Balance,
                                                    referenceId,
                                                    note,
                                                    transactionId,
                                                    cart,
                                                    referenceDate,
                                                    p.Balance,
                                                    p.PaidAmount,
                                                    p.SelectedCurrencyMaster as CurrencyMaster,
                                                    p.ExchangeRate,
                                                    p.CurrencyAmount,
                                                    paymentEvent.BillType);
                }
                else
                {
                    salePayment = BuildSalePayment(p.Payment,
                                                    p.PaidAmount,
                                                    referenceId,
                                                    note,
                                                    transactionId,
                                                    cart,
                                                    referenceDate,
                                                    p.Balance,
                                                    p.PaidAmount,
                                                    p.SelectedCurrencyMaster as CurrencyMaster,
                                                    p.ExchangeRate,
                                                    p.CurrencyAmount,
                                                    paymentEvent.BillType);
                }

                // Every key adds exactly one entry, so the list length equals the number of split
                // keys.
                paymentList.Add(salePayment);
            }
            return paymentList;
        }

        /// <summary>
        /// The caller chooses the amount, either net of change or in full. The remaining parameters
        /// are accepted but not placed on the entry.
        /// </summary>
        private SalesOrderCommonPayment BuildSalePayment(PaymentType payment,
                                                         double amount,
                                                         string referenceId,
                                                         string note,
                                                         string transactionId,
                                                         CartSegment cart,
                                                         string referenceDate,
                                                         double balanceGiven,
                                                         double totalAmountGiven,
                                                         CurrencyMaster currencyMaster,
                                                         double exchangeRate,
                                                         double currencyAmount,
                                                         string type
                                                         )
        {
            // Only id, amount, type, ledger code, transaction id and reference are carried. The
            // reference is never null.
            SalesOrderCommonPayment salePayment = new SalesOrderCommonPayment
            {
                Id = payment.Id,
                Amount = amount,
                Type = payment.Type,
                LedgerCode = payment.LedgerCode,
                TxnId = transactionId,
                ReferenceId = String.IsNullOrEmpty(referenceId) ? String.Empty : referenceId,
            };
            return salePayment;
        }

        /// <summary>
        /// The private helpers from here down are not called by the builders above.
        /// </summary>
        private double GetTotalBillDiscountPercentage(CartSegment cart, IEnumerable<Product> products)
        {
            double billDiscountPercentage = 0;
            if (cart.IsOfferApplied)
            {
                billDiscountPercentage = 0;
            }
            else if (cart.BillDiscountMode == DiscountMode.Amount && cart.TotalBillDiscountAmount > 0)
            {
                billDiscountPercentage = GetDiscountPercentageFromAmount(cart.TotalBillDiscountAmount,
                                                                         (cart.TotalAmount + cart.TotalBillDiscountAmount),
                                                                         products);
                if (AppSettings.WebReporter.ConfigurationFactory.RestrictBillDiscIfItemDiscApplied)
                {
                    billDiscountPercentage = products.FirstOrDefault(i => i.ItemDiscountAmount == 0)?.ItemBillDiscountPercentage ?? billDiscountPercentage;
                }
            }
            else
            {
                billDiscountPercentage = cart.BillDiscountPercentage;
            }

            return billDiscountPercentage;
        }

        /// <summary>
        /// Works like the two-argument overload, but afterwards, when item discounts restrict bill
        /// discounts, the result is replaced by the bill discount percentage of the first product
        /// whose item discount percentage is 0, if there is such a product.
        /// </summary>
        private double GetDiscountPercentageFromAmount(double billDiscountAmount, double totalAmount, IEnumerable<Product> products)
        {
            double billDiscountPercentage = 0;

            try
            {
                if (billDiscountAmount > 0 && totalAmount > 0)
                {
                    billDiscountPercentage = (billDiscountAmount / totalAmount) * 100;
                    billDiscountPercentage = DoubleHelper.RoundedDouble(billDiscountPercentage);
                }
                if (AppSettings.WebReporter.ConfigurationFactory.RestrictBillDiscIfItemDiscApplied)
                {
                    billDiscountPercentage = products.FirstOrDefault(i => i.ItemDiscountPercentage == 0)?.ItemBillDiscountPercentage ?? billDiscountPercentage;
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, String.Empty);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                // As in the two-argument overload, the inner exception of the wrapped one is
                // rethrown after logging.
                throw exception.InnerException;
            }

            return billDiscountPercentage;
        }

        /// <summary>
        /// Packs extra customer fields into one delimited string for the customer entry. For
        /// example, doctor 0, age 30, no gender, no reminder and no other values give
        /// "0!@#$%30!@#$%NOT SPECIFIED!@#$%!@#$%False!@#$%!@#$%". The reminder flag is written as
        /// "true" or "False", with the casing exactly as shown.
        /// </summary>
        private string GetAdditionalCustAttribs(Customer customer)
        {
            String additionalCustAttribs;
            // The attributes are joined in a fixed order with this separator: doctor, age, gender,
            // father/husband name, reminder flag, email, VAT TIN. Missing doctor or age becomes
            // "0", and missing gender becomes "NOT SPECIFIED".
            string sep = "!@#$%";
            additionalCustAttribs =
                (String.IsNullOrEmpty(Convert.ToString(customer.DefaultDoctor, CultureInfo.InvariantCulture)) ? "0" : Convert.ToString(customer.DefaultDoctor, CultureInfo.InvariantCulture)) + sep +
                (String.IsNullOrEmpty(Convert.ToString(customer.Age, CultureInfo.InvariantCulture)) ? "0" : Convert.ToString(customer.Age, CultureInfo.InvariantCulture)) + sep +
                (String.IsNullOrEmpty(customer.Gender) ? "NOT SPECIFIED" : customer.Gender) + sep +
                (String.IsNullOrEmpty(customer.FatherHusbandName) ? String.Empty : customer.FatherHusbandName) + sep +
                (customer.AskReminderDays ? "true" : "False") + sep +
                (String.IsNullOrEmpty(customer.Email) ? String.Empty : customer.Email) + sep +
                (String.IsNullOrEmpty(customer.VatTin) ? String.Empty : customer.VatTin);
            // The full string is written to the info log, including the email and VAT TIN when
            // present.
            Log.Info("Additional Customer Attributes: " + additionalCustAttribs, MethodInfo.GetCurrentMethod(), "");
            return additionalCustAttribs;
        }

        /// <summary>
        /// Returns true when at least one product has an offer applied. Any exception while
        /// enumerating is logged, and the method then returns false.
        /// </summary>
        private bool IsItemOfferApplied(IEnumerable<Product> products)
        {
            bool isItemOfferApplied = false;
            try
            {
                List<Product> itemOfferAppliedProducts = products.Where(i => i.IsOfferApplied).ToList();
                if (itemOfferAppliedProducts.Any())
                {
                    isItemOfferApplied = true;
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
            }
            return isItemOfferApplied;
        }

        /// <summary>
        /// For example, two matching components at 9 each give 18, while a component with another
        /// id adds nothing. A product with no matching component gives 0, so an inclusive price is
        /// then left unchanged.
        /// </summary>
        private double GetItemTaxPerc(Product sku)
        {
            double priceTaxPercentage = 0;
            foreach (KeyValuePair<ITaxBase, double> im in sku.NonZeroTaxSplitUp)
            {
                ITaxBase taxBase = im.Key;
                // Only components whose id equals the product's TaxId add to the rate used for
                // inclusive-price stripping.
                if (taxBase.Id == sku.TaxId)
                {
                    priceTaxPercentage += taxBase.Value;
                }
            }
            return priceTaxPercentage;
        }

        /// <summary>
        /// Starts from the cart's special item discount and adds the OfferAppliedPrice of every
        /// product whose applied offer type is free. For example, 50 plus free lines at 30 and 20
        /// gives 100. The check reads only OfferAppliedType, not IsOfferApplied.
        /// </summary>
        private double CalculateOfferAmount(IEnumerable<Product> products, double totalItemOfferAmount)
        {
            double offerAmount = totalItemOfferAmount;
            try
            {
                if (products.Any(i => i.OfferAppliedType == OfferType.Free))
                {
                    foreach (Product product in products.Where(i => i.OfferAppliedType == OfferType.Free))
                    {
                        offerAmount += product.OfferAppliedPrice;
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the partial sum is kept and returned after logging, so the offer
                // amount can be understated without the build failing.
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
            }
            return offerAmount;
        }

        /// <summary>
        /// Emits one row for each product whose type, after ConvertUpper, is "SERIALIZED" and which
        /// has a serial number. Each row carries the serial's location, its AId and its first
        /// serial number, or an empty string when that is null.
        /// </summary>
        private List<SaleSerialDetail> BuildSerialDetails(IEnumerable<Product> products, CartSegment cart)
        {
            List<SaleSerialDetail> serialDetails = new List<SaleSerialDetail>();
            int rowCount = 1;
            foreach (var product in products)
            {
                if (product?.ProductType?.ConvertUpper() == "SERIALIZED" && product.SerialNumber != null)
                {
                    SaleSerialDetail serialDetail = new SaleSerialDetail
                    {
                        ClientUID = cart.CartId.ToString(),
                        AId = product.SerialNumber.AId,
                        LocationId = product.SerialNumber.LocationId,
                        RowNo = rowCount,
                        SerialNumber = product.SerialNumber?.SerialNo1 ?? String.Empty,
                    };
                    serialDetails.Add(serialDetail);
                }
                // The row number advances for every product, so a serial row points at its
                // product's RowNo.
                rowCount++;
            }
            return serialDetails;
        }

        /// <summary>
        /// Maps a discount to "Nil", "Percentage" or "Amount". For example, amount 0, percentage 5
        /// and mode "percentage" give "Percentage", while amount 10 with mode "Flat" gives "Nil".
        /// The mode text is matched without regard to letter case.
        /// </summary>
        private string GetDiscountMode(double discountAmount, double discountPercentage, string mode)
        {
            // Zero amount and zero percentage always give "Nil", whatever the mode. An unknown
            // mode also gives "Nil".
            if (discountAmount == 0 && discountPercentage == 0)
            {
                return "Nil";
            }
            else if (String.Equals(mode, "Percentage", StringComparison.OrdinalIgnoreCase))
            {
                return "Percentage";
            }
            else if (String.Equals(mode, "Amount", StringComparison.OrdinalIgnoreCase))
            {
                return "Amount";
            }
            else
            {
                return "Nil";
            }
        }

        /// <summary>
        /// Builds the bill-save record for an order that already has an id. The invoice number is
        /// the next number read from the invoice details, and the sale date is the current local
        /// time with its UTC offset, for example ending in "T14:30:00+05:30". UserId is copied from
        /// the sale built earlier.
        /// </summary>
        public virtual async Task<OperationResult<OrderBillSave>> GetOrdersBilSaveBuildAsync(long orderId,
                                                                                            long sessionId,
                                                                                            SalesOrderCommon salesOrderCommon,
                                                                                            RegistrationData registrationData,
                                                                                            SyncEngine syncEngine,
                                                                                            CancellationToken token)
        {
            OperationResult<OrderBillSave> result = new OperationResult<OrderBillSave>();
            // A new repository is created on every call, and the read goes through the given sync
            // engine.
            InvoiceDetailRepositry invoiceDetailRepositry = new InvoiceDetailRepositry();
            // The invoice details are read before the try block, so a failure in the read is not
            // caught here. A null read result throws inside the try and is reported through the
            // result.
            var readResult = await invoiceDetailRepositry.ReadInvoiceDetailsAsync(syncEngine, token);
            InvoiceDetailBuilder invoiceBuilder = new InvoiceDetailBuilder();
            try
            {
                // A null read result, or a null Result inside it, throws on the InvoiceNo line and
                // is reported through this method's result rather than thrown.
                OrderBillSave ordersBillsave = new OrderBillSave
                {
                    SessionId = sessionId,
                    RegisterId = registrationData.Register.Id,
                    OrderId = orderId,
                    UserId = salesOrderCommon.UserId,
                    SaleDate = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture),
                    InvoiceNo = readResult.Result.NextInvoiceNumber.ToString()
                };
                result.Result = ordersBillsave;
                return result;
            }
            catch (Exception ex)
            {
                // As in the sale builder, the wrapped exception is logged and returned with Result
                // left unset.
                InternalException exception = ExceptionHandler.Exception(ex, String.Empty);
                Log.Error(exception, MethodInfo.GetCurrentMethod());
                result.InternalException = exception;
                return result;
            }
        }
    }
}
