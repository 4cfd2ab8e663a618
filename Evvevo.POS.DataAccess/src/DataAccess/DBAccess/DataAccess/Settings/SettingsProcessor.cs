/*
 * Reads and writes local settings rows (print profile codes, application properties and the
 * current user's UI layout) through the SQLite connection held by a SyncEngine. It also reads
 * configuration values that are already loaded in memory. Every public method returns an
 * OperationResult; on failure it logs the exception and attaches it to the result instead of
 * throwing. Each write follows the same steps: lock the connection so writers run one at a time,
 * save inside a transaction with InsertOrReplaceWithChildren, then commit. In every user-specific
 * method the current user is the third-party registration id when third-party login is on, and
 * otherwise the app's numeric user id.
 */
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Core.Common;
    using Core.Exceptions;
    using CoreHelper.DataBase.Models;
    using Platform.SyncEngine.Helpers;
    using SQLiteNetExtensions.Extensions;
    using Core.Helpers;
    using Core.Settings;

    /// <summary>
    /// class for SettingsProcessor
    /// </summary>
    public class SettingsProcessor
    {
        /// <summary>
        /// Reads the print profile settings asynchronous.
        /// </summary>
        /// <param name="printProfileItems">The print profile items.</param>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <param name="token">The token.</param>
        /// <returns>Read Print profile Settings</returns>
        public virtual async Task<OperationResult<PrintProfileSettings>> ReadPrintProfileSettingsAsync(List<PrintProfileDetail> printProfileItems, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<PrintProfileSettings> operationResult = new OperationResult<PrintProfileSettings>();

            try
            {
                // Only the first stored row is read. The null-conditional keeps a null table query
                // from throwing before FirstOrDefault.
                PrintProfileSettings printProfileSettings = syncEngine.SQLiteConnection.Table<PrintProfileSettings>()?.FirstOrDefault();

                if(printProfileSettings == null)
                {
                    // An empty table yields a default record with Id 1 and "0" for every document
                    // type. This record is only returned; nothing reaches the database until it is
                    // passed to WritePrintProfileSettingsAsync.
                    printProfileSettings = new PrintProfileSettings
                    {
                        Id = 1,
                        JobOrderPrintProfileCode = "0",
                        SalesOrderPrintProfileCode = "0",
                        SalesPrintProfileCode = "0",
                        SalesReturnPrintProfileCode = "0",
                        ReceiptsPrintProfileCode = "0",
                        KitchenOrdersPrintProfileCode = "0",
                        CollectionEntryPrintProfileCode = "0"
                    };

                    if (AppSettings.WebReporter.AppType.IsAvailableDefaultProfile)
                    {
                        // When default profiles are enabled, sales takes the first item whose
                        // ProfileCode is not zero. For example, codes 0, 12, 7 give "12". A null
                        // list, or one whose codes are all zero, leaves "0".
                        printProfileSettings.SalesPrintProfileCode = printProfileItems?.FirstOrDefault(i => i.ProfileCode != 0)?.ProfileCode.ToString() ?? "0";
                    }
                }

                // A stored row may hold null or empty codes. Each of the seven codes is set to "0"
                // in that case, so callers always get a non-empty code, whether the record was
                // read or just built.
                if (string.IsNullOrEmpty(printProfileSettings.SalesPrintProfileCode))
                {
                    printProfileSettings.SalesPrintProfileCode = "0";
                }
                if (string.IsNullOrEmpty(printProfileSettings.SalesReturnPrintProfileCode))
                {
                    printProfileSettings.SalesReturnPrintProfileCode = "0";
                }
                if (string.IsNullOrEmpty(printProfileSettings.SalesOrderPrintProfileCode))
                {
                    printProfileSettings.SalesOrderPrintProfileCode = "0";
                }
                if (string.IsNullOrEmpty(printProfileSettings.JobOrderPrintProfileCode))
                {
                    printProfileSettings.JobOrderPrintProfileCode = "0";
                }
                if (string.IsNullOrEmpty(printProfileSettings.ReceiptsPrintProfileCode))
                {
                    printProfileSettings.ReceiptsPrintProfileCode = "0";
                }
                if (string.IsNullOrEmpty(printProfileSettings.KitchenOrdersPrintProfileCode))
                {
                    printProfileSettings.KitchenOrdersPrintProfileCode = "0";
                }
                if (string.IsNullOrEmpty(printProfileSettings.CollectionEntryPrintProfileCode))
                {
                    printProfileSettings.CollectionEntryPrintProfileCode = "0";
                }

                operationResult.Result = printProfileSettings;
            }
            catch (Exception exception)
            {
                // On failure Result stays unset and the wrapped read error is logged and attached.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess, ErrorCode.DbOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            // Callers tell a failure apart from a normal read by checking InternalException,
            // because an empty table still yields a default record.
            return operationResult;
        }

        /// <summary>
        /// Writes the print profile settings asynchronous.
        /// </summary>
        /// <param name="printProfileSettings">The print profile settings.</param>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <param name="token">The token.</param>
        /// <returns>Print Profile Settings Write</returns>
        public virtual async Task<OperationResult<bool>> WritePrintProfileSettingsAsync(PrintProfileSettings printProfileSettings, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                // Locking the shared connection object makes this write wait for any other writer
                // that locks the same object. The transaction makes the insert-or-replace
                // all-or-nothing.
                lock (syncEngine.SQLiteConnection) // to make write operations queued.
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // Passing true also saves related child objects recursively, replacing any
                        // existing row that has the same key.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(printProfileSettings, true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }

                // Result becomes true only when the lock, transaction and commit all finished
                // without an exception.
                operationResult.Result = true;
            }
            catch (Exception exception)
            {
                // On failure Result is not set to true, and the wrapped error is returned with the
                // result.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess, ErrorCode.DbOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Reads the application properties asynchronous.
        /// </summary>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <param name="token">The token.</param>
        /// <returns>Read Application Properties</returns>
        public virtual async Task<OperationResult<ApplicationProperties>> ReadApplicationPropertiesAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<ApplicationProperties> operationResult = new OperationResult<ApplicationProperties>();

            try
            {
                // Result is null when the table holds no row. Only the first row is read.
                operationResult.Result = syncEngine.SQLiteConnection.Table<ApplicationProperties>()?.FirstOrDefault();
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.DbOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Writes the application properties asynchronous.
        /// </summary>
        /// <param name="applicationProperties">The application properties.</param>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <param name="token">The token.</param>
        /// <returns>Application Properties Write</returns>
        public virtual async Task<OperationResult<bool>> WriteApplicationPropertiesAsync(ApplicationProperties applicationProperties, SyncEngine syncEngine, CancellationToken token)
        {
            // Starting at false means any failure caught below reports false.
            OperationResult<bool> operationResult = new OperationResult<bool> { Result = false };

            try
            {
                // The argument is rebuilt into a new record before saving, so only the fields the
                // builder copies are stored. A null argument throws here and is reported through
                // the result, with Result left false.
                applicationProperties = GetApplicationPropertiesBuilder(applicationProperties);

                lock (syncEngine.SQLiteConnection) // to make write operations queued.
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // Because the rebuilt record always has Id 1, each write replaces the same
                        // row rather than adding a new one.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(applicationProperties, true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }

                operationResult.Result = true;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.DbOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// It is used to read user ui configuration asynchronous
        /// </summary>
        /// <param name="syncEngine">The synchronize engine</param>
        /// <param name="token">The token</param>
        /// <returns>UserUIConfiguration</returns>
        public virtual async Task<OperationResult<UserUIConfiguration>> ReadUserUIConfigurationAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<UserUIConfiguration> operationResult = new OperationResult<UserUIConfiguration>();

            try
            {
                // With third-party login, the registered id string is converted to a number;
                // otherwise the numeric user id is used. The write and delete methods use the same
                // rule, so all three methods address the same user's row.
                long userId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? IntHelper.ConvertLong(AppSettings.WebReporter.ThidPartyRegisterUserId) : AppSettings.WebReporter.UserId;

                // Result is null when the current user has no saved layout.
                operationResult.Result = syncEngine.SQLiteConnection.Table<UserUIConfiguration>()?.FirstOrDefault(i => i.UserId == userId);
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.DbOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// It is used to write user ui configuration asynchronous
        /// </summary>
        /// <param name="syncEngine">The synchronize engine</param>
        /// <param name="token">The token</param>
        public virtual async Task<OperationResult<bool>> WriteUserUIConfigurationAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool> { Result = false };

            try
            {
                // Values come from the in-memory app settings, not from a parameter, so
                // AppSettings.WebReporter.GridSplitterWidth must be updated before this call for
                // the new width to be saved.
                UserUIConfiguration userUIConfiguration = new UserUIConfiguration
                {
                    UserId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? IntHelper.ConvertLong(AppSettings.WebReporter.ThidPartyRegisterUserId) : AppSettings.WebReporter.UserId,
                    GridSplitterWidth = AppSettings.WebReporter.GridSplitterWidth
                };

                // The builder returns a fresh copy that carries only the user id and splitter
                // width.
                userUIConfiguration = GetUserUIConfigurationBuilder(userUIConfiguration);

                lock (syncEngine.SQLiteConnection) // to make write operations queued.
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // The row for this user id is replaced if it exists and inserted
                        // otherwise.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(userUIConfiguration, true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }

                operationResult.Result = true;
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.DbOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// This is used to delete user ui configuration table 
        /// </summary>
        /// <param name="syncEngine">The synchronize engine</param>
        /// <param name="token">The token</param>
        public async Task<OperationResult<bool>> DeleteUserUIConfigurationsTable(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                // The in-memory width is reset before the database work, so it stays 0 even if the
                // delete below fails.
                AppSettings.WebReporter.GridSplitterWidth = 0;

                lock (syncEngine.SQLiteConnection) // to make write operations queued.
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // Only rows for the current user are removed; layouts saved for other user
                        // ids are kept.
                        long userId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? IntHelper.ConvertLong(AppSettings.WebReporter.ThidPartyRegisterUserId) : AppSettings.WebReporter.UserId;

                        syncEngine.SQLiteConnection.Table<UserUIConfiguration>()?.Delete(i => i.UserId == userId);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }

                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception exception)
            {
                // A failure here is reported as a write failure and returned with Result not set
                // to true.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess, ErrorCode.DbOperationWriteFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Reading the Print Profile Settings 
        /// </summary>
        /// <param name="syncEngine">The synchronize engine</param>
        /// <param name="token">The token</param>
        /// <returns>OperationResult<PrintProfileSettings></returns>
        public virtual async Task<OperationResult<PrintProfileSettings>> ReadPrintProfileSettingsAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<PrintProfileSettings> operationResult = new OperationResult<PrintProfileSettings>();

            try
            {
                // Only sales-type profiles are passed to the overload, which picks the default
                // sales profile from them when no settings row exists.
                List<PrintProfileDetail> printProfileDetails = syncEngine.SQLiteConnection.Table<PrintProfileDetail>().Where(i => "SALES_GST" == i.ProfileType || "SALES" == i.ProfileType || "WEBPOS_SALES" == i.ProfileType).ToList();
                // The overload catches its own errors and returns them in its result. The catch
                // below therefore only sees failures of the profile query above, and in that case
                // the empty result created at the start is returned with the error attached.
                operationResult = await ReadPrintProfileSettingsAsync(printProfileDetails, syncEngine, token);
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess, ErrorCode.DbOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Key (TagId) and value (ConfigValue) of every loaded configuration whose group is the
        /// given category; the category is matched by name, ignoring case.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<KeyValuePair<string, string>>>> GetSettingValueByCategory(object category)
        {
            OperationResult<IEnumerable<KeyValuePair<string, string>>> operationResult = new OperationResult<IEnumerable<KeyValuePair<string, string>>>();
            try
            {
                // If the factory or its configuration list is null, the whole chain stops and
                // Result is null; otherwise a list is built, which may be empty. Items that are
                // not Configuration are skipped. The category is compared through ToString, so an
                // enum value matches by its name, and a null category matches only entries whose
                // GroupName is null.
                operationResult.Result = AppSettings.WebReporter.ConfigurationFactory?.Configuration?.OfType<Configuration>()
                    .Where(i => string.Equals(i.GroupName, category?.ToString(), StringComparison.OrdinalIgnoreCase))
                    .Select(i => new KeyValuePair<string, string>(i.TagId, i.ConfigValue)).ToList();
            }
            catch (Exception exception)
            {
                // Nothing here touches the database; any exception raised while filtering is
                // logged and returned in the result.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.DbOperationReadFailed, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// It is used to construct and return the nbew applicaion properties object from the given application properties object 
        /// </summary>
        /// <param name="applicationProperties">The latest application properties</param>
        /// <returns>new instance of ApplicationProperties</returns>
        private ApplicationProperties GetApplicationPropertiesBuilder(ApplicationProperties applicationProperties)
        {
            // Id is always 1, and only ShowApplicationTour and ApiMigrationVersion are copied, so
            // every other value on the input is dropped before saving.
            return new ApplicationProperties
            {
                Id = 1,
                ShowApplicationTour = applicationProperties.ShowApplicationTour,
                ApiMigrationVersion = applicationProperties.ApiMigrationVersion
            };
        }

        /// <summary>
        /// It is used to construct and return the new user ui configuration object from the given user ui configuration object 
        /// </summary>
        /// <param name="userUIConfiguration">The latest user ui configuration</param>
        /// <returns>New instance of UserUIConfiguration</returns>
        private UserUIConfiguration GetUserUIConfigurationBuilder(UserUIConfiguration userUIConfiguration)
        {
            // Only the user id and splitter width are copied into the new object, so the saved row
            // never holds other values set on the input.
            return new UserUIConfiguration
            {
                UserId = userUIConfiguration.UserId,
                GridSplitterWidth = userUIConfiguration.GridSplitterWidth
            };
        }
    }
}
