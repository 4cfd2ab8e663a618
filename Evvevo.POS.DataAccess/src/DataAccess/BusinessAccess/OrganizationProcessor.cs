/*
 * Decides whether a financial year end date is still current and wraps the answer in an
 * OperationResult<bool>.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class OrganizationProcessor
    {
        public virtual async Task<OperationResult<bool>> CheckYearEndDate(DateTime yearEndDate, DateTime currentDate, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();

            try
            {
                // A year end at the same instant as currentDate still counts as valid, and only a
                // strictly earlier year end gives false. The time parts matter: a year end at
                // midnight compared with a current time later that same day gives false.
                if (yearEndDate < currentDate)
                {
                    result.Result = false;
                }
                else
                {
                    result.Result = true;
                }

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.CL_YearEndProcessError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

    }
}
