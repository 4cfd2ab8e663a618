/*
 * Reads and saves Doctor rows through the SQLite connection held by a SyncEngine, and returns each
 * outcome in an OperationResult instead of throwing. Saving gives a new doctor a negative local
 * id, one below the lowest negative id already stored. GetDoctorList returns only rows with a
 * positive id, so doctors saved here are left out of that list. Writes lock the connection object,
 * as ExceptionRepositry also does.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class DoctorRepositry
    {
        public virtual async Task<OperationResult<List<Doctor>>> GetDoctorList(SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<List<Doctor>>();
            try
            {
                // The query runs synchronously before the task is returned.
                operationResult.Result = syncEngine.SQLiteConnection.Table<Doctor>()?.Where(i => i.Id > 0)?.ToList();
                return operationResult;
            }
            catch (Exception ex)
            {
                // Failures are not rethrown. The wrapped exception is logged and returned in
                // InternalException while Result stays null, so callers must check
                // InternalException.
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        public virtual async Task<OperationResult<Doctor>> GetDoctorUsingId(int id, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<Doctor>();
            try
            {
                // Result is null when no row has the given id.
                operationResult.Result = syncEngine.SQLiteConnection.Table<Doctor>()?.FirstOrDefault(i => i.Id == id);
                return operationResult;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        public virtual async Task<OperationResult<bool>> SaveDoctorLocalAsync(Doctor doctor, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();
            try
            {
                // Worked cases: an empty table gives -1, and a lowest id of -3 gives -4. If every
                // id is zero or positive, -1 is kept.
                int localId = -1;
                if (syncEngine.SQLiteConnection.Table<Doctor>().Count() > 0)
                {
                    // Loads the whole table and sorts it in memory to find the lowest id. First
                    // has a row to return because of the count check above.
                    int? minId = syncEngine.SQLiteConnection.Table<Doctor>()?.ToList().OrderBy(i => i.Id)?.First()?.Id ?? 0;
                    if (minId < 0)
                        localId = minId.Value - 1;
                }
                // The caller's doctor object is changed too, so it carries the assigned local id
                // after the call.
                doctor.Id = localId;
                    
                // Null or empty addresses, practice number and BHF number are stored as empty
                // strings. Mobile, Name and SyncTS are copied as given, and no other properties
                // are set on the stored copy.
                var dbDoctor = new Doctor
                {
                    Id = doctor.Id,
                    Address1 = string.IsNullOrEmpty(doctor.Address1) ? string.Empty : doctor.Address1,
                    Address2 = string.IsNullOrEmpty(doctor.Address2) ? string.Empty : doctor.Address2,
                    PracticeNumber = string.IsNullOrEmpty(doctor.PracticeNumber) ? string.Empty : doctor.PracticeNumber,
                    PrescriberBhfNumber = string.IsNullOrEmpty(doctor.PrescriberBhfNumber) ? string.Empty : doctor.PrescriberBhfNumber,
                    Mobile = doctor.Mobile,
                    Name = doctor.Name,
                    SyncTS = doctor.SyncTS
                };

                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // With recursive set to true, related child objects are written as well,
                        // and an existing row with the same id is replaced.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(dbDoctor, true);
                    });
                    syncEngine.SQLiteConnection.Commit();
                }
                operationResult.Result = true;
                return operationResult;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
