/*
 * These tests drive login (LoginActivator) and register selection (RegistrationActivator) against
 * a CloudApiStandIn server on a local port, with a till database holding the registration,
 * register, store, location and login tables. Before each test, InitializeAsync points the config
 * file and the static AppSettings.WebReporter settings at that server, and clears the token and
 * sale-post error code. After each test, DisposeAsync closes the database, stops the server and
 * clears the config. The tests read and write the shared static settings directly, so the order of
 * assignments within a test matters.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.Registration.BusinessAccess;
using Evvevo.POS.Platform.Registration.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Tests.DataAccess;
using Xunit;

namespace Evvevo.POS.Tests.Registration
{
    /// <summary>
    /// Login and register selection (Platform.Registration) against the cloud API stand-in, whose licence answers
    /// always refuse. Register selection starts behind the login: from a registration and login
    /// kept in the till's database by an earlier run, as the location screen (LocationLibViewModel,
    /// internal and WPF-bound) drives RegistrationActivator.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class LoginAndRegisterSelectionTests : IAsyncLifetime
    {
        /// <summary>
        /// xUnit constructs the class anew for each test, so each test gets its own engine built
        /// with just the tables these flows read and write.
        /// </summary>
        private readonly SyncEngine engine = Till.Database(typeof(RegistrationData), typeof(Register), typeof(StoreUrl), typeof(DemoUrl), typeof(Location), typeof(LoginDetails));
        private CloudApiStandIn cloud;

        public async Task InitializeAsync()
        {
            // Port 0 lets the operating system pick a free port, and cloud.Url then carries the
            // real address used for SamUrl and WebReporterLink.
            cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { APIRequestTimeOut = 1, ProductCode = "GB", Registration = true, SamUrl = cloud.Url + "/sam" };
            AppSettings.WebReporter.WebReporterLink = cloud.Url + "/WebReporter";
            // This must run after WebReporterLink is set, because it builds the API links from
            // that link.
            ConnectionHelper.AppendApiUrl();
            AppSettings.WebReporter.AppType = new EVVEVOApp();
            AppSettings.WebReporter.DeviceId = "device-1";
            AppSettings.WebReporter.AthuenticationKey = null;
            AppSettings.WebReporter.SalePostErrorCode = null;
        }

        public async Task DisposeAsync()
        {
            engine.SQLiteConnection.Close();
            await cloud.DisposeAsync();
            // Reset so the next test in the ConfigFileResolver collection starts without this
            // test's config.
            ConfigFileResolver.ConfigInfo = null;
        }

        [Fact]
        public async Task LoginIsRefusedWhenTheLicenceAnswersThePlanHasExpired()
        {
            AppSettings.WebReporter.UserName = "cashier";
            AppSettings.WebReporter.Password = "secret";

            // The refused licence answer makes the login fail with LoginFailure, leaving Result
            // null and storing no token.
            var login = await new LoginActivator().GetAuthToken("live", CancellationToken.None);

            Assert.Null(login.Result);
            Assert.Equal(ErrorCode.LoginFailure, login.InternalException.ExceptionErrorCode);
            Assert.Null(AppSettings.WebReporter.AthuenticationKey);
        }

        [Fact]
        public async Task RegistrationKeepsItsStoreAndRegisterSoTheNextLoginReachesTheStore()
        {
            var repositry = new RegistrationDataRepositry();
            await repositry.CommitRegistrationData(engine, new RegistrationData
            {
                Id = 1, InstallationType = "live", CustomerId = "customer-1", WebReporterExtension = "/WebReporter",
                StoreUrl = new StoreUrl { InternetUrl = cloud.Url, ShopName = "Main street" },
                Register = new Register { Id = 12, Name = "Till 2", Status = "Active" }
            }, CancellationToken.None);
            // Cleared so the link used for the login comes only from the stored registration:
            // cloud.Url plus "/WebReporter".
            AppSettings.WebReporter.WebReporterLink = null;
            AppSettings.WebReporter.UserName = "cashier";
            AppSettings.WebReporter.Password = "secret";

            var registration = (await repositry.ReadRegistrationData(engine, CancellationToken.None)).Result;
            // The next start's login (MainRegisterLibViewModel.InitializeWebReporter): the store's
            // address from the registration, and the API links derived from it.
            AppSettings.WebReporter.WebReporterLink = registration.StoreUrl.InternetUrl + registration.WebReporterExtension;
            ConnectionHelper.AppendApiUrl();
            var login = await new LoginActivator().GetAuthToken(registration.InstallationType, CancellationToken.None);

            Assert.Equal(("Main street", cloud.Url), (registration.StoreUrl.ShopName, registration.StoreUrl.InternetUrl));
            Assert.Equal("Till 2", registration.Register.Name);
            Assert.Null(login.Result);
            // The licence message reaches the caller only through the inner exception, not the
            // outer one.
            Assert.Contains("plan of this account has expired", login.InternalException.InnerException.Message);
        }

        [Fact]
        public async Task CustomerDetailsAreRefusedByLicenseAutomation()
        {
            var details = await new RegistrationActivator().GetCustomerDetailsByCustomerIdAsync("customer-1", CancellationToken.None);

            Assert.Null(details.Result);
            // Customer details fail with APIError, not the LoginFailure that the login path
            // reports.
            Assert.Equal(ErrorCode.APIError, details.InternalException.ExceptionErrorCode);
        }

        [Fact]
        public async Task InactiveRegisterIsOfferedTakenForThisDeviceAndStored()
        {
            var repositry = new RegistrationDataRepositry();
            await StoreEarlierRun(repositry);
            cloud.Store.Put("registers", new[]
            {
                CloudRegister(11, "Till 1", "Active", "device-2"),
                CloudRegister(12, "Till 2", "Inactive", null)
            });
            var activator = new RegistrationActivator();
            var registration = (await repositry.ReadRegistrationData(engine, CancellationToken.None)).Result;
            // The token kept by the earlier run authorises the register calls that follow.
            AppSettings.WebReporter.AthuenticationKey = (await new LoginRepositry().ReadLoginDetails(engine, CancellationToken.None)).Result.AuthToken;

            var offered = await activator.GetCounterDetailsAsync(registration.CompanyId.ToString(), registration.LocationId.ToString(), null, CancellationToken.None);
            var chosen = offered.Result.Registers.Single();
            var posted = await activator.PostCounterDetailsAsync(chosen.Id, chosen.Name, "Active", CancellationToken.None, null, 0, true, "7", "9");
            // The posted id ("12") becomes RegisterId, which GetRegisterDetailsLiveAsync reads to
            // fetch the register now taken.
            AppSettings.WebReporter.RegisterId = posted.Result;
            registration.Register = (await activator.GetRegisterDetailsLiveAsync(CancellationToken.None)).Result;
            await repositry.CommitRegistrationData(engine, registration, CancellationToken.None);
            await activator.WriteRegisterDetails(registration.Register, engine, CancellationToken.None);
            var stored = (await repositry.ReadRegistrationData(engine, CancellationToken.None)).Result.Register;

            Assert.Equal("Till 2", chosen.Name);
            Assert.Equal("12", posted.Result);
            Assert.Equal("Active", stored.Status);
            // device-1 is the DeviceId set in InitializeAsync, so the register is now tied to this
            // till.
            Assert.Equal("device-1", stored.DeviceId);
            Assert.Equal(9, stored.WarehouseId);
            Assert.Null(AppSettings.WebReporter.SalePostErrorCode);
        }

        [Fact]
        public async Task RegisterInactivatedForAnotherDeviceIsReportedOnSync()
        {
            // Register 12 is keyed to device-2 while this till is device-1.
            cloud.Store.Put("registers", new[] { CloudRegister(12, "Till 2", "Inactive", "device-2") });
            AppSettings.WebReporter.RegisterId = "12";

            var register = await new RegistrationActivator().GetRegisterDetailsLiveAsync(CancellationToken.None, true);

            Assert.Equal("Inactive", register.Result.Status);
            Assert.Equal("ZAK-1", AppSettings.WebReporter.SalePostErrorCode);
        }

        /// <summary>
        /// What a successful first run leaves in the till: the live registration of company 5,
        /// location 7, and the login with its token.
        /// </summary>
        private async Task StoreEarlierRun(RegistrationDataRepositry repositry)
        {
            // Id 1 keeps a single registration row.
            await repositry.CommitRegistrationData(engine, new RegistrationData { Id = 1, InstallationType = "live", CustomerId = "customer-1", CompanyId = 5, LocationId = 7 }, CancellationToken.None);
            await new LoginRepositry().CommitLoginDetails(new LoginDetails { UserId = 1, UserName = "cashier", Password = "secret", AuthToken = "token-of-earlier-run" }, engine, CancellationToken.None);
        }

        /// <summary>
        /// companyId 5 and locationId 7 match StoreEarlierRun, so a lookup for that company and
        /// location lists these registers.
        /// </summary>
        private static System.Text.Json.Nodes.JsonObject CloudRegister(long id, string name, string status, string registerKey)
        {
            return new System.Text.Json.Nodes.JsonObject
            {
                ["id"] = id, ["name"] = name, ["status"] = status, ["registerKey"] = registerKey,
                ["companyId"] = 5, ["locationId"] = 7, ["addonType"] = 4
            };
        }
    }
}
