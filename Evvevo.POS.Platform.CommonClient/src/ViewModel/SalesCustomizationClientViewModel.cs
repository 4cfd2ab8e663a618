/*
 * Builds a sales-customization library instance for a sales view model and attaches bridges that
 * point back at that model and at the client bridge. It then exposes the library's view model and
 * access interface as pass-through properties. The hold item count is set on every construction,
 * and element assignment runs unless creation happens before login.
 */
using Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.SalesCustomization;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SalesCustomizationClientViewModel : ViewModelBase<SalesViewModel>
    {
        /// <summary>
        /// beforeLoginCreation only skips element assignment; bridges and the hold count are still
        /// set.
        /// </summary>
        public SalesCustomizationClientViewModel(SalesViewModel model,bool beforeLoginCreation=false) : base(model)
        {
            // The instance takes the model, its cart segment and the sales-page flag when it is
            // created, and the bridges are assigned afterwards.
            SalesCustomizationLibraryInstance = new SalesCustomizationLibraryInstance(model, model.CartSegment, model.IsSalesPage);
            SalesCustomizationLibraryInstance.SalesCustomizationToClientBridge = new SalesCustomizationClientLibrary(Model);
            SalesCustomizationLibraryInstance.CommonClientBridge = model.Model.CommonClientBridge;
            SalesCustomizationLibraryInstance.BillGridModelItems = new BillGridModelLibrary(Model);
            // SalesCustomizationViewModel comes from the library instance, so it is used only
            // after the instance and bridges exist.
            SalesCustomizationViewModel.SetHoldItemCount();
            if (!beforeLoginCreation) {
                SalesCustomizationLibraryInstance.AssignSalesCustomizationElements();
            }
        }
        public SalesCustomizationLibraryInstance SalesCustomizationLibraryInstance { get;set; }
        /// <summary>
        /// Both getters read the current instance on each call, so replacing
        /// SalesCustomizationLibraryInstance changes what they return.
        /// </summary>
        public SalesCustomizationViewModel SalesCustomizationViewModel { get { return SalesCustomizationLibraryInstance.SalesCustomizationViewModel; } }
        public ISalesCustomizationLibrary SalesCustomizationLibraryAccess { get { return SalesCustomizationLibraryInstance.SalesCustomizationLibraryAccess; } }
    }
}
