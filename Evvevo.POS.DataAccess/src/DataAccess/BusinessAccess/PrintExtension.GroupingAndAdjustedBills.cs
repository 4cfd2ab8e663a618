/*
 * Builds the printable product rows for a bill. The two grouping methods merge repeated
 * non-serialized product lines into one row each and number them. Serialized lines are kept one
 * per row and numbered after the merged rows. The adjusted-bill builder turns each receipt
 * adjustment into a numbered print row. Each method keeps its own running row counter, so
 * numbering restarts at 1 for every list it returns.
 */
using Evvevo.POS.Core;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.DataAccess.Helpers;
using SQLite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;


namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        // Group the common products and append the serialized manufacturer products
        private List<SalesOrderCommonProduct> GroupSalesOrderCommonProducts(List<SalesOrderCommonProduct> saleProducts)
        {
            // Separate the serialized manufacturer products
            var serializeManufacturingProducts = saleProducts.Where(i => i.Type.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED").ToList();
            // Running serial number shared by the grouping lambda and the serialized append below,
            // so both parts form one 1-based sequence.
            int slno = 0;
            //To Group the Common Products
            List<SalesOrderCommonProduct> printProduct = saleProducts.Where(i => i.Type.ToUpper(CultureInfo.InvariantCulture) != "SERIALIZED")
    .GroupBy(i => new { i.Id, i.Mrp, i.Price, i.IsFree })
    .Select(n =>
    {
        // The first row of each group is the template for every field that is not summed or
        // averaged below. For example, it supplies the product name and the grouping keys.
        var temp = n.FirstOrDefault().SerializeClone();
        // Example: two rows with the same Id, Mrp, Price and IsFree, quantities 2 and 3 and
        // amounts 20 and 30, merge into one row with quantity 5 and amount 50.
        temp.Quantity = n.Sum(x => x.Quantity);
        temp.Amount = n.Sum(y => y.Amount);
        temp.TaxAmount = n.Sum(z => z.TaxAmount);
        temp.BillDiscountAmount = n.Sum(z => z.BillDiscountAmount);
        // Percentages are not summed like amounts; the merged row keeps the average rate of its rows.
        temp.BillDiscountPercentage = n.Average(z => z.BillDiscountPercentage);
        temp.ItemDiscountAmount = n.Sum(z => z.ItemDiscountAmount);
        temp.ItemDiscountPercentage = n.Average(z => z.ItemDiscountPercentage);
        temp.Meters = n.Sum(z => z.Meters);
        temp.OfferBillDiscountAmount = n.Sum(z => z.OfferBillDiscountAmount);
        temp.OfferBillDiscountPercent = n.Average(z => z.OfferBillDiscountPercent);
        temp.OfferItemDiscountAmount = n.Sum(z => z.OfferItemDiscountAmount);
        temp.OfferItemDiscountPercent = n.Average(z => z.OfferItemDiscountPercent);
        temp.ItemSchemeOfferAmount = n.Sum(z => z.ItemSchemeOfferAmount);
        temp.ItemSchemeOfferPercent = n.Average(z => z.ItemSchemeOfferPercent);
        temp.BillSchemeOfferAmount = n.Sum(z => z.BillSchemeOfferAmount);
        temp.BillSchemeOfferPercent = n.Average(z => z.BillSchemeOfferPercent);
        temp.FlatOfferItemDiscountAmount = n.Sum(z => z.FlatOfferItemDiscountAmount);
        temp.FlatOfferItemDiscountPercentage = n.Average(z => z.FlatOfferItemDiscountPercentage);
        // Groups keep the order in which their keys first appear in the input, so row numbers
        // follow the first occurrence of each product.
        temp.RowNo = ++slno;
        return temp;
    }).ToList();

            // Add Serialized manufacturer product
            if (serializeManufacturingProducts != null && serializeManufacturingProducts.Count > 0)
            {
                // By this point ToList has already run the grouping, so slno holds the merged-row
                // count. For example, with three merged rows the first serialized row gets 4.
                // These are the caller's own objects, so their RowNo changes in the input list
                // too.
                serializeManufacturingProducts.ForEach(i => i.RowNo = ++slno);
                printProduct.AddRange(serializeManufacturingProducts);
            }      

            return printProduct;
        }

        /// <summary>
        /// Same merge as the sales-order version, for returned products. This version also sums
        /// FreeQuantity and uses the scheme and flat-offer field names of the return model.
        /// </summary>
        private List<SaleProductReturn> GroupSaleReturnProducts(List<SaleProductReturn> saleProducts)
        {
            // The null-conditional Type check sends rows with no Type to the merged group instead
            // of the serialized list.
            var serializeManufacturingProducts = saleProducts?.Where(i => i.Type?.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED")?.ToList();
            int slno = 0;
            // A row with a null Type is treated as non-serialized. It is grouped with other rows
            // of the same Id, Mrp, Price and IsFree.
            List<SaleProductReturn> printProduct = saleProducts.Where(i => i.Type == null || i.Type?.ToUpper(CultureInfo.InvariantCulture) != "SERIALIZED")
             .GroupBy(i => new { i.Id, i.Mrp, i.Price, i.IsFree })
             .Select(n =>
                 {
                     var temp = n.FirstOrDefault().SerializeClone();

                     temp.Quantity = n.Sum(x => x.Quantity);
                     temp.FreeQuantity = n.Sum(x => x.FreeQuantity);
                     temp.Amount = n.Sum(y => y.Amount);
                     temp.TaxAmount = n.Sum(z => z.TaxAmount);
                     temp.BillDiscountAmount = n.Sum(z => z.BillDiscountAmount);
                     // Rates are averaged, not summed. For example, rows at 10% and 20% give 15%
                     // on the merged row, while their discount amounts add up.
                     temp.BillDiscountPercentage = n.Average(z => z.BillDiscountPercentage);
                     temp.ItemDiscountAmount = n.Sum(z => z.ItemDiscountAmount);
                     temp.ItemDiscountPercentage = n.Average(z => z.ItemDiscountPercentage);
                     temp.Meters = n.Sum(z => z.Meters);
                     temp.OfferBillDiscountAmount = n.Sum(z => z.OfferBillDiscountAmount);
                     temp.OfferBillDiscountPercent = n.Average(z => z.OfferBillDiscountPercent);
                     temp.OfferItemDiscountAmount = n.Sum(z => z.OfferItemDiscountAmount);
                     temp.OfferItemDiscountPercent = n.Average(z => z.OfferItemDiscountPercent);
                     temp.SchemeBillDiscountAmount = n.Sum(z => z.SchemeBillDiscountAmount);
                     temp.SchemeBillDiscountPercentage = n.Average(z => z.SchemeBillDiscountPercentage);
                     temp.SchemeOfferItemDiscountAmount = n.Sum(z => z.SchemeOfferItemDiscountAmount);
                     temp.SchemeItemDiscountPercent = n.Average(z => z.SchemeItemDiscountPercent);
                     temp.FlatOfferDiscountAmount = n.Sum(z => z.FlatOfferDiscountAmount);
                     temp.FlatOfferDiscountPercent = n.Average(z => z.FlatOfferDiscountPercent);
                     temp.RowNo = ++slno;
                     return temp;
                 }).ToList();

            if (serializeManufacturingProducts != null && serializeManufacturingProducts.Count > 0)
            {
                // Serialized return rows continue the numbering after the merged rows and are
                // appended in their input order.
                serializeManufacturingProducts.ForEach(i => i.RowNo = ++slno);
                printProduct.AddRange(serializeManufacturingProducts);
            }
            return printProduct;
        }

        /// <summary>
        /// Produces one print row per adjustment, numbered from 1 in input order. An empty
        /// adjustment list gives an empty result.
        /// </summary>
        private async Task<List<PrintProduct>> BuildAdjustedBill(List<ReceiptAdjustmentBill> receiptAdjustment, List<UnicodeProduct> unicodeProducts, Receipts receipts, bool isItemGroup, SyncEngine syncEngine)
        {
            int slno = 0;
            var printReceipt = new List<PrintProduct>();
            foreach (var receiptAdjustmentBill in receiptAdjustment)
            {
                // Adjusted amount, bill amount and discount come from the adjustment itself.
                // Balance comes from the receipt, so every row carries the same balance text.
                var printReceipts = new PrintProduct()
                {
                    ReceiptAmount = receiptAdjustmentBill.AdjustedAmount,
                    Amount = receiptAdjustmentBill.BillAmount,
                    ReceiptItemDiscountAmount = receiptAdjustmentBill.DiscountAmount,
                    ReceiptItemDiscountPercentage = receiptAdjustmentBill.DiscountPercentage,
                    Balance = receipts.Balance.ToString(),
                    BillDate = receiptAdjustmentBill.BillDate,
                    ReceiptBillNo = receiptAdjustmentBill.BillNo,
                    BillReference = receiptAdjustmentBill.BillReferenceNumber,
                    RowNo = ++slno
                };
                // Rows are added in the order of the adjustment list, which matches their RowNo
                // values.
                printReceipt.Add(printReceipts);
            }
            return printReceipt;
        }

}
}
