using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.DataBase.Models.Export;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Export.Mail;
using Evvevo.POS.Export.Pdf;
using Evvevo.POS.Export.Print;
using Evvevo.POS.Export.Xps;
using Xunit;

namespace Evvevo.POS.Tests.Plugins
{
    /// <summary>
    /// Writing the PDF or XPS file needs WPF's XPS writer, pagination and rendering (and a file
    /// dialog), and printing needs a print queue, none of which run on Linux; these tests stop at the
    /// checks made before that. The layout of the bill (ExportRuntime): SavedBillExportTests.
    /// </summary>
    public class ExportTests
    {
        private static ExportWrapper SavedBill()
        {
            return new ExportWrapper { Name = "POS", HasPixel = true, PrintModel = new PrintModel { InvoiceNo = "INV-12" } };
        }

        [Fact]
        public void FileAndPrintExportsOfASavedBill_NeedItsPrintProfileAndFields()
        {
            ExportWrapper bill = SavedBill();
            var extensions = new ExportExtensionBase[] { new PdfExtension(), new XpsExtension(), new PrintExtension() };
            foreach (ExportExtensionBase extension in extensions)
            {
                ExportBase export = extension.BuildNew(bill);
                Assert.False(export.SendMail);
                Assert.False(export.AreParametersOk());
            }

            bill.PrintProfileDetail = new PrintProfileDetail();
            bill.PrintFieldDetails = new List<PrintFieldDetail>();
            foreach (ExportExtensionBase extension in extensions)
            {
                Assert.True(extension.BuildNew(bill).AreParametersOk());
            }
        }

        [Fact]
        public void MailExportOfASavedBill_NeedsTheMailDataBesidesTheProfile()
        {
            ExportWrapper bill = SavedBill();
            bill.PrintProfileDetail = new PrintProfileDetail();
            bill.PrintFieldDetails = new List<PrintFieldDetail>();
            ExportBase mail = new MailExtension().BuildNew(bill);

            Assert.True(mail.SendMail);
            Assert.False(mail.AreParametersOk());

            bill.MailInvoiceData = new MailInvoiceData();
            Assert.True(mail.AreParametersOk());
        }
    }
}
