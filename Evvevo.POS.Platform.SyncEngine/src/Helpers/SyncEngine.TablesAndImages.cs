/*
 * Keeps the local SQLite store of the sync engine in step with the server. It reads account API
 * resources and drops every table, optionally clearing exported files as well. It downloads
 * product images in throttled batches and deletes stored login details inside a lock and
 * transaction. After a sync, it removes local placeholder rows that the server's data now covers.
 * Most public methods catch and log their own errors rather than rethrowing them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    public partial class SyncEngine
    {
        /// <summary>
        /// Converts each stored row with ToModel into a new list. On any error it logs with the
        /// TableDropFail code and returns the list built so far, so callers get an empty list
        /// rather than an exception.
        /// </summary>
        public List<AccountsApiResource> GetCurrentAccountApiResources()
        {
            var currentAccountAPIResources = new List<AccountsApiResource>();

            try
            {
                var accountAPI = SQLiteConnection.Table<AccountsApiResource>()?.ToList();
                currentAccountAPIResources.AddRange(accountAPI?.Select(i => i?.ToModel()));
                return currentAccountAPIResources;
            }
            catch (Exception ex)
            {
                var exceptionToReturn = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                    InternalExceptionType.Common, ErrorCode.TableDropFail);
                Log.Error(exceptionToReturn, MethodBase.GetCurrentMethod());

                return currentAccountAPIResources;
            }
        }

        /// <summary>
        /// Because the table drop comes first, a failure there skips the file cleanup. Errors are
        /// logged, not rethrown.
        /// </summary>
        public async Task FlushAllTablesFromDB(CancellationToken token, bool deleteExportPath = false)
        {
            try
            {
                await SyncEngineMasterTableBridge.DropAllTables();

                if (deleteExportPath)
                {
                    var exportPath = Path.Combine(ConfigCreater.AppDataPath, "ExportFiles");
                    bool exists = Directory.Exists(exportPath);
                    if (exists)
                    {
                        // Deletes only the files directly inside ExportFiles; the folder itself
                        // and any subfolders remain.
                        Array.ForEach(Directory.GetFiles(exportPath), File.Delete);
                    }
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                    InternalExceptionType.Common, ErrorCode.TableDropFail);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Picks the products to process, then downloads and saves their images.
        /// </summary>
        public async Task StoreProductImages(bool shouldFullSyncResources, List<long> changedIds, SyncEngine syncEngine, CancellationToken token)
        {
            var products = new List<Product>();
            // In incremental mode, a changed product is queued when it has no ProductImage row, or
            // when the stored image URL differs from its local URL (if set) or else from its
            // remote URL. With no full sync and no changed ids, nothing is downloaded.
            if (!shouldFullSyncResources && changedIds != null && changedIds.Any())
            {
                foreach (var id in changedIds)
                {
                    var product = syncEngine.SQLiteConnection.Table<Product>()?.FirstOrDefault(p => p.Id == id);
                    var image = syncEngine.SQLiteConnection.Table<ProductImage>()?.FirstOrDefault(p => p.ProductId == id);
                    if (product != null && (image == null || (image != null && (string.IsNullOrEmpty(product.ImageLocalUrl) && image.ImageURL != product.ImageUrl) || (!string.IsNullOrEmpty(product.ImageLocalUrl) && image.ImageURL != product.ImageLocalUrl))))
                    {
                        products.Add(product);
                    }
                }
            }
            else if (shouldFullSyncResources) products = syncEngine.SQLiteConnection.Table<Product>()?.ToList();
            // Reset before downloading starts, so it holds only this run's entries.
            UpdatedProductIds = new List<long>();
            Log.Info("Image Download Starts");
            if (products != null && products.Count > 0)
            {
                TimeSpan delayBetweenBatches = TimeSpan.FromMinutes(1);
                // Products without a remote image URL are dropped here, after selection.
                products = products.Where(i => !string.IsNullOrEmpty(i.ImageUrl)).ToList();
                // Throttles the download. Groups of 200 run with up to 20 downloads at once, and a
                // one-minute pause follows every group, the last included. For example, 450
                // products form three groups (200, 200, 50) and take at least three minutes of
                // pauses.
                var batches = products.Batch(200);

                foreach (var batch in batches)
                {
                    await Parallel.ForEachAsync(batch, new ParallelOptions { MaxDegreeOfParallelism = 20 }, async (product, ct) =>
                    {
                        var taskProductList = new ConcurrentBag<ProductImage>();
                        // Each product is fetched and then saved on its own, so finished images
                        // are stored as they arrive rather than at the end of the batch.
                        var productTask = await StoreBitMapImage(product);
                        taskProductList.Add(productTask);
                        await SaveImage(taskProductList);
                    });
                    await Task.Delay(delayBetweenBatches);
                }
            }
            Log.Info("Image Download Ends");
        }

        /// <summary>
        /// Result is true only when the delete succeeds. On failure Result stays false and
        /// InternalException carries the logged error.
        /// </summary>
        public async Task<OperationResult<bool>> DeleteLoginDetailsTable(Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();

            try
            {
                // Locking the shared connection object serializes this delete with other code that
                // locks the same connection.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.DeleteAll<LoginDetails>();
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Common,
                    ErrorCode.LastLoginDetailsInDbDeleteFails);
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Runs synchronously despite the async signature. VACUUM rebuilds the database file to
        /// reclaim space freed by deletes, and the value from Execute is returned unchanged.
        /// </summary>
        private async Task<int> PerformVacuumClean()
        {
            var index = SQLiteConnection.Execute("VACUUM;");
            return index;
        }

        /// <summary>
        /// Rows with a negative Id are local records not yet assigned a server id. Once the server
        /// returns its data, local copies it now covers are removed so they are not duplicated.
        /// Class names other than the three handled here do nothing.
        /// </summary>
        private void DeleteSyncedRecords(TablesSync table, ResultType jsonResult)
        {
            switch (table.ClassName)
            {
                case nameof(Customer):
                    var customerStopWatch = Stopwatch.StartNew();
                    var unsyncedCustomerList = SQLiteConnection.Table<Customer>().Where(i => i.Id < 0);
                    var webReceivedCustomer = jsonResult.Customer;
                    if (unsyncedCustomerList != null && unsyncedCustomerList.Count()>0 && webReceivedCustomer != null && webReceivedCustomer.Count()>0)
                    {
                        // Pairs every server customer with every local placeholder and keeps those
                        // whose Name and Mobile match, ignoring case. For example, local Id -3
                        // "Anna"/"555" matches server "ANNA"/"555", so -3 is deleted.
                        var customerIds = webReceivedCustomer.SelectMany(i => unsyncedCustomerList, (i, j) => new { i, j })
                                                              .Where(i => string.Equals(i.i.Name, i.j.Name, StringComparison.OrdinalIgnoreCase) && string.Equals(i.i.Mobile, i.j.Mobile, StringComparison.OrdinalIgnoreCase)).Select(i => i.j.Id).ToList();
                        foreach (var id in customerIds)
                        {
                            SQLiteConnection.Delete<Customer>(id);
                            // The UnicodeCustomer row sharing the same id is removed with it.
                            SQLiteConnection.Delete<UnicodeCustomer>(id);
                        }
                    }
                    customerStopWatch.Stop();
                    Log.Debug($"Deleted {table.ClassName} in {customerStopWatch.ElapsedMilliseconds} ms", MethodBase.GetCurrentMethod());
                    break;
                case nameof(Doctor):
                    var doctorStopWatch = Stopwatch.StartNew();
                    var unsyncedDoctorList = SQLiteConnection.Table<Doctor>().Where(i => i.Id < 0);
                    var webReceivedDoctor = jsonResult.Doctor;
                    if (unsyncedDoctorList != null && unsyncedDoctorList.Count() > 0 && webReceivedDoctor != null && webReceivedDoctor.Count() > 0)
                    {
                        // Unlike customers, doctors match on Name, Address1 and Address2 through
                        // anonymous-type equality, which is case-sensitive.
                        var doctorIds = webReceivedDoctor.Join(unsyncedDoctorList, i => new { i.Name, i.Address1, i.Address2 }, j => new { j.Name, j.Address1, j.Address2 }, (first, second) => new { second.Id });
                        foreach (var id in doctorIds)
                        {
                            SQLiteConnection.Delete<Doctor>(id.Id);
                        }
                    }
                    doctorStopWatch.Stop();
                    Log.Debug($"Deleted {table.ClassName} in {doctorStopWatch.ElapsedMilliseconds} ms", MethodBase.GetCurrentMethod());
                    break;
                case nameof(DeliveryAddress):
                    var stopwatchDelete = Stopwatch.StartNew();
                    var unsyncedDeliveryAddress = SQLiteConnection.Table<DeliveryAddress>().Where(i => i.Id < 0);
                    // Every placeholder delivery address is deleted without comparing it to the
                    // server result.
                    foreach (var i in unsyncedDeliveryAddress)
                    {
                        SQLiteConnection.Delete<DeliveryAddress>(i.Id);
                    }

                    stopwatchDelete.Stop();
                    Log.Debug($"Deleted {table.ClassName} in {stopwatchDelete.ElapsedMilliseconds} ms", MethodBase.GetCurrentMethod());
                    break;
            }
        }
    }
}
