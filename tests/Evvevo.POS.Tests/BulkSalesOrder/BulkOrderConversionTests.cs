using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CloudApi;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.BulkSalesOrder.ViewModel;
using Evvevo.POS.Tests.DataAccess;
using Moq;
using Xunit;

namespace Evvevo.POS.Tests.BulkSalesOrder
{
    /// <summary>
    /// Bulk order conversion (BulkOrderViewModel): the open orders are loaded from the cloud API
    /// grouped by customer, and the ticked ones are handed to the client (MenusClientLibrary,
    /// played by a mock), which invoices each through the payment library (see
    /// BulkOrderInvoiceTests).
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class BulkOrderConversionTests
    {
        [Theory]
        [InlineData(AppType.Desktop)]
        [InlineData(AppType.EVVEVO)]
        public async Task TickedOrdersAreHandedOverInOrderNumberOrder(AppType appType)
        {
            await using var cloud = await CloudApiStandIn.StartAsync("http://127.0.0.1:0");
            using var till = await Till.OpenAsync(cloud.Url);
            ConfigFileResolver.ConfigInfo.AppType = appType;
            AppSettings.WebReporter.LocationId = "11";
            using (var backOffice = new HttpClient())
            {
                await backOffice.PostAsync(AppSettings.WebReporter.WebReporterAPILink + "orders", new StringContent(@"{""orders"": [
                    { ""id"": 1, ""orderNo"": 103, ""locationId"": 11, ""status"": ""Pending"", ""totalAmount"": 200, ""customers"": [{ ""customerId"": 9, ""name"": ""Sri Stores"" }] },
                    { ""id"": 2, ""orderNo"": 101, ""locationId"": 11, ""status"": ""Pending"", ""totalAmount"": 500, ""customers"": [{ ""customerId"": 7, ""name"": ""Ravi Traders"" }] },
                    { ""id"": 3, ""orderNo"": 102, ""locationId"": 11, ""status"": ""Pending"", ""totalAmount"": 300, ""customers"": [{ ""customerId"": 7, ""name"": ""Ravi Traders"" }] },
                    { ""id"": 4, ""orderNo"": 104, ""locationId"": 11, ""status"": ""full supply"", ""totalAmount"": 900, ""customers"": [{ ""customerId"": 9, ""name"": ""Sri Stores"" }] }]}"));
            }
            var handedOver = new TaskCompletionSource<List<SalesOrderCommon>>();
            var client = new Mock<IMenusToClientBridge>();
            client.Setup(i => i.GetSyncEngine()).Returns(till.SyncEngine);
            client.Setup(i => i.BulkOrderConversion(It.IsAny<IEnumerable>())).Returns<IEnumerable>(orders =>
            {
                handedOver.TrySetResult(orders.Cast<SalesOrderCommon>().ToList());
                return Task.FromResult(new OperationResult<IEnumerable> { Result = orders });
            });
            var screen = new BulkOrderViewModel(client.Object);

            screen.LoadOrders();
            // The loaded orders are stored before they are counted: wait for the count.
            await Poll.Until(() => screen.CustomerOrders != null && screen.TotalOrders != 0);
            AppSettings.WebReporter.LocationId = null;
            // The fully supplied order 104 is not offered.
            Assert.Equal(3, screen.TotalOrders);
            screen.SelectAll();
            screen.CustomerOrders.SelectMany(i => i.Orders).Single(i => i.OrderNo == 102).CheckStatus = false;
            screen.ConvertToInvoicesCommand.Execute(null);
            var orders = await handedOver.Task.WaitAsync(TimeSpan.FromSeconds(30));

            Assert.Equal(new long[] { 101, 103 }, orders.Select(i => i.OrderNo));
            Assert.Equal(new[] { "Ravi Traders", "Sri Stores" }, screen.CustomerOrders.Select(i => i.Name).OrderBy(i => i));
            Assert.Equal((2, 700d), (screen.TotalOrders, screen.TotalAmount));
            Assert.False(screen.CanConvertToInvoices());
        }
    }
}
