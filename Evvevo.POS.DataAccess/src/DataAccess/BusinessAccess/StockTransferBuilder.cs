/*
 * Turns a sales order, its products and its cart totals into one stock transfer record and returns
 * it as JSON inside an OperationResult. GetStockTransferBuilderAsync first derives per-product tax
 * rows and cart-level tax rows from the tax split-ups. It sums the cart rows into GST component
 * totals. It then fills the transfer header from the order, outlet, register, session and cart,
 * and attaches detail lines built from the products and the per-product tax rows. The header is
 * wrapped in a CollectionWrapper before serialization, and no state is kept between calls.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Exceptions;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// Has no fields, so each call depends only on its arguments and the static AppSettings values
    /// it reads.
    /// </summary>
    public class StockTransferBuilder
    {
        /// <summary>
        /// On success, Result holds the serialized transfer. When something inside the try fails,
        /// Result stays unset and InternalException carries the logged error.
        /// </summary>
        public virtual async Task<OperationResult<string>> GetStockTransferBuilderAsync(SalesOrder salesOrder, IEnumerable<Product> products, CartSegment cart, RegistrationData registrationData, Session session, Outlet outlet, CancellationToken token)
        {
            // These three steps run before the try, so an exception from them reaches the caller
            // instead of being stored in the result. The product tax rows must exist before
            // GetSalesOrderDetails runs, because it looks up each product's tax amounts and rates
            // among them.
            List<SaleProductTax> productTaxes = BuildProductTaxes(products, cart);
            List<SaleTax> taxes = BuildTaxes(cart);
            // The CGST, SGST and IGST totals are filled only when the configured tax type is
            // "GST". With "VAT" or any other value they stay at their defaults, so the header gets
            // no component split.
            TotalSaleTaxSummary totalSaleTaxSummary = BuildTotalSaleTaxSummary(taxes, AppSettings.WebReporter.ConfigurationFactory.TaxType);
            var result = new OperationResult<string>();
            try
            {
                // BranchCode falls back to 0 and BranchName to null when no outlet is given.
                // salesOrder, cart, registrationData and session are dereferenced directly.
                // TaxType is 0 for "GST" and 1 for every other configured value.
                StockTransfer stockTransfer = new StockTransfer
                {
                    Date = salesOrder.OrderDate,
                    Type = "STO",
                    BranchCode = outlet?.LedgerCode ?? 0,
                    BranchName = outlet?.Name,
                    Status = "P",
                    Amount = cart.TotalAmount,
                    BillDiscountAmount = 0,
                    BillDiscountPercent = 0,
                    NoOfItems = cart.TotalProduct,
                    UserName = AppSettings.WebReporter.UserName,
                    CompanyId = registrationData.Register.CompanyId,
                    DivisionId = registrationData.Register.DivisionId,
                    LocationId = registrationData.Register.LocationId,
                    CounterCode = registrationData.Register.Name,
                    TotalQuantity = cart.TotalQuantity,
                    Narration = string.Empty,
                    DeliveryCharge = salesOrder.DeliveryAmount,
                    FrightCharge = salesOrder.FreightAmount,
                    PackingCharge = salesOrder.PackingAmount,
                    MiscAmount = salesOrder.MiscellaneousAmount,
                    DueDays = 0,
                    CgstAmount = totalSaleTaxSummary.TotalCGSTAmount,
                    IgstAmount = totalSaleTaxSummary.TotalIGSTAmount,
                    SgstAmount = totalSaleTaxSummary.TotalSGSTAmount,
                    CessAmount = 0,
                    ExtraCessAmount = 0,
                    CalamityCessAmount = 0,
                    TaxType = AppSettings.WebReporter.ConfigurationFactory.TaxType == "GST" ? 0 : 1,
                    IsExempted = 0,
                    OtherTaxOpt = 1,
                    OtherTaxPerc = 0,
                    SessionId = session.Id,
                    TotalTaxAmount = cart.TotalTaxAmount,
                    AdvanceAmount = 0,
                    RoundOffAmount = cart.RoundOffAmount,
                    TotalAmountWithoutTax = cart.TotalPriceWithoutTax,
                    StockTransferDetails = GetSalesOrderDetails(products, productTaxes),
                    Taxes = BuildTransferTaxes(cart),
                    JobOrderPk = "$!!%%$",
                    ClientUID = salesOrder.ClientUID,

                };
                var collectionWrapper = new CollectionWrapper<StockTransfer>(stockTransfer);
                var output = JsonConvert.SerializeObject(collectionWrapper);
                result.Result = output;
                return result;
            }
            catch (System.Exception exception)
            {
                // The failure is recorded as an Application exception with code OtherError, logged
                // against the current method, and handed back in the result instead of being
                // rethrown.
                InternalException commonException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.OtherError, ExceptionType.INFO);
                Log.Error(commonException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = commonException;
                return result;
            }
        }

        /// <summary>
        /// Emits one SaleProductTax for each entry of each product's NonZeroTaxSplitUp. RowNo
        /// numbers products from 1 in enumeration order, so all of a product's tax rows share one
        /// RowNo. For example, a product with CGST and SGST entries yields two rows numbered 1, and
        /// the next product's rows are numbered 2.
        /// </summary>
        private List<SaleProductTax> BuildProductTaxes(IEnumerable<Product> products, CartSegment cart)
        {
            var saleProductTaxes = new List<SaleProductTax>();
            var rowNo = 1;
            foreach (Product product in products)
            {
                // The effective quantity spreads the goods amount over a single unit. For example,
                // Quantity 2 and Meters 1.5 give 3, so a goods amount of 300 gives 100 per unit.
                double productQuantity = product.Quantity * product.Meters;
                var taxSplitUp = product.NonZeroTaxSplitUp;
                var goodsSplitUp = product.GoodsSplitUp;
                List<SaleProductTax> modelProductTaxes = new List<SaleProductTax>();
                // GoodsSplitUp is read with every key of the tax split-up, so it must hold an
                // entry for each of them.
                foreach (var taxbase in taxSplitUp.Keys)
                {
                    var taxableAmount = taxSplitUp[taxbase];
                    var saleProductTax = new SaleProductTax
                    {
                        ClientUID = cart.CartId.ToString(),
                        Id = taxbase.Id,
                        Amount = taxableAmount,
                        ProductId = product.Id,
                        RowNo = rowNo,
                        Type = taxbase.Type,
                        Value = taxbase.Value,
                        GoodsAmount = goodsSplitUp[taxbase], 
                        GoodsAmountForSingleQty = goodsSplitUp[taxbase] / productQuantity, 
                    };
                    modelProductTaxes.Add(saleProductTax);
                }
                // Rows are appended in product order, with each product's rows kept together.
                saleProductTaxes.AddRange(modelProductTaxes);
                rowNo = rowNo + 1;
            }
            return saleProductTaxes;
        }

        /// <summary>
        /// Only TaxType is set when saleTaxes is null or the type is neither "GST" nor "VAT".
        /// TotalTaxPercentage adds the rates of all rows. For example, CGST at 9 with amount 45
        /// plus SGST at 9 with amount 45 gives a percentage of 18, a TotalTaxAmount of 90, CGST 45,
        /// SGST 45 and IGST 0.
        /// </summary>
        private TotalSaleTaxSummary BuildTotalSaleTaxSummary(List<SaleTax> saleTaxes, string taxType)
        {
            TotalSaleTaxSummary totalSaleTaxSummary = new TotalSaleTaxSummary
            {
                TaxType = taxType
            };
            if (taxType == "GST" && saleTaxes != null)
            {
                totalSaleTaxSummary.TotalCGSTAmount = saleTaxes.FindAll(i => i.Type == "CGST").Sum(j => j.Amount);
                totalSaleTaxSummary.TotalSGSTAmount = saleTaxes.FindAll(i => i.Type == "SGST").Sum(j => j.Amount);
                totalSaleTaxSummary.TotalIGSTAmount = saleTaxes.FindAll(i => i.Type == "IGST").Sum(j => j.Amount);
                totalSaleTaxSummary.TotalTaxAmount = saleTaxes.Sum(j => j.Amount);
                totalSaleTaxSummary.TotalTaxPercentage = saleTaxes.Sum(j => j.Value);
            }
            else if (taxType == "VAT" && saleTaxes != null)
            {
                totalSaleTaxSummary.TotalTaxAmount = saleTaxes.Sum(j => j.Amount);
                totalSaleTaxSummary.TotalTaxPercentage = saleTaxes.Sum(j => j.Value);
            }
            return totalSaleTaxSummary;
        }

        /// <summary>
        /// Produces one SaleTax per entry of cart.CartTaxSplitUp. The key supplies Id, Type and the
        /// rate Value, the entry's value is the amount, and each row is tagged with the cart id as
        /// ClientUID.
        /// </summary>
        private List<SaleTax> BuildTaxes(CartSegment cart)
        {
            var saleTaxes = new List<SaleTax>();
            foreach (var taxAmount in cart.CartTaxSplitUp)
            {
                var taxValue = taxAmount.Value;
                var taxBase = taxAmount.Key;
                var saleTax = new SaleTax
                {
                    ClientUID = cart.CartId.ToString(),
                    Id = taxBase.Id,
                    Amount = taxValue,
                    Type = taxBase.Type,
                    Value = taxBase.Value
                };
                saleTaxes.Add(saleTax);
            }
            return saleTaxes;
        }

        /// <summary>
        /// Reads the same split-up as BuildTaxes, but produces StockTransferTax rows without
        /// ClientUID. These rows become the header's Taxes list.
        /// </summary>
        private List<StockTransferTax> BuildTransferTaxes(CartSegment cart)
        {
            var stocktransferTaxes = new List<StockTransferTax>();
            foreach (var taxAmount in cart.CartTaxSplitUp)
            {
                var taxValue = taxAmount.Value;
                var taxBase = taxAmount.Key;
                var stocktransferTax = new StockTransferTax
                {
                    Id = taxBase.Id,
                    Amount = taxValue,
                    Type = taxBase.Type,
                    Value = taxBase.Value
                };
                stocktransferTaxes.Add(stocktransferTax);
            }
            return stocktransferTaxes;
        }

        /// <summary>
        /// Builds one detail line per product, in the same order the products are enumerated.
        /// </summary>
        private List<StockTransferDetail> GetSalesOrderDetails(IEnumerable<Product> products, List<SaleProductTax> productTaxes)
        {
            var stockTransferDetails = new List<StockTransferDetail>();
            foreach (var product in products)
            {
                var productQuantity = product.Quantity;
                // Quantity is converted only when a conversion is selected. For example, 3 entered
                // units with ConversionFactor 12 give a Quantity of 36, while ConversionQuantity
                // keeps the entered 3.
                var convertedQuantity = product.SelectedConversion == null ? productQuantity : productQuantity * product.ConversionFactor;
                // Amount multiplies price by quantity and Meters, not by the converted quantity.
                // The rate always divides by ConversionFactor, whether or not a conversion is
                // selected: a price of 120 with factor 12 gives a rate of 10.
                var itemAmount = product.EditedPrice * (productQuantity * product.Meters);
                var itemRate = product.EditedPrice / product.ConversionFactor;
                // Each tax amount and rate is taken from the first productTaxes row that matches
                // this product's Id and a type string, and is 0 when no row matches. Free-offer
                // lines are priced at OfferAppliedPrice instead of the rate. NetAmount takes
                // discounts off the amount when IsInclusiveTax is "Y", and otherwise adds Tax
                // first. For example, amount 200, tax 36, item discount 10 and bill discount 6
                // give 184 when inclusive and 220 when not. ExpiryDate is null without SKU detail,
                // and otherwise is the local time formatted as text. A missing or negative
                // SupplierId becomes 0.
                StockTransferDetail StockTransferDetail = new StockTransferDetail
                {
                    CalamityCessAmount = 0,
                    CalamityCessPercentage = 0,
                    Barcode = product.SkuDetail?.BarCode,
                    CessAmount = 0,
                    CessPercentage = 0,
                    CgstAmount = productTaxes?.FirstOrDefault(i => i.Type == "CGST" && i.ProductId == product.Id)?.Amount ?? 0,
                    CgstPercentage = productTaxes?.FirstOrDefault(i => i.Type == "CGST" && i.ProductId == product.Id)?.Value ?? 0,
                    IgstAmount = productTaxes?.FirstOrDefault(i => i.Type == "IGST" && i.ProductId == product.Id)?.Amount ?? 0,
                    IgstPercentage = productTaxes?.FirstOrDefault(i => i.Type == "IGST" && i.ProductId == product.Id)?.Value ?? 0,
                    SgstAmount = productTaxes?.FirstOrDefault(i => i.Type == "SGST" && i.ProductId == product.Id)?.Amount ?? 0,
                    SgstPercentage = productTaxes?.FirstOrDefault(i => i.Type == "CGST" && i.ProductId == product.Id)?.Value ?? 0,
                    ExtraCessAmount = 0,
                    IsFree = product.IsOfferApplied && product.OfferAppliedType == OfferType.Free,
                    GstCode = product.TaxId,
                    IsInclusive = product.IsInclusiveTax,
                    ItemCode = product.Id,
                    ItemDiscountAmount = product.ItemDiscountAmount,
                    ItemDiscountPercentage = product.ItemDiscountPercentage,
                    TotalTaxAmount = product.Tax,
                    Quantity = convertedQuantity,
                    ConversionQuantity = productQuantity,
                    ConversionCode = product.SelectedConversion?.ConversionId ?? 0,
                    ItemTaxAmount = product.Tax,
                    SkuNo = product?.SkuDetail?.SkuNo,
                    SkuId = product?.SkuDetail?.Id ?? 0,
                    ExpiryDate = product?.SkuDetail == null ? null : DateHelper.FormatDate(product.SkuDetail.ExpiresAt.ToLocalTime(), "yyyy-MM-dd HH:mm:ss"),
                    PricePickedFrom = product.PricePickedFrom,
                    Price = product.IsOfferApplied && product.OfferAppliedType == OfferType.Free ? product.OfferAppliedPrice : itemRate,
                    Mrp = product.Mrp,
                    Amount = itemAmount,
                    ItemUnit = product.SkuDetail?.IU ?? 0,
                    ItemSlno = product.RowId,
                    NetAmount = (product.IsInclusiveTax == "Y")//NetAmount
                          ? itemAmount - product.ItemDiscountAmount - product.ItemBillDiscountAmount : itemAmount + product.Tax - product.ItemDiscountAmount - product.ItemBillDiscountAmount,
                    PurchaseRate = product?.SkuDetail?.Cost ?? 0,
                    CostWithoutTax = product?.SkuDetail?.CostWithoutTax ?? 0,
                    SupplierId = (product?.SkuDetail?.SupplierId >= 0 ? product?.SkuDetail?.SupplierId : 0) ?? 0,
                    VerticalType = product.VerticalType,
                    ProductType = product.ProductType
                };
                // Category1 to Category10 are copied only when matrix detail exists, and otherwise
                // stay at their defaults.
                if (product.MatrixDetail != null)
                {
                    StockTransferDetail.Category1 = product.MatrixDetail.Category1;
                    StockTransferDetail.Category2 = product.MatrixDetail.Category2;
                    StockTransferDetail.Category3 = product.MatrixDetail.Category3;
                    StockTransferDetail.Category4 = product.MatrixDetail.Category4;
                    StockTransferDetail.Category5 = product.MatrixDetail.Category5;
                    StockTransferDetail.Category6 = product.MatrixDetail.Category6;
                    StockTransferDetail.Category7 = product.MatrixDetail.Category7;
                    StockTransferDetail.Category8 = product.MatrixDetail.Category8;
                    StockTransferDetail.Category9 = product.MatrixDetail.Category9;
                    StockTransferDetail.Category10 = product.MatrixDetail.Category10;
                }
                stockTransferDetails.Add(StockTransferDetail);
            }
            return stockTransferDetails;
        }
    }
}
