/*
 * Polls for newly arrived sales orders, merges them into the displayed list and runs the status
 * search for online orders. LoadNew fetches up to 100 orders, merges them with SalesOrderItems
 * into LoadedNewInvoice without duplicate Ids, and shows an "N New" badge for Ids not yet listed.
 * LoadNewProceed must run after it, because it replaces SalesOrderItems with the sorted
 * LoadedNewInvoice and hides the badge. PromptInvoicesReceived refreshes every two minutes while a
 * message flag is set. The status search rebuilds SalesOrderItems and orders it through
 * SortOrdersByDateAndStatus.
 */
using System;
using System.Collections.Generic;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models.SalesOrder;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Threading;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Exceptions;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using System.Threading.Tasks.Dataflow;
using Evvevo.POS.DataAccess.BusinessAccess;
using System.Globalization;
using System.Windows;
using System.Timers;
using static Evvevo.POS.Platform.CommonClient.ViewModel.SalesViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Domain.Models;
using SQLite;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using OnlineOrderStatusFilter = Evvevo.POS.Core.Domain.Models.SalesOrder.OnlineOrderStatusFilter;
using Newtonsoft.Json;
using OnlineOrderStatus = Evvevo.POS.Core.Domain.Models.SalesOrder.OnlineOrderStatus;
using Task = System.Threading.Tasks.Task;
using OrderType = Evvevo.POS.Core.Domain.Models.SalesOrder.OrderType;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderViewModel : ViewModelBase<SalesViewModel>
    {
        /// <summary>
        /// Being async void, callers cannot await it or catch its exceptions. It does nothing
        /// unless both search texts are empty and third-party login access is on.
        /// </summary>
        public async void LoadNew()
        {
            if (string.IsNullOrEmpty(SalesOrderSearchViewModel.SearchText) && string.IsNullOrEmpty(SalesOrderSearchViewModel.SearchTextContent) &&
                  AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // Returns before LoadingNew is set, so the loading indicator is left as it was.
                if (IsFilterIsInProcess) return;
                List<SalesOrderCommon> distinctInList1 = new List<SalesOrderCommon>();
                LoadingNew = Visibility.Visible;
                // The order type goes as its lowercase enum name, or as an empty string when
                // AllOrder is selected.
                var jobResult = await new SalesOrderCommonRepoAccess().GetSalesOrderAccess(string.Empty, 0, false, Model.Model.SyncHelper.SyncEngine, isFulldata: false, CancellationToken.None, 100, false, null, null, 0, false, false, false, false, 0, false, SelectedOrdertype.Type == OrderType.AllOrder ? string.Empty : SelectedOrdertype.Type.ToString().ToLowerInvariant());
                if (!jobResult.HasError && jobResult.Result?.Count() > 0)
                {
                    List<SalesOrderCommon> list = SalesOrderItems.ToList();
                    list.AddRange(jobResult.Result.ToList());
                    // Current items come first in the list, so GroupBy keeps the existing object
                    // for a shared Id. Example: shown Ids {1,2} and fetched Ids {2,3} give
                    // LoadedNewInvoice {1,2,3}, with the existing 2.
                    LoadedNewInvoice = list.GroupBy(x => x.Id).Select(g => g.First()).ToList();
                    List<SalesOrderCommon> list1 = SalesOrderItems.ToList();
                    // Ids in the merged list but not on screen, mapped back to their
                    // LoadedNewInvoice objects; {3} in the example above.
                    distinctInList1 = LoadedNewInvoice.Select(item => item.Id)
                   .Except(list1.Select(item => item.Id))
                   .Select(id => LoadedNewInvoice.First(item => item.Id == id))
                   .ToList();
                    var rrCount = distinctInList1.Count();
                    if (rrCount > 0)
                    {
                        // One new order gives "1 New"; with none, the badge keeps its previous
                        // text and visibility.
                        NewInvoiceCount = string.Format("{0} {1}", rrCount, "New");
                        NewInvoiceVisibility = Visibility.Visible;
                    }
                }
                // distinctInList1 holds objects taken from LoadedNewInvoice, so this touches only
                // the new orders and does nothing when there are none. Items already listed keep
                // their date strings.
                foreach (SalesOrderCommon item in LoadedNewInvoice.Intersect(distinctInList1).ToList())
                {
                    // A substring test, so any status containing "Overdue" counts.
                    item.IsStatusOverdue = item.Status.Contains("Overdue") ? true : false;
                    // The date is parsed, its time part dropped, and rewritten in the configured
                    // format, or in dd/MM/yyyy when no format is set. The access check is always
                    // true here, given the outer condition.
                    item.OrderDate = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                      && !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat)
                      ? DateHelper.ToDate(item.OrderDate, string.Empty).Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture)
                      : DateHelper.ToDate(item.OrderDate, string.Empty).Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                LoadingNew = Visibility.Collapsed;
            }
        }

        private void LoadNewProceed()
        {
            LoadingNew = Visibility.Visible;
            // Newest order date first, parsed with the configured format; equal dates are ordered
            // by OrderNoWithPrefix as text, descending.
            var data = LoadedNewInvoice.OrderByDescending(i => DateHelper.ToDate(i.OrderDate, AppSettings.WebReporter.ConfigurationFactory.DateFormat))?.ThenByDescending(j => j.OrderNoWithPrefix).ToList();
            // Assigns a new list built from the sorted copy instead of changing the old list in
            // place.
            SalesOrderItems = new List<SalesOrderCommon>(data);
            NewInvoiceVisibility = Visibility.Collapsed;
            LoadingNew = Visibility.Collapsed;
        }

        /// <summary>
        /// Matches the filter anywhere in the invariant text of OrderRefNo, so "12" matches 312 and
        /// 1205. Nothing is awaited, and the Where is deferred, so it runs only when the caller
        /// enumerates the result.
        /// </summary>
        private async Task<IEnumerable<SalesOrderCommon>> ImplementContainsSearch(string filter)
        {
            var soResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            IEnumerable<SalesOrderCommon> localList = SalesOrderItems.Where(a => a.OrderRefNo.ToString(CultureInfo.InvariantCulture).Contains(filter));
            soResult.Result = localList;
            return soResult.Result;
        }

        private async Task<IEnumerable<SalesOrderCommon>> SortOrdersByDateAndStatus(IEnumerable<SalesOrderCommon> salesOrderList)
        {
            var soResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            // Groups orders in a fixed status order: Ordered, Accepted, FullSales, Delivery
            // scheduled, Out for Delivery. Order within a group is kept. The match is exact and
            // case-sensitive, so any other status is dropped.
            var localList = salesOrderList.Where(a => a.Status.Equals("Ordered", StringComparison.InvariantCulture)).ToList();
            localList.AddRange(salesOrderList.Where(a => a.Status.Equals("Accepted", StringComparison.InvariantCulture)).ToList());
            localList.AddRange(salesOrderList.Where(a => a.Status.Equals("FullSales", StringComparison.InvariantCulture)).ToList());
            localList.AddRange(salesOrderList.Where(a => a.Status.Equals("Delivery scheduled", StringComparison.InvariantCulture)).ToList());
            localList.AddRange(salesOrderList.Where(a => a.Status.Equals("Out for Delivery", StringComparison.InvariantCulture)).ToList());
            soResult.Result = localList;
            return soResult.Result;
        }

        private async Task<OperationResult<IEnumerable<SalesOrderCommon>>> LoadSalesOrderCommonOrderStatusSearchAsync(string filter, CancellationToken token)
        {
            Log.Info("SO Inside of Load SO Status Search method");
            OperationResult<IEnumerable<SalesOrderCommon>> operationResult = new OperationResult<IEnumerable<SalesOrderCommon>>();
            try
            {
                OperationResult<IEnumerable<SalesOrderCommon>> jobOrderResult = await new SalesOrderCommonRepoAccess().GetSalesOrderStatusSearchResultAsync(filter, Model.Model.SyncHelper.SyncEngine, string.Empty, token, true, 100);
                if (!jobOrderResult.HasError)
                {
                    // An empty result clears SalesOrderItems. On an error it is left
                    // unchanged, so the previous list stays on screen.
                    if (jobOrderResult.Result != null && jobOrderResult.Result?.Count() > 0)
                    {
                        // Only with online orders enabled and the AllOrders filter selected are
                        // results reordered and cut down to the five statuses above.
                        if (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders && SelectedOnlineOrderStatus.Name.ToString() == OnlineOrderStatus.AllOrders.ToString())
                        {
                            operationResult.Result = await SortOrdersByDateAndStatus(jobOrderResult.Result);
                            // A second test against the filter enum's name; if it fails,
                            // SalesOrderItems is not updated, though operationResult still holds
                            // the sorted list.
                            if (SelectedOnlineOrderStatus.Name.ToString() == OnlineOrderStatusFilter.AllOrders.ToString())
                            {
                                // Appends the Ordered entries to ListOfNewOrders without clearing
                                // it first, so repeated searches add to it.
                                ListOfNewOrders.AddRange(operationResult.Result.Where(a => a.Status == "Ordered"));
                                SalesOrderItems = new List<SalesOrderCommon>(operationResult.Result);
                            }
                        }
                        else
                        {
                            // Otherwise every returned status is shown in the order the repository
                            // gave.
                            operationResult.Result = jobOrderResult.Result;
                            SalesOrderItems = new List<SalesOrderCommon>(operationResult.Result);
                        }
                    }
                    else
                    {
                        SalesOrderItems = new List<SalesOrderCommon>();
                    }
                }
                else
                {
                    operationResult.InternalException = jobOrderResult?.InternalException;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are wrapped as a DataAccess error, logged and returned in the result
                // instead of being thrown.
                var iex = ExceptionHandler.Exception(ex, string.Empty, exceptionHandlerType: InternalExceptionType.Application, exceptionErrorCode: ErrorCode.DataAccess, exceptionType: ExceptionType.ERROR);
                Log.Error(iex, MethodBase.GetCurrentMethod());
                operationResult.InternalException = iex;
            }
            Log.Info("SO End of Load SO Status Search method");
            Log.Info("SO End of Load SO Status Search method");
            return operationResult;
        }

        /// <summary>
        /// The loop condition is checked before each pass, so it stops once online orders are
        /// disabled or search text is entered, at the latest one two-minute delay later.
        /// CancellationToken.None means the delay cannot be cut short.
        /// </summary>
        public async Task PromptInvoicesReceived()
        {
            var interval = TimeSpan.FromMinutes(2);
            var cancellationToken = CancellationToken.None;
            while (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders &&
                string.IsNullOrEmpty(SalesOrderSearchViewModel.SearchTextContent))
            {
                // Creates the message database connection on demand. The second check skips this
                // pass if creation left it null.
                if (ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection == null)
                {
                    await ClientHelper.SyncHelper.SyncEngine.CreateMessageDBInstanceAsync();
                }
                if (ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection != null)
                {
                    // Only the first ServiceMessage row is read; a refresh happens only when its
                    // Status is exactly "block".
                    var data = ClientHelper.SyncHelper.SyncEngine.MessageServiceSQLiteConnection.Table<ServiceMessage>().FirstOrDefault();

                    if (data?.Status == "block")
                    {
                        await RefreshSalesOrderAynsc();
                    }
                }

                await Task.Delay(interval, cancellationToken);
            }
        }

        /// <summary>
        /// Posts with no cancellation, and any exception goes to the awaiting caller.
        /// </summary>
        private async Task PostOnlineOrders(SalesOrderCommon salesOrderCommon)
        {
            var salesOrderProcessorAccess = new SalesOrderCommonProcessorAccess();
            await salesOrderProcessorAccess.PostSalesOrderCommonAsync(salesOrderCommon, true, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
        }
    }
}
