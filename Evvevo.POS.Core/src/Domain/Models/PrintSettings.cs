/*
 * Pairs each printed document kind with its profile detail and a list of its field details.
 */
using System.Collections;


namespace Evvevo.POS.Core.Domain.Models
{
    /*
 This class has been populate after profile details is loaded in UI.
 */
    public class PrintSettings
    {
        //sales  
        public object SalesPrintProfileDetail { get; set; }
        /// <summary>
        /// Both halves are untyped: profile details are object and field lists are non-generic
        /// IEnumerable. Readers must cast each element, and an element of the wrong type fails only
        /// at run time.
        /// </summary>
        public IEnumerable SalesPrintFieldDetails { get; set; }

        //sales return 
        public object SalesReturnPrintProfileDetail { get; set; }
        public IEnumerable SalesReturnPrintFieldDetails { get; set; }

        /// <summary>
        /// Receipts is the only pair not kept together; its field list is
        /// ReceiptsPrintFieldDetails, further down.
        /// </summary>
        public object ReceiptsPrintProfileDetail { get; set; }

        public object KitchenOrdersPrintProfileDetail { get; set; }
        public IEnumerable KitchenOrdersPrintFieldDetails { get; set; }
        public IEnumerable ReceiptsPrintFieldDetails { get; set; }
        public object SalesOrderPrintProfileDetail { get; set; }
        public IEnumerable SalesOrderPrintFieldDetails { get; set; }
        public object JobOrderPrintProfileDetail { get; set; }
        public IEnumerable JobOrderPrintFieldDetails { get; set; }
        public object CollectionEntryPrintProfileDetail { get; set; }
        public IEnumerable CollectionEntryPrintFieldDetails { get; set; }
        public object DueInvoicePrintProfileDetail { get; set; }
        public IEnumerable DueInvoicePrintFieldDetails { get; set; }
    }
}
