/*
 * Reads and writes the DataCleanUpSettings record kept in the SQLite database that the given
 * SyncEngine exposes. Neither method lets an exception escape. On failure the exception is passed
 * through ExceptionHandler, logged with the current method, and stored in InternalException, while
 * Result keeps its default (null or false).
 */
using Evvevo.POS.Core.Common;

using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

using SQLiteNetExtensions.Extensions;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Evvevo.POS.Core.Exceptions.Log;

namespace Evvevo.POS.Platform.Registration.DataAccess
{
	public class DataCleanUpSettingsRepositry
	{

		public virtual async Task<OperationResult<DataCleanUpSettings>> GetDataCleanUpSettings(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
		{
			OperationResult<DataCleanUpSettings> operationResult = new OperationResult<DataCleanUpSettings>();
			try
			{
				// Every row is loaded with its related children and only the first is kept, so an
				// empty table gives a null Result with no InternalException set.
				var dataCleanUpSettings = syncEngine.SQLiteConnection.GetAllWithChildren<DataCleanUpSettings>()?.FirstOrDefault();
				operationResult.Result = dataCleanUpSettings;
			}
			catch (Exception ex)
			{
				var internalException = ExceptionHandler.Exception(ex);
				Error(internalException, System.Reflection.MethodInfo.GetCurrentMethod());
				operationResult.InternalException = internalException;
			}
			return operationResult;
		}

		public virtual async Task<OperationResult<bool>> CommitDataCleanUpSettings(DataCleanUpSettings dataCleanUpSettings, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
		{
			OperationResult<bool> operationResult = new OperationResult<bool>();
			try
			{
				// Locking the shared connection keeps other threads that lock the same object from
				// writing while this write runs.
				lock (syncEngine.SQLiteConnection)
				{
					syncEngine.SQLiteConnection.RunInTransaction(() =>
					{
						// An existing row with the same primary key is replaced rather than
						// duplicated, so repeated commits overwrite the stored settings.
						syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(dataCleanUpSettings);
					});
					syncEngine.SQLiteConnection.Commit();
				}
				operationResult.Result = true;
			}
			catch (Exception ex)
			{
				var internalException = ExceptionHandler.Exception(ex);
				Error(internalException, System.Reflection.MethodInfo.GetCurrentMethod());
				operationResult.InternalException = internalException;
			}
			return operationResult;
		}
	}
}
