/*
 * Two sqlite-net table models that also serve as Newtonsoft.Json payloads: each persisted property
 * carries the same name in its Column and JsonProperty attributes, so one object can be read from
 * JSON and inserted as a row, or the reverse. JobOrder holds the order header and its status;
 * JobOrderDetail holds per-item lens and barcode lines. Both keep a local AutoId that is excluded
 * from JSON, and [Ignore] keeps computed or UI-only members out of the table.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class JobOrder
    {
        /// <summary>
        /// Because of AutoIncrement, sqlite-net assigns this key on insert. JsonIgnore means a
        /// deserialized object carries 0 here until it is inserted.
        /// </summary>
        [Column("id")]
        [AutoIncrement]
        [PrimaryKey]
        [JsonIgnore]
        public int AutoId { get; set; }

        [Column("prescriptionId")]
        [JsonProperty("prescriptionId")]
        public int PrescriptionId { get; set; }

        [Column("salesOrderPk")]
        [JsonProperty("salesOrderPk")]
        public int SalesOrderPk { get; set; }

        /// <summary>
        /// The property name differs from its column and JSON name, so raw SQL or JSON must use
        /// "salesOrderNo", not SalesOrderNumber.
        /// </summary>
        [Column("salesOrderNo")]
        [JsonProperty("salesOrderNo")]
        public int SalesOrderNumber { get; set; }

        /// <summary>
        /// Stored and exchanged as "specRowId", the same key JobOrderDetail.SpecRowId uses.
        /// </summary>
        [Column("specRowId")]
        [JsonProperty("specRowId")]
        public int SpectacleRowNumber { get; set; }

        [Column("userName")]
        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Dates are kept as strings exactly as exchanged, with no parsing here.
        /// </summary>
        [Column("jobOrderDate")]
        [JsonProperty("jobOrderDate")]
        public string JobOrderDate { get; set; }

        /// <summary>
        /// No converter attribute is set here, so sqlite-net stores the enum as an integer and
        /// Newtonsoft writes it as a number by default; renumbering enum members would change how
        /// existing rows and payloads read.
        /// </summary>
        [Column("jobOrderStatus")]
        [JsonProperty("jobOrderStatus")]
        public JobOrderStaus JobOrderStatus { get; set; }

        [Column("itemSlno")]
        [JsonProperty("itemSlno")]
        public int ItemSlno { get; set; }

        [Column("sourcingOutlet")]
        [JsonProperty("sourcingOutlet")]
        public int SourcingOutlet { get; set; }

        /// <summary>
        /// Unlike JobOrderStatus, this is a plain int, and no code here checks its range.
        /// </summary>
        [Column("sourcingStatus")]
        [JsonProperty("sourcingStatus")]
        public int SourcingStatus { get; set; }

        [Column("stockTransferContent")]
        [JsonProperty("stockTransferContent")]
        public string StockTransferContent { get; set; }

        /// <summary>
        /// When JsonIgnore is present it wins over JsonProperty, so JobOrderNo and JobOrderPk are
        /// only stored locally and never exchanged.
        /// </summary>
        [Column("jobOrderNo")]
        [JsonProperty("jobOrderNo")]
        [JsonIgnore]
        public int JobOrderNo { get; set; }

        [Column("jobOrderPk")]
        [JsonProperty("jobOrderPk")]
        [JsonIgnore]
        public int JobOrderPk { get; set; }

        /// <summary>
        /// IsCompleted is true only for ReadyToDispatch; every other status counts as not
        /// completed.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool IsCompleted
        {
            // There is no backing field; the value is recomputed from JobOrderStatus on every
            // read, so it follows any status change at once.
            get
            {
                return JobOrderStatus == JobOrderStaus.ReadyToDispatch;
            }
        }

        /// <summary>
        /// ReceiveStatus and CheckStatus are UI state only; they are not persisted and not
        /// serialized.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public bool ReceiveStatus { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool CheckStatus { get; set; }

        /// <summary>
        /// The column and JSON key are "clientUID", spelled differently from the property.
        /// </summary>
        [Column("clientUID")]
        [JsonProperty("clientUID")]
        public string ClientUUID { get; set; }

        /// <summary>
        /// Like JobOrderDate, this is an unparsed string, so sorting or comparing it in SQL is
        /// textual.
        /// </summary>
        [Column("deliveryDate")]
        [JsonProperty("deliveryDate")]
        public string DeliveryDate { get; set; }

        [Column("counterCode")]
        [JsonProperty("counterCode")]
        public string CounterCode { get; set; }

        [Column("counterName")]
        [JsonProperty("counterName")]
        public string CounterName { get; set; }
    }

    /// <summary>
    /// Detail line of a job order. Nothing shown links it to JobOrder by key; the two can be
    /// matched through SpecRowId and ItemSlno.
    /// </summary>
    [JsonObject(Title = "jobOrderDetail")]
    public class JobOrderDetail
    {
        /// <summary>
        /// This key is separate from JobOrder.AutoId, since each class maps to its own table with
        /// its own sequence.
        /// </summary>
        [Column("id")]
        [AutoIncrement]
        [PrimaryKey]
        [JsonIgnore]
        public int AutoId { get; set; }

        [Column("lensType")]
        [JsonProperty("lensType")]
        public string LensType { get; set; }

        [Column("itemCode")]
        [JsonProperty("itemCode")]
        public int ItemCode { get; set; }

        [Column("jobOrderDate")]
        [JsonProperty("jobOrderDate")]
        public string JobOrderDate { get; set; }

        [Column("specRowId")]
        [JsonProperty("specRowId")]
        public int SpecRowId { get; set; }

        [Column("itemSlno")]
        [JsonProperty("itemSlno")]
        public int ItemSlno { get; set; }

        [Column("sourcingOutlet")]
        [JsonProperty("sourcingOutlet")]
        public int SourcingOutlet { get; set; }

        [Column("sourcingStatus")]
        [JsonProperty("sourcingStatus")]
        public int SourcingStatus { get; set; }

        [Column("combinationId")]
        [JsonProperty("combinationId")]
        public int CombinationId { get; set; }

        [Column("userName")]
        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Kept as a string while ItemCode and KitItemCode are ints, so barcode text such as
        /// leading zeros survives storage.
        /// </summary>
        [Column("itemBarcode")]
        [JsonProperty("itemBarcode")]
        public string ItemBarcode { get; set; }

        [Column("kitItemCode")]
        [JsonProperty("kitItemCode")]
        public int KitItemCode { get; set; }
    }
}
