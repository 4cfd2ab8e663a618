/*
 * Reads print profiles and their print fields from the SQLite store behind a SyncEngine
 * connection. There are two variants: the standard tables, and the accounts tables, whose rows are
 * turned into the standard types through ToPrintDetails and ToPrintProfile. An id string is
 * converted to a long with IntHelper.ConvertLong and matched against the profile key. Every method
 * wraps its work in an OperationResult. On success Result holds the data; on an exception the
 * error is wrapped by ExceptionHandler with ErrorCode.DB_ExportRepoError, logged, and stored in
 * InternalException instead of being thrown.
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
    using Core.Helpers;
    using CoreHelper.DataBase.Models;
    using Platform.SyncEngine.Helpers;
    using SQLiteNetExtensions.Extensions;

    /// <summary>
    /// Print profile repository Class.
    /// </summary>
    public class ExportRepositry
    {
        /// <summary>
        /// Get PrintFieldDetailAsync
        /// </summary>
        /// <param name="id">id parameter</param>
        /// <param name="syncEngine">syncEngine parameter</param>
        /// <param name="token">token parameter</param>
        /// <param name="accounts">accounts parameter</param>
        /// <returns>PrintFieldDetail object</returns>
        public virtual async Task<OperationResult<List<PrintFieldDetail>>> GetPrintFieldDetailAsync(
            string id, SyncEngine syncEngine, CancellationToken token, bool accounts = false)
        {
            // Created before the try so that the catch block can return this same object carrying
            // the error.
            OperationResult<List<PrintFieldDetail>> result = new OperationResult<List<PrintFieldDetail>>();
            try
            {
                // The accounts flag picks which pair of tables is queried, yet both branches
                // return the standard PrintFieldDetail type, so callers get the same shape from
                // either store.
                if (accounts)
                {
                    List<AccountsPrintFieldDetail> printFieldDetails = new List<AccountsPrintFieldDetail>();
                    long profileId = IntHelper.ConvertLong(id);
                    // Loads every field row whose ProfileId equals the converted id; an id that
                    // matches no profile yields an empty list rather than an error.
                    List<AccountsPrintFieldDetail> printField = syncEngine.SQLiteConnection.Table<AccountsPrintFieldDetail>().
                                                        Where(p => p.ProfileId == profileId).ToList();
                    // Function fields are attached by a separate query per field, matching
                    // function rows whose Id equals the field's Id, so a profile with five fields
                    // costs six queries in total.
                    foreach (var field in printField)
                    {
                        field.PrintFunctionFields = syncEngine.SQLiteConnection.Table<AccountsPrintFunctionField>()?.Where(i => i.Id == field.Id)?.ToList();
                    }

                    printFieldDetails?.AddRange(printField);

                    List<PrintFieldDetail> printFieldDetail = new List<PrintFieldDetail>();

                    // Conversion runs only after the loop above, so every accounts row already
                    // carries its attached PrintFunctionFields when ToPrintDetails is called.
                    foreach (AccountsPrintFieldDetail item in printFieldDetails)
                    {
                        printFieldDetail.Add(item.ToPrintDetails());
                    }

                    result.Result = printFieldDetail;
                    return result;
                }
                else
                {
                    List<PrintFieldDetail> printFieldDetails = new List<PrintFieldDetail>();
                    long profileId = IntHelper.ConvertLong(id);                    

                    // Standard branch: same lookup by ProfileId and the same per-field attachment,
                    // with no conversion step.
                    List<PrintFieldDetail> printField = syncEngine.SQLiteConnection.Table<PrintFieldDetail>().
                                                        Where(p => p.ProfileId == profileId).ToList();

                    foreach (var field in printField)
                    {
                        field.PrintFunctionFields = syncEngine.SQLiteConnection.Table<PrintFunctionField>()?.Where(i => i.Id == field.Id)?.ToList();
                    }

                    printFieldDetails?.AddRange(printField);
                    result.Result = printFieldDetails;
                }
                         
                return result;
            }
            catch (Exception ex)
            {
                // Any failure in either branch, whether in a query or a conversion, is tagged as a
                // data-access error, logged with the current method, and returned in the result,
                // so callers must check InternalException rather than expect a throw.
                InternalException internalException = ExceptionHandler.Exception(
                    ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess,
                    ErrorCode.DB_ExportRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Get GetPrintProfileAsync
        /// </summary>
        /// <param name="id">id parameter</param>
        /// <param name="syncEngine">syncEngine parameter</param>
        /// <param name="token">token parameter</param>
        /// <param name="accounts">accounts parameter</param>
        /// <returns>PrintProfileDetail object</returns>
        public virtual async Task<OperationResult<PrintProfileDetail>> GetPrintProfileDetailAsync(
            string id, SyncEngine syncEngine, CancellationToken token, bool accounts = false)
        {
            OperationResult<PrintProfileDetail> result = new OperationResult<PrintProfileDetail>();
            try
            {
                if (accounts)
                {
                    long profileId = IntHelper.ConvertLong(id);                    

                    // GetAllWithChildren loads every accounts profile with its child rows,
                    // non-recursively, and the ProfileCode match is then done in memory; if codes
                    // repeat, the first loaded profile wins.
                    var printField = syncEngine.SQLiteConnection.GetAllWithChildren<AccountsPrintProfileDetail>(null, false).
                                                 FirstOrDefault(p => p.ProfileCode == profileId);
                                    
                    // The matched accounts profile is converted into the standard
                    // PrintProfileDetail so both branches hand back the same type.
                    PrintProfileDetail printProfileDetail = new PrintProfileDetail();
                    printProfileDetail = printField.ToPrintProfile();                    
                    result.Result = printProfileDetail;
                    return result;
                }
                else
                {
                    long profileId = IntHelper.ConvertLong(id);                    

                    // Standard branch: returns the matched profile as loaded, or null in Result
                    // when no profile has that code.
                    var printField = syncEngine.SQLiteConnection.GetAllWithChildren<PrintProfileDetail>(null, false).
                                     FirstOrDefault(p => p.ProfileCode == profileId);

                    result.Result = printField;
                }

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(
                    ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess,
                    ErrorCode.DB_ExportRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Get GetPrintProfileDetailAsync
        /// </summary> 
        /// <param name="syncEngine">syncEngine parameter</param>
        /// <param name="token">token parameter</param>
        /// <returns>PrintProfileDetail object</returns>
        public virtual async Task<OperationResult<List<PrintProfileDetail>>> GetPrintProfileDetailsAsync(
            SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<PrintProfileDetail>> result = new OperationResult<List<PrintProfileDetail>>();
            try
            {               

                // Reads all standard profiles without their child rows.
                List<PrintProfileDetail> printProfileDetails = syncEngine.SQLiteConnection.Table<PrintProfileDetail>().
                                                        ToList();

                //Adding None option to Printing Profile
                printProfileDetails.Add(new PrintProfileDetail { ProfileCode = 0, ProfileName = "None", ProfileType = "Sales_DueBill_GST" });

                // The added None entry has ProfileCode 0, so sorting by ProfileCode puts it first
                // whenever stored codes are positive; for example, stored codes 3 and 1 plus None
                // give the order 0, 1, 3.
                result.Result = printProfileDetails?.OrderBy(i => i.ProfileCode).ToList();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(
                    ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess,
                    ErrorCode.DB_ExportRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
            
            return result;
        }

        /// <summary>
        /// Get GetAccountsPrintProfileDetailsAsync
        /// </summary> 
        /// <param name="syncEngine">syncEngine parameter</param>
        /// <param name="token">token parameter</param>
        /// <returns>PrintProfileDetail object</returns>
        public virtual async Task<OperationResult<List<PrintProfileDetail>>> GetAccountsPrintProfileDetailsAsync(
            SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<PrintProfileDetail>> result = new OperationResult<List<PrintProfileDetail>>();
            try
            {
                // Reads every accounts profile; each is converted to the standard type one at a
                // time in the loop below.
                List<AccountsPrintProfileDetail> profileDetails = syncEngine.SQLiteConnection.Table<AccountsPrintProfileDetail>().
                                                        ToList();

                List<PrintProfileDetail> printProfileDetails = new List<PrintProfileDetail>();

                foreach (AccountsPrintProfileDetail item in profileDetails)
                {
                    printProfileDetails.Add(item.ToPrintProfile());
                }

                //Adding None option to Printing Profile
                printProfileDetails.Add(new PrintProfileDetail { ProfileCode = 0, ProfileName = "None", ProfileType = "Receipt" });

                // Same ordering rule as the standard list, but the None entry here carries the
                // profile type Receipt instead of Sales_DueBill_GST.
                result.Result = printProfileDetails?.OrderBy(i => i.ProfileCode).ToList();
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(
                    ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess,
                    ErrorCode.DB_ExportRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }

            return result;
        }        
    }
}
