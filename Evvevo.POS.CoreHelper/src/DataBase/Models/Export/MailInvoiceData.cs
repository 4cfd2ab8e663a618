using Evvevo.POS.Core.Domain.Interfaces.Export;
using Newtonsoft.Json;
using SQLite;
using System;

namespace Evvevo.POS.CoreHelper.DataBase.Models.Export
{
    /// <summary>
    /// Mapped to both JSON and SQLite with matching names, so a stored request can be serialized as
    /// is.
    /// </summary>
    public class MailInvoiceData : IMailData
    {


        /// <summary>
        /// Mail Receivers/ Duplicate Multiple With Comma(,)
        /// </summary>
        [JsonProperty("toMailIds"), Column("toMailIds")]
        public string ToMailIds { get; set; }

        /// <summary>
        /// CC Receivers/ Duplicate Multiple With Comma(,)
        /// </summary>
        [JsonProperty("ccMailIds"), Column("ccMailIds")]
        public string CcMailIds { get; set; }

        /// <summary>
        /// BCC Receivers/ Duplicate Multiple With Comma(,)
        /// </summary>
        [JsonProperty("bccMailIds"), Column("bccMailIds")]
        public string BccMailIds { get; set; }

        /// <summary>
        /// Mail Subject
        /// </summary>
        [JsonProperty("subject"), Column("subject")]
        public string Subject { get; set; }

        /// <summary>
        /// Mail Body/Message
        /// </summary>
        [JsonProperty("body"), Column("body")]
        public string Body { get; set; }

        /// <summary>
        ///Attachment Type (Can be 'Export' or 'Report')
        ///If Export - then the Register should be given.
        ///If Report-Specific URL or Content should be given
        /// </summary>
        [JsonProperty("attachmentType"), Column("attachmentType")]
        public string AttachmentType { get; set; }

        /// <summary>
        /// Attachment Extension Like pdf, XLS, docx
        /// </summary>
        [JsonProperty("attachmentExtension"), Column("attachmentExtension")]
        public string AttachmentExtension { get; set; }

        /// <summary>
        /// If Content means- Content String should be passed; 
        /// if URL means- given URL Path should be passed here Ex: http://localhost/NYSA18.01.03.003/Invoices/Invoice20180610000968.pdf
        /// </summary>
        [JsonProperty("attachmentContent"), Column("attachmentContent")]
        public string AttachmentContent { get; set; }

        /// <summary>
        ///Register Types
        //INVOICE_DATA  = 31;
        //DELETESALES   = 41;
        //DAYCLOSE      = 51;
        //CATALOG       = 61;
        //CUSTOMERLIST  = 71;
        //SALELIST      = 81;
        //PAYMENTLIST   = 91;
        //TAXSUMMARY    = 101;
        //DUPINVOICE    = 111;
        //REDEEMLIST    = 121;
        //CORRECTION    = 131;
        //TYPE          = 141;
        //DAYCLOSEBYDATE= 151;      
        /// </summary>
        [JsonProperty("register"), Column("register")]
        public string Register { get; set; }

        /// <summary>
        /// Sale Date
        /// </summary>
        [JsonProperty("saleDate"), Column("saleDate")]
        public string SaleDate { get; set; }

        /// <summary>
        /// This is a column for additional purpose
        /// </summary>
        [JsonProperty("additionalData"), Column("additionalData")]
        public string AdditionalData { get; set; }

        /// <summary>
        /// Invoice No
        /// </summary>
        [JsonProperty("invoiceNo"), Column("invoiceNo")]
        public long InvoiceNo { get; set; }

        /// <summary>
        /// This value will use the send data to bfl.
        /// </summary>
        [JsonIgnore]
        public bool SendDataToBFL { get; set; }
    }

}
