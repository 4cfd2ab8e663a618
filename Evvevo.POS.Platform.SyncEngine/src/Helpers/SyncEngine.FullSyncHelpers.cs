/*
 * Loads item favourites from the web API into the local SQLite store, creating and posting a
 * default set of blank slots when the server has none, and also resolves the current vertical and
 * reads bundled JSON asset files. GenearteDefaultFavItem, PostFavItem and ToChangeFavItemStatus
 * run in that order only when the server reports no favourites. Every favourite write goes through
 * ToStoreFavItem, which locks the shared SQLiteConnection, so this code and other users of that
 * connection do not write at the same time. CreateVerticalObject stores the result in
 * AppSettings.WebReporter.CurrentVertical, and LoadShortcutEntryData depends on LoadData returning
 * null for a missing or unreadable file.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.WPF.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp.Extensions;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using static Evvevo.POS.Core.Settings.AppSettings;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    /// <summary>
    /// This class has the implementation methods for full sync.
    /// </summary>
    public partial class SyncEngine
    {
        #region FullSync

        /// <summary>
        /// Syncs the item favourites with the server.
        /// </summary>
        /// <param name="timer">pass the Timer.</param>
        /// <param name="isIncrementalSync">pass the is incremental sync.</param>
        /// <param name="token">pass the cancellation token.</param>
        /// <returns>returns the task of the operation.</returns>
        private async Task GenerateFullSyncItemFavourite(double timer, bool isIncrementalSync, CancellationToken token)
        {
            string host = string.Empty;
            // The ITM_FAVRIT configuration row sets the scope of the favourites; defaultValue
            // stays 0 when the row is missing and becomes 0 when its value is not an integer.
            var configResult = this.SQLiteConnection.Table<Configuration>()?.FirstOrDefault(i => i.TagId == "ITM_FAVRIT");
            var defaultValue = 0;
            if (configResult != null)
            {
                int.TryParse((configResult?.ConfigValue ?? Convert.ToString(defaultValue, CultureInfo.InvariantCulture)), out defaultValue);
            }

            // A value of 1 scopes the query to the register and any other value scopes it to the
            // user, so with ConfigValue "1" the URL is the API link followed by
            // itemFavorites?q=registerId==R,locationId==L&limit=1000.
            if (defaultValue == 1)
            {
                host = string.Format(CultureInfo.InvariantCulture, "{0}{1}&{2}", AppSettings.WebReporter.WebReporterAPILink, string.Format("itemFavorites?q=registerId=={0},locationId=={1}", AppSettings.WebReporter.RegisterId, AppSettings.WebReporter.LocationId), "limit=1000");
            }
            else
            {
                host = string.Format(CultureInfo.InvariantCulture, "{0}{1}&{2}", AppSettings.WebReporter.WebReporterAPILink, string.Format("itemFavorites?q=userId=={0},locationId=={1}", AppSettings.WebReporter.UserId, AppSettings.WebReporter.LocationId), "limit=1000");
            }

            var apiResult = new APIResult();

            //// AUTH header retrive           
            OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
            // The request goes ahead unless the header lookup both reports an error and returns no
            // headers.
            if (!authTokenResult.HasError || authTokenResult.Result != null)
            {
                Dictionary<string, string> headers = authTokenResult.Result;
                var client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                apiResult = await client.GetAPIResultAsync(token, timer);

                if (apiResult.IsSuccess)
                {
                    Stopwatch watch = Stopwatch.StartNew();
                    var json = apiResult.JSONString;
                    // A response saying "No record available" means the server holds no favourites
                    // for this scope, and that case triggers default seeding instead of a
                    // download.
                    var noRecordsCheck = json.Contains("No record available") || string.IsNullOrEmpty(json);
                    if (noRecordsCheck)
                    {
                        // Defaults are stored locally before the post, so the local table gets its
                        // slots even if the post fails; in that case IsChanged stays true on every
                        // row because the status reset runs only after a successful post.
                        var itemFavourites = await GenearteDefaultFavItem(defaultValue);
                        var resut = await this.PostFavItem(itemFavourites, timer, token);
                        if(resut)
                        {
                            await this.ToChangeFavItemStatus();
                        }

                    }
                    else
                    {
                        var settings = new JsonSerializerSettings()
                        {
                            NullValueHandling = NullValueHandling.Ignore
                        };
                        var jsonResult = JsonConvert.DeserializeObject<ResultType>(json, settings);
                        // Passing false for isNotDelete makes ToStoreFavItem clear the table
                        // first, so the server list fully replaces the local favourites.
                        await this.ToStoreFavItem(jsonResult.ItemFavourite, false);
                    }

                }
            }


        }

        /// <summary>
        /// GenearteDefaultFavItem
        /// </summary>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private async Task<List<ItemFavourite>> GenearteDefaultFavItem(int defaultValue)
        {
            var itemFavourites = new List<ItemFavourite>();
            // When the ids are not numeric, TryParse leaves them as 0.
            long.TryParse(AppSettings.WebReporter.LocationId, out long loctionId);
            long.TryParse(AppSettings.WebReporter.RegisterId, out long registerId);
            // Exactly 40 empty slots are built, with Id and Position both running from 1 to 40 and
            // ItemId 0 marking no assigned item.
            for (int i = 1; i <= 40; i++)
            {
                // Only one scope field is filled: defaultValue 0 sets UserId, 1 sets RegisterId,
                // and any other value leaves both at 0; IsChanged true marks each slot as pending
                // upload.
                var itemFavourite = new ItemFavourite()
                {
                    DeviceId = Guid.NewGuid().ToString(),
                    Id = i,
                    ItemId = 0,
                    LocationId = loctionId,
                    Position = i,
                    UserId = defaultValue == 0 ? AppSettings.WebReporter.UserId : 0,
                    RegisterId = defaultValue == 1 ? registerId : 0,
                    IsChanged = true
                };
                itemFavourites.Add(itemFavourite);
            }
            await this.ToStoreFavItem(itemFavourites);
            return itemFavourites;
        }

        /// <summary>
        /// ToStoreData
        /// </summary>
        /// <param name="itemFavourites"></param>
        /// <param name="isNotDelete"></param>
        private async Task ToStoreFavItem(IEnumerable<ItemFavourite> itemFavourites, bool isNotDelete = false)
        {
            // With the default isNotDelete of false, every ItemFavourite row is deleted before the
            // new set is written, which makes the call a full replace; true turns it into an
            // upsert over existing rows.
            if (!isNotDelete)
            {
                // Both the delete and the insert lock the shared connection object, so each step
                // is kept apart from other code that locks it.
                lock (this.SQLiteConnection)
                {
                    this.SQLiteConnection.RunInTransaction(() =>
                    {
                        this.SQLiteConnection.DeleteAll<ItemFavourite>();
                    });
                    this.SQLiteConnection.Commit();
                }
            }

            lock (this.SQLiteConnection)
            {
                this.SQLiteConnection.RunInTransaction(() =>
                {
                    // Insert-or-replace overwrites rows whose keys already exist, and recursive:
                    // true also writes the child objects attached to each favourite.
                    this.SQLiteConnection.InsertOrReplaceAllWithChildren(itemFavourites, recursive: true);
                });

                this.SQLiteConnection.Commit();
            }


        }

        /// <summary>
        /// Post favitem
        /// </summary>
        /// <param name="itemFavourites"></param>
        /// <param name="timer"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task<bool> PostFavItem(IEnumerable<ItemFavourite> itemFavourites, double timer, CancellationToken token)
        {
            try
            {
                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "itemFavorites");
                var apiResult = new APIResult();
                //// AUTH header retrive           
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (!authTokenResult.HasError || authTokenResult.Result != null)
                {
                    Dictionary<string, string> headers = authTokenResult.Result;
                    PropertyRenameAndIgnoreSerializerContractResolver jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();
                    // The local id, syncTS and addonType are left out of the posted JSON, so only
                    // the favourite's own fields are sent.
                    jsonResolver.IgnoreProperty(typeof(ItemFavourite), "id");
                    jsonResolver.IgnoreProperty(typeof(ItemFavourite), "syncTS");
                    jsonResolver.IgnoreProperty(typeof(ItemFavourite), "addonType");
                    var settings = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        ContractResolver = jsonResolver
                    };
                    // The server receives the list wrapped as {"items":[...]}, with null
                    // properties omitted.
                    var collectionWrapper = new { items = itemFavourites };
                    var postJson = JsonConvert.SerializeObject(collectionWrapper, settings);

                    var client = new APIClient(host, AuthenticationType.None, HttpMethod.Post, headers, postJson);
                    var json = await client.GetAPIResultAsync(token, timer);
                    // Any non-success result falls through to return false, which keeps the local
                    // IsChanged flags set.
                    if (json.IsSuccess)
                    {
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception during the post is logged as a network timeout or cancellation,
                // and the method then returns false instead of throwing.
                var ex = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.NetworkTimeoutOrCancelled, ExceptionType.ERROR);
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            return false;
        }
        /// <summary>
        /// ToChangeFavItemStatus
        /// </summary>
        /// <returns></returns>
        private async Task ToChangeFavItemStatus()
        {
            // Reads every stored favourite, sets IsChanged to false, and writes the rows back with
            // isNotDelete true, so the rows are updated in place rather than deleted and
            // reinserted.
            var itemFavourites = this.SQLiteConnection.Table<ItemFavourite>();
            if (itemFavourites != null && itemFavourites.Any())
            {
                var items = itemFavourites?.ToList<ItemFavourite>();
                items?.ForEach(i => i.IsChanged = false);
                await this.ToStoreFavItem(items, true);
            }
        }

        private async Task CreateVerticalObject(bool isCallAfterSync, CancellationToken token = default(CancellationToken))
        {
            try
            {
                // After a sync, the vertical id comes from the first locally stored Organization
                // row, or 0 when that table is empty; otherwise the Organization table is first
                // fetched from the server using the sync metadata.
                if (isCallAfterSync)
                {
                    var verticalId = this.SQLiteConnection.Table<Organization>()
                          .FirstOrDefault()?.VerticalId ?? 0;
                    AppSettings.WebReporter.CurrentVertical = (await this.SyncEngineLibraryInstance.SyncEngineDataRepo.CreateVerticalObject(verticalId, token))?.Result;
                }
                else
                {
                    var verticalOjectResult = await this.GetFullSyncVariables();
                    // Nothing happens when the sync metadata has no Organization entry.
                    var orgApiData = this.SyncMeta?.TablesSync?.FirstOrDefault(i => i.ClassName == "Organization");
                    if (orgApiData != null)
                    {
                        var apiResult = await this.GetSyncTableAPIResult(orgApiData, verticalOjectResult, string.Empty, false, token, false, string.Empty);
                        if (apiResult.IsSuccess)
                        {
                            var settings = new JsonSerializerSettings()
                            {
                                NullValueHandling = NullValueHandling.Ignore
                            };
                            var jsonString = apiResult.JSONString;
                            var jsonResult = JsonConvert.DeserializeObject<ResultType>(jsonString, settings);
                            // The downloaded organization rows are saved locally before the first
                            // row's VerticalId is used to build the vertical object.
                            await this.UpdateRealmTable(orgApiData, jsonResult, false, token, true, false);
                            var verticalId = jsonResult?.Organization?.FirstOrDefault()?.VerticalId ?? 0;
                            AppSettings.WebReporter.CurrentVertical = (await this.SyncEngineLibraryInstance.SyncEngineDataRepo.CreateVerticalObject(verticalId, token))?.Result;

                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures are only logged, so CurrentVertical keeps its earlier value whenever an
                // exception is thrown before it is assigned.
                Log.Error(exception, MethodBase.GetCurrentMethod());
            }
        }
        #endregion

        #region LoadShortCutEntryJsonData
        /// <summary>
        /// get shortcutentry json file data.
        /// </summary>
        /// <returns></returns>
        public List<object> LoadShortcutEntryData()
        {
            List<object> entries = new List<object>();

            try
            {
                // A missing file gives null, which the next check skips, so the method returns an
                // empty list rather than failing.
                var response = LoadData("ShortcutEntry.json");

                if (!string.IsNullOrEmpty(response))
                {
                    var entryDetails = JsonConvert.DeserializeObject<ShortcutEntryDetails>(response);
                    // The Select turns each shortcut entry into an object so that the list can
                    // hold it.
                    entries.AddRange(entryDetails.ShortcutEntry?.Select(i => i));
                }
            }
            catch (Exception exception)
            {
                // Parse failures are logged and the entries gathered so far, usually none, are
                // still returned.
                var ex = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.Application, ErrorCode.ErrorInDefaultPaymentModeDataLoad, ExceptionType.ERROR);

                Log.Error(ex, MethodBase.GetCurrentMethod());
            }

            return entries;
        }

        /// <summary>
        /// read json file data.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string LoadData(string fileName)
        {
            try
            {
                string filelocation = string.Empty;
                // CodeBase is a URI, so it is turned into a local file path before the directory
                // is taken.
                string assemblyLocation = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                // Files are read from a SyncHelpers/Assets folder beside the executing assembly,
                // for example <assembly dir>/SyncHelpers/Assets/ShortcutEntry.json.
                string locationBasedOnRegister = Path.Combine(assemblyLocation, "SyncHelpers", "Assets", fileName);

                if (File.Exists(locationBasedOnRegister))
                {
                    using (StreamReader r = new StreamReader(locationBasedOnRegister))
                    {
                        filelocation = r.ReadToEnd();
                    }

                    return filelocation;
                }
            }
            catch (Exception exception)
            {
                var ex = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.Application, ErrorCode.ConfigDataJsonFileReadingError, ExceptionType.ERROR);

                Log.Error(ex, MethodBase.GetCurrentMethod());
            }

            // null means the file is missing or the read failed, so callers must check for it
            // before using the content.
            return null;
        }
        #endregion
    }
}
