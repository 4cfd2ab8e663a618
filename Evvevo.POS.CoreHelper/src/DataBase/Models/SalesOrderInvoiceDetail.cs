/*
 * Stores one next-invoice-number row keyed by id, through the same IInvoiceDetail interface that
 * InvoiceDetail implements.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class SalesOrderInvoiceDetail : IInvoiceDetail
    {
        [PrimaryKey]
        [Column("id")]
        public int Id { get; set; }

        [Column("nextInvoiceNumber")]
        public long NextInvoiceNumber { get; set; }
    }
}
