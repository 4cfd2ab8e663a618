/*
 * Reads locations from the local SQLite store held by the SyncEngine: the location this
 * registration belongs to, and the parent id of a location. Neither method awaits anything, so the
 * queries run before the returned task completes. Failures are logged and returned under the
 * RegLocation176 code and are not thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.Registration.DataAccess
{
    public class LocationRepository
    {
        public async Task<OperationResult<Location>> GetLocationAsync(SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token)
        {
            OperationResult<Location> result = new OperationResult<Location>();
            try
            {
                // Only the first RegistrationData row is used, and it is loaded without recursing
                // into children. With no row, Result stays null.
                RegistrationData data = syncEngine.SQLiteConnection.GetAllWithChildren<RegistrationData>(null, false)?.FirstOrDefault();
                if (data != null)
                {
                    // A stored LocationId of 0 falls back to the configured CompanyId. With
                    // LocationId 0 and CompanyId 7, the Location with Id 7 is returned. With
                    // LocationId 3, the Location with Id 3 is returned.
                    var locationId = data.LocationId == 0 ? AppSettings.WebReporter.CompanyId : data.LocationId;
                    result.Result = syncEngine.SQLiteConnection.Table<Location>().FirstOrDefault(i =>
                      i.Id == locationId);
                }
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.RegLocation176, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                result.InternalException = internalexception;
                return result;
            }
        }

        public async Task<OperationResult<long>> GetParentLocationIdAsync(long locationid, SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token)
        {
            OperationResult<long> result = new OperationResult<long>();
            try
            {
                // An unknown id and a location with no parent both give 0, so callers cannot tell
                // them apart. Id 12 with parent 4 yields 4, and a missing Id 12 yields 0.
                long? parentLocationId = syncEngine.SQLiteConnection.Table<Location>().FirstOrDefault(i =>
                    i.Id == locationid)?.ParentLocation??0;

                result.Result = (long)parentLocationId;

                return result;
            }
            catch (Exception ex)
            {
                InternalException internalexception = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty,
                    string.Empty, InternalExceptionType.Common, ErrorCode.RegLocation176, exceptionType: ExceptionType.ERROR);
                Log.Error(internalexception, MethodBase.GetCurrentMethod());
                result.InternalException = internalexception;
                return result;
            }
        }
    }
}
