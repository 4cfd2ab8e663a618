/*
 * Holds what the sync view model reads: the data repository, the meta JSON and the client bridge.
 * The constructor points the singleton view model back at this instance, so a later instance
 * replaces it. SyncEngineToClientBridge is not set here and must be assigned before any sync call.
 */
using Evvevo.POS.Platform.SyncEngine.LibraryAccess;
using Evvevo.POS.Platform.SyncEngine.ViewModel;
using Evvevo.POS.Core.LibraryHelper;

namespace Evvevo.POS.Platform.SyncEngine
{
    public class SyncEngineLibraryInstance
    {
        public SyncEngineLibraryInstance(ISyncEngineDataRepo syncEngineDataRepo, string metaJSON)
        {
            SyncProcessLibViewModel = SyncProcessLibViewModel.Instance;
            SyncEngineDataRepo = syncEngineDataRepo;
            MetaJSON = metaJSON;
            SyncProcessLibViewModel.SyncEngineLibraryInstance = this;
            SyncEngineLibraryAccess = new SyncEngineLibraryAccess(SyncProcessLibViewModel);
        }

        public SyncEngineLibraryAccess SyncEngineLibraryAccess { get; set; }

        public ISyncEngineToClientBridge SyncEngineToClientBridge { get; set; }

        public ISyncEngineDataRepo SyncEngineDataRepo { get; set; }

        public string MetaJSON { get; set; }

        public SyncProcessLibViewModel SyncProcessLibViewModel { get; set; }

    }
}
