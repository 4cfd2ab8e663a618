/*
 * Reads one tax formula's script text from the local SQLite database and wraps it in an
 * OperationResult. Errors are caught, logged and returned in InternalException instead of being
 * thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Looks up a tax formula script by name.
    /// </summary>
    public class TaxFormulaRepositry
    {
        /// <summary>
        /// There is no await inside, so the query runs synchronously on the calling thread and the
        /// token is never checked.
        /// </summary>
        public virtual async Task<OperationResult<string>> GetTaxFormulaAsync(SyncEngine syncEngine, string name, CancellationToken token)
        {
            OperationResult<string> result = new OperationResult<string>();
            try
            {
                // The name match is case-sensitive. When no row matches, Result is null and no
                // exception is recorded.
                string formula = syncEngine.SQLiteConnection.Table<TaxFormula>().FirstOrDefault(p => p.Name.Equals(name))?.Script;
                result.Result = formula;
                return result;
            }
            catch (Exception ex)
            {
                // Result is never assigned on this path. InternalException is what tells a failed
                // query apart from a formula that simply isn't there.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.DB_TaxFormulaError, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
    }
}
