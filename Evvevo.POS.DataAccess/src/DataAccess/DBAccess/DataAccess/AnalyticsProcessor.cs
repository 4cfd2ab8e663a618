/*
 * Moves one analytics record between the caller and the local SQLite store on the sync engine's
 * connection, and counts stored sales. CommitAnalyticsData writes the record under a lock on the
 * shared connection. ReadAnalyticsData returns the first stored record. GetCountOfSales picks
 * which sales table to count from the configured product code. Each method returns an
 * OperationResult; on any exception it wraps the error with an error code, logs it and returns it
 * in InternalException instead of throwing.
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
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Platform.SyncEngine;
    using Evvevo.POS.Platform.SyncEngine.Client;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using Evvevo.POS.CoreHelper.HelperModels;
    using System.Net.Http;
    using Newtonsoft.Json;
    using System.Linq;
    using SQLiteNetExtensions.Extensions;

    public class AnalyticsProcessor
    {
        /// <summary>
        /// Writes the whole analytics object graph and returns Result true on success. The body has
        /// no await, so the returned task has already completed.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CommitAnalyticsData(AnalyticsRealm analyticsRealm, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // Writers in this namespace lock on the connection object itself, so this write
                // cannot interleave with theirs on the same connection.
                lock (syncEngine.SQLiteConnection)
                {
                    
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // The second argument asks for a recursive write, so child objects reached
                        // through the record's relationships are inserted or replaced along with
                        // it.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(analyticsRealm, true);
                    });
                    syncEngine.SQLiteConnection.Commit();
                  
                }
                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.Data, ErrorCode.DBAccessException73);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        
        /// <summary>
        /// Returns whichever row the table yields first, or null when the table is empty; the
        /// caller cannot choose among several rows.
        /// </summary>
        public virtual async Task<OperationResult<AnalyticsRealm>> ReadAnalyticsData(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<AnalyticsRealm> operationResult = new OperationResult<AnalyticsRealm>();
            try
            {
                operationResult.Result =  syncEngine.SQLiteConnection.Table<AnalyticsRealm>()?.FirstOrDefault();
                return  operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.Data, ErrorCode.DBAccessException73);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
      
        public virtual async Task<OperationResult<int>> GetCountOfSales(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<int> operationResult = new OperationResult<int>();
            try
            {
                // When the product code equals "914", RestaurantSale rows are counted; for any
                // other code, Sale rows are counted.
                int result = ConfigFileResolver.ConfigInfo.ProductCode != "914" ? (syncEngine.SQLiteConnection.Table<Sale>()?.Count()).Value : (syncEngine.SQLiteConnection.Table<RestaurantSale>()?.Count()).Value;
                operationResult.Result = result;
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.Data, ErrorCode.DBAccessException74);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        }
    }
