/*
 * Each sales order filter carries a resource key, the Resources type and English text. The key can
 * differ from the member name, as with ForInvoicing on to_be_invoiced.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using System;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    /// <summary>
    /// Sales Order Filter Data
    /// </summary>
    public enum OrderType
    {
        [LocalizedDescription("AllOrder", typeof(Resources), "All Orders")]
        AllOrder,

        [LocalizedDescription("ForInvoicing", typeof(Resources), "For Invoicing")]
        to_be_invoiced,

        [LocalizedDescription("Pending", typeof(Resources), "Pending")]
        pending,

        [LocalizedDescription("Closed", typeof(Resources), "Closed")]
        closed,

        [LocalizedDescription("Void", typeof(Resources), "Void")]
        Void,

        /// <summary>
        /// ToString and Enum.Parse use the names as written, such as pos_online_store.
        /// </summary>
        [LocalizedDescription("MobileStore", typeof(Resources), "Mobile Store")]
        pos_online_store
    }
}
