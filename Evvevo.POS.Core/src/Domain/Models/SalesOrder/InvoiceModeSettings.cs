using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    /// <summary>
    /// Lists every InvoiceType value, so a new enum member shows up here on its own.
    /// </summary>
    public static class InvoiceModeSettings
    {
        /// <summary>
        /// Gets the possible values of the <see cref="InvoiceType"/> enumeration.
        /// </summary>
        public static IEnumerable<InvoiceType> Values => EnumHelper.GetValues<InvoiceType>();
    }
    public class InvoiceTypeSettings
    {
        public InvoiceType Type { get; set; }
        public string Name { get; set; }
    }
}
