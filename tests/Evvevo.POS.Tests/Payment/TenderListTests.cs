using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using SQLiteNetExtensions.Extensions;
using Xunit;

namespace Evvevo.POS.Tests.PaymentLibrary
{
    /// <summary>
    /// The tender lists of the payment page (PaymentHelper.EnableActivePayments), made from the
    /// payment plug-ins that the client's output ships: the page keeps tenders out of a list by
    /// the plug-in's name ("Insurance Claim", "Due Bill", "Credit Sale"), which comes from the
    /// Core resources.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class TenderListTests : IDisposable
    {
        [Fact]
        public async Task TendersNamedByTheCodeAreKeptOutOfTheListsTheyDoNotBelongTo()
        {
            using var till = await Till.OpenAsync();
            ConfigFileResolver.ConfigInfo.ExtensionFolderPath = Path.Combine(ClientOutput, "Extensions");
            CoreConfiguration.Instance = new RuntimeConfiguration<IPaymentWPFExtension, IProductSearchWPFExtension, IBillGridCustomizationWPFExtension, IExportWPFExtension,
                IProductInputWPFExtension, ISaleCartWPFExtension, ICustomerWPFExtension, IIntegrationWPFExtension>();
            long id = 0;
            foreach (var (name, type) in new[] { ("Cash", "CASH"), ("Credit", "CREDIT SALE"), ("Due", "DUE BILL"), ("Claim", "INSURANCE CLAIM") })
            {
                id++;
                till.Connection.InsertOrReplaceWithChildren(new Evvevo.POS.CoreHelper.DataBase.Models.Payment { Id = id, Name = name, Type = type, Status = "Active", SupportedAddons = new List<SupportedAddons> { new SupportedAddons { ProductCode = 539 } } }, true);
                till.Connection.Insert(new PaymentGroup { Id = id, Name = type, Status = "ACTIVE", InvoicePrefix = "P" + id });
            }
            PaymentHelper.GetActivePayments(till.SyncEngine);
            PaymentHelper.GetPaymentTypes(till.SyncEngine);

            await PaymentHelper.EnableActivePayments(till.SyncEngine, false);
            var sale = Names(PaymentHelper.PaymentAvailableTypes);
            var order = Names(PaymentHelper.PaymentSalesOrderAvailableType);
            AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation = true;
            await PaymentHelper.EnableActivePayments(till.SyncEngine, false);

            // A sale offers every tender but the insurance claim; an order takes no credit sale
            // and no due bill; with pharmacy validation a sale takes only the claim and the due bill.
            Assert.Equal(new[] { "Cash", "Credit Sale", "Due Bill" }, sale);
            Assert.Equal(new[] { "Cash" }, order);
            Assert.Equal(new[] { "Due Bill", "Insurance Claim" }, Names(PaymentHelper.PaymentAvailableTypes));
        }

        public void Dispose()
        {
            CoreConfiguration.Instance = null;
            PaymentHelper.ActivePaymentGroups = null;
            PaymentHelper.ActivePaymentTypes = null;
            PaymentHelper.PaymentAvailableTypes = null;
            PaymentHelper.PaymentSalesOrderAvailableType = null;
        }

        private static string[] Names(IEnumerable<Evvevo.POS.WPF.Shared.ViewModel.ExtensionViewModel> tenders)
        {
            return tenders.Select(i => i.Name).Distinct().OrderBy(i => i, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The client's build output (Evvevo.POS.Client/bin/&lt;configuration&gt;/&lt;framework&gt;),
        /// laid out as this project's own output, as in ClientStartTests.
        /// </summary>
        private static string ClientOutput
        {
            get
            {
                var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
                return Path.Combine(output.Parent.Parent.Parent.Parent.Parent.FullName, "Evvevo.POS.Client", "bin", output.Parent.Name, output.Name);
            }
        }
    }
}
