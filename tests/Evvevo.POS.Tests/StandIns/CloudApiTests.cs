/*
 * Tests SyncEngine's add-on licence checks and the feedback post against the server started by
 * CloudApiStandIn. Each test points the static settings at cloud.Url first. The tests then assert
 * the AppSettings flags, or the record kept in cloud.Store.
 */
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Tests.Payments;
using Xunit;

namespace Evvevo.POS.Tests.StandIns
{
    /// <summary>
    /// Add-on licences asked for by SyncEngine from the cloud API stand-in, which
    /// WebReporterLink points at, and feedback sent to it as SamUrl. Sales upload and offline
    /// bills against it: DataAccess/SaleTests.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class CloudApiTests
    {
        [Fact]
        public async Task AddonLicencesAnswerExpiredSoTheirFeaturesAreBlocked()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var settings = new TillSettings();
            // The request timeout is kept short, so an unanswered call fails quickly.
            ConfigFileResolver.ConfigInfo.APIRequestTimeOut = 1;
            ConfigFileResolver.ConfigInfo.ProductCode = "GB";
            AppSettings.WebReporter.CurrentBaseProduct = new RetailEasyCloudSpecification();
            AppSettings.WebReporter.WebReporterLink = cloud.Url + "/WebReporter";
            // AppendApiUrl runs after WebReporterLink is set, so the API address it builds uses
            // that link.
            ConnectionHelper.AppendApiUrl();
            // Both flags start false, so the assertions show the licence calls set them.
            AppSettings.WebReporter.IsDOLicenseExpired = false;
            AppSettings.WebReporter.IsEFTLicenseExpired = false;
            var engine = new SyncEngine(null);

            // Each call updates its own licence flag in AppSettings.
            await engine.GetDOAddonLicenseDetails(CancellationToken.None);
            await engine.GetEFTAddonLicenseDetails(CancellationToken.None);

            Assert.True(AppSettings.WebReporter.IsDOLicenseExpired);
            Assert.True(AppSettings.WebReporter.IsEFTLicenseExpired);
            // The content of the DO licence answer is kept in DOLicenseExpiredContent.
            Assert.Contains("757", AppSettings.WebReporter.DOLicenseExpiredContent);
        }

        [Fact]
        public async Task FeedbackIsAcceptedAndKept()
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var settings = new TillSettings();
            ConfigFileResolver.ConfigInfo.APIRequestTimeOut = 1;
            // Feedback goes to SamUrl, so that URL points at this server.
            ConfigFileResolver.ConfigInfo.SamUrl = cloud.Url;
            ConfigFileResolver.ConfigInfo.ProductCode = "GB";

            // What the feedback dialog (FeedBackViewModel.SendFeedback) sends.
            var sent = await new FeedbackProcessorAccess().PostFeedbackToSam("Rating : 4Remarks : Printer is slow", CancellationToken.None);

            Assert.True(sent.Result, sent.InternalException?.Message);
            // The server keeps the feedback under "whatsnow_service.php", with "report_issue" as
            // its purpose.
            var kept = Assert.Single(cloud.Store.Get("whatsnow_service.php"));
            Assert.Equal(("report_issue", "Rating : 4Remarks : Printer is slow"), (kept["purpose"].ToString(), kept["description"].ToString()));
        }
    }
}
