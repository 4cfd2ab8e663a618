/*
 * Looks up UI layouts through the SyncEngine SQLite connection and filters their fields for
 * display. FindUILayountNameAsync loads layouts with their child rows and picks one by name.
 * SortedLayoutFieldsAsync then works on a layout's LayoutFields list, keeping active entries
 * ordered by Position. Both methods return an OperationResult and turn any exception into a logged
 * InternalException with ErrorCode.DB_LayoutRepoError instead of throwing.
 */
namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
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

    /// <summary>
    /// Layout repository Class.
    /// </summary>
    public class LayoutRepositry
    {        
        /// <summary>
        /// Finds a UI layout by its name.
        /// </summary>
        /// <param name="syncEngine">syncEngine parameter</param>
        /// <param name="name">layout name parameter</param>
        /// <param name="token">Token object</param>
        /// <returns>OperationResult object</returns>
        public virtual async Task<OperationResult<UiLayout>> FindUILayountNameAsync(
            SyncEngine syncEngine, string name, CancellationToken token)
        {
            OperationResult<UiLayout> result = new OperationResult<UiLayout>();
            try
            {
                // All layouts are loaded with their children and the name is matched in memory
                // with an exact, case-sensitive comparison; Result is null when none matches, and
                // the first loaded layout wins on duplicate names.
                UiLayout uiLayout = syncEngine.SQLiteConnection.GetAllWithChildren<UiLayout>(null, false).
                                    FirstOrDefault(p => p.Name == name);
                result.Result = uiLayout;
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(
                    ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess,
                    ErrorCode.DB_LayoutRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }                                     

        /// <summary>
        /// Returns the active layout fields ordered by position.
        /// </summary>
        /// <param name="uiLayout">uiLayout parameter</param>
        /// <param name="token">Token object</param>
        /// <returns>OperationResult object</returns>
        public virtual async Task<OperationResult<List<LayoutField>>> SortedLayoutFieldsAsync(
            UiLayout uiLayout, CancellationToken token)
        {
            OperationResult<List<LayoutField>> result = new OperationResult<List<LayoutField>>();
            try
            {
                // Status is compared ignoring case, so Active and ACTIVE both pass; a null Status
                // or a null layout throws and comes back through InternalException. OrderBy is
                // stable, so fields with equal Position keep their stored order.
                result.Result = uiLayout.LayoutFields.Where(i => i.Status.Equals("active", StringComparison.OrdinalIgnoreCase)
                                     ).OrderBy(j => j.Position).ToList();
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(
                    ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess,
                    ErrorCode.DB_LayoutRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }  
    }
}
