/*
 * Reads and writes locally stored point-of-sale settings through the SQLite connection of the
 * SyncEngine passed to every method. Each public method builds an OperationResult and fills Result
 * from one table. On any exception it converts the error with ExceptionHandler under
 * ErrorCode.DB_ConfigurationRepoAccessError, logs it, and returns the result with
 * InternalException set and Result left at its default. Cash drawer and pole display settings are
 * kept as a single row with Id 1. The write methods pass their input through a Build helper that
 * forces that Id, and the matching read methods look up only that Id.
 */
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Holds no state of its own, so which store is read depends entirely on the engine passed in;
    /// every method is virtual, so a subclass can replace any one query.
    /// </summary>
    public class ConfigurationRepositry
    {
        /// <summary>
        /// Returns every Configuration row unfiltered; an empty table gives an empty list, not
        /// null.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Configuration>>> GetConfigurationAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<Configuration>> result = new OperationResult<IEnumerable<Configuration>>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<Configuration>()?.ToList();

                return result;
            }
            catch (Exception ex)
            {
                // On failure Result stays null, whereas a successful read of an empty table yields
                // an empty list, so a null Result here goes with an error.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Same full-table read as GetConfigurationAsync, applied to register-level settings.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<RegisterConfiguration>>> GetRegisterConfigurationAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<RegisterConfiguration>> result = new OperationResult<IEnumerable<RegisterConfiguration>>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<RegisterConfiguration>()?.ToList();

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns only the menu rows of the current user; which id counts as current depends on
        /// the login mode.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<UserMenu>>> GetUserMenusAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<UserMenu>> result = new OperationResult<IEnumerable<UserMenu>>();

            try
            {
                // With third-party login access enabled, the id is ThidPartyRegisterUserId
                // converted to a long by IntHelper.ConvertLong; otherwise the WebReporter UserId
                // is used, and menus stored under the other id are not returned.
                long userId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? IntHelper.ConvertLong(AppSettings.WebReporter.ThidPartyRegisterUserId) : AppSettings.WebReporter.UserId;

                result.Result = syncEngine.SQLiteConnection.Table<UserMenu>()?.Where(i => i.UserId == userId)?.ToList();

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Unlike GetUserMenusAsync, this returns account menus for all users without filtering by
        /// user.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<AccountsUserMenu>>> GetAccountUserMenusAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<AccountsUserMenu>> result = new OperationResult<IEnumerable<AccountsUserMenu>>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<AccountsUserMenu>()?.ToList();

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Looks up one configuration by TagId. If several rows share the tag, only the first found
        /// is returned, and a missing tag gives a null Result with no InternalException.
        /// </summary>
        public virtual async Task<OperationResult<Configuration>> GetSpecificConfigurationAsync(string tagId, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<Configuration> result = new OperationResult<Configuration>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<Configuration>()?.FirstOrDefault(i => i.TagId == tagId);

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Reads the single cash drawer row that WriteCashDrawerSetting stores under Id 1; before
        /// the first write, Result is null.
        /// </summary>
        public virtual async Task<OperationResult<CashDrawerSettings>> GetCashDrawerSetting(SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            OperationResult<CashDrawerSettings> result = new OperationResult<CashDrawerSettings>();
            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<CashDrawerSettings>()?.FirstOrDefault(i => i.Id == 1);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the save finished without an exception; a null argument throws
        /// inside BuildCashDrawerSettings, so the result is false with InternalException set.
        /// </summary>
        public virtual async Task<OperationResult<bool>> WriteCashDrawerSetting(CashDrawerSettings cashDrawerSettings, SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                // Only Sequence is copied from the input and Id is forced to 1, so other fields
                // set by the caller are not stored and each save overwrites the same row instead
                // of adding one.
                CashDrawerSettings finalCashDrawerSettings = BuildCashDrawerSettings(cashDrawerSettings);

                // Locking the shared connection object keeps writers that lock the same object
                // from interleaving their transactions.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // InsertOrReplaceWithChildren replaces the row with the matching key, here
                        // Id 1; the true argument makes the save recursive over related child
                        // objects.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(finalCashDrawerSettings, true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }

                result.Result = true;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Reads the single pole display row under Id 1; Result is null until
        /// WritePoleDisplaySettings has run once.
        /// </summary>
        public virtual async Task<OperationResult<PoleDisplaySettings>> GetPoleDisplaySettings(SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            OperationResult<PoleDisplaySettings> result = new OperationResult<PoleDisplaySettings>();
            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<PoleDisplaySettings>()?.FirstOrDefault(i => i.Id == 1);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Same single-row locked write as WriteCashDrawerSetting, going through
        /// BuildPoleDisplaySettings.
        /// </summary>
        public virtual async Task<OperationResult<bool>> WritePoleDisplaySettings(PoleDisplaySettings poleDisplaySettings, SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                // Only DisplayCurrencySymbol is kept; other fields on the argument are dropped.
                PoleDisplaySettings finalPoleDisplaySettings = BuildPoleDisplaySettings(poleDisplaySettings);

                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(finalPoleDisplaySettings, true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }

                result.Result = true;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Builds a new instance instead of saving the caller's object, with the key fixed at 1 so
        /// every write targets the row that GetPoleDisplaySettings reads.
        /// </summary>
        private PoleDisplaySettings BuildPoleDisplaySettings(PoleDisplaySettings poleDisplaySettings)
        {
            PoleDisplaySettings finalPoleDisplaySettings = new PoleDisplaySettings
            {
                Id = 1,
                DisplayCurrencySymbol = poleDisplaySettings.DisplayCurrencySymbol,
            };

            return finalPoleDisplaySettings;
        }

        /// <summary>
        /// Same pattern for the cash drawer: key fixed at 1 and Sequence as the only copied value.
        /// </summary>
        private CashDrawerSettings BuildCashDrawerSettings(CashDrawerSettings cashDrawerSettings)
        {
            CashDrawerSettings finalCashDrawerSettings = new CashDrawerSettings
            {
                Id = 1,
                Sequence = cashDrawerSettings.Sequence,
            };

            return finalCashDrawerSettings;
        }

        /// <summary>
        /// Returns all AccountConfigurations rows, with the same error handling as the other list
        /// reads.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<AccountConfigurations>>> GetAccountConfigurationAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<AccountConfigurations>> result = new OperationResult<IEnumerable<AccountConfigurations>>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<AccountConfigurations>()?.ToList();

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConfigurationRepoAccessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
