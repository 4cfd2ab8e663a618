/*
 * Turns a checked-out cart, its product lines and the payment event into a Sale record, and turns
 * a finished sale or return into a ServiceSales summary. GetSaleBuilderAsync sets the header in
 * one object initializer whose values call the Build* helpers for lines, taxes, customers,
 * payments and vertical-specific rows. It then runs the steps that read the collections already on
 * the sale: modifiers, delivery details, RRN/CN rows, gift vouchers, offer totals, tax summaries
 * and payments. Several helpers number their rows with a counter that advances once per product,
 * so product, tax, serial, ingredient, matrix and modifier rows all point back to the same
 * SaleProduct RowNo. Many choices depend on global settings read from AppSettings.WebReporter.
 * Both async builders catch failures, log them and return them inside an OperationResult instead
 * of throwing.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    /// <summary>
    /// SaleBuilder keeps no fields, so each call works only from its arguments and the global
    /// AppSettings.WebReporter configuration. BuildProduct does change price fields on the
    /// passed-in products while a sales order is loading.
    /// </summary>
    public class SaleBuilder
    {
        #region Public Methods

        /// <summary>
        /// Assembles one complete Sale from the cart, its lines and the payment event. When a step
        /// throws, Result stays null and InternalException is set instead. With dontBuildPayments
        /// true, PaymentAmount and Balance become 0, TenderedAmount is just the cart total and
        /// Payments is never assigned. Loyalty rows and denominations are still built from the
        /// payment event in that case.
        /// </summary>
        public virtual async Task<OperationResult<Sale>> GetSaleBuilderAsync(CartSegment cart, IEnumerable<Product> products, PaymentMadeEvent paymentEvent, RegistrationData registrationData, Session session, InsuranceClaimResponse insuranceClaimResponses, GstStateMaster stateMaster, CancellationToken token, bool dontBuildPayments = false)
        {
            // Created before the try, so the success path and the catch block both return the same
            // wrapper.
            var result = new OperationResult<Sale>();
            try
            {
                // Holds the date part of SaleDate in yyyy-MM-dd form. It is used only when the
                // settlement rule in the initializer below does not replace it.
                string date;
                // Third-party login always dates the sale today. Otherwise the cart's bill date is
                // used, so back-dated bills keep their date.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    DateTime today = DateTime.Now;
                    today = today.Date;
                    date = today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                else // Backdate bill won't be inserted when "Create sales for yesterday's date?" is true and today is both settlement date and next day
                {
                    // The invariant culture fixes the digits and separators, so the text never
                    // follows the machine's regional settings.
                    date = cart.BillDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                // The time part is always midnight; the actual time is kept separately in
                // BillTime.
                date += " 00:00:00";
                // Uses the twelve-hour clock with an AM/PM marker, for example "02:05 PM".
                // BillDateTime below uses the 24-hour clock instead.
                var time = DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                // Keeps the cart's own id even on a bill edit, where ClientUID is replaced by a
                // new GUID. The saved sale therefore still records which cart it came from.
                var oldCartId = cart.CartId.ToString();
                // Null-safe: with no vertical objects or no "Prescription" entry, this yields
                // null.
                var prescription = cart.VerticalObjects != null ? cart.VerticalObjects.ContainsKey("Prescription") ? cart.VerticalObjects["Prescription"] as Prescription : null : null;

                // Most header values come straight from the cart, register and payment event.
                // SaleDate takes the open session's settlement date when settlement is enabled. A
                // sales return gets the "SR" prefix, and with counter sequencing
                // (AppendCounterCodeAsBillPrefix 2) the register name is prepended, as in
                // "C1/INV". TotalAmount adds the advance and every tender's service charge, so
                // 1000 + 200 + 15 gives 1215. None of the Build* calls here reads the sale under
                // construction.
                var sale = new Sale()
                {
                    OldCartClientUID = oldCartId,
                    ClientUID = cart.IsBillEdit ? Guid.NewGuid().ToString() : cart.CartId.ToString(),
                    SaleDate = AppSettings.WebReporter.ConfigurationFactory.Settlement && session.SettlementStatus == POSConstants.Open ? session.SettlementDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00" : date,
                    BillDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), // CartCreatedDateTime to DateTime.Now
                    BillTime = time,
                    SessionId = AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled ? (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !AppSettings.WebReporter.CurrentVertical.HasSessionRequired ? 0 : session?.Id) ?? 0 : registrationData.SessionIdFromRegister,
                    RegisterName = registrationData.Register.Name,
                    RegisterId = registrationData.Register.Id,
                    DeviceId = AppSettings.WebReporter.DeviceId,
                    InvoicePrefix = cart.CartType == CartType.SalesReturn ? "SR" : AppSettings.WebReporter.ConfigurationFactory.AppendCounterCodeAsBillPrefix == 2 && AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence ? AppSettings.WebReporter.RegisterName + "/" + paymentEvent.InvoicePrefix : paymentEvent.InvoicePrefix,
                    InvoiceSequenceDigit = registrationData.Register.InvoiceSequenceDigits,
                    OrderSequenceDigit = registrationData.Register.OrderSequenceDigits,
                    SalesActAsOrderPrefix = cart.CartType == CartType.SalesReturn ? "SR" : AppSettings.WebReporter.ConfigurationFactory.AppendCounterCodeAsBillPrefix == 2 && AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence ? AppSettings.WebReporter.RegisterName + "/" + paymentEvent.OrderPrefix : paymentEvent.OrderPrefix,
                    LocationId = registrationData.Register.LocationId,
                    CompanyId = registrationData.Register.CompanyId,
                    DivisionId = registrationData.Register.DivisionId,
                    CustomerId = cart?.Customer == null ? 0 : (cart.Customer as Customer).Id > 0 ? (cart.Customer as Customer).Id : 0,
                    TotalAmount = cart.TotalAmount + cart.AdvanceAmount + paymentEvent.PaymentSplit.Keys.ToList().Sum(i => i.ServiceChargeAmount),
                    TotalTaxAmount = cart.TotalTaxAmount,
                    TotalPriceWithoutTax = cart.TotalPriceWithoutTax,
                    IsGstExempted = AppSettings.WebReporter.ConfigurationFactory.TaxType != "GST",
                    TaxType = (string.Equals(AppSettings.WebReporter.ConfigurationFactory.TaxType, "GVAT", StringComparison.OrdinalIgnoreCase) ? "GST" : AppSettings.WebReporter.ConfigurationFactory.TaxType),
                    RoundOffAmount = cart.RoundOffAmount,
                    RoundOffType = cart.RoundOffType,
                    PriceLevelId = cart.PriceLevelId,
                    Status = registrationData.Register.Status,
                    TotalBillDiscountAmount = cart.TotalBillDiscountAmount,
                    TotalBillDiscountPercentage = (cart.BillDiscountMode == DiscountMode.Amount) && cart.TotalBillDiscountAmount > 0 ? 0 : cart.BillDiscountPercentage,
                    TotalItemDiscountAmount = AppSettings.WebReporter.CurrentVertical.IsVolumetric && AppSettings.WebReporter.CurrentBaseProduct.SchemeDiscountValidation ? cart.TotalSchemeItemDiscountAmount : cart.TotalItemDiscountAmount,
                    ConfigDetails = AppSettings.WebReporter.GetConfigStringValues("POSCONFIG"),
                    UserId = AppSettings.WebReporter.UserName ?? string.Empty,
                    ThirdPartyUserId = AppSettings.WebReporter.ThidPartyRegisterUserId,
                    UserName = AppSettings.WebReporter.CustomerId,
                    Remark = !string.IsNullOrEmpty(cart.BillRemarks) ? cart.BillRemarks : " ",
                    RepCode = cart.SalesMan == null || !(cart.SalesMan is SalesMan) ? 0 : (cart.SalesMan as SalesMan).UserId,
                    BillType = paymentEvent.BillType,
                    PaymentAmount = !dontBuildPayments ? GetTotalSaleAmount(paymentEvent) : 0d,
                    Balance = !dontBuildPayments ? paymentEvent.Balance : 0,
                    IsAutoMode = false,
                    TenderedAmount = cart.TotalAmount + (!dontBuildPayments ? paymentEvent.Balance : 0),
                    TotalProducts = cart.TotalProduct,
                    TotalQuantity = cart.TotalQuantity,
                    TotalFreeQuantity = cart.TotalFreeQuantity,
                    Products = BuildProduct(products, cart, registrationData),
                    Taxes = BuildTaxes(cart),
                    LoyaltyDetails = BuildSaleLoyaltyDetails(paymentEvent, cart),
                    Denominations = BuildDenominations(paymentEvent, cart),
                    ProductTaxes = BuildProductTaxes(products, cart),
                    SerialDetails = BuildSerialDetails(products, cart),
                    Ingredients = BuildIngredients(products, cart),
                    MatrixDetails = BuildMatrixDetails(products, cart),
                    Customers = BuildCustomer(cart, stateMaster),
                    Doctors = BuildDoctor(cart),
                    PrescriptionDetails = BuildPrescription(cart, products),
                    InsuranceClaim = BuildInsurance(insuranceClaimResponses, cart),
                    Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization,
                    BillTypeName = "Retail Invoice",
                    BillDate = cart.BillDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                    IsDeliveryBill = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? BuildIsDelivery(cart) : (AppSettings.WebReporter.CurrentBaseProduct.IsDefaultDeliveryBill || cart.CartType == CartType.DeliveryBill),
                    DeliveryCharge = cart.DeliveryCharge,
                    DeliveryType = cart.HomeDeliveryAttribute != null ? (cart.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId : 0,
                    MiscellaneousCharges = cart.MiscCharges,
                    PackingCharge = cart.PackingCharge,
                    FreightCharge = cart.FreightCharges,
                    SalesOrderPk = cart.SalesOrderPk,
                    OrderNo = cart.SalesOrderNumber,
                    // Changes in THIRDPARTYREGISTER to update Order Number for SalesOrder Synced Bills
                    // Since SalesOrderCommonPk is saved in localDB instead of Order Number in the Bills, THIRDPARTYREGISTER will fail to update Order Number for Bills saved in Rest POS where they will not have info about their DBREF and this will cause AE_CONFLICT error while saving Bills in DataVol
                    // SalesOrderPk doesn't refer to the Bill in DBREF for the POS where Sale Orders are synced, however fetching the Correct DBREFPk will solve this issue and will give proper SalesOrderPk
                    SalesOrderNo = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled ? AppSettings.WebReporter.CurrentBaseProduct.ConsiderSalesOrderPkForPosting ? cart.SalesOrderCommonPk.ToString() : cart.SalesOrderNumber.ToString() : string.Empty : AppSettings.WebReporter.CurrentBaseProduct.ConsiderSalesOrderPkForPosting ? cart.SalesOrderCommonPk.ToString() : cart.SalesOrderNumber.ToString(),
                    AdvanceAmount = cart.AdvanceAmount,
                    RepName = cart.SalesMan != null && cart.SalesMan is SalesMan ? (cart.SalesMan as SalesMan).Name : string.Empty,
                    SalesType = AppSettings.WebReporter.ConfigurationFactory.Organization.TaxType == "GVAT" ? true : false,
                    ExtraCessAmount = cart.TotalItemExtraCess,
                    BillDiscountMode = GetDiscountMode(cart.TotalBillDiscountAmount, cart.BillDiscountPercentage, cart.BillDiscountMode.ToString()),
                    HeaderBillTypeName = GetHeaderBillTypeName(products, cart.Customer as Customer),
                    InvoiceType = GetInvoiceType(cart.Customer as Customer),
                    SchemeBillDiscountOfferCode = cart.SchemeOfferCode,
                    SchemeBillDiscountAmount = AppSettings.WebReporter.CurrentVertical.IsVolumetric && AppSettings.WebReporter.CurrentBaseProduct.SchemeDiscountValidation ? cart.TotalItemDiscountAmount : cart.TotalSchemeBillDiscountAmount,
                    SchemeBillDiscountPercentage = (cart.SchemeBillDiscountMode == DiscountMode.Amount) && cart.TotalSchemeBillDiscountAmount > 0 ? GetDiscountPercentageFromAmount(cart.TotalSchemeBillDiscountAmount, cart.TotalAmount + cart.TotalBillDiscountAmount + cart.TotalSpecialBillDiscountAmount + cart.TotalSchemeBillDiscountAmount) : AppSettings.WebReporter.CurrentVertical.IsVolumetric && AppSettings.WebReporter.CurrentBaseProduct.SchemeDiscountValidation ? cart.TotalBillDiscountPercentage : cart.SchemeBillDiscountPercent,
                    IsBillEdit = cart.IsBillEdit,
                    TotalFlatOfferAmount = cart.TotalFlatItemDiscountAmount,
                    IsOrderConvertedBill = cart.SalesOrderNumber > 0,
                    UserPrescriptionid = prescription?.UserPrescriptionid,
                    PrescriptionPK = prescription != null ? prescription.PrescriptionPK : 0,
                    TransactionCode = insuranceClaimResponses?.ResponseHeader.TransactionCode,
                    RepeatNumber = 0,
                    HeaderResponseStatus = insuranceClaimResponses?.ResponseHeader.HeaderResponseStatus,
                    PatientRefNumber = insuranceClaimResponses?.ResponseHeader.PatientRefNumber,
                    PlanCode = insuranceClaimResponses?.ResponseHeader.PlanCode,
                    TotalClaimedAmount = DoubleHelper.ConvertDouble(insuranceClaimResponses?.ResponseHeader.TotalClaimedAmount),
                    TotalAmountToBePaid = DoubleHelper.ConvertDouble(insuranceClaimResponses?.ResponseHeader.TotalAmountToBePaid),
                    TokenNo = 0,
                    OrderTypeId = cart.OrderType != null ? (cart.OrderType as OrderType).AutoId : 1,
                    TotalInclusiveTaxAmount = cart.TotalInclusiveTaxAmount,
                    TotalServiceChargeAmount = 0.0,
                    TotalInclusiveServiceChargeAmount = 0.0,
                    TipsAmount = 0.0,
                    ModifierTaxes = BuildModifierTaxes(cart, products),
                    DoNumber = cart.DONumber.Trim(),
                    TotalProfitAmount = cart.TotalProfitAmount, // Pass value for To be BillProfit - Duplicate Key Error
                    TotalProfitPerc = cart.TotalProfitAmount != 0 ? cart.TotalProfitPercentage : 0d, // Pass value for To be BillProfit - Duplicate Key Error
                    ServiceChargeAmount = paymentEvent.PaymentSplit.Keys.ToList().Sum(i => i.ServiceChargeAmount),
                    ServiceChargePercentage = paymentEvent.PaymentSplit.Keys.ToList().Where(i => i.PaymentCatagory == PaymentCatagory.CREDIT_CARD).Select(i => i.ServiceCharge).DefaultIfEmpty(0.0).Max(),
                    ShipmentStatus = BuildShipmentStatus(cart),
                };

                // This has to run after the initializer, because it reads sale.Products and
                // sale.ModifierTaxes. Those lists only exist once the object above has been built.
                sale.Modifiers = BuildModifiers(sale.Products, sale.ModifierTaxes);

                // BuildDeliveryBill writes into the first entry of sale.Customers, which the
                // initializer has already filled from the cart.
                if (sale.IsDeliveryBill)
                {
                    BuildDeliveryBill(sale, cart);
                }

                // Null and empty RRN/CN lists are handled the same way here. Either one falls to
                // the else branch.
                if (paymentEvent.RrnCnDetails != null && paymentEvent.RrnCnDetails.Count > 0)
                {
                    // Appends one RRN row per detail and, where a balance remains, a new
                    // credit-note row.
                    BuildRrnDetails(paymentEvent.RrnCnDetails, sale);
                }
                else
                {
                    // Both lists are always set, so later consumers never see null when there are
                    // no RRN/CN details.
                    sale.SaleRrnDetails = new List<SaleRrnDetails>();
                    sale.SaleCnDetails = new List<SaleCnDetails>();
                }

                // Gift vouchers take the sale's ClientUID, which is the new id on a bill edit.
                sale.GiftVoucherDetails = BuildGiftVoucherDetails(paymentEvent.GiftVoucherDetails, sale.ClientUID);
                // Adds both special offer discounts, the bill-level one and the item-level one.
                // For example, 50 off the bill and 30 across items gives 80.
                sale.BillOfferTotalAmount = cart.TotalSpecialBillDiscountAmount + cart.TotalSpecialItemDiscountAmount;
                // Starts from the special item discount and adds the offer price of each
                // free-offer line.
                sale.OfferAmount = CalculateOfferAmount(products, cart.TotalSpecialItemDiscountAmount);
                sale.BillOfferAmount = cart.TotalSpecialBillDiscountAmount;
                // The base passed in adds every bill-level discount back onto TotalAmount, so the
                // percentage is taken against the pre-discount bill. When the mode is percentage,
                // the cart's own percent is used instead.
                sale.BillOfferPercentage = (cart.SpecialBillDiscountMode == DiscountMode.Amount) && cart.TotalSpecialBillDiscountAmount > 0 ? GetDiscountPercentageFromAmount(cart.TotalSpecialBillDiscountAmount, cart.TotalAmount + cart.TotalBillDiscountAmount + cart.TotalSpecialBillDiscountAmount + cart.TotalSchemeBillDiscountAmount) : cart.SpecialBillDiscountPercent;
                sale.OfferCode = cart.OfferCode;
                // The tax summaries are built from the collections already stored on the sale.
                // They must stay after the initializer, or they would only see empty input.
                sale.TotalSaleTaxSummary = BuildTotalSaleTaxSummary(sale.Taxes?.ToList(), sale.TaxType);
                // Builds per-rate summary rows from the product tax lines. For any tax type other
                // than GST the result is an empty list.
                sale.SaleTaxSummary = BuildSaleTaxSummary(sale.ProductTaxes?.ToList(), sale.TaxType);
                // Payments are built last. When they are skipped, Payments keeps whatever value
                // the Sale model starts with.
                if (!dontBuildPayments)
                {
                    sale.Payments = BuildPayments(paymentEvent, cart);
                }

                result.Result = sale;
                return result;
            }
            catch (Exception ex)
            {
                // On failure Result stays null and the wrapped exception is returned, not thrown.
                var internalException = ExceptionHandler.Exception(ex);
                // The log entry carries this method's metadata. The result stores the wrapper
                // returned by ExceptionHandler, not the raw exception.
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }

        }

        #region ModifierTaxes

        /// <summary>
        /// Produces one tax row per modifier per tax for every line. A line with two modifiers that
        /// each carry CGST and SGST therefore yields four rows. Amount and GoodsAmount both hold
        /// the tax amount. BuildModifiers later sums these rows back per modifier, matching on
        /// RowNo, ItemId and ModifierId.
        /// </summary>
        public List<RestaurantSaleModifierTax> BuildModifierTaxes(CartSegment cart, IEnumerable<Product> products)
        {
            var restaurantModifierTaxes = new List<RestaurantSaleModifierTax>();
            // Each line's modifier split-ups follow its modifiers in order (TaxCalculator.GetModifiers),
            // and its row number is its place in the lines, as BuildProduct numbers them.
            var rowNo = 1;
            foreach (var product in products)
            {
                // Modifiers are flattened in option order, so index m must be the modifier that
                // the m-th tax split-up belongs to. The split-up list must not be longer than this
                // list.
                var modifiers = product.SelectedModifierOptions.SelectMany(i => i.Modifiers).ToList();
                // A null split-up list is taken as empty. The line then adds no rows but still
                // uses up a row number below.
                var modifierTaxSplitUps = product.NonZeroModifierTaxSplitUp ?? new List<Dictionary<ITaxBase, double>>();
                for (var m = 0; m < modifierTaxSplitUps.Count; m++)
                {
                    foreach (var cartModifierTaxSplitup in modifierTaxSplitUps[m])
                    {
                        var modifierTaxAmount = cartModifierTaxSplitup.Value;
                        var tax = cartModifierTaxSplitup.Key;
                        // ClientUID comes from the cart id. On a bill edit, these rows therefore
                        // carry the old cart id rather than the sale's new ClientUID.
                        var restaurantModifierTax = new RestaurantSaleModifierTax()
                        {
                            RowNo = rowNo,
                            ItemId = (int)product.Id,
                            ModifierId = (int)modifiers[m].Id,
                            ClientUID = cart.CartId.ToString(),
                            Id = tax.Id,
                            Amount = modifierTaxAmount,
                            TaxType = tax.Type,
                            GoodsAmount = modifierTaxAmount,
                        };
                        restaurantModifierTaxes.Add(restaurantModifierTax);
                    }
                }
                rowNo++;
            }

            return restaurantModifierTaxes;
        }

        #endregion

        // Total CGST Amount

        #region TotalCgstAmount

        private double GetTotalCgstAmount(IEnumerable<Product> products)
        {
            var totalCgstAmount = products.Sum(product =>
            {
                // Only the first matching tax entry per product is counted; products without one
                // add 0.
                foreach (var tax in product.TaxSplitUp)
                {
                    if (tax.Key.Type == "CGST")
                    {
                        return tax.Value;
                    }
                }

                return 0;
            });
            return totalCgstAmount;
        }

        #endregion

        // Total SGST Amount

        #region TotalSgstAmount

        private double GetTotalSgstAmount(IEnumerable<Product> products)
        {
            var totalSgstAmount = products.Sum(product =>
            {
                foreach (var tax in product.TaxSplitUp)
                {
                    if (tax.Key.Type == "SGST")
                    {
                        return tax.Value;
                    }
                }

                return 0;
            });
            return totalSgstAmount;
        }

        #endregion

        // Total IGST Amount

        #region TotalIgstAmount

        private double GetTotalIgstAmount(IEnumerable<Product> products)
        {
            var totalIgstAmount = products.Sum(product =>
            {
                foreach (var tax in product.TaxSplitUp)
                {
                    if (tax.Key.Type == "IGST")
                    {
                        return tax.Value;
                    }
                }

                return 0;
            });
            return totalIgstAmount;
        }

        #endregion

        // Total Cess Amount

        #region TotalCessAmount

        private double GetTotalCessAmount(IEnumerable<Product> products)
        {
            var totalCessAmount = products.Sum(product =>
            {
                foreach (var tax in product.TaxSplitUp)
                {
                    if (tax.Key.Type == "Cess")
                    {
                        return tax.Value;
                    }
                }

                return 0;
            });
            return totalCessAmount;
        }

        #endregion
        #region GetInvoiceType

        /// <summary>
        /// Decides the invoice type stored on the sale. With customer invoice types off, a customer
        /// with Id 12 and type "Tax Invoice" gets "TAX INVOICE". A walk-in customer, or one with Id
        /// 0, gets "RETAIL INVOICE".
        /// </summary>
        private string GetInvoiceType(Customer customer)
        {
            // With customer invoice types enabled, the default "First Sales" keeps its case;
            // otherwise the default is upper-cased. Customers without a positive Id always get the
            // default.
            string invoiceType = AppSettings.WebReporter.CurrentBaseProduct.CustomerInvoiceType ? "First Sales" : "Retail Invoice".ToUpperInvariant();

            if (customer != null && customer.Id > 0)
            {
                if (AppSettings.WebReporter.CurrentBaseProduct.CustomerInvoiceType && !string.IsNullOrEmpty(customer.InvoiceType))
                {
                    // With customer invoice types enabled, the customer's own type is returned
                    // exactly as stored, without upper-casing.
                    return customer.InvoiceType;
                }


                // The known customer types map to their upper-cased invoice names, and anything
                // else becomes RETAIL INVOICE.
                switch (customer.InvoiceType)
                {
                    // Matching is exact and case-sensitive, so "tax invoice" in lower case falls
                    // to the default.
                    case "Retail Invoice":
                        invoiceType = "Retail Invoice".ToUpperInvariant();
                        break;


                    case "Tax Invoice":
                        invoiceType = "Tax Invoice".ToUpperInvariant();
                        break;

                    // The exempted customer type maps to the shorter "BILL OF SUPPLY", not to its
                    // full text.
                    case "GST Exempted(Bill of supply)":
                        invoiceType = "Bill of supply".ToUpperInvariant();
                        break;

                    default:
                        invoiceType = "Retail Invoice".ToUpperInvariant();
                        break;
                }
            }

            return invoiceType;
        }
        #endregion

        // GiftVoucher Details
        #region BuildGiftVoucherDetails

        private List<SaleGiftVoucherDetail> BuildGiftVoucherDetails(List<SaleGiftVoucherDetail> giftVoucherDetails, string clientUid)
        {
            // Always returns a new list. Null or empty input gives an empty list, never null.
            var saleGiftVouchers = new List<SaleGiftVoucherDetail>();

            if (giftVoucherDetails != null && giftVoucherDetails.Count > 0)
            {
                foreach (var giftVoucherDetail in giftVoucherDetails)
                {
                    // Each voucher is copied into a fresh object and only ClientUID is replaced.
                    // The other four fields pass through unchanged.
                    saleGiftVouchers.Add(new SaleGiftVoucherDetail()
                    {
                        ClientUID = clientUid,
                        GiftVoucherId = giftVoucherDetail.GiftVoucherId,
                        SerialAid = giftVoucherDetail.SerialAid,
                        SerialNo = giftVoucherDetail.SerialNo,
                        Value = giftVoucherDetail.Value
                    });
                }

            }

            return saleGiftVouchers;
        }


        #endregion

        //BuildServiceSalesBuilder

        #region BuildServiceSalesBuilder

        public virtual async Task<OperationResult<ServiceSales>> GetServiceSalesBuilderAsync(object sale, IEnumerable<Product> products, bool isCopyPrint, CancellationToken token)
        {
            // Builds the summary sent for a sale or a refund. A Sale argument takes the first
            // branch, and any other object is read as a SaleReturn. The two branches differ in
            // TransactionType and in how InvoiceNumber is read. Line Items come from the products
            // argument, not from the sale's own product rows.
            var result = new OperationResult<ServiceSales>();
            try
            {
                var date = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";

                // Stays empty unless the sale has customers. In that case it holds the first
                // customer's VatTin, which may itself be null.
                string customerTaxInvoiceNo = string.Empty;

                if (sale is Sale)
                {
                    if (!ListHelper.IsNullOrEmpty((sale as Sale).Customers))
                    {
                        customerTaxInvoiceNo = (sale as Sale).Customers.FirstOrDefault().VatTin;
                    }

                    string paymentType = null;

                    // More than one tender is reported as "OTHER". A single credit card is "CARD",
                    // and anything else, including no tender, is "CASH".
                    if ((sale as Sale).Payments.Count > 1)
                    {
                        paymentType = "OTHER";
                    }
                    else
                    {
                        // The type is compared without regard to case, so "Credit Card" matches.
                        // With no first payment the comparison is false, and the tender is
                        // reported as CASH.
                        if ("CREDIT CARD".Equals((sale as Sale).Payments?.FirstOrDefault()?.Type, StringComparison.OrdinalIgnoreCase))
                        {
                            paymentType = "CARD";
                        }
                        else
                        {
                            paymentType = "CASH";
                        }
                    }

                    // InvoiceDate is the moment this summary is built, not the sale's own date.
                    // InformationTax marks a reprint as "Copy".
                    result.Result = new ServiceSales()
                    {
                        InvoiceDate = DateTime.Now,
                        InformationTax = isCopyPrint ? "Copy" : "Normal",
                        TransactionType = "Sale",
                        Cashier = AppSettings.WebReporter.UserRegistrationNumber,
                        Items = BuildServiceSalesProduct(products),
                        InvoiceNumber = (sale as Sale).InvoiceNo,
                        PaymentType = paymentType,
                        VendorInvoiceId = (sale as Sale).TransactionRefNo,
                        CustomerId = AppSettings.WebReporter.CustomerId,
                        TinNo = customerTaxInvoiceNo
                    };
                }
                else
                {
                    // EDC: Changed the invoice number from string to long as per ServiceSales
                    string paymentType = null;
                    if ((sale as SaleReturn).Payments.Count > 1)
                    {
                        paymentType = "OTHER";
                    }
                    else
                    {
                        if ("CREDIT CARD".Equals((sale as SaleReturn).Payments?.FirstOrDefault()?.Type, StringComparison.OrdinalIgnoreCase))
                        {
                            paymentType = "CARD";
                        }
                        else
                        {
                            paymentType = "CASH";
                        }
                    }

                    if ((sale as SaleReturn).Customers != null && (sale as SaleReturn).Customers.Any())
                    {
                        customerTaxInvoiceNo = (sale as SaleReturn).Customers.FirstOrDefault().VatTin;
                    }

                    // InvoiceNumber is numeric here, so the return's string InvoiceNo is parsed.
                    // Text that is not a plain integer throws, the catch below handles it, and
                    // Result stays null.
                    result.Result = new ServiceSales()
                    {
                        InvoiceDate = DateTime.Now,
                        InformationTax = isCopyPrint ? "Copy" : "Normal",
                        TransactionType = "Refund",
                        Cashier = AppSettings.WebReporter.UserRegistrationNumber,
                        Items = BuildServiceSalesProduct(products),
                        InvoiceNumber = int.Parse((sale as SaleReturn).InvoiceNo),
                        VendorInvoiceId = (sale as SaleReturn).TransactionRefNo,
                        CustomerId = AppSettings.WebReporter.CustomerId,
                        TinNo = customerTaxInvoiceNo,
                        PaymentType = paymentType
                    };
                }

                return result;
            }
            catch (Exception ex)
            {
                // Failures are handled as in GetSaleBuilderAsync: the error is logged, wrapped and
                // returned with no Result.
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        #endregion

        // Build Sale Tax List

        #region BuildTaxes

        public List<SaleTax> BuildTaxes(CartSegment cart)
        {
            // Creates one SaleTax per entry of the cart-level split-up. Value is the tax rate and
            // Amount is the cart's total for that tax. A null split-up gives an empty list.
            var saleTaxes = new List<SaleTax>();
            if (cart.CartTaxSplitUp != null)
            {

                foreach (var cartTaxSplitup in cart.CartTaxSplitUp)
                {
                    var taxAmount = cartTaxSplitup.Value;
                    ITaxBase tax = cartTaxSplitup.Key;
                    var saleTax = new SaleTax()
                    {
                        ClientUID = cart.CartId.ToString(),
                        Id = tax.Id,
                        Amount = taxAmount,
                        Type = tax.Type,
                        Value = tax.Value,
                        TaxGroupPk = tax.GroupPk,
                    };
                    saleTaxes.Add(saleTax);
                }

            }

            return saleTaxes;
        }
        #endregion

        //Build Total SaleTax Summray

        #region BuildTotalSaleTaxSummary
        public TotalSaleTaxSummary BuildTotalSaleTaxSummary(List<SaleTax> saleTaxes, string taxType)
        {
            // Builds one cart-level summary from the sale's tax rows. TaxType is always set, even
            // with no rows, and every total then keeps its default. Example under GST: rows CGST 9
            // (45) and SGST 9 (45) give CGST 45, SGST 45, a total of 90 and a percentage of 18.
            var totalSaleTaxSummary = new TotalSaleTaxSummary()
            {
                TaxType = taxType,
            };
            if (!ListHelper.IsNullOrEmpty(saleTaxes))
            {
                // The caller passes sale.TaxType, which has already turned GVAT into GST, so GVAT
                // sales take this branch. Names are compared exactly, so "gst" in lower case takes
                // neither branch.
                if (taxType == "GST")
                {
                    totalSaleTaxSummary.TotalCGSTAmount = saleTaxes.FindAll(i => i.Type == "CGST").Sum(j => j.Amount);
                    totalSaleTaxSummary.TotalIGSTAmount = saleTaxes.FindAll(i => i.Type == "IGST").Sum(j => j.Amount);
                    totalSaleTaxSummary.TotalSGSTAmount = saleTaxes.FindAll(i => i.Type == "SGST").Sum(j => j.Amount);
                    totalSaleTaxSummary.TotalTaxAmount = saleTaxes.Sum(j => j.Amount);
                    totalSaleTaxSummary.TotalTaxPercentage = saleTaxes.Sum(j => j.Value);
                }
                else if (taxType == "VAT")
                {
                    // VAT has no component split, so only the overall amount and the summed rate
                    // are filled.
                    totalSaleTaxSummary.TotalTaxAmount = saleTaxes.Sum(j => j.Amount);
                    totalSaleTaxSummary.TotalTaxPercentage = saleTaxes.Sum(j => j.Value);
                }
                // Cess totals are filled for every tax type, not only for GST or VAT.
                totalSaleTaxSummary.TotalCalamityCessAmount = saleTaxes.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0;
                totalSaleTaxSummary.TotalCessAmount = saleTaxes.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0;
            }
            return totalSaleTaxSummary;
        }
        #endregion

        //Build SaleTax Summray

        #region BuildSaleTaxSummary
        public List<SaleTaxSummary> BuildSaleTaxSummary(List<SaleProductTax> saleTaxes, string taxType)
        {
            // Builds one summary row per distinct tax rate from the product-level tax rows. Only
            // GST produces rows. Any other tax type, or null input, returns an empty list.
            var saleTaxesSummary = new List<SaleTaxSummary>();
            if (taxType == "GST" && saleTaxes != null)
            {
                // One summary row is produced per distinct tax rate, and non-GST types always
                // return an empty list.
                var saleTaxGrouping = saleTaxes != null ? saleTaxes.GroupBy(x => x.Value) : null;

                // Grouping is by rate alone. CGST 9 and SGST 9 from every product fall into one
                // group, while 2.5 rates form another. Example: two products, each with CGST 9 of
                // 45 and SGST 9 of 45, give one group whose TotalTaxAmount is 180.
                foreach (var saleTaxGroup in saleTaxGrouping)
                {
                    var saleTaxesByType = saleTaxGroup != null ? saleTaxGroup.ToList() : null;

                    if (!ListHelper.IsNullOrEmpty(saleTaxesByType))
                    {
                        var totalSaleTaxSummary = new SaleTaxSummary
                        {
                            TotalCGSTAmount = saleTaxesByType.FindAll(i => i.Type == "CGST").Sum(j => j.Amount),
                            TotalSGSTAmount = saleTaxesByType.FindAll(i => i.Type == "SGST").Sum(j => j.Amount),
                            TotalIGSTAmount = saleTaxesByType.FindAll(i => i.Type == "IGST").Sum(j => j.Amount),

                        };

                        totalSaleTaxSummary.TotalCalamityCessAmount = saleTaxesByType.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0;
                        totalSaleTaxSummary.TotalCessAmount = saleTaxesByType.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0;
                        // This total covers every row in the group, cess rows included.
                        totalSaleTaxSummary.TotalTaxAmount = saleTaxesByType.Sum(j => j.Amount);
                        // Only CGST and IGST rows supply goods amounts. SGST and cess rows add
                        // nothing to TotalPriceWithoutTax or GoodsAmountForSingleQty.
                        totalSaleTaxSummary.TotalPriceWithoutTax = saleTaxesByType.FindAll(i => i.Type == "CGST" || i.Type == "IGST").Sum(i => i.GoodsAmount);
                        totalSaleTaxSummary.GoodsAmountForSingleQty = saleTaxesByType.FindAll(i => i.Type == "CGST" || i.Type == "IGST").Sum(i => i.GoodsAmountForSingleQty);
                        // The goods value comes from the CGST rows, or from the IGST rows when
                        // there is no CGST, so intra- and inter-state lines both count. Every tax
                        // in the group is then added.
                        totalSaleTaxSummary.GoodsAmountWithTax = (saleTaxesByType.FindAll(i => i.Type == "CGST").Sum(i => i.GoodsAmount) != 0 ? saleTaxesByType.FindAll(i => i.Type == "CGST").Sum(i => i.GoodsAmount) : saleTaxesByType.FindAll(i => i.Type == "IGST").Sum(i => i.GoodsAmount)) + saleTaxesByType.Sum(j => j.Amount);
                        totalSaleTaxSummary.TaxType = taxType;
                        // Taxes are grouped by rate, so this adds up the rates of just the first
                        // product in the group. For example, CGST 9 and SGST 9 for one product
                        // land in the same group and give 18. Adding up every row in the group
                        // would multiply the rate by the number of products.
                        totalSaleTaxSummary.TotalTaxPercentage = saleTaxGroup.GroupBy(i => i.ProductId).FirstOrDefault()?.Sum(j => j.Value) ?? 0;
                        // Each component's percentage is read from the first row of that type in
                        // the group. With no such row it is 0.
                        totalSaleTaxSummary.CGSTPercentage = saleTaxesByType.FindAll(i => i.Type == "CGST")?.FirstOrDefault()?.Value ?? 0;
                        totalSaleTaxSummary.SGSTPercentage = saleTaxesByType.FindAll(i => i.Type == "SGST")?.FirstOrDefault()?.Value ?? 0;
                        totalSaleTaxSummary.IGSTPercentage = saleTaxesByType.FindAll(i => i.Type == "IGST")?.FirstOrDefault()?.Value ?? 0;
                        saleTaxesSummary.Add(totalSaleTaxSummary);
                    }
                }
            }
            return saleTaxesSummary;
        }
        #endregion

        // Build Sale Product Tax List

        #region BuildProductTaxes

        public List<SaleProductTax> BuildProductTaxes(IEnumerable<Product> products, CartSegment cart)
        {
            // Creates one SaleProductTax per non-zero tax of each line, carrying the line's RowNo
            // and product Id. BuildSaleTaxSummary later groups these rows by rate.
            var productTaxes = new List<SaleProductTax>();
            int rowNo = 1;
            // TAXROUND gives the number of decimal places used for tax amounts.
            int taxRound = AppSettings.WebReporter.GetConfigIntValues(2, "TAXROUND");
            // A configured 0 is treated as unset and replaced by 2, so amounts are never rounded
            // to whole units. For example, 12.3456 is stored as 12.35.
            taxRound = taxRound == 0 ? 2 : taxRound;
            foreach (var product in products)
            {
                // This is the line quantity in the selected unit times meters. The per-unit goods
                // amount divides by it, so goods of 200 over 4 units gives 50.
                var quantity = product.Quantity * product.Meters;
                // GoodsSplitUp is indexed by the same tax keys. It must hold an entry for every
                // non-zero tax taken from this split-up.
                var skuSplitUp = product.NonZeroTaxSplitUp;
                var goodsSplitUp = product.GoodsSplitUp;
                List<SaleProductTax> productTaxrow = new List<SaleProductTax>();
                foreach (var tax in skuSplitUp.Keys)
                {
                    var taxAmount = skuSplitUp[tax];
                    // Only Amount is rounded. GoodsAmount and the per-unit figure keep full
                    // precision.
                    var productTax = new SaleProductTax()
                    {
                        ClientUID = cart.CartId.ToString(),
                        Id = tax.Id,
                        Amount = DoubleHelper.RoundedDouble(taxAmount, taxRound),
                        ProductId = product.Id,
                        RowNo = rowNo,
                        Type = tax.Type,
                        Value = tax.Value,
                        GoodsAmount = goodsSplitUp[tax],
                        GoodsAmountForSingleQty = goodsSplitUp[tax] / quantity,
                    };
                    productTaxrow.Add(productTax);

                }
                productTaxes.AddRange(productTaxrow);
                // The row number advances once per product, even for products with no non-zero
                // taxes. All tax rows of one product share one RowNo, and it matches that
                // product's SaleProduct RowNo.
                rowNo = rowNo + 1;
            }
            return productTaxes;
        }
        #endregion

        // Header Bill Type

        #region GetHeaderBillTypeName

        public string GetHeaderBillTypeName(IEnumerable<Product> products, Customer customer)
        {
            // Decides the header title printed on the bill. At an SEZ location where every line is
            // GST-exempt, or the customer is exempt, the title is "Bill of supply". Under any
            // registration type other than SEZ or composition, it stays "Retail Invoice".
            var headerBillTypeName = "Retail Invoice";
            // Composition locations always print "Bill of supply". SEZ locations do so only when
            // every product is GST-exempt or the customer is exempt.
            if ((AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.Sez && products != null && products.All(i => i.IsGstExempted)) || (AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.Sez && products != null && customer != null && customer.IsGstExempted) || AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.Composite)
            {
                headerBillTypeName = "Bill of supply";
            }
            else
            {
                headerBillTypeName = "Retail Invoice";
            }

            return headerBillTypeName;
        }
        #endregion

        // Getting Discount Percentage from amount

        #region GetDiscountPercentageFromAmount
        private double GetDiscountPercentageFromAmount(double billDiscountAmount, double totalAmount)
        {
            // Stays 0 when either input is zero or negative.
            double discountPercentage = 0.0;

            try
            {

                if (billDiscountAmount > 0 && totalAmount > 0)
                {
                    // Worked example: an amount of 50 against a base of 1000 gives 5 percent. No
                    // percentage is produced unless both inputs are positive, so a zero base never
                    // divides.
                    discountPercentage = (billDiscountAmount / totalAmount) * 100;
                    // The percentage is rounded with DoubleHelper's default precision before it is
                    // returned.
                    discountPercentage = DoubleHelper.RoundedDouble(discountPercentage);
                }

            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // The inner exception is rethrown, so callers see the original error after it has
                // been logged.
                throw internalException.InnerException;
            }
            return discountPercentage;
        }

        #endregion

        #endregion

        #region Private Methods
        //Setting Total sale Amount
        #region GetTotalSaleAmount
        private double GetTotalSaleAmount(PaymentMadeEvent paymentEvent)
        {
            // Feeds Sale.PaymentAmount. Tenders of other categories add nothing, so a sale paid
            // entirely by card gives 0.
            var invoiceAmount = 0.0;
            foreach (var paymentType in paymentEvent.PaymentSplit.Keys)
            {
                if (paymentType.PaymentCatagory == PaymentCatagory.CASH)
                {
                    // Only cash tenders count here. With several tenders each one adds its
                    // PaidAmount, and a lone tender adds its Amount. For example, cash 300 plus
                    // card 200 gives 300.
                    invoiceAmount += paymentEvent.PaymentSplit.Keys.Count > 1 ? paymentType.PaidAmount : paymentType.Amount;
                }
            }
            return invoiceAmount;
        }
        #endregion

        //BuildServiceSalesAmount

        #region BuildServiceSalesProduct
        private List<ServiceSalesDetails> BuildServiceSalesProduct(IEnumerable<Product> products)
        {
            // Creates one ServiceSalesDetails per product line, in the order given. Item and bill
            // discounts are reported together as one Discount figure.
            var productList = new List<ServiceSalesDetails>();

            foreach (var product in products)
            {
                double quantity = product.Quantity;
                // Converts to base units: 2 boxes with a conversion factor of 12 give 24. Without
                // a selected conversion, the quantity is used as it is.
                double productQuantity = product.SelectedConversion == null ? quantity : quantity * product.ConversionFactor;

                // Example: edited price 100, item discount 10 and bill discount 5 give Discount 15
                // and UnitPrice 85. TotalAmount is product.Total minus 15.
                double actualPrice = product.EditedPrice;
                // Removing the item and Bill discount from Unitprice
                var itemSales = new ServiceSalesDetails
                {
                    Name = product.Name,
                    Labels = product.TaxAliasList,
                    Quantity = productQuantity,
                    TotalAmount = product.Total - (product.ItemDiscountAmount + product.ItemBillDiscountAmount),
                    UnitPrice = actualPrice - (product.ItemDiscountAmount + product.ItemBillDiscountAmount),
                    Discount = product.ItemDiscountAmount + product.ItemBillDiscountAmount
                };

                productList.Add(itemSales);
            }

            return productList;
        }
        #endregion

        #region Restaurant Methods

        #region BuilRrnDetails

        private void BuildRrnDetails(List<RrnCnDetails> rrnDetails, Sale sale)
        {
            // Both lists are filled first and merged into the sale at the end.
            var saleRrnDetails = new List<SaleRrnDetails>();
            var saleCnDetails = new List<SaleCnDetails>();
            foreach (var detail in rrnDetails)
            {
                // Every detail becomes one RRN row tied to the sale's ClientUID, so on a bill edit
                // the row carries the new id.
                var saleRrn = new SaleRrnDetails
                {
                    AdjustedAmount = detail.AdjustedAmount,
                    ClientUID = sale.ClientUID,
                    SalesReturnPk = detail.RrnCnPk,
                    Type = detail.Type
                };

                saleRrnDetails.Add(saleRrn);

                // A credit note is only raised when the setting is on and some redeemed amount is
                // left over after adjustment. Every RRN/CN row is still recorded above regardless.
                if (AppSettings.WebReporter.ConfigurationFactory.CreateCreditNoteFromExistingRrnCn && detail.RedeemedAmount - detail.AdjustedAmount > 0)
                {
                    saleCnDetails.Add(BuildNewCreditNote(detail, sale));
                }
            }
            // These lists are appended to, not replaced, so any rows already on the sale are kept.
            // They are created only when missing or empty.
            if (ListHelper.IsNullOrEmpty(sale.SaleRrnDetails))
            {
                sale.SaleRrnDetails = new List<SaleRrnDetails>();
            }

            sale.SaleRrnDetails.AddRange(saleRrnDetails);

            if (ListHelper.IsNullOrEmpty(sale.SaleCnDetails))
            {
                sale.SaleCnDetails = new List<SaleCnDetails>();
            }

            sale.SaleCnDetails.AddRange(saleCnDetails);
        }

        /// <summary>
        /// Builds a pending note for what is left of a redeemed return or credit note. Example:
        /// redeemed 500 and adjusted 320 give a new note of 180 with AdjustedAmount 0. CnPk is 0
        /// and Status is "P". Id keeps the source RrnCnPk, and ParentBillNo keeps the source's
        /// parent bill.
        /// </summary>
        private SaleCnDetails BuildNewCreditNote(RrnCnDetails rrnCnDetail, Sale sale)
        {
            // A source of type "SR" produces an "RR" note; every other source type produces "CN".
            var type = rrnCnDetail.Type.Equals("SR", StringComparison.Ordinal) ? "RR" : "CN";
            return new SaleCnDetails()
            {
                ClientUID = sale.ClientUID,
                CnPk = 0,
                CustomerCode = sale?.CustomerId ?? rrnCnDetail?.CustomerCode ?? 0,
                Amount = rrnCnDetail.RedeemedAmount - rrnCnDetail.AdjustedAmount,
                InventoryType = 1, //inventoryType needs to be updated from Model class since Sales Order Edit will also insert in PreGenCreditNote_temp Table without InventoryType updated
                ParentBillNo = rrnCnDetail.CnParentBillNo,
                RefAmount = rrnCnDetail.RefAmount,
                Id = rrnCnDetail.RrnCnPk,
                RefNo = rrnCnDetail.RefNo,
                Status = "P",
                Type = type,
                AdjustedAmount = 0,
            };
        }

        #endregion

        #region Build Delivery Bill

        private void BuildDeliveryBill(Sale sale, CartSegment cart)
        {
            SaleCustomer customer;
            SaleCustomer customers;
            if (cart.HomeDeliveryAttribute is HomeDeliveryAttribute homeAttribute)
            {
                // Both values are read with the invariant culture, so they parse the same way
                // under any regional setting.
                var date = Convert.ToDateTime(homeAttribute.DeliveryDate, CultureInfo.InvariantCulture);
                var time = Convert.ToDateTime(homeAttribute.DeliveryTime, CultureInfo.InvariantCulture);
                // Only hour, minute and second are kept, and fractions of a second are dropped.
                TimeSpan timeSpan = new TimeSpan(time.Hour, time.Minute, time.Second);
                // Only the date part is kept from DeliveryDate and the time of day from
                // DeliveryTime. For example, 2-Mar plus 14:30 gives 2-Mar 14:30:00.
                date = date.Date + timeSpan;
                sale.ExpectedDeliveryDate = date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }

            // The cart's delivery address is copied onto the first sale customer only when
            // DeliveryId is 1 and both an address and a customer exist. This needs Customers to
            // have been built already.
            if (cart.DeliveryAddress is DeliveryAddress address && address != null && (customer = sale.Customers.FirstOrDefault()) != null && cart.HomeDeliveryAttribute is HomeDeliveryAttribute deliveryAttribute && deliveryAttribute.DeliveryId == 1)
            {
                // Address ids of zero or below are stored as 0.
                customer.ShippingId = address.Id > 0 ? address.Id : 0;
                customer.ShippingName = address.ShippingName;
                customer.ShippingDoorNo = address.DoorNo;
                customer.ShippingStreet = address.Street;
                customer.ShippingPlace = address.Place;
                customer.ShippingLandmark = address.LandMark;
                customer.ShippingPincode = address.PinCode;
                customer.ShippingMobile = address.Mobile;
                customer.ShippingCountryCode = address.Country;
                // State is converted to an integer code. Convert.ToInt32 turns a null state into
                // 0, and non-numeric text throws.
                customer.ShippingStateCode = Convert.ToInt32(address.State);
                customer.ShippingAddress = address.Address;
                customer.IsShippingEdit = address.IsEdited;
                // The customer is flagged for update when the address was either edited or newly
                // added.
                customer.IsCustomerUpdate = address.IsEdited || address.IsAdded ? true : false;

                // The current address is snapshotted when it is neither new nor edited.
                // OldShippingDetails below is read after this call.
                if (!address.IsAdded && !address.IsEdited)
                {
                    address.SaveOldAddress();
                }
                // A newly added address has no previous details to keep, so the old-details field
                // is cleared and it is not flagged as an edit.
                if (address.IsAdded)
                {
                    customer.IsShippingEdit = false;
                    customer.OldShippingDetails = string.Empty;
                }
                else
                {
                    customer.IsShippingEdit = address.IsEdited;
                    customer.OldShippingDetails = !string.IsNullOrEmpty(address.OldShippingDetails) ? address.OldShippingDetails : string.Empty;
                }
            }

            else if (cart.HomeDeliveryAttribute is HomeDeliveryAttribute homeDeliveryAttribute && homeDeliveryAttribute.DeliveryId == 1 && (customers = sale.Customers.FirstOrDefault()) != null)
            {
                // With no delivery address object, a home delivery (DeliveryId 1) ships to the
                // customer's own name, first address line and mobile, with ShippingId 0.
                customers.ShippingId = 0;
                customers.ShippingStreet = customers.Address1;
                customers.ShippingMobile = customers.Mobile;
                customers.ShippingAddress = customers.Address1;
                customers.ShippingName = customers.Name;
            }
        }

        /// <summary>
        /// Used only under third-party login. Other modes take the delivery flag from the
        /// base-product setting or from the cart type.
        /// </summary>
        private bool BuildIsDelivery(CartSegment cart)
        {
            if (cart.HomeDeliveryAttribute == null)
            {
                return false;
            }
            else
            {
                if (cart.HomeDeliveryAttribute is HomeDeliveryAttribute homeDeliveryAttribute)
                {
                    // DeliveryId 0 and 1 count as delivery, and any other id does not. An
                    // attribute of an unrecognised type is treated as delivery.
                    return homeDeliveryAttribute.DeliveryId == 1 || homeDeliveryAttribute.DeliveryId == 0;
                }
                else
                {
                    return true;
                }
            }
        }

        private string BuildShipmentStatus(CartSegment cart)
        {
            // The status stays empty when the cart carries no HomeDeliveryAttribute.
            string shipmentStatus = string.Empty;

            if (cart.HomeDeliveryAttribute is HomeDeliveryAttribute homeDeliveryAttribute)
            {
                // Delivery ids 0 and 1 stay "Pending" unless physical stock reconciliation is on.
                // Any other id is "Fulfilled". Without an attribute, the status is empty.
                if (homeDeliveryAttribute.DeliveryId == 1 || homeDeliveryAttribute.DeliveryId == 0)
                {
                    if (AppSettings.WebReporter.ConfigurationFactory.PhysicalStockReconcillation)
                    {
                        shipmentStatus = "Fulfilled";
                    }

                    else
                    {
                        shipmentStatus = "Pending";
                    }
                }
                else
                {
                    shipmentStatus = "Fulfilled";
                }
            }

            return shipmentStatus;
        }

        #endregion
        private bool IsItemOfferApplied(IEnumerable<Product> products)
        {
            var isItemOfferApplied = false;

            try
            {
                var setOfferApplied = products.Where(i => i.IsOfferApplied).ToList();
                if (setOfferApplied.Any())
                {
                    isItemOfferApplied = true;
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed, leaving the default result in place.
                var internalException = ExceptionHandler.Exception(exception, exception.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }

            return isItemOfferApplied;
        }

        private double CalculateOfferAmount(IEnumerable<Product> products, double totalItemOfferAmount)
        {
            // If anything fails, the error is logged and the running total is returned. That total
            // may already include some offer prices.
            double offerDiscountAmount = totalItemOfferAmount;
            try
            {
                // The amount of every set-offer item's offer price is added on top of the item
                // offer total. With none, the total passes through unchanged.
                if (products.Any(i => i.OfferAppliedType == OfferType.Free))
                {
                    foreach (var offeredItem in products.Where(i => i.OfferAppliedType == OfferType.Free))
                    {
                        offerDiscountAmount = offerDiscountAmount + offeredItem.OfferAppliedPrice;
                    }
                }
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, exception.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            return offerDiscountAmount;
        }

        #region To build customer
        /// <summary>
        /// To Build the Customer Details
        /// </summary>
        /// <param name="cart"></param>
        /// <returns></returns>
        public List<SaleCustomer> BuildCustomer(CartSegment cart, GstStateMaster stateMaster)
        {
            // Returns at most one SaleCustomer. A cart with no customer gives an empty list.
            var customers = new List<SaleCustomer>();
            if (cart.Customer != null)
            {
                var customer = cart.Customer as Customer;
                // GstNumber is kept only when the tax type is GST or GVAT, in any case. A missing
                // mobile becomes "0", or an empty string under third-party login. IsCustomerUpdate
                // and IsShippingEdit both start from IsCustomerEdit, and BuildDeliveryBill may
                // overwrite them later. CustomerGstType falls back to the app's default
                // registration type.
                var saleCustomer = new SaleCustomer
                {
                    ClientUID = cart.CartId.ToString(),
                    Name = customer.Name,
                    CustomerId = customer.Id > 0 ? customer.Id : 0,
                    AadharNumber = customer.AadharNumber,
                    Address1 = customer.Address1,
                    Address2 = customer.Address2,
                    CreditLimit = customer.CreditLimit,
                    CreditDays = customer.CreditDays,
                    Email = customer.Email,
                    GstNumber = (string.Equals(AppSettings.WebReporter.ConfigurationFactory.TaxType, "GST", StringComparison.OrdinalIgnoreCase) || string.Equals(AppSettings.WebReporter.ConfigurationFactory.TaxType, "GVAT", StringComparison.OrdinalIgnoreCase)) ? customer.GstNumber : string.Empty,
                    NifNumber = customer.NifNumber,
                    VatTin = customer.VatTin,
                    IsCreditAllowed = customer.IsCreditAllowed,
                    IsGstExempted = customer.IsGstExempted,
                    Mobile = string.IsNullOrEmpty(customer.Mobile) ? AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Empty : "0" : customer.Mobile,
                    LoyaltyAmount = customer.LoyaltyAmount,
                    LoyaltyPoints = customer.LoyaltyPoints,
                    CurrentLoyaltyAmount = customer.CurrentLoyaltyAmount,
                    CurrentLoyaltyPointsValue = customer.CurrentLoyaltyPointsValue,
                    LoyaltyPointsValue = customer.LoyaltyPointsValue,
                    Outstanding = customer.Outstanding,
                    PanNumber = customer.PanNumber,
                    StateCode = customer.StateCode,
                    AdditionalCustAttribs = GetAdditionalCustAttribs(customer),
                    IsCustomerUpdate = customer.IsCustomerEdit,
                    IsShippingEdit = customer.IsCustomerEdit,
                    StateName = stateMaster?.Name ?? string.Empty,
                    ExemptedCustomerRemark = customer.ExemptedCustomerRemark,
                    CustomerGstType = string.IsNullOrEmpty(customer.GstType) ? AppSettings.WebReporter.AppType.DefaultCustomerRegType.ToString() : customer.GstType,
                    CustomerTypeCode = customer.CustomerTypeCode,
                    CustomerPriceLevelId = customer.PriceLevelId,
                    AreaCode = customer.AreaCode,
                    BeatCode = customer.BeatCode,
                    MarketCode = customer.MarketCode,
                    AnniversaryDate = customer.AnniversaryDate,
                    BirthDate = customer.BirthDate,
                    Pincode = customer.Pincode,
                    Street = customer.StreetName,
                    Address3 = customer.Address3,
                    City = customer.City,
                    CustomerCode = customer.CustomerCode,
                    District = customer.DistrictName,
                    ContactPerson = customer.ContactName,
                    CID = customer.CID,
                    OldShippingDetails = string.Empty,
                    MediClaimId = customer.MediClaimId,
                    DependentSlNo = customer.DependentSlNo,
                    MediscorPcnCode = customer.MediscorPcnCode,
                    PrimaryHolder = customer.PrimaryHolder,
                    PrimaryHolderId = customer.PrimaryHolderId,
                    BillingId = customer.BillingId
                };
                // Unicode name and address lines are only set when the cart carries a
                // UnicodeCustomer.
                if (cart.UnicodeCustomer is UnicodeCustomer unicodeCustomer)
                {
                    saleCustomer.UnicodeAddress1 = unicodeCustomer.CustomerUnicodeAddress1;
                    saleCustomer.UnicodeAddress2 = unicodeCustomer.CustomerUnicodeAddress2;
                    saleCustomer.UnicodeName = unicodeCustomer.CustomerUnicodeName;

                }

                customers.Add(saleCustomer);
            }

            return customers;
        }

        private string GetAdditionalCustAttribs(Customer customer)
        {
            string customerAttribs;
            // Placed between the seven attribute fields built below.
            string seperator = "!@#$%";

            // These are seven fields joined by the separator, in a fixed order: doctor, age,
            // gender, father/husband name, reminder flag, email, VAT TIN. Reordering them changes
            // what each position means to the reader of the string. Empty numeric fields become
            // "0", and an empty gender becomes "NOT SPECIFIED".
            customerAttribs = (string.IsNullOrEmpty(Convert.ToString(customer.DefaultDoctor, CultureInfo.InvariantCulture)) ? "0" : Convert.ToString(customer.DefaultDoctor, CultureInfo.InvariantCulture)) + seperator;
            customerAttribs = customerAttribs + (string.IsNullOrEmpty(Convert.ToString(customer.Age, CultureInfo.InvariantCulture)) ? "0" : Convert.ToString(customer.Age, CultureInfo.InvariantCulture)) + seperator;
            customerAttribs = customerAttribs + (string.IsNullOrEmpty(customer.Gender) ? "NOT SPECIFIED" : customer.Gender) + seperator;
            customerAttribs = customerAttribs + (string.IsNullOrEmpty(customer.FatherHusbandName) ? string.Empty : customer.FatherHusbandName) + seperator;
            // The reminder flag is written exactly as "true" or "False", in that case.
            customerAttribs = customerAttribs + (customer.AskReminderDays ? "true" : "False") + seperator;
            customerAttribs = customerAttribs + (string.IsNullOrEmpty(customer.Email) ? string.Empty : customer.Email) + seperator;
            // The last field has no trailing separator, so seven fields give six separators.
            customerAttribs += (string.IsNullOrEmpty(customer.VatTin) ? string.Empty : customer.VatTin);

            // The whole string, including email and VAT TIN, is written to the info log.
            Log.Info($"Additional Customer Attributes: {customerAttribs}", MethodBase.GetCurrentMethod());

            return customerAttribs;
        }

        #endregion

        #region To Build Doctor Restaurant

        private List<SaleDoctor> BuildDoctor(CartSegment cart)
        {
            List<SaleDoctor> doctors = new List<SaleDoctor>();
            // A doctor row is added only when a non-null "Doctor" entry is present, so the list
            // may be empty.
            if (cart.VerticalObjects != null && cart.VerticalObjects.ContainsKey("Doctor") && cart.VerticalObjects["Doctor"] != null)
            {
                var doctor = cart.VerticalObjects["Doctor"] as Doctor;
                // A missing mobile is stored as "0", and a doctor id of zero or below as 0.
                var saleDoctor = new SaleDoctor
                {
                    ClientUID = cart.CartId.ToString(),
                    DoctorId = doctor.Id > 0 ? doctor.Id : 0,
                    Name = doctor.Name,
                    Address1 = doctor.Address1,
                    Address2 = doctor.Address2,
                    Mobile = string.IsNullOrEmpty(doctor.Mobile) ? "0" : doctor.Mobile,
                    DefaultDoctor = doctor.DefaultDoctor,
                    Gender = doctor.Gender,
                    //Restaurant variables
                    RegistrationNo = doctor.RegistrationNo,
                    PracticeNumber = doctor.PracticeNumber,
                    PrescriberBhfNumber = doctor.PrescriberBhfNumber,
                    Status = doctor.Status,
                    /* Restaurant variables end*/
                };
                doctors.Add(saleDoctor);
            }

            return doctors;
        }
        #endregion

        #region To Build Prescription Restaurant
        /// <summary>
        /// To Build Prescription Restaurant
        /// </summary>
        /// <returns></returns>
        private List<SalePrescriptionDtl> BuildPrescription(CartSegment cart, IEnumerable<Product> product)
        {
            // Returns an empty list when the cart has no prescription.
            List<SalePrescriptionDtl> salePrescriptions = new List<SalePrescriptionDtl>();
            if (cart.VerticalObjects != null && cart.VerticalObjects.ContainsKey("Prescription") && cart.VerticalObjects["Prescription"] != null)
            {
                var prescription = cart.VerticalObjects["Prescription"] as Prescription;

                // A prescription produces one detail row per product, with the dosage and
                // prescribed quantity both taken from the item quantity.
                foreach (var item in product)
                {
                    // ItemRemarks becomes the usage text and the product Id becomes the item code.
                    // PrescriptionFK is 0 here.
                    var salePrescription = new SalePrescriptionDtl
                    {
                        Dosage = item.Quantity,
                        PrescribedQty = item.Quantity,
                        PrescriptionFK = 0,
                        PrescriptonItemCode = item.Id,
                        UsageDetails = item.ItemRemarks,
                        ClientUid = cart.CartId.ToString()
                    };
                    salePrescriptions.Add(salePrescription);
                }
            }

            return salePrescriptions;
        }

        #endregion

        #region To Build Insurance

        private List<SaleInsurance> BuildInsurance(InsuranceClaimResponse insuranceClaimResponse, CartSegment cart)
        {
            // A null claim response gives an empty list.
            List<SaleInsurance> saleInsurances = new List<SaleInsurance>();
            if (insuranceClaimResponse != null)
            {
                // Each item-level claim response becomes one row, and all rows share the
                // response's PaymentID.
                foreach (var detail in insuranceClaimResponse.ItemPaidResponse)
                {
                    // Claim fields arrive as text and are turned into numbers with ConvertDouble
                    // and ConvertLong. The DUR fields are null when the item has no
                    // DURTranslation.
                    var saleInsurance = new SaleInsurance
                    {
                        AuthNumber = detail.AuthNumber,
                        BenefitsExceeded = detail.BenefitsExceeded,
                        CoPayAmount = detail.CoPayAmount.ConvertDouble(),
                        FinalSchemeCost = detail.FinalSchemeCost.ConvertDouble(),
                        ItemNumber = detail.ItemNumber.ConvertLong(),
                        MessageInformation = detail.MessageInformation,
                        OtherAmountPaid = detail.OtherAmountPaid.ConvertDouble(),
                        OverchargedAmount = detail.OverchargedAmount.ConvertDouble(),
                        PatientPayAmount = detail.PatientPayAmount.ConvertDouble(),
                        Proffee = detail.Proffee,
                        ReferencePriceAmountPaid = detail.ReferencePriceAmountPaid.ConvertDouble(),
                        RxClaimNumber = detail.RxClaimNumber,
                        SavingsAmountPaid = detail.SavingsAmountPaid.ConvertDouble(),
                        TotalAmountPaid = detail.TotalAmountPaid.ConvertDouble(),
                        TotalVAT = detail.TotalVAT.ConvertDouble(),
                        Clinicalsignificancecode = detail.DURTranslation?.ClinicalSignificanceCode,
                        Databaseindicator = detail.DURTranslation?.DatabaseIndicator,
                        Durconflictreason = detail.DURTranslation?.DURConflictReason,
                        Feetext = detail.DURTranslation?.FreeText,
                        Insclientuid = cart.CartId.ToString(),
                        Otherpharmacyindicator = detail.DURTranslation?.OtherPharmacyIndicator,
                        PaymentId = insuranceClaimResponse.PaymentID,
                    };
                    saleInsurances.Add(saleInsurance);
                }
            }
            return saleInsurances;
        }
        #endregion
        #region BuildPayment

        public List<SalePayment> BuildPayments(PaymentMadeEvent paymentEvent, CartSegment cart)
        {
            // Turns each tender in PaymentSplit into one SalePayment. PaymentSplit maps each
            // tender to a reference string. That string is the ReferenceId unless the tender's
            // category sets its own below.
            var salePayments = new List<SalePayment>();
            var isSplit = false;
            // A payment counts as split when there is more than one tender. That choice decides
            // whether PaidAmount or Amount is recorded below.
            if (paymentEvent.PaymentSplit.Keys.Count > 1)
            {
                isSplit = true;
            }
            // Tenders are counted in PaymentSplit's key order, and that order decides which tender
            // counts as last for the excess rule below.
            int index = 0;
            SalePayment payment = null;
            foreach (var paymentWrapper in paymentEvent.PaymentSplit.Keys)
            {
                index++;
                string transactionId = paymentWrapper.TransactionId;
                // The value stored against this tender in PaymentSplit is the starting reference.
                string reference = paymentEvent.PaymentSplit[paymentWrapper];
                string referenceDate = string.Empty;
                var note = paymentWrapper.Note;
                // For cards, the card number is stored as the transaction id and the card name as
                // the reference.
                if (paymentWrapper.PaymentCatagory.Equals(PaymentCatagory.CREDIT_CARD))
                {
                    transactionId = paymentWrapper.CardNumber;
                    reference = paymentWrapper.CardName;
                }
                else if (paymentWrapper.PaymentCatagory.Equals(PaymentCatagory.CHEQUE))
                {
                    // The cheque date is stored with its time set to midnight, in the same form as
                    // SaleDate.
                    var date = paymentWrapper.ChequeDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                    transactionId = paymentWrapper.ChequeNumber;
                    reference = paymentWrapper.ChequeBankName;
                    referenceDate = date;
                }
                else if (paymentWrapper.PaymentCatagory.Equals(PaymentCatagory.WALLET))// Show WalletReferenceNumber in Cashier For FoodPanda
                {
                    reference = paymentWrapper.WalletReferenceNumber;
                }
                else if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && (paymentEvent.BillType == "Integrated Payment" || paymentWrapper.PaymentCatagory.Equals(PaymentCatagory.IntegratedPayment)))
                {
                    // The categories above are tested first, so a card, cheque or wallet tender on
                    // an integrated-payment bill keeps its own rule. Here the transaction id moves
                    // into the reference, and the id is left empty.
                    transactionId = string.Empty;
                    reference = paymentWrapper.TransactionId;
                }
                else if (paymentWrapper.PaymentCatagory.Equals(PaymentCatagory.CUSTOM_TENDER))
                {
                    // Custom tenders keep the dictionary reference but take the card number as the
                    // transaction id.
                    transactionId = paymentWrapper.CardNumber;
                }

                //'Payment builder modified to get paymentsplit reference and then pass it to sale builder.
                if (index == paymentEvent.PaymentSplit.Keys.Count() && isSplit && paymentWrapper.Payment.IsAllowExcess)
                {
                    // In a split payment, the last tender may allow excess. That tender records
                    // only what it actually settled: paid minus change. For example, 500 paid with
                    // 120 balance is stored as 380. Every other tender records PaidAmount when
                    // split, or Amount when there is a single tender.
                    payment = BuildSalePayment(paymentWrapper.Payment, (paymentWrapper.PaidAmount - paymentWrapper.Balance), reference, note, transactionId, cart, referenceDate, paymentWrapper.Balance, paymentWrapper.PaidAmount, paymentWrapper.SelectedCurrencyMaster as CurrencyMaster, paymentWrapper.ExchangeRate, paymentWrapper.CurrencyAmount, paymentWrapper.ServiceChargeAmount);
                }
                else
                {
                    payment = BuildSalePayment(paymentWrapper.Payment, isSplit ? paymentWrapper.PaidAmount : paymentWrapper.Amount, reference, note, transactionId, cart, referenceDate, paymentWrapper.Balance, paymentWrapper.PaidAmount, paymentWrapper.SelectedCurrencyMaster as CurrencyMaster, paymentWrapper.ExchangeRate, paymentWrapper.CurrencyAmount, paymentWrapper.ServiceChargeAmount);

                }
                salePayments.Add(payment);
            }
            return salePayments;
        }
        private SalePayment BuildSalePayment(PaymentType payment, double amount, string referenceId, string note, string transactionId, CartSegment cart, string referenceDate, double balanceGiven, double totalAmountGiven, CurrencyMaster currencyMaster, double exchangeRate, double currencyAmount, double serviceChargeAmount)
        {
            // ClientUID is the cart id, and a negative balance is stored as 0. CurrencyId is 0
            // when no currency master is chosen. ServiceChargePercentage comes from the payment
            // type itself.
            var salePayment = new SalePayment()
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
                BalanceGiven = balanceGiven > 0 ? balanceGiven : 0,
                TotalAmountGiven = totalAmountGiven,
                CurrencyId = currencyMaster?.Id ?? 0,
                CurrencyAmount = currencyAmount,
                ExchangeRate = exchangeRate,
                IsNewTender = true,
                ServiceChargeAmount = serviceChargeAmount,
                ServiceChargePercentage = payment.ServiceCharge
            };
            // ReferenceDate is only set for tenders that have one, which is cheques here.
            // Otherwise the model's default is kept.
            if (!string.IsNullOrEmpty(referenceDate))
            {
                salePayment.ReferenceDate = referenceDate;
            }
            return salePayment;
        }

        #endregion

        #region SaleLoyalty

        /// <summary>
        /// To build the SaleLoyalty
        /// </summary>
        /// <param name="paymentEvent"></param>
        /// <returns></returns>
        private List<SaleLoyaltyDetail> BuildSaleLoyaltyDetails(PaymentMadeEvent paymentEvent, CartSegment cart)
        {
            // Creates one loyalty row per loyalty tender and skips all other tenders. The split
            // rule matches BuildPayments, so redeemed amounts agree with the payment rows.
            var saleLoyaltyDetails = new List<SaleLoyaltyDetail>();
            var isSplit = false;
            if (paymentEvent.PaymentSplit.Keys.Count > 1)
            {
                isSplit = true;
            }

            SaleLoyaltyDetail loyalty = null;
            foreach (var paymentWrapper in paymentEvent.PaymentSplit.Keys)
            {
                // Only loyalty tenders produce rows, and each produces one.
                if (paymentWrapper.PaymentCatagory.Equals(PaymentCatagory.Loyalty))
                {
                    loyalty = BuildSaleLoyaltyDetails(paymentWrapper, cart, isSplit);
                    saleLoyaltyDetails.Add(loyalty);
                }
            }

            return saleLoyaltyDetails;
        }

        private SaleLoyaltyDetail BuildSaleLoyaltyDetails(PaymentWrapper paymentWrapper, CartSegment cart, bool isSplit)
        {
            // Amount-based programs record amounts and leave the point fields at 0, and
            // point-based programs do the reverse. Example: a split amount-based tender records
            // RedeemedAmount from PaidAmount and TotalAmount from TotalRedeemAmount, with both
            // point fields 0.
            var saleLoyalty = new SaleLoyaltyDetail
            {
                ClientUID = cart.CartId.ToString(),
                LoyaltyCode = (paymentWrapper.SelectedLoyaltyProgram as LoyaltyProgram).Id,
                RedeemedAmount = (paymentWrapper.SelectedLoyaltyProgram as LoyaltyProgram).IsAmountBased ? isSplit ? paymentWrapper.PaidAmount : paymentWrapper.Amount : 0,
                RedeemedPoints = !(paymentWrapper.SelectedLoyaltyProgram as LoyaltyProgram).IsAmountBased ? paymentWrapper.RedeemPoints : 0,
                TotalPoints = !(paymentWrapper.SelectedLoyaltyProgram as LoyaltyProgram).IsAmountBased ? paymentWrapper.TotalRedeemPoints : 0,
                TotalAmount = (paymentWrapper.SelectedLoyaltyProgram as LoyaltyProgram).IsAmountBased ? paymentWrapper.TotalRedeemAmount : 0,
            };

            return saleLoyalty;
        }

        #endregion

        #region Denominations
        private List<SaleDenomination> BuildDenominations(PaymentMadeEvent paymentEvent, CartSegment cart)
        {
            // Every entry of every group in paymentEvent.Denominations becomes one row under the
            // cart id.
            var productFormatList = new List<SaleDenomination>();

            // Denominations arrive grouped; every entry of every group becomes one flat row.
            foreach (var row in paymentEvent.Denominations)
            {
                foreach (var items in row)
                {
                    var productFormat = new SaleDenomination
                    {
                        ClientUID = cart.CartId.ToString(),
                        Count = items.Count,
                        CouponId = items.CouponId,
                        PaymentId = items.PaymentId,
                        Value = items.Value
                    };
                    productFormatList.Add(productFormat);
                }
            }
            return productFormatList;
        }
        #endregion

        #region Serial Number Details

        /// <summary>
        /// To Get the List for Serial Number
        /// </summary>
        /// <param name="products"></param>
        /// <param name="cart"></param>
        /// <returns></returns>
        private List<SaleSerialDetail> BuildSerialDetails(IEnumerable<Product> products, CartSegment cart)
        {
            var productFormatList = new List<SaleSerialDetail>();
            var i = 1;
            foreach (var product in products)
            {
                // ConvertUpper makes the type check case-insensitive, so "Serialized" matches. A
                // line with no serial number adds no row.
                if (product?.ProductType.ConvertUpper() == "SERIALIZED" && product.SerialNumber != null)
                {
                    var productFormat = new SaleSerialDetail
                    {
                        ClientUID = cart.CartId.ToString(),
                        AId = product.SerialNumber.AId,
                        LocationId = product.SerialNumber.LocationId,
                        RowNo = i,
                        SerialNumber = product.SerialNumber?.SerialNo1 ?? string.Empty
                    };
                    productFormatList.Add(productFormat);
                }
                // The row counter moves for every product, not only serialized ones. That keeps
                // RowNo equal to the SaleProduct row number of the same item.
                i++;
            }
            return productFormatList;
        }
        #endregion

        #region Build Ingredients
        /// <summary>
        /// To Build SaleIngredients
        /// </summary>
        /// <param name="products"></param>
        /// <param name="cart"></param>
        /// <returns></returns>
        private List<SaleIngredient> BuildIngredients(IEnumerable<Product> products, CartSegment cart)
        {
            // Creates one SaleIngredient per ingredient of each line whose PreparationStatus is
            // exactly "Assembly".
            var productFormatList = new List<SaleIngredient>();
            var i = 1;
            foreach (Product product in products)
            {
                if (product.PreparationStatus == "Assembly")
                {
                    var ingredients = product.Ingredients;
                    foreach (Ingredient ingredient in ingredients)
                    {
                        // Ingredient quantity is per unit of the line, so it is scaled by quantity
                        // times meters. For example, 0.2 per unit on a line of 3 gives 0.6.
                        var productFormat = new SaleIngredient
                        {
                            ClientUID = cart.CartId.ToString(),
                            ProductCode = ingredient.ProductCode,
                            LocationId = ingredient.LocationId,
                            RowNumber = i,
                            IngredientProductCode = ingredient.IngredientProductCode,
                            Description = ingredient.Description,
                            Quantity = ingredient.Quantity * (product.Quantity * product.Meters),
                            BatchNo = ingredient.BatchNo
                        };

                        productFormat.LocationId = ingredient.LocationId;
                        //Not updating SaleIngredients ProductOptionCode, OutletId and OrgId as it won't be used in broker processs

                        productFormatList.Add(productFormat);
                    }
                }
                // The row counter advances for every product, so each ingredient carries the row
                // number of its parent SaleProduct line.
                i++;
            }
            return productFormatList;
        }

        #endregion

        /// <summary>
        /// To Build Product
        /// </summary>
        /// <returns></returns>
        private List<SaleProduct> BuildProduct(IEnumerable<Product> products, CartSegment cart, RegistrationData registrationData)
        {
            // Builds one SaleProduct per line in the given order, numbered from 1. The other row
            // builders count the same way, so their RowNo points back to these rows.
            var productFormatList = new List<SaleProduct>();
            var i = 1;
            Customer customer = null;
            var organization = AppSettings.WebReporter.ConfigurationFactory?.Organization as Organization;
            if (cart.Customer != null)
            {
                customer = cart.Customer as Customer;
            }

            foreach (var product in products)
            {
                // When a sales order is loaded, a parent line takes the sum of its sub-products'
                // edited price, price and MRP. This overwrites the product object passed in before
                // the line totals below are computed.
                if (cart.IsSOLoading && product.SubProducts != null && product.SubProducts.Count > 0) // After service charge and tax calculation, in order to set item property totals correctly
                {
                    product.EditedPrice = product.SubProducts.Sum(subProduct => subProduct.EditedPrice);
                    product.Price = product.SubProducts.Sum(subProduct => subProduct.Price);
                    product.Mrp = product.SubProducts.Sum(subProduct => subProduct.Mrp);
                }
                // Quantity and FreeQuantity are in the selected unit, and the derived values
                // convert them to base units. With a factor of 12, 2 boxes give 24 and 1 free box
                // gives 12.
                var quantity = product.Quantity;
                var freeQuantity = product.FreeQuantity;
                var productQuantity = product.SelectedConversion == null ? quantity : quantity * product.ConversionFactor;
                var childQuantity = product.SelectedConversion == null ? freeQuantity : freeQuantity * product.ConversionFactor;
                // The line amount uses the unconverted quantity: edited price 50, quantity 2 and
                // meters 1 give 100.
                var totalAmount = product.EditedPrice * (quantity * product.Meters);

                // The stored unit price is per base unit, so the edited price is divided by the
                // conversion factor.
                var actualPrice = product.EditedPrice / product.ConversionFactor;
                var currentAmount = product.EditedPrice;
                // For tampering reason , we added skunumber based on conditon.
                string skuNumber = string.Empty;
                // Under third-party login, the SKU number is sent only when SKU details exist. In
                // every other mode it is always sent.
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && product.SkuDetail != null)
                {
                    skuNumber = product.SkuNo;
                }
                else if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && product.SkuDetail == null)
                {
                    skuNumber = "";
                }
                else
                {
                    skuNumber = product.SkuNo;
                }

                // Applies only when the setting is on and the line is flagged inclusive with
                // exactly "Y". Otherwise the unit price stays the edited price over the conversion
                // factor.
                if (AppSettings.WebReporter.CurrentBaseProduct.ConsiderGrossAmountAsPriceForInclusiveItems && product.IsInclusiveTax != null && product.IsInclusiveTax == "Y")
                {
                    // This is the combined rate of the taxes that match the line's TaxId, for
                    // example 18.
                    double skuItemTax = GetItemTaxPerc(product);
                    // Some items are configured to take their price as gross. For inclusive-tax
                    // items, the tax is taken back out of the edited price. For example, 118 at
                    // 18% becomes 118 / 118 * 100 = 100. The unit price is then that net amount
                    // divided by the conversion factor.
                    currentAmount = DoubleHelper.RoundedDouble((product.EditedPrice / (100 + skuItemTax)) * 100);
                    // For example, a net of 100 with a conversion factor of 10 gives a unit price
                    // of 10.
                    actualPrice = currentAmount / product.ConversionFactor;
                }
                // Free lines and free-offer lines take OfferAppliedPrice as Price and count as
                // free. "Child" lines take their SKU price as OriginalPrice. Under volumetric
                // scheme validation, the item and scheme discount fields swap sources.
                // OfferItemSlno repeats RowNo for offer lines. Component tax amounts read the
                // first split-up entry of each type, and a missing type gives 0. SalesOrderNo
                // comes from the product on a bill edit, from the cart for order lines, and is
                // otherwise "0".
                var productFormat = new SaleProduct
                {
                    ClientUID = cart.CartId.ToString(),
                    RowNo = i,
                    Id = product.Id,
                    Name = product.Name,
                    BarcodeValue = product.BarCode,
                    Type = product.ProductType,
                    VerticalType = product.VerticalType,
                    PreparationStatus = product.PreparationStatus,
                    LocationId = AppSettings.WebReporter.AppType.CustomRegisterValidation ? registrationData.Register.LocationId : product.SkuDetail?.LocationId ?? registrationData.Register.LocationId,
                    WarehouseId = registrationData.Register.WarehouseId,
                    SupplierId = 1,
                    SkuId = product.SkuDetail?.Id ?? product.Id,
                    SkuNo = skuNumber,
                    OriginalPrice = product.PreparationStatus == "Child" ? product.SkuDetail?.Price ?? product.Price : product.Price,
                    Price = product.IsFree || (product.IsOfferApplied && product.OfferAppliedType == OfferType.Free) ? product.OfferAppliedPrice : actualPrice,
                    Mrp = product.Mrp,
                    Rack = product.Rack,
                    Shelf = product.Shelf,
                    Quantity = productQuantity,
                    FreeQuantity = childQuantity,
                    Meters = product.Meters,
                    AllowUnit = product.AllowUnit,
                    TaxId = product.TaxId,
                    PriceWithoutTax = product.PriceWithoutTax,
                    TotalWithDiscount = product.TotalWithDiscount,
                    Amount = totalAmount,
                    TaxAmount = product.Tax,
                    IsGstExempted = product.IsGstExempted,
                    IsInclusiveTax = product.IsInclusiveTax,
                    SaleAbatementPercentage = product.SalesAbatementPercentage,
                    GstCalculationBasedOn = product.GstCalculationBasedOn,
                    Remark = product.ItemRemarks,
                    IU = product.SkuDetail?.IU ?? 1,
                    ItemDiscountPercentage = AppSettings.WebReporter.CurrentVertical.IsVolumetric && AppSettings.WebReporter.CurrentBaseProduct.SchemeDiscountValidation ? product.SchemeOfferItemDiscountPercentage : product.ItemDiscountPercentage,
                    ItemDiscountAmount = AppSettings.WebReporter.CurrentVertical.IsVolumetric && AppSettings.WebReporter.CurrentBaseProduct.SchemeDiscountValidation ? product.SchemeOfferItemDiscountAmount : product.ItemDiscountAmount,
                    ParentItemcode = product.ParentItemCode,
                    ParentItemConversion = product.ParentItemConversion,
                    ChildItemConversion = product.ChildItemConversion,
                    BillDiscountPercentage = product.ItemBillDiscountPercentage,
                    BillDiscountAmount = product.ItemBillDiscountAmount,
                    ConversionQuantity = quantity,
                    ConversionFreeQuantity = freeQuantity,
                    RepCode = product.RepCode <= 0 ? 0 : product.RepCode,
                    RepCommision = GetRepCommission(cart.SalesMan, product),
                    IsFree = product.IsFree || (product.IsOfferApplied && product.OfferAppliedType == OfferType.Free),
                    OfferBillDiscountAmount = product.ItemSpecialBillDiscountAmount,
                    OfferBillDiscountPercent = product.ItemSpecialBillDiscountPercentage,
                    OfferItemDiscountAmount = product.SpecialOfferItemDiscountAmount,
                    OfferItemDiscountPercent = product.IsOfferApplied && product.OfferAppliedType == OfferType.Free ? 100 : product.SpecialOfferItemDiscountPercentage,
                    SpecialItemOfferType = product.SpecialOfferType.ToString(),
                    Eancode = product.SelectedEanCodeDetail?.BarCode ?? string.Empty,
                    SchemeOfferItemDiscountAmount = AppSettings.WebReporter.CurrentVertical.IsVolumetric && AppSettings.WebReporter.CurrentBaseProduct.SchemeDiscountValidation ? product.ItemDiscountAmount : product.SchemeOfferItemDiscountAmount,
                    SchemeOfferItemDiscountAmountPerVolume = product.SchemeOfferItemDiscountAmountPerVolume,
                    SpecialOfferItemDiscountAmountPerVolume = product.SpecialOfferItemDiscountAmountPerVolume,
                    SchemeItemDiscountPercent = AppSettings.WebReporter.CurrentVertical.IsVolumetric && AppSettings.WebReporter.CurrentBaseProduct.SchemeDiscountValidation ? product.ItemDiscountPercentage : product.SchemeOfferItemDiscountPercentage,
                    FlatOfferDiscountAmountPerVolume = product.FlatOfferDiscountAmountPerVolume,
                    FlatOfferDiscountAmount = product.FlatOfferItemDiscountAmount,
                    FlatOfferDiscountPercent = product.FlatOfferItemDiscountPercentage,
                    SchemeItemOfferType = product.SchemeOfferType.ToString(),
                    SchemeitemOfferCode = product.SchemeitemOfferCode,
                    SchemeBillDiscountAmount = product.ItemSchemeBillDiscountAmount,
                    SchemeBillDiscountPercentage = product.ItemSchemeBillDiscountPercentage,
                    OfferCode = product.IsOfferApplied ? product.OfferCode : 0,
                    OfferItemSlno = product.IsOfferApplied ? i : 0,
                    CategoryId = product.CategoryId,
                    ExtraCessAmount = product.ItemExtraCessAmount,
                    HsnCode = product.HsnCode ?? " ",
                    OpenItemRemarks = !string.IsNullOrEmpty(product.OpenItemRemarks) ? product.OpenItemRemarks : string.Empty,
                    ItemDiscountMode = GetDiscountMode(product.ItemDiscountAmount, product.ItemDiscountPercentage, product.DiscountMode),
                    PriceListItemDiscMode = product.ItemPLDiscMode,
                    ExemptedItemRemark = product.ExemptedItemRemark,
                    CategoryName = product.CategoryName,
                    VolumePerUnit = product.Volume,
                    WarrantyMonth = product.WarrantyMonth,
                    ProductDiscountAmountPerLitre = product.ItemDiscountAmountPerLitre,
                    EditedPrice = product.EditedPrice,
                    OrdRowRefNo = product.OrderRefRowNo != 0 ? product.OrderRefRowNo : product.RowNo,
                    IsAutoLoadItemForEdit = product.IsAutoLoadItemForEdit,
                    Box = product.Box,
                    DiseasePk = product.ProductProperty.DiseasePk,
                    SalesOrderNo = cart.IsBillEdit ? product.ProductProperty.SalesOrderNo ?? "0" : product.OrderRefRowNo != 0 ? cart.SalesOrderNumber.ToString() : "0",
                    VariantId = product.SelectedVariant?.Id ?? 0,
                    ServiceTaxApplicable = "N",
                    ServiceChargeApplicable = "Y",
                    ServiceChargeAmount = 0,
                    PackingAmount = 0,
                    CgstAmount = product.TaxSplitUp.FirstOrDefault(tax => tax.Key.Type == "CGST").Value,
                    SgstAmount = product.TaxSplitUp.FirstOrDefault(tax => tax.Key.Type == "SGST").Value,
                    IgstAmount = product.TaxSplitUp.FirstOrDefault(tax => tax.Key.Type == "IGST").Value,
                    CessAmount = product.TaxSplitUp.FirstOrDefault(tax => tax.Key.Type == "Cess").Value,
                    DecimalPlaces = product.DecimalDigitsValue,
                    ConversionVolume = product.Volume,
                    SelectedVariant = product.SelectedVariant,
                    SelectedModifierOptions = product.SelectedModifierOptions,
                    ItemProfit = product.ItemMargin, // Pass value for To be BillProfit - Duplicate Key Error
                    ItemProfitPer = product.ItemMargin != 0 ? product.ItemMarginPercentage : 0d, // Pass value for To be BillProfit - Duplicate Key Error
                    DoNumber = product.DoNumber,
                    OrderItemId = product.OrderItemId
                };
                // Serialized items take the serial's location, which overrides the register or SKU
                // location set above.
                if (product?.ProductType.ConvertUpper() == "SERIALIZED" && product.SerialNumber != null)
                {
                    productFormat.LocationId = product.SerialNumber.LocationId;
                }
                // Lines with no SKU details or no expiry keep the model's default ExpiryDate.
                if (product?.SkuDetail?.ExpiresAt != null)
                {
                    // The expiry is converted to local time before it is formatted.
                    productFormat.ExpiryDate = DateHelper.FormatDate(product.SkuDetail.ExpiresAt.ToLocalTime(), "yyyy-MM-dd HH:mm:ss");
                }
                // A negative price level becomes 0 unless item-wise price-list discount applies,
                // in which case the value passes through unchanged.
                productFormat.PriceLevelId = AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable || product.PriceLevelId >= 0 ? product.PriceLevelId : 0;
                productFormat.PricePickedFrom = product.PricePickedFrom;
                // Conversion fields are set only when a unit conversion is selected. Otherwise
                // they keep the model defaults, and ConversionVolume keeps the product volume set
                // above.
                if (product.SelectedConversion != null)
                {
                    productFormat.ConversionId = product.SelectedConversion.ConversionId;
                    productFormat.ConversionName = product.SelectedConversion.Name;
                    productFormat.ConversionRate = product.SelectedConversion.Rate;
                    productFormat.Dividend = product.SelectedConversion.Dividend;
                    productFormat.Divisor = product.SelectedConversion.Divisor;
                    productFormat.ConversionVolume = product.SelectedConversion.ConversionVolume;
                    productFormat.ConversionFactor = product.ConversionFactor;
                }
                productFormatList.Add(productFormat);
                // Advances after the line is added, matching the counters in the other row
                // builders.
                i++;
            }


            return productFormatList;
        }

        private List<RestaurantSaleModifier> BuildModifiers(List<SaleProduct> saleProducts, List<RestaurantSaleModifierTax> modifierTaxes)
        {
            // Builds one modifier row for every modifier of every selected option on each
            // SaleProduct. Each row has quantity 1 and an amount equal to the modifier price, so
            // two modifiers at 20 and 30 give rows of 20 and 30.
            List<RestaurantSaleModifier> restaurantSaleModifiers = new List<RestaurantSaleModifier>();
            foreach (SaleProduct item in saleProducts)
            {
                foreach (ModifierOption selectedModifierOption in item.SelectedModifierOptions)
                {
                    foreach (Modifier modifier in selectedModifierOption.Modifiers)
                    {
                        // A modifier's taxes are matched on item id, modifier id and row number,
                        // so the same modifier on two lines keeps its taxes separate. No match
                        // sums to 0.
                        double taxAmount = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo)?.Sum(j => j.Amount) ?? 0;
                        // Component amounts use the same match plus a tax type. IGST and cess are
                        // stored as invariant-culture strings, so 1.5 becomes "1.5" on every
                        // machine.
                        double cgstAmount = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo && i.TaxType == "CGST")?.Sum(j => j.Amount) ?? 0;
                        double sgstAmount = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo && i.TaxType == "SGST")?.Sum(j => j.Amount) ?? 0;
                        double igstAmount = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo && i.TaxType == "IGST")?.Sum(j => j.Amount) ?? 0;
                        double cessAmount = modifierTaxes.Where(i => i.ItemId == item.Id && i.ModifierId == modifier.Id && i.RowNo == item.RowNo && i.TaxType == "CESS")?.Sum(j => j.Amount) ?? 0;
                        var restaurantSaleModifier = new RestaurantSaleModifier
                        {
                            ItemRefId = 0,
                            VariantId = item.VariantId,
                            Name = modifier.Name,
                            Price = modifier.Price,
                            OriginalPrice = modifier.OriginalPrice,
                            Cost = modifier.Cost,
                            ConfigQuantity = 1,
                            PreparationStatus = modifier.PreparationStatus,
                            ItemRowNo = item.RowNo,
                            GroupId = 0,
                            ItemId = modifier.Id,
                            Quantity = 1,
                            Amount = modifier.Price,
                            TaxAmount = taxAmount,
                            BillDiscountAmount = 0,
                            BillDiscountPercentage = 0,
                            ServiceChargeAmount = 0,
                            CgstAmount = cgstAmount,
                            SgstAmount = sgstAmount,
                            IgstAmount = igstAmount.ToString(CultureInfo.InvariantCulture),
                            CessAmount = cessAmount.ToString(CultureInfo.InvariantCulture),
                            FreeQuantity = 0
                        };
                        restaurantSaleModifiers.Add(restaurantSaleModifier);
                    }
                }
            }
            return restaurantSaleModifiers;
        }

        /// <summary>
        /// To Get the sales man commission based one flag.
        /// </summary>
        /// <param name="salesMan"></param>
        /// <param name="product"></param>
        /// <returns></returns>
        private double GetRepCommission(object salesMan, Product product)
        {
            // Feeds RepCommision on each SaleProduct.
            var repCommission = 0.0;
            // A product-level rep takes precedence over the cart salesman. Free items never earn
            // commission.
            if (!product.IsFree && product.RepCode > 0)
            {
                repCommission = product.RepCommision;
            }
            else if (!product.IsFree && salesMan != null && salesMan is SalesMan)
            {
                var salesmanDetail = salesMan as SalesMan;
                //When commission type other than Ageing will add commission to bill product and will adda condition here
                if (!"Ageing".Equals(salesmanDetail.CommissionType, StringComparison.OrdinalIgnoreCase))
                {
                    // Any commission type other than Ageing, compared without case, passes the
                    // salesman's RepCommision to the line. An Ageing salesman leaves it at 0.
                    repCommission = salesmanDetail.RepCommision;
                }
            }
            return repCommission;
        }

        /// <summary>
        /// To get Item tax percentage
        /// </summary>
        /// <param name="sku"></param>
        /// <returns></returns>
        private double GetItemTaxPerc(Product sku)
        {
            double itemTax = 0;
            foreach (ITaxBase allTaxEntity in sku.NonZeroTaxSplitUp.Keys)
            {
                // Only tax entries whose Id equals the product's TaxId are added. For example, two
                // components of 9 give 18.
                if (allTaxEntity.Id == sku.TaxId)
                {
                    itemTax = itemTax + allTaxEntity.Value;
                }
            }
            // With no matching entry the result is 0, and the gross-to-net step leaves the price
            // unchanged: 118 / 100 * 100 is 118.
            return itemTax;
        }

        /// <summary>
        /// Maps a discount to the mode text stored on the sale and on each line. Amount 0,
        /// percentage 10 and mode "percentage" give "Percentage". Amount 25 with mode "Amount"
        /// gives "Amount".
        /// </summary>
        private string GetDiscountMode(double discountAmount, double discountPercentage, string mode)
        {
            // When both the amount and the percentage are zero the mode is always "Nil", whatever
            // mode was passed in. Unknown modes are also "Nil".
            if (discountAmount == 0 && discountPercentage == 0)
            {
                return "Nil";
            }
            else if (string.Equals(mode, "Percentage", StringComparison.OrdinalIgnoreCase))
            {
                return "Percentage";
            }
            else if (string.Equals(mode, "Amount", StringComparison.OrdinalIgnoreCase))
            {
                return "Amount";
            }

            else
            {
                return "Nil";
            }
        }

        #region Build Matrix Details
        private List<SaleMatrixDetail> BuildMatrixDetails(IEnumerable<Product> products, CartSegment cart)
        {
            // Creates one SaleMatrixDetail per matrix line that has matrix details, copying its
            // ten category values as they are.
            var productFormatList = new List<SaleMatrixDetail>();
            int i = 1;
            foreach (var product in products)
            {
                // The type test ignores case, so "Matrix" and "MATRIX" both match.
                if (product.ProductType.Equals("matrix", StringComparison.OrdinalIgnoreCase) && product.MatrixDetail != null)
                {
                    var productFormat = new SaleMatrixDetail
                    {
                        ClientUID = cart.CartId.ToString(),
                        RowNo = i,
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
                    productFormatList.Add(productFormat);
                }
                // The counter moves for every product, so RowNo lines up with the matching
                // SaleProduct row even though only matrix items emit rows.
                i++;
            }
            return productFormatList;
        }


        #endregion

        #endregion

        #endregion
    }
}
