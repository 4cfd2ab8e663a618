/*
 * Newtonsoft.Json model of one sales order line. It links the line to a sales order, a job order
 * and a spec row, and carries the item's quantity, prices and tax. Item, bill and offer discounts
 * are kept as separate amount and percentage pairs. No member computes or checks another, so
 * totals such as Amount and SubTotal are stored exactly as received.
 */
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class SalesOrderItem
    {
        [JsonProperty("jobOrderPk")]
        public int JobOrderPk { get; set; }

        [JsonProperty("salesOrderPk")]
        public int SalesOrderPk { get; set; }

        [JsonProperty("specRowNo")]
        public int SpecRowNo { get; set; }

        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("itemTaxAmount")]
        public double ItemTaxAmount { get; set; }

        /// <summary>
        /// This is a string rather than a bool, so whatever text the JSON sends is kept as is, and
        /// callers must compare it themselves.
        /// </summary>
        [JsonProperty("isInclusiveTax")]
        public string IsInclusiveTax { get; set; }

        [JsonProperty("amount")]
        public double Amount { get; set; }

        /// <summary>
        /// Typed as object, so Json.NET fills it with whatever JSON token arrives: a boxed number,
        /// a string or a JToken. Readers must check its runtime type.
        /// </summary>
        [JsonProperty("grossAmount")]
        public object GrossAmount { get; set; }

        [JsonProperty("mrp")]
        public double Mrp { get; set; }

        [JsonProperty("rate")]
        public double Rate { get; set; }

        [JsonProperty("subTotal")]
        public double SubTotal { get; set; }

        /// <summary>
        /// Also typed as object, so it has the same runtime-type caveat as GrossAmount.
        /// </summary>
        [JsonProperty("productType")]
        public object ProductType { get; set; }

        [JsonProperty("taxId")]
        public int TaxId { get; set; }

        [JsonProperty("ItemDiscountPercentage")]
        public double ItemDiscountPercentage { get; set; }

        [JsonProperty("itemDiscountAmount")]
        public double ItemDiscountAmount { get; set; }

        [JsonProperty("billDiscountPercentage")]
        public double BillDiscountPercentage { get; set; }

        [JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        [JsonProperty("offerCode")]
        public int OfferCode { get; set; }

        [JsonProperty("offerItemDiscountAmount")]
        public double OfferItemDiscountAmount { get; set; }

        [JsonProperty("offerItemDiscountPercent")]
        public double OfferItemDiscountPercent { get; set; }

        [JsonProperty("flatOfferItemDiscountAmount")]
        public double FlatOfferItemDiscountAmount { get; set; }

        [JsonProperty("flatOfferItemDiscountPercentage")]
        public double FlatOfferItemDiscountPercentage { get; set; }

        [JsonProperty("offerBillDiscountAmount")]
        public double OfferBillDiscountAmount { get; set; }

        [JsonProperty("offerBillDiscountPercent")]
        public double OfferBillDiscountPercent { get; set; }

        [JsonProperty("kitRowId")]
        public int KitRowId { get; set; }
    }
}
