/*
 * Groups the inputs for one print or export job: profile, field details, model, name, flags and
 * mail data. ProfileWrapperData repeats three of those fields, and DirectPrintString holds plain
 * text parts for a direct print.
 */
using System.Collections;

namespace Evvevo.POS.Core.Domain.Models
{
    public class ExportWrapper
    {
        public IEnumerable PrintFieldDetails { get; set; }
        public dynamic PrintProfileDetail { get; set; }

        public dynamic PrintModel { get; set; }

        public string Name { get; set; }

        public bool HasPixel { get; set; }
        /// <summary>
        /// Ignore empty value pair when print profile value based Enabled
        /// </summary>
        public bool IsValueBasedPrint { get; set; }

        public IEnumerable PrintWrapperData { get; set; }
        public dynamic MailInvoiceData { get; set; }

    }
    /// <summary>
    /// Shares three property names and types with ExportWrapper; nothing here copies values between
    /// the two classes.
    /// </summary>
    public class ProfileWrapperData 
    {
        public dynamic PrintProfileDetail { get; set; }
        public IEnumerable PrintFieldDetails { get; set; }
        public bool IsValueBasedPrint { get; set; }
    }
    public class DirectPrintString
    {
        public string ClientUID { get; set; }
        public string HeaderText { get; set; }
        public string FooterText { get; set; }
        public string QRCodeText { get; set; }
    }
}
