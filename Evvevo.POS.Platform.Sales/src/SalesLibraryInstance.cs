/*
 * Attaches a sales library session to the MainSalesLibViewModel singleton and tears it down again.
 * The constructor links the singleton back to this instance and builds the access object over it.
 * DisposeInstance clears the bill grid objects, disposes the sales view model and then drops the
 * references this instance holds.
 */
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.Sales.ViewModel;
using System;

namespace Evvevo.POS.Platform.Sales
{
    public class SalesLibraryInstance 
    {
        public SalesLibraryInstance()
        {
            SalesLibInstanceViewModel = MainSalesLibViewModel.Instance;
            SalesLibInstanceViewModel.SalesLibraryInstance = this;
            SalesLibraryAccess = new SalesLibraryAccess(SalesLibInstanceViewModel);
        }

        public IBillGridModelItems BillGridModelItems { get; set; }
        public ISalesLibraryAccess SalesLibraryAccess { get; set; }
        public ISalesToClientBridge SalesToClientBridge { get; set; }
        public MainSalesLibViewModel SalesLibInstanceViewModel { get; set; }

        public void DisposeInstance()
        {            
            if (SalesLibInstanceViewModel.SalesViewModel != null)
            {
                SalesLibInstanceViewModel.SalesViewModel.BillGridCustomizationViewModel = null;
                // The null-conditional call lets teardown go on when no bill grid was ever
                // created.
                SalesLibInstanceViewModel.SalesViewModel.BillGridViewModel?.DisposeInstance();
                SalesLibInstanceViewModel.SalesViewModel.BillGridViewModel = null;
                SalesLibInstanceViewModel.SalesViewModel.Dispose();
            }
            SalesLibInstanceViewModel.SalesViewModel = null;
            // Only this instance's reference is cleared; the singleton itself stays reachable
            // through MainSalesLibViewModel.Instance.
            SalesLibInstanceViewModel = null;
            SalesToClientBridge = null;
            SalesLibraryAccess = null;
            GC.SuppressFinalize(this);
        }
    }
}
