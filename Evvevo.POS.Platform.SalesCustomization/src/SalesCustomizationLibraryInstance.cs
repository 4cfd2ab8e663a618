/*
 * Sets up the sales customization feature in a fixed order. The constructor builds the view model
 * and gives it a back-reference to this instance. It then wraps that view model in a
 * SalesCustomizationLibraryAccess, so the view model must exist first. The bridge and grid-item
 * properties are not set here and stay null until assigned. AssignSalesCustomizationElements just
 * forwards to the view model.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.SalesCustomization
{
    public class SalesCustomizationLibraryInstance
    {
        public SalesCustomizationLibraryInstance(ViewModelBase model, CartSegment cartSegment, bool isSalesPage = false)
        {
            SalesCustomizationViewModel = new SalesCustomizationViewModel(model,cartSegment, isSalesPage)
            {
                SalesCustomizationLibraryInstance = this
            };
            SalesCustomizationLibraryAccess = new SalesCustomizationLibraryAccess(SalesCustomizationViewModel);

        }

        public ISalesCustomizationToClientBridge SalesCustomizationToClientBridge { get; set; }
        public ICommonClientBridge CommonClientBridge { get; set; }
        
        public SalesCustomizationLibraryAccess SalesCustomizationLibraryAccess { get; set; }

        public IBillGridModelItems BillGridModelItems { get; set; }
        public SalesCustomizationViewModel SalesCustomizationViewModel { get; set; }

        public void AssignSalesCustomizationElements()
        {
            SalesCustomizationViewModel.AssignSalesCustomizationElements();
        }
    }
}
