/*
 * Holds one record of print profile codes, a string for each kind of document printed. Each
 * property has the same name as its SQLite column and its JSON field, so a record read from JSON
 * maps straight onto the table.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class PrintProfileSettings : IPrintProfileSettings
    {
        /// <summary>
        /// Id is a plain primary key without auto-increment, so it must be assigned before insert.
        /// It has no JsonProperty name, so Newtonsoft uses the property name Id.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        public int Id { get; set; }

        [JsonProperty("salesPrintProfileCode")]
        [Column("salesPrintProfileCode")]
        public string SalesPrintProfileCode { get; set; }

        [JsonProperty("salesOrderPrintProfileCode")]
        [Column("salesOrderPrintProfileCode")]
        public string SalesOrderPrintProfileCode { get; set; }

        [JsonProperty("jobOrderPrintProfileCode")]
        [Column("jobOrderPrintProfileCode")]
        public string JobOrderPrintProfileCode { get; set; }

        [JsonProperty("salesReturnPrintProfileCode")]
        [Column("salesReturnPrintProfileCode")]
        public string SalesReturnPrintProfileCode { get; set; }

        [JsonProperty("receiptsPrintProfileCode")]
        [Column("receiptsPrintProfileCode")]
        public string ReceiptsPrintProfileCode { get; set; }

        [JsonProperty("kitchenOrdersPrintProfileCode")]
        [Column("kitchenOrdersPrintProfileCode")]
        public string KitchenOrdersPrintProfileCode { get; set; }

        [JsonProperty("collectionEntryPrintProfileCode")]
        [Column("collectionEntryPrintProfileCode")]
        public string CollectionEntryPrintProfileCode { get; set; }

        [JsonProperty("dueInvoicePrintProfileCode")]
        [Column("dueInvoicePrintProfileCode")]
        public string DueInvoicePrintProfileCode { get; set; }
    }
}
