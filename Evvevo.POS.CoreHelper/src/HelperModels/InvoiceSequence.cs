/*
 * Reads an invoiceSequence object from JSON and exposes its billNo; InvoiceSequenceRoot is the
 * outer wrapper holding it.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    [JsonObject]
    public class InvoiceSequence : IInvoiceSequence
    {
        /// <summary>
        /// Stays 0 when billNo is absent.
        /// </summary>
        [JsonProperty("billNo")]
        public int BillNo
        {
            get;
            set;
        }

    }
    [JsonObject]
    public class InvoiceSequenceRoot : IInvoiceSequenceRoot<InvoiceSequence>
    {
        [JsonProperty("invoiceSequence")]
        public InvoiceSequence InvoiceSequence
        {
            get;
            set;
        }

    }
}
