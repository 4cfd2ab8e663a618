/*
 * Sends audit entries to the web reporter API and keeps the local SQLite copy in step with the
 * outcome. Each method builds a wrapper object holding a list, serialises it, gets auth headers
 * and posts it. In sync mode it works from rows already stored: a successful post deletes them and
 * a failed post leaves them in place. Otherwise it posts a single new audit, which is stored
 * locally only if the post fails, with Ids one past the current maximum. Exceptions are wrapped
 * with an error code, logged and returned in the result.
 */
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Reflection;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Platform.SyncEngine;
    using Evvevo.POS.Platform.SyncEngine.Client;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using System.Net.Http;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;
    using SQLiteNetExtensions.Extensions;
    using HelperClientAudit = Evvevo.POS.CoreHelper.HelperModels.ClientAudit;
    using ClientAudit = Evvevo.POS.CoreHelper.DataBase.Models.ClientAudit;
    using AuditDetail = Evvevo.POS.CoreHelper.DataBase.Models.AuditDetail;

    public class AuditRepositry
    {
        /// <summary>
        /// Posts one client audit. The sync flag sets what happens locally afterwards: delete the
        /// stored copy on success, or store a new copy on failure. Result is true only when the API
        /// call succeeds.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveAuditsAsync(HelperClientAudit audit, SyncEngine syncEngine, bool sync, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            // When audits are turned off, it returns at once with Result left at its default of
            // false and no InternalException set.
            if (!AppSettings.WebReporter.AppType.AuditAvilability)
            {
                return result;
            }

            try
            {
                // The helper-model audit is copied into the database model through a JSON round
                // trip, so fields are matched by their serialised names.
                string jsonResult = JsonConvert.SerializeObject(audit);
                ClientAudit auditrealm = JsonConvert.DeserializeObject<ClientAudit>(jsonResult);
                // The API takes a batch, so even a single audit is sent as a one-element list
                // under the ClientAudits property.
                var collection = new List<HelperClientAudit> { audit };
                var collectionWrapper = new
                {
                    ClientAudits = collection 
                };

                var output = Newtonsoft.Json.JsonConvert.SerializeObject(collectionWrapper, Newtonsoft.Json.Formatting.Indented);
                string host = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "clientAudits");
                // With no usable auth headers nothing is posted, and the audit is handled as a
                // failed post, so a new audit is kept locally.
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false, "", "", "");
                APIResult json = new APIResult { InternalException = authTokenResult.InternalException };
                if (!authTokenResult.HasError && authTokenResult.Result != null)
                {
                    Dictionary<string, string> headers = authTokenResult.Result;
                    // Only this audit post adds the product code header; the menu audit post sends
                    // the auth headers alone.
                    headers.Add("Requested-With", ConfigFileResolver.ConfigInfo.ProductCode);
                    APIClient client = new APIClient(host, AuthenticationType.DataBaseToken, HttpMethod.Post, headers, output);

                    json = await client.GetAPIResultAsync(token, 2);
                }
                // A result counts as success only when IsSuccess is set and HasError is not. This
                // covers the default APIResult built when no auth headers were available.
                if (json.IsSuccess && !json.HasError)
                {
                    result.Result = true;
                    if(sync)
                    {
                    lock (syncEngine.SQLiteConnection)
                    {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // The parent's Id is read before the parent is deleted, because the
                        // AuditDetail rows are found afterwards by that Id. When no stored audit
                        // has this ClientUID, id becomes 0.
                        int id = syncEngine.SQLiteConnection.Table<ClientAudit>().FirstOrDefault(i => i.ClientUID == auditrealm.ClientUID)?.Id ?? 0;
                        syncEngine.SQLiteConnection.Delete<ClientAudit>(syncEngine.SQLiteConnection.Table<ClientAudit>().FirstOrDefault(i => i.ClientUID == auditrealm.ClientUID)?.Id);
                        foreach (AuditDetail productAudit in syncEngine.SQLiteConnection.Table<AuditDetail>().Where(i => i.AuditId == id))
                        {
                            syncEngine.SQLiteConnection.Delete<AuditDetail>(productAudit.Id);
                        }
                    });
                    syncEngine.SQLiteConnection.Commit();
                    }
                    }
                }
                else
                {
                result.InternalException = json.InternalException;
                result.Result = false;
                    // Only a new audit (sync false) is stored on failure. A failed sync post
                    // changes nothing locally, so the stored rows remain for a later attempt.
                    if(!sync)
                {
                    lock (syncEngine.SQLiteConnection)
                    {
                    // Ids are assigned by hand from the current maxima. For example, if the
                    // highest ClientAudit Id is 4 and the highest AuditDetail Id is 10, the audit
                    // gets Id 5 and its two details get 11 and 12, each with AuditId 5. An empty
                    // table counts as a maximum of 0.
                    ClientAudit maxObject = syncEngine.SQLiteConnection.Table<ClientAudit>().OrderByDescending(item => item.Id)?.FirstOrDefault();
                    int auditMaxvalue = maxObject?.Id ?? 0;
                    AuditDetail productMaxObject = syncEngine.SQLiteConnection.Table<AuditDetail>().OrderByDescending(item => item.Id)?.FirstOrDefault();
                    int productMaxvalue = productMaxObject?.Id ?? 0;
                    auditrealm.Id = auditMaxvalue + 1;
                    foreach (AuditDetail productAudit in auditrealm.Details)
                    {
                        productMaxvalue = productMaxvalue + 1;
                        productAudit.Id = productMaxvalue;
                        productAudit.AuditId = auditrealm.Id;
                    }
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(auditrealm, true);
                    });
                    syncEngine.SQLiteConnection.Commit();
                    }
                }
                }
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.DBAccessException75);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
        /// <summary>
        /// Posts menu audits. With isSync true it sends every stored MenuAudit in one batch and
        /// deletes them once the post succeeds. Otherwise it sends only the given menuAudit and
        /// stores it if the post fails.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveMenuAuditAsync(bool isSync, SyncEngine syncEngine, CancellationToken cancellationToken, MenuAudit menuAudit = null)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            // Unlike SaveAuditsAsync, a disabled feature here reports Result true, so callers see
            // success when posting menu audits is switched off.
            if (!AppSettings.WebReporter.AppType.AuditAvilability || !AppSettings.WebReporter.CurrentBaseProduct.ShouldPostMenuAudit)
            {
                operationResult.Result = true;
                return operationResult;
            }

            try
            {
                List<MenuAudit> menuAuditList = new List<MenuAudit>();
                // In sync mode the menuAudit argument is ignored, and in non-sync mode the local
                // table is not read.
                if (isSync)
                {
                    List<MenuAudit> localMenuAuditList = syncEngine.SQLiteConnection.Table<MenuAudit>()?.ToList();
                    if (!ListHelper.IsNullOrEmpty<MenuAudit>(localMenuAuditList))
                    {
                        menuAuditList.AddRange(localMenuAuditList);
                    }
                }
                else if (menuAudit != null)
                {
                    menuAuditList.Add(menuAudit);
                }

                // With nothing to send, no post is made and nothing is written, and the method
                // returns with Result at its default of false.
                if (!ListHelper.IsNullOrEmpty(menuAuditList))
                {
                var collectionWrapper = new
                {
                    menuAudits = menuAuditList 
                };
                var output = Newtonsoft.Json.JsonConvert.SerializeObject(collectionWrapper, Newtonsoft.Json.Formatting.Indented);

                string host = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "menuAudits");
                // With no usable auth headers nothing is posted, and the audit is handled as a
                // failed post, so a new audit is kept locally.
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false, "", "", "");
                APIResult json = new APIResult { InternalException = authTokenResult.InternalException };
                if (!authTokenResult.HasError && authTokenResult.Result != null)
                {
                    Dictionary<string, string> headers = authTokenResult.Result;
                    APIClient client = new APIClient(host, AuthenticationType.DataBaseToken, HttpMethod.Post, headers, output);

                    json = await client.GetAPIResultAsync(cancellationToken, 2);
                }
                if (json.IsSuccess && !json.HasError)
                {
                    operationResult.Result = true;
                    // Deletes go by the Id of each row that was read and posted. Rows added after
                    // the read are not in menuAuditList and are kept.
                    if (isSync)
                    {
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                foreach (MenuAudit ma in menuAuditList)
                                {

                                     syncEngine.SQLiteConnection.Delete<MenuAudit>(ma.Id);
                                }
                            });
                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                }
                else
                {
                    operationResult.InternalException = json.InternalException;
                    operationResult.Result = false;
                    int auditMaxvalue = 0;
                    // The failed audit gets an Id one past the current maximum, for example 1 when
                    // the table is empty or 8 when the highest Id is 7, and is then stored with
                    // its children.
                    if (!isSync)
                    {
                        lock (syncEngine.SQLiteConnection)
                        {
                            MenuAudit maxObject = syncEngine.SQLiteConnection.Table<MenuAudit>().OrderByDescending(item => item.Id)?.FirstOrDefault();
                            if (maxObject != null)
                            {
                                auditMaxvalue = maxObject.Id;
                            }
                            menuAudit.Id = auditMaxvalue + 1;
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(menuAudit, true);
                            });
                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.DBAccessException75);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            // Both the success path and the catch block return from here, so an exception still
            // yields a result, with InternalException set.
            return operationResult;
        }
    }
}
