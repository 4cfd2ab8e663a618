/*
 * Turns a cart, its products and a payment event into one database sales order ready to be saved.
 * GetSaleOrderBuilderAsync fills the order in a single object initializer, calling the private
 * builders for customer, line details, prescriptions, payments and taxes. It then applies
 * edit-mode keys and the delivery mode, and finally derives the two tax summaries from the tax
 * lists already on the order. Company, division, location, register and tax type are read from
 * AppSettings.WebReporter on each call. Any exception is logged and returned on the
 * OperationResult instead of a result.
 */
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain;
    using Evvevo.POS.Core.Domain.Interfaces;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Builder class for sales order.
    /// </summary>
    public class SalesOrderBuilder
    {
        /// <summary>
        /// Get sales order with mandatory segment.
        /// </summary>
        /// <param name="cart">Current cart</param>
        /// <param name="products">Current products</param>
        /// <param name="paymentEvent">Payment Info</param>
        /// <param name="registrationData">Registration data</param>
        /// <param name="session">Session</param>
        /// <param name="token">Token</param>
        /// <returns>Sales Order.</returns>
        public virtual async Task<OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.SalesOrder>> GetSaleOrderBuilderAsync(
            CartSegment cart,
            IEnumerable<Product> products,
            Evvevo.POS.CoreHelper.HelperModels.PaymentMadeEvent paymentEvent,
            RegistrationData registrationData,
            Session session,
            CancellationToken token)
        {
            Evvevo.POS.CoreHelper.DataBase.Models.SalesOrder salesOrderCart;
            DeliveryMode deliveryModeCart;
            // Both paths return this object: on success Result holds the order, and on failure
            // InternalException is set and Result is left unassigned.
            var result = new OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.SalesOrder>();
            try
            {
                // Today's local date in invariant year-month-day form plus a fixed midnight time
                // part, so the order date never carries the time of sale. The same string is also
                // handed to BuildPrescriptionMasters.
                string date = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                // Initializer assignments run in source order, so BuildSalesOrderDetails writes
                // RowId onto each product before BuildPrescriptionMasters reads it.
                // CalculateOfferAmount runs twice over the same products, and BillOfferTotalAmount
                // is BillOfferAmount plus OfferAmount. With a cart offer on a 50 bill discount and
                // item offers worth 30, that gives 50, 30 and 80. Without a cart offer, the bill
                // offer fields are 0 while BillDiscountAmount still carries the discount. CustCode
                // and RepCode fall back to 0 when there is no customer, a non-positive customer
                // id, or no SalesMan.
                var salesOrder = new Evvevo.POS.CoreHelper.DataBase.Models.SalesOrder
                {
                    ClientUID = cart.CartId.ToString(),

                    Type = "SO",

                    RoundOff = cart.RoundOffAmount,

                    OrderDate = date,

                    OrderAmount = cart.TotalAmount,

                    NumberOfItems = cart.TotalProduct,

                    Customers = BuildCustomer(cart),

                    CustInfo = this.BuildCustomerInfo(cart),

                    CompanyId = AppSettings.WebReporter.CompanyId,

                    DivisionId = AppSettings.WebReporter.DivisionId,

                    LocationId = StringHelper.ToInt(AppSettings.WebReporter.LocationId, 0),

                    CounterCode = AppSettings.WebReporter.RegisterName,

                    CustCode = (cart?.Customer == null) ? 0 : (cart.Customer as Customer).Id > 0 ? (cart.Customer as Customer).Id : 0,

                    RepCode = (cart.SalesMan != null && cart.SalesMan is SalesMan) ? (cart.SalesMan as SalesMan).UserId : 0,

                    SalesManName = (cart.SalesMan != null && cart.SalesMan is SalesMan) ? (cart.SalesMan as SalesMan).Name : string.Empty,

                    UserId = AppSettings.WebReporter.UserName,

                    TotalTaxAmount = cart.TotalTaxAmount,

                    SalesOrderDetails = this.BuildSalesOrderDetails(cart, products),

                    DoctorCode = this.GetDoctorCode(cart),

                    PrescriptionMasters = this.BuildPrescriptionMasters(cart, products, date),

                    ChannelCode = cart.CurrentChannel,

                    AdvanceAmount = cart.AdvanceAmount,

                    Payments = BuildPayments(paymentEvent),

                    Taxes = this.BuildTaxes(cart),

                    ProductTaxes = this.BuildProductTaxes(products, cart),

                    Organization = AppSettings.WebReporter.ConfigurationFactory?.Organization,

                    DeliveryAmount = cart.DeliveryCharge,

                    PackingAmount = cart.PackingCharge,

                    FreightAmount = cart.FreightCharges,

                    MiscellaneousAmount = cart.MiscCharges,

                    BillDiscountAmount = cart.TotalBillDiscountAmount,

                    BillDiscountPercent = cart.BillDiscountPercentage,

                    BillOfferTotalAmount = (cart.IsOfferApplied ? cart.TotalBillDiscountAmount : 0) + this.CalculateOfferAmount(products),

                    BillOfferPercentage = cart.IsOfferApplied ? cart.BillDiscountPercentage : 0,

                    OrderPk = cart.SalesOrderPk,

                    OfferAmount = this.CalculateOfferAmount(products),

                    BillOfferAmount = cart.IsOfferApplied ? cart.TotalBillDiscountAmount : 0,

                    OfferCode = Convert.ToDouble(cart.OfferCode)
                };

                // When editing, the order number and key of the order stored on the cart replace
                // the OrderPk taken from cart.SalesOrderPk. If that stored detail is not a
                // SalesOrder, the cart value stays.
                if (cart.IsEditMode && cart.SalesOrderDetail != null)
                {
                    if ((salesOrderCart = cart.SalesOrderDetail as Evvevo.POS.CoreHelper.DataBase.Models.SalesOrder) != null)
                    {
                        salesOrder.OrderNo = salesOrderCart.OrderNo;
                        salesOrder.OrderPk = salesOrderCart.OrderPk;
                    }
                }

                // Delivery fields are set only when the cart holds the concrete DeliveryMode type,
                // otherwise they keep their defaults.
                if (cart.DeliveryMode != null)
                {
                    if ((deliveryModeCart = cart.DeliveryMode as DeliveryMode) != null)
                    {
                        salesOrder.DeliveryMode = deliveryModeCart.Id;
                        salesOrder.DeliveryName = deliveryModeCart.DeliveryModeName;
                    }
                }

                // These run after the initializer because they read the Taxes and ProductTaxes
                // lists it just built. ToList gives the List type whose FindAll the summary
                // builders use.
                salesOrder.TotalSaleTaxSummary = this.BuildTotalSaleTaxSummary(salesOrder.Taxes?.ToList(), AppSettings.WebReporter.ConfigurationFactory.TaxType);
                salesOrder.SaleTaxSummary = this.BuildSaleTaxSummary(salesOrder.ProductTaxes?.ToList(), AppSettings.WebReporter.ConfigurationFactory.TaxType);
                result.Result = salesOrder;
                return result;
            }
            catch (Exception ex)
            {
                // Wraps the failure with the generic POS error code at ERROR severity. The
                // positional flags are passed exactly as shown.
                InternalException internalException = ExceptionHandler.Exception(
                    ex,
                    string.Empty,
                    "",
                    "",
                    "",
                    InternalExceptionType.Common,
                    ErrorCode.PosGenericCode,
                    ExceptionType.ERROR,
                    true,
                    false,
                    false,
                    false,
                    false);
                // The exception is logged here and also handed back, so callers must check
                // InternalException rather than expect a throw.
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Build Sales tax summary object
        /// </summary>
        /// <param name="saleTaxes">Sales taxes</param>
        /// <param name="taxType">Tax Type</param>
        /// <returns>Sales tax summary</returns>
        private List<SaleTaxSummary> BuildSaleTaxSummary(List<Evvevo.POS.CoreHelper.DataBase.Models.SaleProductTax> saleTaxes, string taxType)
        {
            // Rows are produced only for GST. Any other tax type, or a null list, returns an empty
            // list.
            List<SaleTaxSummary> summaryList = new List<SaleTaxSummary>();
            if (taxType == "GST" && saleTaxes != null)
            {
                // Groups product tax rows by rate value, so rows from different products at the
                // same rate share one summary row. For example, CGST 9 and SGST 9 rows both fall
                // into the group for 9, and an IGST 18 row forms its own group.
                var grpTaxes = saleTaxes != null ? saleTaxes.GroupBy(x => x.Value) : null;

                foreach (var grp in grpTaxes)
                {
                    var grpData = grp != null ? grp.ToList() : null;
                    // In the group for 9, take product A with a CGST row (amount 45, goods 500)
                    // and an SGST row (amount 45, goods 500). That gives TotalCGSTAmount 45,
                    // TotalSGSTAmount 45, TotalTaxAmount 90 and TotalPriceWithoutTax 500.
                    // TotalTaxPercentage is 18, summed from the first product's rows only, and
                    // CGSTPercentage and SGSTPercentage take the first matching row's rate.
                    if (grpData != null)
                    {
                        // Price without tax and single-quantity goods amount are taken from CGST
                        // and IGST rows only, so each product line counts once.
                        SaleTaxSummary saleTaxItem = new SaleTaxSummary
                        {
                            TotalCGSTAmount = grpData.FindAll(i => i.Type == "CGST").Sum(j => j.Amount),
                            TotalSGSTAmount = grpData.FindAll(i => i.Type == "SGST").Sum(j => j.Amount),
                            TotalIGSTAmount = grpData.FindAll(i => i.Type == "IGST").Sum(j => j.Amount),
                            TotalCalamityCessAmount = grpData.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0,
                            TotalCessAmount = grpData.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0,
                            TotalTaxAmount = grpData.Sum(j => j.Amount),
                            TotalPriceWithoutTax = grpData.FindAll(i => i.Type == "CGST" || i.Type == "IGST").Sum(i => i.GoodsAmount),
                            GoodsAmountForSingleQty = grpData.FindAll(i => i.Type == "CGST" || i.Type == "IGST").Sum(i => i.GoodsAmountForSingleQty),
                            TaxType = taxType,
                            TotalTaxPercentage = grpData.GroupBy(i => i.ProductId).FirstOrDefault()?.Sum(j => j.Value) ?? 0,
                            CGSTPercentage = grpData.FindAll(i => i.Type == "CGST")?.FirstOrDefault()?.Value ?? 0,
                            SGSTPercentage = grpData.FindAll(i => i.Type == "SGST")?.FirstOrDefault()?.Value ?? 0,
                            IGSTPercentage = grpData.FindAll(i => i.Type == "IGST")?.FirstOrDefault()?.Value ?? 0,
                        };
                        summaryList.Add(saleTaxItem);
                    }
                }
            }

            return summaryList;
        }

        /// <summary>
        /// Build product level tax object
        /// </summary>
        /// <param name="products">List of product</param>
        /// <param name="cart">Cart</param>
        /// <returns>List of sale product tax</returns>
        private List<Evvevo.POS.CoreHelper.DataBase.Models.SaleProductTax> BuildProductTaxes(IEnumerable<Product> products, CartSegment cart)
        {
            // Emits tax rows for every top-level product and then for each of its sub-products.
            // RowNo runs as one flat sequence, so P1 with two sub-products followed by P2 gets
            // rows 1, 2, 3 and 4. Kit parents are numbered too, unlike the detail lines.
            var saleProductTaxes = new List<Evvevo.POS.CoreHelper.DataBase.Models.SaleProductTax>();
            var rowNum = 1;
            foreach (var product in products)
            {
                // Effective quantity is pieces times length, for example 2 pieces of 1.5 meters
                // gives 3. It becomes the divisor for the per-unit goods amount.
                var quantity = product.Quantity * product.Meters;

                // Only the non-zero tax split is used, so zero-rate components produce no tax
                // rows.
                var taxSplitUp = product.NonZeroTaxSplitUp;
                var goodsSplitUp = product.GoodsSplitUp;
                var subTaxArr = new List<Evvevo.POS.CoreHelper.DataBase.Models.SaleProductTax>();
                subTaxArr.AddRange(this.GetSaleProductTaxList(quantity, taxSplitUp, product, goodsSplitUp, rowNum));

                saleProductTaxes.AddRange(subTaxArr);
                rowNum += 1;

                // When a product has sub-products this loop walks those sub-products and adds
                // their taxes to the result, each with its own row number.
                if (product.SubProducts != null && product.SubProducts.Count > 0)
                {
                    foreach (var kit in product.SubProducts)
                    {
                        // Sub-products use the same pieces-times-length quantity, taken from the
                        // sub-product itself.
                        var qtyTax = kit.Quantity * kit.Meters;

                        var taxSplits = kit.NonZeroTaxSplitUp;
                        var goodSplits = kit.GoodsSplitUp;
                        var subTaxKitArr = new List<Evvevo.POS.CoreHelper.DataBase.Models.SaleProductTax>();
                        subTaxKitArr.AddRange(this.GetSaleProductTaxList(qtyTax, taxSplits, kit, goodSplits, rowNum));
                        saleProductTaxes.AddRange(subTaxKitArr);
                        rowNum += 1;
                    }
                }
            }

            return saleProductTaxes;
        }

        /// <summary>
        /// Get the sales product tax list
        /// </summary>
        /// <param name="quantity">Quantity</param>
        /// <param name="taxSplitUp">Tax split up</param>
        /// <param name="sku">Product</param>
        /// <param name="goodsSplitUp">Goods split up</param>
        /// <param name="rowNum">Row num</param>
        /// <returns>List of sales product tax</returns>
        private List<Evvevo.POS.CoreHelper.DataBase.Models.SaleProductTax> GetSaleProductTaxList(
            double quantity,
            Dictionary<ITaxBase, double> taxSplitUp,
            Evvevo.POS.CoreHelper.DataBase.Models.Product sku,
            Dictionary<ITaxBase, double> goodsSplitUp,
            int rowNum)
        {
            // Emits one row per tax component key. The same key indexes goodsSplitUp, so that
            // dictionary must hold every key in taxSplitUp or the lookup throws.
            var saleProductTaxes = new List<Evvevo.POS.CoreHelper.DataBase.Models.SaleProductTax>();
            foreach (var taxSplit in taxSplitUp.Keys)
            {
                // For a CGST key with tax 45, goods 500 and quantity 2, the row has Amount 45,
                // GoodsAmount 500 and GoodsAmountForSingleQty 250. This is double division, so a
                // zero quantity yields Infinity or NaN rather than an exception.
                var amountTax = taxSplitUp[taxSplit];
                var saleProductTax = new Evvevo.POS.CoreHelper.DataBase.Models.SaleProductTax
                {
                    Id = taxSplit.Id,

                    Amount = amountTax,

                    ProductId = sku.Id,

                    RowNo = rowNum,

                    Type = taxSplit.Type,

                    Value = taxSplit.Value,

                    GoodsAmount = goodsSplitUp[taxSplit],

                    GoodsAmountForSingleQty = goodsSplitUp[taxSplit] / quantity,
                };

                saleProductTaxes.Add(saleProductTax);
            }

            return saleProductTaxes;
        }

        /// <summary>
        /// Build total sale tax amount
        /// </summary>
        /// <param name="saleTaxes">Sale taxes</param>
        /// <param name="taxType">Tax Type</param>
        /// <returns>Total sale tax summary</returns>
        private TotalSaleTaxSummary BuildTotalSaleTaxSummary(List<Evvevo.POS.CoreHelper.DataBase.Models.SaleTax> saleTaxes, string taxType)
        {
            // Always returns a summary carrying the tax type. A null or empty list leaves every
            // total at its default.
            TotalSaleTaxSummary taxTotals = new TotalSaleTaxSummary
            {
                TaxType = taxType
            };

            if (!ListHelper.IsNullOrEmpty(saleTaxes))
            {
                // For GST, TotalTaxPercentage adds the rates of all cart-level rows, so CGST 9
                // plus SGST 9 gives 18. The component totals split the amounts by type.
                if (taxType == "GST")
                {
                    taxTotals.TotalCGSTAmount = saleTaxes.FindAll(i => i.Type == "CGST").Sum(j => j.Amount);
                    taxTotals.TotalSGSTAmount = saleTaxes.FindAll(i => i.Type == "SGST").Sum(j => j.Amount);
                    taxTotals.TotalIGSTAmount = saleTaxes.FindAll(i => i.Type == "IGST").Sum(j => j.Amount);
                    taxTotals.TotalTaxAmount = saleTaxes.Sum(j => j.Amount);
                    taxTotals.TotalTaxPercentage = saleTaxes.Sum(j => j.Value);
                }
                else if (taxType == "VAT")
                {
                    taxTotals.TotalTaxAmount = saleTaxes.Sum(j => j.Amount);
                    taxTotals.TotalTaxPercentage = saleTaxes.Sum(j => j.Value);
                }

                // Cess totals are filled for any tax type once the list is non-empty.
                taxTotals.TotalCalamityCessAmount = saleTaxes.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0;
                taxTotals.TotalCessAmount = saleTaxes.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0;
            }

            return taxTotals;
        }

        /// <summary>
        /// Build taxes
        /// </summary>
        /// <param name="cart">Current cart</param>
        /// <returns>List of tax.</returns>
        private List<Evvevo.POS.CoreHelper.DataBase.Models.SaleTax> BuildTaxes(Evvevo.POS.Core.Domain.Models.CartSegment cart)
        {
            // Builds one cart-level tax row per entry of CartTaxSplitUp, taking the component from
            // the key and the amount from the value, in the dictionary's enumeration order.
            List<Evvevo.POS.CoreHelper.DataBase.Models.SaleTax> taxList = new List<Evvevo.POS.CoreHelper.DataBase.Models.SaleTax>();
            foreach (var taxSplits in cart.CartTaxSplitUp)
            {
                var amountDiscount = taxSplits.Value;
                var tax = taxSplits.Key;
                var billdiscount = new Evvevo.POS.CoreHelper.DataBase.Models.SaleTax
                {
                    Id = tax.Id,

                    Amount = amountDiscount,

                    Type = tax.Type,

                    Value = tax.Value,
                };

                taxList.Add(billdiscount);
            }

            return taxList;
        }

        /// <summary>
        /// Build payments.
        /// </summary>
        /// <param name="paymentEvent">Payment info</param>
        /// <returns>List of payment.</returns>
        private List<SalePayment> BuildPayments(Evvevo.POS.CoreHelper.HelperModels.PaymentMadeEvent paymentEvent)
        {
            // A split payment is one with more than one payment wrapper key, and it changes which
            // amount each entry records.
            List<SalePayment> payments = new List<SalePayment>();
            bool isMultiplePaymentCatagory = false;
            if (paymentEvent.PaymentSplit.Keys.Count > 1)
            {
                isMultiplePaymentCatagory = true;
            }

            // Counts entries so the last key can be recognised while enumerating.
            int i = 0;
            SalePayment salePayment = null;
            foreach (PaymentWrapper paymentWrapper in paymentEvent.PaymentSplit.Keys)
            {
                i++;
                var transactionId = paymentWrapper.TransactionId;
                var referenceId = paymentEvent.PaymentSplit[paymentWrapper];
                // Card payments record the card number as the transaction id and the card name as
                // the reference, replacing the wrapper's transaction id and the split value.
                if (paymentWrapper.PaymentCatagory == PaymentCatagory.CREDIT_CARD)
                {
                    transactionId = paymentWrapper.CardNumber;
                    referenceId = paymentWrapper.CardName;
                }

                // Only the last entry of a split payment whose type allows excess records paid
                // minus balance, so the change is removed. Paid 1000 with balance 200 records 800.
                // Earlier split entries record PaidAmount, and a single payment records Amount.
                if ((i == paymentEvent.PaymentSplit.Keys.Count()) && isMultiplePaymentCatagory && paymentWrapper.Payment.IsAllowExcess)
                {
                    salePayment = this.BuildSalePayment(paymentWrapper.Payment, paymentWrapper.PaidAmount - paymentWrapper.Balance, referenceId, transactionId);
                }
                else
                {
                    salePayment = this.BuildSalePayment(paymentWrapper.Payment, isMultiplePaymentCatagory ? paymentWrapper.PaidAmount : paymentWrapper.Amount, referenceId, transactionId);
                }

                payments.Add(salePayment);
            }

            return payments;
        }

        /// <summary>
        /// Build discounts.
        /// </summary>
        /// <param name="payment">Payment type</param>
        /// <param name="amount">Amount</param>
        /// <param name="referenceId">Reference ID</param>
        /// <param name="transactionId">Transaction Id</param>
        /// <returns>Sales discount.</returns>
        private SalePayment BuildSalePayment(PaymentType payment, double amount, string referenceId, string transactionId)
        {
            // Identity, type and ledger code come from the payment type, while the amount and ids
            // come from the caller.
            SalePayment salePayment = new SalePayment
            {
                Id = payment.Id,

                Amount = amount,

                Type = payment.Type,

                LedgerCode = payment.LedgerCode,

                TxnId = transactionId,

                ReferenceId = referenceId,
            };

            return salePayment;
        }

        /// <summary>
        /// Build prescription master.
        /// </summary>
        /// <param name="cart">Current cart</param>
        /// <param name="products">Products</param>
        /// <param name="date">Date</param>
        /// <returns>List of prescription master.</returns>
        private List<OptPrescriptionMaster> BuildPrescriptionMasters(
            CartSegment cart,
            IEnumerable<Product> products,
            string date)
        {
            // Creates at most one prescription master per top-level product that has at least one
            // prescription detail. Sub-products are not examined here.
            List<OptPrescriptionMaster> optPrescriptionMasters = new List<OptPrescriptionMaster>();
            foreach (var item in products)
            {
                // Both the null check and the positive count are needed, because an empty detail
                // list would make the FirstOrDefault reads below return null.
                if (item.OpticalDetail?.Prescription?.PrescriptionDtls != null && item.OpticalDetail?.Prescription?.PrescriptionDtls?.Count > Convert.ToInt32(0))
                {
                    // The reference number comes from the first detail, and a negative number is
                    // stored as prescription id 0. RowId links the master to the detail lines
                    // through the value BuildSalesOrderDetails wrote earlier.
                    int referenceCode = item.OpticalDetail.Prescription.PrescriptionDtls.FirstOrDefault().ReferenceNo;
                    var optPrescriptionMaster = new OptPrescriptionMaster
                    {
                        DoctorCode = item.OpticalDetail?.Prescription.DoctorInfo?.Id ?? 0,

                        DoctorInfo = this.BuildDoctorInfo(item.OpticalDetail?.Prescription.DoctorInfo),

                        PrescriptionId = referenceCode < 0 ? 0 : referenceCode,

                        PrescriptionName = item.OpticalDetail.Prescription.PrescriptionDtls.FirstOrDefault().ReferenceName,

                        PrescriptionDate = item.OpticalDetail.Prescription.PrescriptionDate,

                        DueDate = item.OpticalDetail.Prescription.DueDate,

                        RowId = item.RowId,

                        LeftLens = this.BuildLensDetails(item.OpticalDetail.Prescription.PrescriptionDtls.FirstOrDefault(i => i.Lenses.Equals("LE", StringComparison.OrdinalIgnoreCase))),

                        RightLens = this.BuildLensDetails(item.OpticalDetail.Prescription.PrescriptionDtls.FirstOrDefault(i => i.Lenses.Equals("RE", StringComparison.OrdinalIgnoreCase)))
                    };

                    optPrescriptionMasters.Add(optPrescriptionMaster);
                }
            }

            return optPrescriptionMasters;
        }

        /// <summary>
        /// Build lens details.
        /// </summary>
        /// <param name="prescriptionDtl">Prescription details</param>
        /// <returns>Lens details.</returns>
        private string BuildLensDetails(OptPrescriptionDtl prescriptionDtl)
        {
            // Serializes one lens detail to JSON. A missing eye, when no detail matches LE or RE,
            // is stored as an empty string.
            if (prescriptionDtl != null)
            {
                return JsonConvert.SerializeObject(prescriptionDtl);
            }

            return string.Empty;
        }

        /// <summary>
        /// Build doctor info.
        /// </summary>
        /// <param name="doctor">Doctor</param>
        /// <returns>Saledoctor.</returns>
        private string BuildDoctorInfo(Doctor doctor)
        {
            // Serializes the doctor to JSON, or returns an empty string for no doctor. An empty
            // mobile is stored as "0".
            SaleDoctor saleDoctor = null;
            if (doctor != null)
            {
                saleDoctor = new SaleDoctor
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
                if (saleDoctor != null)
                {
                    return JsonConvert.SerializeObject(saleDoctor);
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// Calculate offer amount
        /// </summary>
        /// <param name="products"> product</param>
        /// <returns>Offeramount</returns>
        private double CalculateOfferAmount(IEnumerable<Product> products)
        {
            // Adds OfferAppliedPrice for free-item offers and ItemDiscountAmount for any other
            // applied offer, counting top-level products only. A free item priced 100 plus a
            // discount of 20 gives 120. An exception is logged and the sum reached so far is
            // returned.
            double offerAmount = 0;
            try
            {
                foreach (Product item in products.Where(i => i.IsOfferApplied).ToList())
                {
                    offerAmount += item.OfferAppliedType == OfferType.Free ? item.OfferAppliedPrice : item.ItemDiscountAmount;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return offerAmount;
        }

        /// <summary>
        /// Get doctor code.
        /// </summary>
        /// <param name="cart">Cart</param>
        /// <returns>Doctor code.</returns>
        private int GetDoctorCode(CartSegment cart)
        {
            // Reads the doctor stored under the "Doctor" key of the cart's vertical objects, and
            // returns 0 when the key is missing or its value is null.
            if (cart.VerticalObjects != null && cart.VerticalObjects.ContainsKey("Doctor") && cart.VerticalObjects["Doctor"] != null)
            {
                Doctor doctor = cart.VerticalObjects["Doctor"] as Doctor;
                return doctor.Id;
            }

            return 0;
        }

        /// <summary>
        /// Build sales order details.
        /// </summary>
        /// <param name="cart">Cart</param>
        /// <param name="products">Products</param>
        /// <returns>Sales order details.</returns>
        private List<SalesOrderDetail> BuildSalesOrderDetails(CartSegment cart, IEnumerable<Product> products)
        {
            // Two counters drive numbering: rowId advances once per top-level product, and rowNo
            // once per emitted line. Both are written back onto the product objects, which other
            // builders and the caller then see.
            List<SalesOrderDetail> salesOrderDetails = new List<SalesOrderDetail>();

            var rowId = 1;
            var rowNo = 1;
            foreach (var product in products)
            {
                var qtyGoods = product.Quantity;
                // With a selected conversion, the unit quantity is scaled, so 2 packs at factor 12
                // gives 24. Without one, it equals Quantity.
                var qtyUnit = product.SelectedConversion == null ? qtyGoods : qtyGoods * product.ConversionFactor;
                // Amount is the edited price times pieces times length, so 100 times 2 times 1
                // gives 200. The price is divided by the conversion factor, so 120 at factor 12
                // gives 10 per unit.
                var amount = product.EditedPrice * (qtyGoods * product.Meters);
                var priceUnit = product.EditedPrice / product.ConversionFactor;
                product.RowId = rowId;
                product.RowNo = rowNo;
                // A product typed Kit gets no line of its own and uses no rowNo, but its
                // sub-products share its rowId. For example, frame P1, then a kit with a frame and
                // a two-piece lens, gives rows 1/1, 2/2, 2/3 and 2/4 as rowId/rowNo.
                if (!"Kit".Equals(product.ProductType, StringComparison.OrdinalIgnoreCase))
                {
                    // The goods quantity goes in as the conversion quantity and the scaled unit
                    // quantity as the quantity, and KitCode is the product's own id.
                    salesOrderDetails.Add(this.GetSalesOrderDetail(cart, product, qtyGoods, qtyUnit, amount, priceUnit, product.Id));
                    rowNo++;
                }

                if (product?.SubProducts != null && product?.SubProducts?.Count > 0)
                {
                    foreach (var subProduct in product.SubProducts)
                    {
                        // A lens sub-product with exactly two pieces is split into two one-piece
                        // lines. The first is marked L and the second R, which GetItemType turns
                        // into "LL" and "RL".
                        if (("Lens".Equals(subProduct.PreparationStatus, StringComparison.OrdinalIgnoreCase) || "Own Lens".Equals(subProduct.PreparationStatus, StringComparison.OrdinalIgnoreCase)) && subProduct.Quantity == 2)
                        {
                            for (var i = 0; i < subProduct.Quantity; i++)
                            {
                                // The same sub-product object is changed on each pass, so after
                                // the loop its LensType is "R" and its RowNo is the second line's
                                // number.
                                subProduct.OpticalDetail.LensType = i == 0 ? "L" : "R";
                                subProduct.RowId = rowId;
                                subProduct.RowNo = rowNo;
                                // Forcing the factor to 1 on the sub-product itself makes the tax
                                // quantity equal the unit quantity and the price equal
                                // EditedPrice.
                                subProduct.ConversionFactor = 1;
                                // Quantity is 2 on this path, so each of the two lines carries 1.
                                var qtyGoods1 = subProduct.Quantity / 2;
                                var qtyUnit1 = subProduct.Quantity / 2;
                                var qtyTax1 = subProduct.SelectedConversion == null ? qtyUnit1 : qtyUnit1 * subProduct.ConversionFactor;
                                // The amount multiplies the sub-product's price and meters by the
                                // parent's qtyGoods, so it scales with the parent line's quantity
                                // rather than the sub-product's own.
                                var amount1 = subProduct.EditedPrice * (qtyGoods * subProduct.Meters);
                                var priceTax1 = subProduct.EditedPrice / subProduct.ConversionFactor;
                                salesOrderDetails.Add(this.GetSalesOrderDetail(cart, subProduct, qtyGoods1, qtyTax1, amount1, priceTax1, product.Id));
                                rowNo++;
                            }
                        }
                        else
                        {
                            subProduct.RowId = rowId;
                            subProduct.RowNo = rowNo;
                            subProduct.ConversionFactor = 1;
                            var qtyGoods1 = subProduct.Quantity;
                            var qtyUnit1 = subProduct.Quantity;
                            var qtyTax1 = subProduct.SelectedConversion == null ? qtyUnit1 : qtyUnit1 * subProduct.ConversionFactor;
                            var amount1 = subProduct.EditedPrice * (qtyGoods * subProduct.Meters);
                            var priceTax1 = subProduct.EditedPrice / subProduct.ConversionFactor;
                            // Sub-product lines pass the parent's id as KitCode, tying them to
                            // their top-level product.
                            salesOrderDetails.Add(this.GetSalesOrderDetail(cart, subProduct, qtyGoods1, qtyTax1, amount1, priceTax1, product.Id));
                            rowNo++;
                        }
                    }
                }

                rowId++;
            }

            return salesOrderDetails;
        }

        /// <summary>
        /// Get sales order detail.
        /// </summary>
        /// <param name="cart">Current cart</param>
        /// <param name="sku">SKU</param>
        /// <param name="conversionQuantity">Conversion quantity</param>
        /// <param name="quantity">Quantity</param>
        /// <param name="amount">Amount</param>
        /// <param name="price">Price</param>
        /// <param name="rootProductCode">Root product code</param>
        /// <returns>Sales order detail.</returns>
        private SalesOrderDetail GetSalesOrderDetail(
            CartSegment cart,
            Product sku,
            double conversionQuantity,
            double quantity,
            double amount,
            double price,
            long rootProductCode)
        {
            // Maps one line onto the database detail. The price fills ItemRate, OrderRate and
            // MaxRate, and the amount fills OrderAmount and ItemNetAmount. GST component fields
            // are written as zero, while per-line tax sits in the order's ProductTaxes rows.
            // OpticalDetail is read without a null check, so each product passed here needs one.
            // Convert.ToInt32 rounds halves to even for OrderUnit, so 2.5 becomes 2. A free offer
            // gives an offer discount percent of 100 with an offer amount of 0. Every line carries
            // the full cart-level bill discount.
            SalesOrderDetail detail = new SalesOrderDetail
            {
                BarcodeValue = sku.BarCode,

                ConvQty = conversionQuantity,

                ConvCode = sku.SelectedConversion?.ConversionId ?? 0,

                CompanyId = AppSettings.WebReporter.CompanyId,

                TotalTaxAmnt = sku.Tax,

                Slno = sku.RowNo,

                RowId = sku.RowId,

                RepCode = sku.RepCode,

                Quantity = quantity,

                LocationId = StringHelper.ToInt(AppSettings.WebReporter.LocationId, 0),

                DivisionId = AppSettings.WebReporter.DivisionId,

                KitCode = rootProductCode,

                OrderAmount = amount,

                ItemUnit = quantity,

                ItemRate = price,

                ItemCode = sku.Id,

                OrderRate = price,

                MaxRate = price,

                ItemNetAmount = amount,

                DiscountAmount = sku.ItemDiscountAmount,

                DiscountPercentage = sku.ItemDiscountPercentage,

                DiscountRate = sku.ItemDiscountAmount,

                CalamityCessAmount = 0,

                CalamityCessPercentage = 0,

                CessAmount = 0,

                CessPercentage = 0,

                CgstAmount = 0,

                CgstPercentage = 0,

                ExtraCessAmount = 0,

                Free = false,

                IgstAmount = 0,

                IgstPercentage = 0,

                SgstPercentage = 0,

                SgstAmount = 0,

                TaxPerc = 0,

                ItemRemarks = sku.ItemRemarks ?? " ",

                IsInclusive = sku.IsInclusiveTax,

                OrderUnit = Convert.ToInt32(quantity, CultureInfo.InvariantCulture),

                ItemType = this.GetItemType(sku.PreparationStatus, sku.OpticalDetail.LensType),

                ItemName = sku.Name,

                Catagory1 = sku.OpticalDetail.ProductCatCombination?.Cat1 ?? 0,

                Catagory2 = sku.OpticalDetail.ProductCatCombination?.Cat2 ?? 0,

                Catagory3 = sku.OpticalDetail.ProductCatCombination?.Cat3 ?? 0,

                Catagory4 = sku.OpticalDetail.ProductCatCombination?.Cat4 ?? 0,

                Catagory5 = sku.OpticalDetail.ProductCatCombination?.Cat5 ?? 0,

                Catagory6 = sku.OpticalDetail.ProductCatCombination?.Cat6 ?? 0,

                Catagory7 = sku.OpticalDetail.ProductCatCombination?.Cat7 ?? 0,

                Catagory8 = sku.OpticalDetail.ProductCatCombination?.Cat8 ?? 0,

                Catagory9 = sku.OpticalDetail.ProductCatCombination?.Cat9 ?? 0,

                Catagory10 = sku.OpticalDetail.ProductCatCombination?.Cat10 ?? 0,

                OfferItemDiscountAmount = sku.IsOfferApplied && (sku.OfferAppliedType == OfferType.DiscountAmount || sku.OfferAppliedType == OfferType.DiscountPercentage) ? sku.ItemDiscountAmount : 0,

                OfferItemDiscountPercent = sku.IsOfferApplied && sku.OfferAppliedType == OfferType.Free ? 100 : sku.IsOfferApplied && (sku.OfferAppliedType == OfferType.DiscountAmount || sku.OfferAppliedType == OfferType.DiscountPercentage) ? sku.ItemDiscountPercentage : 0,

                OfferBillDiscountAmount = cart.IsOfferApplied ? sku.ItemBillDiscountAmount : 0,

                OfferBillDiscountPercent = cart.IsOfferApplied ? sku.ItemBillDiscountPercentage : 0,

                OfferCode = sku.IsOfferApplied ? sku.OfferCode : 0,

                SkuId = sku?.SkuDetail?.Id ?? 0,

                BillDiscountAmount = cart.TotalBillDiscountAmount,

                BillDiscountPercent = cart.BillDiscountPercentage
            };

            return detail;
        }

        /// <summary>
        /// Item type
        /// </summary>
        /// <param name="status">Status</param>
        /// <param name="lensType">Lens type</param>
        /// <returns>Type of item</returns>
        private string GetItemType(string status, string lensType)
        {
            // A case-sensitive match on preparation status: Kit gives "K" and Frames gives "F".
            // Lens or Own Lens gives "RL" for lens type "R" and "LL" for anything else, including
            // null. Any other status gives an empty string.
            switch (status)
            {
                case "Kit":
                    return "K";

                case "Frames":
                    return "F";

                case "Lens":
                case "Own Lens":
                    return lensType == "R" ? "RL" : "LL";

                default:
                    break;
            }

            return string.Empty;
        }

        /// <summary>
        /// Build customer info.
        /// </summary>
        /// <param name="cart">Cart</param>
        /// <returns>Sales customer.</returns>
        private string BuildCustomerInfo(CartSegment cart)
        {
            // Produces the customer as a JSON string, or an empty string when the cart has no
            // customer. Unlike BuildCustomer, it also includes VatTin and a telephone number
            // copied from the mobile.
            SaleOrderCustomer saleCustomer = null;
            if (cart.Customer != null)
            {
                Customer customer = cart.Customer as Customer;

                saleCustomer = new SaleOrderCustomer
                {
                    ClientUID = cart.CartId.ToString(),

                    Name = customer.Name,

                    CustomerId = (customer.Id > 0) ? customer.Id : 0,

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

                    VatTin = customer.VatTin,

                    StateCode = customer.StateCode,

                    AdditionalCustAttribs = this.GetAdditionalCustAttribs(customer),

                    IsCustomerUpdate = customer.IsCustomerEdit,

                    IsShippingEdit = customer.IsCustomerEdit,

                    EmrNumber = customer.CustomerCode,

                    TelephoneNumber = customer.Mobile,
                };
                UnicodeCustomer unicode;
                // Unicode name and address are added only when the cart carries the concrete
                // UnicodeCustomer type.
                if ((unicode = cart.UnicodeCustomer as UnicodeCustomer) != null)
                {
                    saleCustomer.UnicodeAddress1 = unicode.CustomerUnicodeAddress1;

                    saleCustomer.UnicodeAddress2 = unicode.CustomerUnicodeAddress2;

                    saleCustomer.UnicodeName = unicode.CustomerUnicodeName;
                }
            }

            if (saleCustomer != null)
            {
                return JsonConvert.SerializeObject(saleCustomer);
            }

            return string.Empty;
        }

        /// <summary>
        /// Build customer.
        /// </summary>
        /// <param name="cart">Cart</param>
        /// <returns>Sales customer.</returns>
        private SaleOrderCustomer BuildCustomer(Evvevo.POS.Core.Domain.Models.CartSegment cart)
        {
            // Never returns null: with no customer on the cart it returns an empty
            // SaleOrderCustomer. A non-positive customer id is stored as 0.
            SaleOrderCustomer salecustomer = new SaleOrderCustomer();
            if (cart.Customer != null)
            {
                Customer customer = cart.Customer as Customer;

                salecustomer = new SaleOrderCustomer
                {
                    ClientUID = cart.CartId.ToString(),

                    Name = customer.Name,

                    CustomerId = (customer.Id > 0) ? customer.Id : 0,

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

                    AdditionalCustAttribs = this.GetAdditionalCustAttribs(customer),

                    IsCustomerUpdate = customer.IsCustomerEdit,

                    IsShippingEdit = customer.IsCustomerEdit,

                    EmrNumber = customer.CustomerCode,
                };
                UnicodeCustomer unicode;
                if ((unicode = cart.UnicodeCustomer as UnicodeCustomer) != null)
                {
                    salecustomer.UnicodeAddress1 = unicode.CustomerUnicodeAddress1;

                    salecustomer.UnicodeAddress2 = unicode.CustomerUnicodeAddress2;

                    salecustomer.UnicodeName = unicode.CustomerUnicodeName;
                }
            }

            return salecustomer;
        }

        /// <summary>
        /// Joins five customer attributes in fixed order with the delimiter: default doctor, age,
        /// gender, father or husband name, and the reminder flag. Empty values become "0", "0",
        /// "NOT SPECIFIED" and empty. For example, doctor 12, age 40, no gender, no name and no
        /// reminder gives 12, 40, NOT SPECIFIED, empty and False, separated by the delimiter.
        /// </summary>
        private string GetAdditionalCustAttribs(Customer customer)
        {
            var additionalCustAttribs = string.Empty;
            string delimiter = "!@#$%";
            additionalCustAttribs = (string.IsNullOrEmpty(Convert.ToString(customer.DefaultDoctor, CultureInfo.InvariantCulture)) ? "0" : Convert.ToString(customer.DefaultDoctor, CultureInfo.InvariantCulture)) + delimiter;
            additionalCustAttribs += (string.IsNullOrEmpty(Convert.ToString(customer.Age, CultureInfo.InvariantCulture)) ? "0" : Convert.ToString(customer.Age, CultureInfo.InvariantCulture)) + delimiter;
            additionalCustAttribs += (string.IsNullOrEmpty(customer.Gender) ? "NOT SPECIFIED" : customer.Gender) + delimiter;
            additionalCustAttribs += (string.IsNullOrEmpty(customer.FatherHusbandName) ? string.Empty : customer.FatherHusbandName) + delimiter;
            // The flag is written as lowercase "true" or capitalised "False", exactly as these
            // literals read.
            additionalCustAttribs += customer.AskReminderDays ? "true" : "False";
            // The assembled attribute string is written to the info log on every call, including
            // for BuildCustomer and BuildCustomerInfo.
            Log.Info("Additional Customer Attributes: " + additionalCustAttribs, MethodInfo.GetCurrentMethod(), string.Empty);
            return additionalCustAttribs;
        }
    }
}
