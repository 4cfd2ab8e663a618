/*
 * Creates and initializes the client's sync engine and its local database. The constructor
 * prepares the engine and sets its database file path. DBInstanceAsync must then be called to open
 * the database, create the master and client tables, and open the message database.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.Platform.CommonClient.SyncHelpers
{
	public class SyncHelper : ISyncHelper
	{
		public SyncHelper(string json, SyncEngineLibraryInstance syncEngineLibraryInstance)
		{
			MeteData = json;
			SyncEngine = new Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine(syncEngineLibraryInstance);
			
			// Ensures the Database folder under ConfigCreater.AppDataPath exists before the
			// engine's file path points into it.
			var dbPath = Path.Combine(ConfigCreater.AppDataPath, "Database");
			bool isDBPathExist = Directory.Exists(dbPath);
			if (!isDBPathExist)
			{
				Directory.CreateDirectory(dbPath);
			}
			var fileName = Path.Combine(dbPath, "POSDatabase.db");
			SyncEngine.MetaFilePath = fileName;
		}

		public string MeteData { get; set; }
		public Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine SyncEngine { get; set; }

		public async Task DBInstanceAsync()
		{
			Core.LibraryHelper.ISyncEngineMasterTableBridge syncEngineMasterTableBridge = new SyncEngineMasterTableBridge();
			syncEngineMasterTableBridge.TableOperation = new Evvevo.POS.Platform.CommonClient.Helpers.TableOperations();
			await SyncEngine.CreateDBInstanceAsync(syncEngineMasterTableBridge);

			// Master tables are created only after the database instance exists. The client's
			// tables are created next, once their operations object has been given the engine.
			await MasterTableOperations.CreateTables(SyncEngine);
			(syncEngineMasterTableBridge.TableOperation as ITableOperations).SyncEngine = SyncEngine;
			(syncEngineMasterTableBridge.TableOperation as ITableOperations).CreateTables();
			await SyncEngine.CreateMessageDBInstanceAsync();

		}
	}
}
