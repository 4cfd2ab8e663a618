/*
 * Turns a payment receipt or a collection entry into a PrintModel for printing. It also holds
 * private helpers that sum discounts, look up names through repositories, read prescription
 * details and group sale lines. Each ConstructModel fills header fields from its source and awaits
 * a product-building step. It then passes the model through calculations, location details and
 * shop details in that order, with each step taking and returning the model. Failures inside
 * ConstructModel are caught, logged and returned in the result's InternalException rather than
 * thrown. The lookup helpers return an empty string or null when the repository reports an error
 * or finds nothing, and most of them skip the query for a non-positive key.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Jurassic;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Globalization;
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        #region public  Methods
        /// <summary>
        /// Builds the print model for a payment receipt. A null receipt yields a result with
        /// neither Result nor InternalException set.
        /// </summary>
        public virtual async Task<OperationResult<PrintModel>> ConstructModel(
            Receipts receipts,
            List<UnicodeProduct> unicodeProducts,
            UnicodeCustomer unicodeCustomer,
            bool isItemGroup,
            SyncEngine syncEngine,
            string currencyName = "Rupees",
            string coinName = "Paise")
        {

            // Created before the try so that the catch block can attach the exception to the same
            // result object.
            OperationResult<PrintModel> printModel = new OperationResult<PrintModel>();
            try
            {
                if (receipts != null)
                {
                    // Header fields come from the first payment and the first customer. Only
                    // ChequeDate reads the payment with ?., so the other reads expect at least one
                    // payment and one customer; otherwise they throw into the catch below.
                    var tempPrintModel = new PrintModel
                    {
                        BillRemarks = receipts.Remarks,
                        InvoiceNo = receipts.ReceiptId,
                        Balance = receipts.Balance,
                        TotalAmount = receipts.TotalAdjustedAmount,
                        BillDate = receipts.TxnDate,
                        ChequeNumber = receipts.Payments.FirstOrDefault().TxnId,
                        ShopName = GetShopName(),
                        CustomerName = receipts.Customers.FirstOrDefault().Name,
                        ChequeDate = receipts.Payments.FirstOrDefault()?.TxnDate,
                        ShopAddress = receipts.Customers.FirstOrDefault().Address1,
                        ShopAddress2 = receipts.Customers.FirstOrDefault().Address2,
                        TenderType = receipts.Payments.FirstOrDefault().Type,
                        UserName = AppSettings.WebReporter.UserName ?? string.Empty
                    };
                    // Products must be built before the count and the calculations below, since
                    // both read tempPrintModel.Products.
                    tempPrintModel.Products = await BuildAdjustedBill(receipts.AdjustmentBills, unicodeProducts, receipts, isItemGroup, syncEngine);
                    // TotalProducts is set only in item-group mode, where it counts the built
                    // product rows; otherwise it keeps whatever value PrintModel starts with.
                    if (isItemGroup)
                    {
                        tempPrintModel.TotalProducts = tempPrintModel.Products.Count.ToString();
                    }

                    // The remaining steps run in a fixed order and each one returns the model,
                    // which is reassigned so that the next step sees earlier changes.
                    tempPrintModel = ProcessCalculations(tempPrintModel, receipts);

                    tempPrintModel = BuildCustomer(tempPrintModel, receipts, unicodeCustomer, syncEngine);

                    tempPrintModel = ConstructLocationDetails(tempPrintModel);

                    tempPrintModel = ConstructShopDetails(tempPrintModel, receipts.Organization);
                    // Result is assigned only after every step succeeds, so an exception never
                    // leaves a partly built model in the returned result.
                    printModel.Result = tempPrintModel;
                }
                return printModel;
            }
            catch (Exception exception)
            {
                // The exception is wrapped as an ExtensionProcess error with GE_CUSTOM_EXCEPTION,
                // logged against this method and returned instead of rethrown.
                var internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.GE_CUSTOM_EXCEPTION);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                printModel.InternalException = internalException;
                return printModel;
            }
        }

        /// <summary>
        /// Collection-entry overload. There is no null check on collectionEntry and no customer
        /// step, and Billnos holds the count of bill numbers as text.
        /// </summary>
        public virtual async Task<OperationResult<PrintModel>> ConstructModel(CoreHelper.DataBase.Models.CollectionEntry collectionEntry, List<UnicodeProduct> unicodeProducts,
            UnicodeCustomer unicodeCustomer, bool isItemGroup, SyncEngine syncEngine, string currencyName = "Rupees", string coinName = "Paise")
        {
            OperationResult<PrintModel> printModel = new OperationResult<PrintModel>();
            try
            {
                // BillDateTime requires TranDate in exactly "yyyy-MM-dd HH:mm:ss" form; any other
                // form throws a FormatException, which lands in the catch. A time of 14:05:00
                // prints as 02:05 PM. Time uses the current culture while BillDateTime uses the
                // invariant one, so the AM/PM text can differ between the two.
                var tempPrintModel = new PrintModel
                {
                    TotalAmount = collectionEntry.TotalAmount,
                    BillDate = collectionEntry.TranDate,
                    ShopName = GetShopName(),
                    Billnos = collectionEntry.BillNos.Count().ToString(),
                    RegisterName = collectionEntry.RegisterName,
                    UserName = AppSettings.WebReporter.UserName ?? string.Empty,
                    BillDateTime = DateTime.ParseExact(collectionEntry.TranDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToString("dd/MM/yyyy, hh:mm tt", CultureInfo.InvariantCulture),
                    Time = (collectionEntry.TranDate).ToDate("").ToString("hh:mm tt", CultureInfo.CurrentCulture)
                };

                // Unlike the receipt overload, this one takes no item-group flag when building
                // products.
                tempPrintModel.Products = await BuildCollectionEntry(collectionEntry, unicodeProducts, syncEngine);

                tempPrintModel = ProcessCalculations(tempPrintModel, collectionEntry);

                tempPrintModel = ConstructLocationDetails(tempPrintModel);

                tempPrintModel = ConstructShopDetails(tempPrintModel, collectionEntry.Organization);

                printModel.Result = tempPrintModel;
                return printModel;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.GE_CUSTOM_EXCEPTION);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                printModel.InternalException = internalException;
                return printModel;
            }
        }
        #endregion
        #region private Methods

        /// <summary>
        /// Sums discounts according to the runtime type of sale. For Sale, SalesOrderCommon and
        /// SaleReturn it adds the bill, item, bill-offer and scheme-bill discounts plus each line's
        /// scheme discount; for example, 10 + 5 + 0 + 2 with lines of 1 and 3 gives 21. SalesOrder
        /// uses only the bill discount and bill offer. Null or any other type returns 0. Each
        /// branch assigns rather than adds, so an object matching two checks keeps the later total.
        /// </summary>
        private double GetTotalDiscountAmount(object sale)
        {
            double totalAmount = 0;
            if (sale is Sale)
            {
                var tempSale = sale as Sale;
                totalAmount = tempSale.TotalBillDiscountAmount + tempSale.TotalItemDiscountAmount + tempSale.BillOfferTotalAmount + tempSale.SchemeBillDiscountAmount;
                foreach (var item in tempSale.Products)
                {
                    totalAmount = totalAmount + item.SchemeOfferItemDiscountAmount;
                }
            }
            if (sale is SalesOrder)
            {
                var tempSalesOrder = sale as SalesOrder;
                totalAmount = tempSalesOrder.BillDiscountAmount + tempSalesOrder.BillOfferTotalAmount;
            }
            if (sale is SalesOrderCommon)
            {
                var tempSalesOrder = sale as SalesOrderCommon;
                totalAmount = tempSalesOrder.TotalBillDiscountAmount + tempSalesOrder.TotalItemDiscountAmount + tempSalesOrder.BillOfferTotalAmount + tempSalesOrder.SchemeBillDiscountAmount;
                foreach (var item in tempSalesOrder.Products)
                {
                    totalAmount += item.ItemSchemeOfferAmount;
                }
            }
            if (sale is SaleReturn)
            {
                var tempSaleReturn = sale as SaleReturn;
                totalAmount = tempSaleReturn.TotalBillDiscountAmount + tempSaleReturn.TotalItemDiscountAmount + tempSaleReturn.BillOfferTotalAmount + tempSaleReturn.SchemeBillDiscountAmount;
                foreach (var item in tempSaleReturn.Products)
                {
                    totalAmount = totalAmount + item.SchemeOfferItemDiscountAmount;
                }
            }
            return totalAmount;
        }

        /// <summary>
        /// Loads every customer route and picks the entry whose Type is AREA, compared
        /// case-insensitively, with a matching Id. A non-positive code, an error or no match all
        /// give an empty string.
        /// </summary>
        private async Task<string> GetCustomerArea(long areaCode, SyncEngine syncEngine)
        {
            if (areaCode > 0)
            {
                var customerRouteResult = await new CustomerRepositry().GetCustomerRoutesAsync(syncEngine, CancellationToken.None);
                if (!customerRouteResult.HasError && customerRouteResult.Result != null)
                {
                    return customerRouteResult.Result.FirstOrDefault(i => i.Type.Equals("AREA", StringComparison.OrdinalIgnoreCase) && i.Id == areaCode)?.Name ?? string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The offer is looked up only when both the code and the amount are positive, so an offer
        /// that applied no amount prints no name.
        /// </summary>
        private async Task<string> GetOfferName(int offerCode, double offerAmount, SyncEngine syncEngine)
        {
            if (offerCode > 0 && offerAmount > 0)
            {
                var offerRespositryResult = await new OfferRepositry().GetOnlyOfferById(offerCode, syncEngine, CancellationToken.None);
                if (!offerRespositryResult.HasError && offerRespositryResult.Result != null)
                {
                    return offerRespositryResult.Result.OfferName;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null for a non-positive code, a repository error or a missing record, so callers
        /// must null-check the salesman.
        /// </summary>
        private async Task<SalesMan> GetSalesmanDetails(long repCode, SyncEngine syncEngine)
        {
            if (repCode > 0)
            {
                var salesManRespositryResult = await new SalesManRepositry().GetSalesManByIdAsync(repCode, syncEngine, CancellationToken.None);
                if (!salesManRespositryResult.HasError && salesManRespositryResult.Result != null)
                {
                    return salesManRespositryResult.Result;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the other lookups, this one has no guard on the id, so every id is sent to the
        /// repository.
        /// </summary>
        private async Task<string> GetOrderTypeName(long orderTypeId, SyncEngine syncEngine)
        {
            var orderTypeResult = await new OrderTypeRepository().GetOrderTypeById(syncEngine, orderTypeId);
            if (!orderTypeResult.HasError && orderTypeResult.Result != null)
                return orderTypeResult.Result.Name;
            return string.Empty;
        }

        private PrintPrescription PrescriptionDetails(SalesOrder salesOrder)
        {
            PrintPrescription printPrescription = null;
            // Returns null when no prescription has both lens entries, so callers must allow for
            // a receipt without a prescription block.
            if (salesOrder.PrescriptionMasters != null && salesOrder.PrescriptionMasters.Count() > 0)
            {
                // Only the first prescription with both lens strings filled is printed; any later
                // ones are ignored.
                var prescription = salesOrder.PrescriptionMasters.FirstOrDefault(i => !string.IsNullOrEmpty(i.LeftLens) && !string.IsNullOrEmpty(i.RightLens));
                if (prescription == null)
                    return printPrescription;
                // Each lens string holds JSON for an OptPrescriptionDtl.
                var leftLens = JsonConvert.DeserializeObject<OptPrescriptionDtl>(prescription?.LeftLens);
                var rightLens = JsonConvert.DeserializeObject<OptPrescriptionDtl>(prescription?.RightLens);
                // Missing Addi, Axis, Sph and Cyl values print as "0.00" on both sides. Missing
                // left Fh, Pd and Us values print as "0", but the right ones print as a single
                // space. All other fields pass through, including nulls.
                printPrescription = new PrintPrescription
                {
                    LAddi = leftLens.Addi ?? "0.00",
                    LAxis = leftLens.Axis ?? "0.00",
                    LFh = leftLens.Fh ?? "0",
                    LLensdia = leftLens.Lensdia,
                    LLenses = leftLens.Lenses,
                    LPd = leftLens.Pd ?? "0",
                    LPrism = leftLens.Prism,
                    LReferenceName = leftLens.ReferenceName,
                    LReferenceNo = leftLens.ReferenceNo,
                    LSph = leftLens.Sph ?? "0.00",
                    LSvkry = leftLens.Svkry,
                    LUs = leftLens.Us ?? "0",
                    LVa = leftLens.Va,
                    LBc = leftLens.Bc,
                    LCyl = leftLens.Cyl ?? "0.00",
                    RAddi = rightLens.Addi ?? "0.00",
                    RAxis = rightLens.Axis ?? "0.00",
                    RFh = rightLens.Fh ?? " ",
                    RLensdia = rightLens.Lensdia,
                    RLenses = rightLens.Lenses,
                    RPd = rightLens.Pd ?? " ",
                    RPrism = rightLens.Prism,
                    RReferenceName = rightLens.ReferenceName,
                    RReferenceNo = rightLens.ReferenceNo,
                    RSph = rightLens.Sph ?? "0.00",
                    RSvkry = rightLens.Svkry,
                    RUs = rightLens.Us ?? " ",
                    RVa = rightLens.Va,
                    RBc = rightLens.Bc,
                    RCyl = rightLens.Cyl ?? "0.00",
                };
            }
            return printPrescription;
        }
        /// <summary>
        /// Merges non-serialized lines that share Id, Mrp, Price and IsFree. Amounts and quantities
        /// are summed, while percentages take a plain average that is not weighted by amount. For
        /// example, quantities 2 and 3 with item discounts of 10% and 20% give quantity 5 at 15%.
        /// Serialized lines stay one per unit and follow the grouped lines.
        /// </summary>
        private List<SaleProduct> GroupProducts(List<SaleProduct> saleProducts)
        {
            Log.Info("Inside print grouping");
            var serializedItems = saleProducts.Where(i => i.Type.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "SERIALIZED").ToList();
            var slno = 0;
            var nonserializedItems = saleProducts.Where(i => i.Type.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != "SERIALIZED")
                .GroupBy(i => new { i.Id, i.Mrp, i.Price, i.IsFree }).Select(n =>
                {
                    // The first line of each group supplies the base model, so any field not reset
                    // below keeps that line's value.
                    SaleProduct product = n.FirstOrDefault().ToModel();
                    product.Quantity = n.Sum(x => x.Quantity);
                    product.FreeQuantity = n.Sum(x => x.FreeQuantity);
                    product.Amount = n.Sum(x => x.Amount);
                    product.TaxAmount = n.Sum(x => x.TaxAmount);
                    product.BillDiscountAmount = n.Sum(z => z.BillDiscountAmount);
                    product.BillDiscountPercentage = n.Average(z => z.BillDiscountPercentage);
                    product.ItemDiscountAmount = n.Sum(z => z.ItemDiscountAmount);
                    product.ItemDiscountPercentage = n.Average(z => z.ItemDiscountPercentage);
                    product.Meters = n.Sum(z => z.Meters);
                    product.OfferBillDiscountAmount = n.Sum(z => z.OfferBillDiscountAmount);
                    product.OfferBillDiscountPercent = n.Average(z => z.OfferBillDiscountPercent);
                    product.OfferItemDiscountAmount = n.Sum(z => z.OfferItemDiscountAmount);
                    product.OfferItemDiscountPercent = n.Average(z => z.OfferItemDiscountPercent);
                    product.SchemeBillDiscountAmount = n.Sum(z => z.SchemeBillDiscountAmount);
                    product.SchemeBillDiscountPercentage = n.Average(z => z.SchemeBillDiscountPercentage);
                    product.SchemeOfferItemDiscountAmount = n.Sum(z => z.SchemeOfferItemDiscountAmount);
                    product.SchemeItemDiscountPercent = n.Average(z => z.SchemeItemDiscountPercent);
                    product.FlatOfferDiscountAmount = n.Sum(z => z.FlatOfferDiscountAmount);
                    product.FlatOfferDiscountPercent = n.Average(z => z.FlatOfferDiscountPercent);
                    // slno is captured by the lambda and incremented as ToList enumerates. Grouped
                    // rows are therefore numbered 1 to n in order of each key's first appearance.
                    product.RowNo = ++slno;

                    return product;
                }).ToList();
            if (serializedItems != null && serializedItems.Count > 0)
            {
                serializedItems.ForEach((i) =>
                {
                    // Numbering continues after the grouped rows; with three groups and two
                    // serialized lines, the serialized lines get 4 and 5.
                    i.RowNo = ++slno;
                });
                // Serialized lines are appended at the end, so they print after every grouped line
                // whatever their original position.
                nonserializedItems.AddRange(serializedItems);
            }
            Log.Info("print grouping completed");
            return nonserializedItems;
        }
        #endregion
    }
}
