/*
 * Reads product unit conversions and the EAN codes tied to them from the SQLite connection of the
 * SyncEngine passed in. Each method wraps its query in an OperationResult; on an exception it logs
 * the error and returns it as InternalException under ErrorCode.DB_ConversionMappingProcessError,
 * leaving Result at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class ConversionRepositry
    {
        /// <summary>
        /// Returns the active conversions of one product, or an empty list when it has none.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<ConversionMapping>>> GetConversionMappingAsync(long productId, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<IEnumerable<ConversionMapping>> result = new OperationResult<IEnumerable<ConversionMapping>>();

            try
            {
                // The product filter runs in the database query, but because the variable is typed
                // IEnumerable, the Status check below runs in memory on the rows already fetched.
                IEnumerable<ConversionMapping> conversionMappings = syncEngine.SQLiteConnection.Table<ConversionMapping>().Where(i => i.ProductId == productId);

                // Status is compared ignoring case, so "Active" and "ACTIVE" both pass; a row with
                // a null Status makes Equals throw, and the call then returns an error instead of
                // a list.
                result.Result = conversionMappings?.Where(i => i.Status.Equals("active", StringComparison.OrdinalIgnoreCase))?.ToList();

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConversionMappingProcessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Fetches one conversion by its Id; an unknown id gives a null Result without an error.
        /// </summary>
        public virtual async Task<OperationResult<ConversionMapping>> GetSelectedConversionMappingAsync(long id, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<ConversionMapping> result = new OperationResult<ConversionMapping>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<ConversionMapping>()?.FirstOrDefault(p => p.Id == id);

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConversionMappingProcessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Picks one conversion by product and name. The name uses plain equality, unlike the
        /// upper-casing comparison in GetConversionMappedEanCodes, and Status is not checked, so
        /// inactive mappings can be returned.
        /// </summary>
        public virtual async Task<OperationResult<ConversionMapping>> GetConversionMappingAsync(long productId, string conversionName, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<ConversionMapping> result = new OperationResult<ConversionMapping>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<ConversionMapping>()?.FirstOrDefault(i => i.ProductId == productId && i.Name == conversionName);
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConversionMappingProcessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }

        public virtual async Task<OperationResult<List<EanCodeDetail>>> GetConversionMappedEanCodes(long itemId, string conversionName, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<EanCodeDetail>> result = new OperationResult<List<EanCodeDetail>>();

            try
            {
                // Both sides are upper-cased, so the conversion name matches regardless of case,
                // for example "box" finds rows stored as "BOX"; the item id must match exactly.
                result.Result = syncEngine.SQLiteConnection.Table<EanCodeDetail>()?.Where(i => i.ItemId == itemId && i.ConversionName.ToUpper() == conversionName.ToUpper())?.ToList();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_ConversionMappingProcessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;
        }
    }
}
