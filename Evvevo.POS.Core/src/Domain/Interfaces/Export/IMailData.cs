/*
 * Carries one outgoing mail: recipient lists, subject and body, an attachment described by type,
 * extension and string content, and the register, sale date and invoice number it relates to.
 */
namespace Evvevo.POS.Core.Domain.Interfaces.Export
{
    public interface IMailData
    {
        string ToMailIds { get; set; }

        string CcMailIds { get; set; }

        string BccMailIds { get; set; }

        string Subject { get; set; }

        string Body { get; set; }

        string AttachmentType { get; set; }

        string AttachmentExtension { get; set; }

        string AttachmentContent { get; set; }

        string Register { get; set; }

        string SaleDate { get; set; }

        string AdditionalData { get; set; }

        long InvoiceNo { get; set; }
    }
}
