/*
 * Implements ISyncEngineLibrary by passing full and incremental sync requests on to the shared
 * SyncProcessLibViewModel. The caller's view model arrives as object and is cast with as, so
 * anything that is not a ViewModelBase is passed on as null.
 */
using Evvevo.POS.Platform.SyncEngine.ViewModel;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.SyncEngine.LibraryAccess
{
    public class SyncEngineLibraryAccess : ISyncEngineLibrary
    {
        public SyncEngineLibraryAccess(SyncProcessLibViewModel syncProcessViewModel)
        {
            SyncProcessViewModel = syncProcessViewModel;
        }

        internal SyncProcessLibViewModel SyncProcessViewModel { get; set; }

        public void FullSyncCall(object viewModelBase)
        {
            SyncProcessViewModel.FullSyncAlone(viewModelBase as ViewModelBase);
        }

        public void IncrementalSyncCall(object viewModelBase, bool isNotManual)
        {
            SyncProcessViewModel.IncrementalSyncProcess(viewModelBase as ViewModelBase, isNotManual);
        }
    }
}
