/*
 * Looks up sales reps in the SalesMan table of a SyncEngine that callers pass as a plain object.
 * When syncObj is null or not a SyncEngine, both methods return with a null Result and no error. A
 * rep passes the status filter when Status is null or empty, when the DisplayInactiveRep setting
 * is on, or when Status upper-cased equals "ACTIVE". Exceptions are logged and returned on
 * InternalException with the sales-man error code.
 */
using SQLiteNetExtensions.Extensions;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class SalesManRepositry
    {
        /// <summary>
        /// A name of exactly one space returns every rep that passes the status filter. Any other
        /// text matches reps whose Name or Email contains it ignoring case, or whose UserId equals
        /// the text read as a number.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<SalesMan>>> GetSalesManBySearchAsync(string name, object syncObj, CancellationToken token)
        {
            SyncEngine syncEngine;
            OperationResult<IEnumerable<SalesMan>> result = new OperationResult<IEnumerable<SalesMan>>();
            try
            {
                if (syncObj != null && (syncEngine = syncObj as SyncEngine) != null)
                {
                    // Example: "12" is numeric, so id becomes 12 and the rep with UserId 12
                    // matches even when its name and email lack "12"; for "bob" id stays 0.
                    int id = 0;
                    if (DoubleHelper.IsNumeric(name))
                    {
                        id = IntHelper.ConvertInt(name);
                    }
                    // Result holds the table query itself, so the database is read only when the
                    // caller enumerates it.
                    result.Result = name == " " ? syncEngine.SQLiteConnection.Table<SalesMan>().Where(p => (p.Status == null || p.Status == string.Empty || Core.Settings.AppSettings.WebReporter.ConfigurationFactory.DisplayInactiveRep || p.Status.ToUpper() == "ACTIVE")) : syncEngine.SQLiteConnection.Table<SalesMan>().Where(p => (p.Status == null || p.Status == string.Empty || Core.Settings.AppSettings.WebReporter.ConfigurationFactory.DisplayInactiveRep || p.Status.ToUpper() == "ACTIVE") && (p.Name.ToUpper().Contains(name.ToUpper()) || p.Email.ToUpper().Contains(name.ToUpper()) || p.UserId == id));
                }
                return result;
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.SalesManError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns the first rep whose UserId equals id and passes the status filter, or a null
        /// Result when none does.
        /// </summary>
        public virtual async Task<OperationResult<SalesMan>> GetSalesManByIdAsync(long id, object syncObj, CancellationToken token)
        {
            SyncEngine syncEngine;
            OperationResult<SalesMan> result = new OperationResult<SalesMan>();
            try
            {
                if (syncObj != null && (syncEngine = syncObj as SyncEngine) != null)
                {
                    result.Result = syncEngine.SQLiteConnection.Table<SalesMan>().FirstOrDefault(p => (p.UserId == id && (p.Status == null || p.Status == string.Empty || Core.Settings.AppSettings.WebReporter.ConfigurationFactory.DisplayInactiveRep || p.Status.ToUpper() == "ACTIVE")));
                }
                return result;
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.SalesManError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
