using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using CloudApi;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.DataBase.Models.Export;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.BusinessAccess.Mail;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.ExportRuntime.ExportBase;
using Evvevo.POS.Tests.DataAccess;
using Xunit;

namespace Evvevo.POS.Tests.Plugins
{
    /// <summary>
    /// Exports of a bill saved on the till (SaleBuilder, SaleRepositry), with its print model built as
    /// the export screen builds it (ExportOptionViewModel: PrintExtension.ConstructModel and an
    /// ExportWrapper around the profile). The print layout runs through ExportRuntime's panes on the test
    /// stand-in of WPF's element types, which keep the elements and their text but lay out nothing.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public sealed class SavedBillExportTests : IDisposable
    {
        private readonly ICountrySpecific countrySpecific = AppSettings.WebReporter.CountrySpecific;
        private readonly string registerName = AppSettings.WebReporter.RegisterName;

        public void Dispose()
        {
            AppSettings.WebReporter.CountrySpecific = countrySpecific;
            AppSettings.WebReporter.RegisterName = registerName;
        }

        [Fact]
        public async Task PrintOfASavedBill_LaysItsLinesAndTotalsOutThroughTheExportRuntimePanes()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            AppSettings.WebReporter.CountrySpecific = new CommonCountries();
            Sale bill = await SavedBillAsync(till);
            PrintModel printModel = await PrintModelAsync(bill, till);

            // As PrintExport lays the bill out before sending it to the printer.
            var result = (ExportResult)new ExportWrapperBase().GetFlowDocument(PrintWrapper(printModel), true);

            var pages = result.FlowDocuments.Cast<object>().ToList();
            var text = pages.SelectMany(Texts).ToList();
            Assert.Single(pages);
            Assert.True(result.ShouldPrint);
            Assert.Equal(1, result.NumberOfCopies);
            Assert.Equal(Bill, text);
        }

        [Fact]
        public async Task PrintModelOfASavedBill_GivesTheBillAmountWithoutDiscountWithoutTaxWhetherOrNotThePriceWithoutTaxIsStored()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            AppSettings.WebReporter.CountrySpecific = new CommonCountries();
            Sale bill = await SavedBillAsync(till);

            double notStored = (await PrintModelAsync(bill, till)).BillAmountWithoutDiscount;
            // As the bill grid stores it: the lines' amount without their tax.
            bill.TotalPriceWithoutTax = bill.TotalAmount - bill.TotalTaxAmount;
            double stored = (await PrintModelAsync(bill, till)).BillAmountWithoutDiscount;

            // 163.00 with 24.86 of GST in it.
            Assert.Equal(138.14, notStored, 2);
            Assert.Equal(notStored, stored, 2);
        }

        [Fact]
        public async Task PrintOfABillWhoseHeaderLeavesNoRoomOnTheFirstPage_CarriesEveryLineToTheNextPage()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            AppSettings.WebReporter.CountrySpecific = new CommonCountries();
            ExportWrapper wrapper = PrintWrapper(await PrintModelAsync(await SavedBillAsync(till), till));
            ((PrintProfileDetail)wrapper.PrintProfileDetail).HeaderHeight = 198;

            var result = (ExportResult)new ExportWrapperBase().GetFlowDocument(wrapper, true);

            var pages = result.FlowDocuments.Cast<object>().ToList();
            Assert.Equal(2, pages.Count);
            Assert.Equal(Bill, pages.SelectMany(Texts));
        }

        [Fact]
        public async Task PrintLaysOutEachCopyUnderItsCloudTitle_WhileTheFileExportsGetOneLayoutAndACopyCount()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            AppSettings.WebReporter.CountrySpecific = new CommonCountries();
            ExportWrapper wrapper = PrintWrapper(await PrintModelAsync(await SavedBillAsync(till), till));
            var profile = (PrintProfileDetail)wrapper.PrintProfileDetail;
            profile.NumberOfCopies = 2;
            profile.PrintPageTitle = new List<PrintPageTitle>
            {
                new PrintPageTitle { PageNo = 1, PageTitle = "Customer copy", type = "Local" },
                new PrintPageTitle { PageNo = 1, PageTitle = "ORIGINAL", type = "Cloud" },
                new PrintPageTitle { PageNo = 2, PageTitle = "DUPLICATE", type = "Cloud" }
            };
            ((List<PrintFieldDetail>)wrapper.PrintFieldDetails).Add(Field(9, "COPY", ColumnType.PageNumber, FieldPositionType.ReportHeader, 4));

            // Print and PDF (PrintExport, PdfExport) lay out every copy with its title; XPS (XpsExport) lays out once.
            var printed = (ExportResult)new ExportWrapperBase().GetFlowDocument(wrapper, true);
            var filed = (ExportResult)new ExportWrapperBase().GetFlowDocument(wrapper, false);

            var copies = printed.FlowDocuments.Cast<object>().Select(i => Texts(i).ToList()).ToList();
            Assert.Equal(1, printed.NumberOfCopies);
            Assert.Equal(new[] { "ORIGINAL", "DUPLICATE" }, copies.Select(i => i[1]));
            Assert.All(copies, i => Assert.Equal("163.00", i.Last()));
            var file = Assert.Single(filed.FlowDocuments.Cast<object>().Select(i => Texts(i).ToList()));
            Assert.Equal(2, filed.NumberOfCopies);
            Assert.Equal("COPY", file[1]);
        }

        /// <summary>
        /// XpsExport and PdfExport on Windows' own WPF (WindowsExport), as the export screen
        /// runs them, the file named after the invoice and saved where the dialog offers it: the
        /// export folder. PDF text is read with PdfPig.
        /// </summary>
        [Fact]
        public async Task XpsAndPdfOfASavedBill_AreWrittenToTheExportFolderWithTheBillOnTheirPages()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            AppSettings.WebReporter.CountrySpecific = new CommonCountries();
            ExportWrapper wrapper = PrintWrapper(await PrintModelAsync(await SavedBillAsync(till), till));
            using var windows = new WindowsExport();

            string log = windows.Run("Xps", wrapper, "INV7") + windows.Run("Pdf", wrapper, "INV7");

            Assert.True(File.Exists(Path.Combine(windows.Folder, "INV7.pdf")), log);
            using (var xps = ZipFile.OpenRead(Path.Combine(windows.Folder, "INV7.xps")))
            {
                var page = XDocument.Load(Assert.Single(xps.Entries, i => i.FullName.EndsWith(".fpage")).Open());
                Assert.Equal(Bill, page.Descendants().Select(i => (string)i.Attribute("UnicodeString")).Where(i => i != null));
            }
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(Path.Combine(windows.Folder, "INV7.pdf")))
            {
                Assert.Equal(PdfBill, Assert.Single(pdf.GetPages()).GetWords().Select(i => i.Text));
            }
        }

        private static readonly string[] Bill = { "TAX INVOICE", "INV7", "1", "Tea 250g", "2", "118.00", "2", "Sugar 1kg", "1", "45.00", "Total", "163.00" };

        /// <summary>
        /// The words of the bill's PDF: the bill, then the page footer PdfExport adds when it joins the pages.
        /// </summary>
        private static readonly string[] PdfBill = Bill.SelectMany(i => i.Split(' ')).Concat(new[] { "Page", "1", "of", "1" }).ToArray();

        /// <summary>
        /// The mail export (Export.Mail.Model) on Windows' own WPF: the mail data composed as the export screen
        /// composes it (ExportOptionViewModel.MailInvoiceData), then MailExport has PdfExport write the
        /// bill's PDF and posts the mail with that PDF attached.
        /// </summary>
        [Fact]
        public async Task MailOfASavedBill_IsPostedToTheCloudForTheCustomerWithTheBillsPdfAttached()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            AppSettings.WebReporter.CountrySpecific = new CommonCountries();
            AppSettings.WebReporter.RegisterName = "Counter 1";
            PrintModel printModel = await PrintModelAsync(await SavedBillAsync(till), till);
            ExportWrapper wrapper = PrintWrapper(printModel);
            TriggerMail triggerMail = new TriggerMailAccess();
            string billDate = DateTime.ParseExact(printModel.BillDate, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") + " 00:00:00";
            wrapper.MailInvoiceData = (await triggerMail.GetMailInvoiceData("customer@shop.test", "", "", long.Parse(printModel.InvoiceNoWithoutPrefix), billDate, null, null, "", "pdf", "pdf", null, false)).Result;
            using var windows = new WindowsExport();

            string log = windows.Run("Mail", wrapper, Resources.Mail_Content, AppSettings.WebReporter.WebReporterAPILink);

            Assert.True(cloud.Store.Get("triggerMails").Any(), log);
            var posted = Assert.Single(cloud.Store.Get("triggerMails"));
            Assert.Equal("customer@shop.test", posted["toMailIds"].ToString());
            Assert.Equal(7, (long)posted["invoiceNo"]);
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00", posted["saleDate"].ToString());
            Assert.Equal("Counter 1", posted["register"].ToString());
            Assert.Equal("pdf", posted["attachmentExtension"].ToString());
            byte[] attachment = Convert.FromBase64String(HttpUtility.UrlDecode(posted["attachmentContent"].ToString(), Encoding.UTF8));
            using (var pdf = UglyToad.PdfPig.PdfDocument.Open(attachment))
            {
                Assert.Equal(PdfBill, Assert.Single(pdf.GetPages()).GetWords().Select(i => i.Text));
            }
            // The cloud's answer to a mail it took is a sent mail.
            var mailed = await triggerMail.SaleInvoiceMail((MailInvoiceData)wrapper.MailInvoiceData, CancellationToken.None);
            Assert.True(mailed.Result && !mailed.HasError, mailed.InternalException?.InnerException?.Message);
        }

        /// <summary>
        /// Two lines paid in cash, saved as invoice 7: the sale the payment screen hands to the export.
        /// </summary>
        internal static async Task<Sale> SavedBillAsync(Till till)
        {
            // The bill carries the shop's name and GST number (SaleBillInfo).
            AppSettings.WebReporter.ConfigurationFactory.Location.Name = "Main Street";
            AppSettings.WebReporter.ConfigurationFactory.Location.GstNo = "29ABCDE1234F1Z5";
            var (lines, cart) = await till.TwoLineBillAsync();
            var sale = await till.BuildSaleAsync(cart, lines);
            sale.InvoiceNo = 7;
            var saved = await new SaleRepositryAccess().SaveSalesAsync(sale, till.SyncEngine, false, CancellationToken.None);
            Assert.True(saved.Result, saved.InternalException?.InnerException?.ToString());
            return sale;
        }

        /// <summary>
        /// The print model of an invoice, as ExportOptionViewModel.GetPrintModel builds it.
        /// </summary>
        internal static async Task<PrintModel> PrintModelAsync(Sale sale, Till till)
        {
            var productAccess = new ProductRepositryAccess();
            var unicodeProducts = await productAccess.GetUnicodeProductListAsync(sale.Products, till.SyncEngine, CancellationToken.None);
            var unicodeCustomer = await new CustomerRepositryAccess().GetUnicodeCustomerIdORMobileBySearchAsync(sale.CustomerId, till.SyncEngine, CancellationToken.None);
            var printModel = await ((PrintExtension)new PrintExtensionAccess()).ConstructModel(sale, unicodeProducts.Result, unicodeCustomer.Result, false, till.SyncEngine, "Rupees", "Paise");
            Assert.True(printModel.InternalException == null, printModel.InternalException?.InnerException?.ToString());
            return printModel.Result;
        }

        /// <summary>
        /// An 80 mm roll profile: title and invoice number on top, a row per line (row number, name,
        /// quantity, amount) and the total at the foot; wrapped as ExportOptionViewModel.PerformExportOperation does.
        /// </summary>
        internal static ExportWrapper PrintWrapper(PrintModel printModel)
        {
            var profile = new PrintProfileDetail { ProfileType = "Sales", FormName = "Roll80Mm", PaperWidth = 80, PaperHeight = 200, HeaderHeight = 20, FooterHeight = 20, DetailHeightTop = 20, DetailHeight = 150, FooterHeightTop = 170, NumberOfCopies = 1 };
            var fields = new List<PrintFieldDetail>
            {
                Field(1, "TAX INVOICE", ColumnType.Label, FieldPositionType.ReportHeader, 0),
                Field(2, "PrintModel.InvoiceNo", ColumnType.Value, FieldPositionType.ReportHeader, 8),
                Field(3, "PrintModel.Products.RowNo", ColumnType.Integer, FieldPositionType.Detail, 0),
                Field(4, "PrintModel.Products.Name", ColumnType.Decimal, FieldPositionType.Detail, 0, x: 6),
                Field(5, "PrintModel.Products.Quantity", ColumnType.Decimal, FieldPositionType.Detail, 0, x: 40),
                Field(6, "PrintModel.Products.Amount", ColumnType.Decimal, FieldPositionType.Detail, 0, "#0.00", 56),
                Field(7, "Total", ColumnType.Text, FieldPositionType.ReportFooter, 0),
                Field(8, "PrintModel.TotalAmount", ColumnType.Decimal, FieldPositionType.ReportFooter, 0, "#0.00", 56)
            };
            return new ExportWrapper
            {
                Name = "POS",
                HasPixel = true,
                PrintProfileDetail = profile,
                PrintFieldDetails = fields,
                PrintModel = printModel.ToModel(),
                PrintWrapperData = new List<ProfileWrapperData> { new ProfileWrapperData { PrintProfileDetail = profile, PrintFieldDetails = fields } }
            };
        }

        private static PrintFieldDetail Field(long id, string colName, ColumnType colType, FieldPositionType position, double y, string numberFormat = null, double x = 0)
        {
            return new PrintFieldDetail { Id = id, ColName = colName, ColType = colType.ToString(), FieldPosition = position.ToString(), XPosition = x, YPosition = y, ControlWidth = 20, FontSize = 9, NumberFormat = numberFormat };
        }

        /// <summary>
        /// The text of a laid-out document, element by element in the order the panes added them.
        /// </summary>
        private static IEnumerable<string> Texts(object element)
        {
            if (element == null)
            {
                yield break;
            }
            Type type = element.GetType();
            if (type.GetProperty("Text")?.GetValue(element) is string text)
            {
                yield return text;
            }
            foreach (string name in new[] { "Blocks", "Child", "Children" })
            {
                object inner = type.GetProperty(name)?.GetValue(element);
                foreach (object child in inner as IEnumerable ?? new[] { inner })
                {
                    foreach (string childText in Texts(child))
                    {
                        yield return childText;
                    }
                }
            }
        }
    }
}
