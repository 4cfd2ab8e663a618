/*
 * Stores the next invoice number and the NextSaleActAsOrderNumber value as one SQLite row keyed by
 * id.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class InvoiceDetail : IInvoiceDetail
    {
        [PrimaryKey]
        [Column("id")]
        public int Id { get; set; }

        [Column("nextInvoiceNumber")]
        public long NextInvoiceNumber { get; set; }

        [Column("nextSaleActAsOrderNumber")]
        public long NextSaleActAsOrderNumber { get; set; }
    }

    /// <summary>
    /// Has no column, key or JSON attributes, so any mapping goes by the bare property names.
    /// </summary>
    public class InvoiceReturnDetail
    {
        public long InvoiceNumber { get; set; }
        public long SaleActAsOrderNumber { get; set; }
    }
}
