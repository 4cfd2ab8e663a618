/*
 * One line of a sales order, saved as a SQLite row and sent as JSON. Each line carries item,
 * quantity and rate data, category codes, discount and offer amounts, and the tax split into SGST,
 * CGST, IGST and cess parts. Properties marked only JsonIgnore stay in the local table, such as
 * the OrderNo link, the job-order fields and the flat offer discounts. Those also marked Ignore,
 * such as Outlet, Product and the sourcing settings, live on the in-memory object only. SQLite
 * assigns AutoId as the row key, so many lines can share one OrderNo.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Newtonsoft.Json;
using SQLite;
using System.Linq;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject(Title = "soDtl")]
    public class SalesOrderDetail : ISalesOrderDetail
    {
        /// <summary>
        /// Links the line to its parent SalesOrder. It is excluded from JSON, so the link is known
        /// only in the local table.
        /// </summary>
        [JsonIgnore]
        [Column("orderNo"), JsonProperty("orderNo"), ForeignKey(typeof(SalesOrder))]
        public int OrderNo { get; set; } // orderId

        /// <summary>
        /// Slno is a separate line number, not the table key, and nothing here keeps it unique
        /// within an order.
        /// </summary>
        [Column("slNo"), JsonProperty("slNo")]
        public int Slno { get; set; }

        [Column("itemCode"), JsonProperty("itemCode")]
        public long ItemCode { get; set; }

        [Column("orderUnit"), JsonProperty("orderUnit")]
        public int OrderUnit { get; set; }

        [Column("qty"), JsonProperty("qty")]
        public double Quantity { get; set; }

        [Column("orderRate"), JsonProperty("orderRate")]
        public double OrderRate { get; set; }//order selling price

        [Column("itemRate"), JsonProperty("itemRate")]
        public double ItemRate { get; set; }//product base selling price

        [Column("convCode"), JsonProperty("convCode")]
        public int ConvCode { get; set; }

        [Column("convQty"), JsonProperty("convQty")]
        public double ConvQty { get; set; }

        [Column("itemUnit"), JsonProperty("itemUnit")]
        public double ItemUnit { get; set; }

        [Column("free"), JsonProperty("free")]
        public bool Free { get; set; }

        /// <summary>
        /// Ten category codes, cat1 to cat10, are stored and serialized one per column.
        /// </summary>
        [Column("cat1"), JsonProperty("cat1")]
        public int Catagory1 { get; set; }

        [Column("cat2"), JsonProperty("cat2")]
        public int Catagory2 { get; set; }

        [Column("cat3"), JsonProperty("cat3")]
        public int Catagory3 { get; set; }

        [Column("cat4"), JsonProperty("cat4")]
        public int Catagory4 { get; set; }

        [Column("cat5"), JsonProperty("cat5")]
        public int Catagory5 { get; set; }

        [Column("cat6"), JsonProperty("cat6")]
        public int Catagory6 { get; set; }

        [Column("cat7"), JsonProperty("cat7")]
        public int Catagory7 { get; set; }

        [Column("cat8"), JsonProperty("cat8")]
        public int Catagory8 { get; set; }

        [Column("cat9"), JsonProperty("cat9")]
        public int Catagory9 { get; set; }

        [Column("cat10"), JsonProperty("cat10")]
        public int Catagory10 { get; set; }

        [Column("compId"), JsonProperty("compId")]
        public long CompanyId { get; set; }

        [Column("divId"), JsonProperty("divId")]
        public int DivisionId { get; set; }

        [Column("locId"), JsonProperty("locId")]
        public long LocationId { get; set; }

        [Column("orderAmnt"), JsonProperty("orderAmnt")]
        public double OrderAmount { get; set; }

        /// <summary>
        /// Formats and returns the item price with currency
        /// (ex. if item price $2.50 then the value would be "$ 2.50").
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public string OrderAmountWithCurrency
        {
            // Computed from the current OrderAmount on every read, so it never goes stale. It has
            // no setter and is kept out of both the table and the JSON.
            get => DoubleHelper.RoundedStringWithCurrency(OrderAmount);
        }

        /// <summary>
        /// Percentage, amount and rate discounts are kept side by side; this class does not derive
        /// any of them from the others.
        /// </summary>
        [Column("discPerc"), JsonProperty("discPerc")]
        public double DiscountPercentage { get; set; }

        [Column("discAmnt"), JsonProperty("discAmnt")]
        public double DiscountAmount { get; set; }

        [Column("discRate"), JsonProperty("discRate")]
        public double DiscountRate { get; set; }

        [Column("repCode"), JsonProperty("repCode")]
        public long RepCode { get; set; }
        
        /// <summary>
        /// The column and JSON name are both set, but JsonIgnore keeps it out of serialized output,
        /// so the salesman name is stored locally only.
        /// </summary>
        [Column("salesManName"), JsonProperty("salesManName"), JsonIgnore]
        public string SalesManName { get; set; }
        
        [Column("itemRemarks"), JsonProperty("itemRemarks")]
        public string ItemRemarks { get; set; }

        [Column("taxPerc"), JsonProperty("taxPerc")]
        public double TaxPerc { get; set; }

        [Column("totalTaxAmnt"), JsonProperty("totalTaxAmnt")]
        public double TotalTaxAmnt { get; set; }

        [Column("maxRate"), JsonProperty("maxRate")]
        public double MaxRate { get; set; }

        /// <summary>
        /// Kept as a string rather than a bool, so it holds whatever text is assigned or read.
        /// </summary>
        [Column("isInclusive"), JsonProperty("isInclusive")]
        public string IsInclusive { get; set; }

        [Column("gstCode"), JsonProperty("gstCode")]
        public int GstCode { get; set; }

        /// <summary>
        /// Each tax part below has a percentage next to its amount. This class does no tax
        /// arithmetic, so keeping the pairs consistent falls to the code that fills them.
        /// </summary>
        [Column("sgstPerc"), JsonProperty("sgstPerc")]
        public double SgstPercentage { get; set; }

        [Column("sgst"), JsonProperty("sgst")]
        public double SgstAmount { get; set; }

        [Column("cgstPerc"), JsonProperty("cgstPerc")]
        public double CgstPercentage { get; set; }

        [Column("cgst"), JsonProperty("cgst")]
        public double CgstAmount { get; set; }

        [Column("igstPerc"), JsonProperty("igstPerc")]
        public double IgstPercentage { get; set; }

        [Column("igst"), JsonProperty("igst")]
        public double IgstAmount { get; set; }

        [Column("cessPerc"), JsonProperty("cessPerc")]
        public double CessPercentage { get; set; }

        [Column("cessAmnt"), JsonProperty("cessAmnt")]
        public double CessAmount { get; set; }

        [Column("calamityCessPerc"), JsonProperty("calamityCessPerc")]
        public double CalamityCessPercentage { get; set; }

        [Column("calamityCessAmnt"), JsonProperty("calamityCessAmnt")]
        public double CalamityCessAmount { get; set; }

        /// <summary>
        /// The extra cess has only an amount column, with no percentage.
        /// </summary>
        [Column("extraCessAmnt"), JsonProperty("extraCessAmnt")]
        public double ExtraCessAmount { get; set; }

        [Column("rowId"), JsonProperty("rowId")]
        public int RowId { get; set; }

        [Column("kitCode"), JsonProperty("kitCode")]
        public long KitCode { get; set; }

        [Column("itemType"), JsonProperty("itemType")]
        public string ItemType { get; set; }

        /// <summary>
        /// Stored in the table but left out of JSON.
        /// </summary>
        [JsonIgnore]
        [Column("lensType"), JsonProperty("lensType")]
        public string LensType { get; set; } //LENS,FRAME

        [Column("barCodeVal"), JsonProperty("barCodeVal")]
        public string BarcodeValue { get; set; }

        [Column("itemNetAmnt"), JsonProperty("itemNetAmnt")]
        public double ItemNetAmount { get; set; }

        /// <summary>
        /// SQLite generates this row key on insert. It stays zero on a new object until then and is
        /// never sent in JSON.
        /// </summary>
        [JsonIgnore]
        [Column("autoId"), JsonProperty("autoId"), PrimaryKey, AutoIncrement]
        public int AutoId { get; set; }
        
        /// <summary>
        /// The item name is stored in the row but not serialized.
        /// </summary>
        [JsonIgnore]
        [Column("itemName"),JsonProperty("itemName")]
        public string ItemName { get; set; }
        
        /// <summary>
        /// Ignore and JsonIgnore override the Column and JsonProperty names, so the sourcing
        /// settings are neither stored nor serialized and are gone when the row is reloaded.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        [Column("jobSourcing"), JsonProperty("jobSourcing")]
        public OpticalSourceSettingsDetail JobSourcing { get; set; } //if has value -> DeliverFromStore

        /// <summary>
        /// A flag held only on the in-memory object.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool IsEnableSourceSelection { get; set; }

        [Ignore]
        [JsonIgnore]
        [Column("lensSourcing"), JsonProperty("lensSourcing")]
        public LensSourceSettingsDetail LensSourcing { get; set; }

        /// <summary>
        /// The order status is both stored and serialized, unlike the job-order status below.
        /// </summary>
        [Column("status"), JsonProperty("status")]
        public SalesOrderStaus SalesOrderStatusdtl { get; set; } //SO payload

        /// <summary>
        /// The job-order fields from here to JobOrderPk are saved in the local table but never
        /// serialized.
        /// </summary>
        [JsonIgnore]
        [Column("jobOrderStatus"), JsonProperty("jobOrderStatus")]
        public JobOrderStaus JobOrderStatus { get; set; } //JO local db

        [JsonIgnore]
        [Column("sourcingOutLetId"), JsonProperty("sourcingOutLetId")]
        public int SourcingOutLetId { get; set; } //warehouse/outlet id

        [JsonIgnore]
        [Column("jobOrderPk"), JsonProperty("jobOrderPk")]
        public int JobOrderPk { get; set; } //jobOrderId after creating JO

        /// <summary>
        /// Offer discounts are kept at item and bill level, each as an amount and a percent, and
        /// all four are serialized.
        /// </summary>
        [Column("offerCode"), JsonProperty("offerCode")]
        public int OfferCode { get; set; }

        [Column("offerItemDiscountAmount"), JsonProperty("offerItemDiscountAmount")]
        public double OfferItemDiscountAmount { get; set; }

        [Column("offerItemDiscountPercent"), JsonProperty("offerItemDiscountPercent")]
        public double OfferItemDiscountPercent { get; set; }

        /// <summary>
        /// The flat offer discounts have columns but no JSON names and are marked JsonIgnore, so
        /// they stay local.
        /// </summary>
        [JsonIgnore]
        [Column("flatOfferItemDiscountAmount")]
        public double FlatOfferItemDiscountAmount { get; set; }

        [JsonIgnore]
        [Column("flatOfferItemDiscountPercentage")]
        public double FlatOfferItemDiscountPercentage { get; set; }

        [Column("offerBillDiscountAmount"), JsonProperty("offerBillDiscountAmount")]
        public double OfferBillDiscountAmount { get; set; }

        [Column("offerBillDiscountPercent"), JsonProperty("offerBillDiscountPercent")]
        public double OfferBillDiscountPercent { get; set; }

        [Column("skuId"), JsonProperty("skuId")]
        public long SkuId { get; set; }

        /// <summary>
        /// Outlet and Product are attached in memory only; a row read back from the table has both
        /// null until something sets them.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public Outlet Outlet { get; set; }

        /// <summary>
        /// This bill discount is kept apart from the offer bill discount above, and both are stored
        /// and serialized.
        /// </summary>
        [Column("billDiscountAmount"), JsonProperty("billDiscountAmount")]
        public double BillDiscountAmount { get; set; }

        [Column("billDiscountPercent"), JsonProperty("billDiscountPercent")]
        public double BillDiscountPercent { get; set; }

        [JsonIgnore]
        [Ignore]
        public Product Product { get; set; }

        /// <summary>
        /// Stored but not serialized. Every new instance starts with this placeholder text, and a
        /// row read from the table takes the stored value instead.
        /// </summary>
        [JsonIgnore]
        [Column("sourcingContent"), JsonProperty("sourcingContent")]
        public string SourcingContent { get; set; } = "Choose from source";
    }
}
