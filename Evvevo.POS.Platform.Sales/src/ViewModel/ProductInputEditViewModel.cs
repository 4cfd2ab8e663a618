/*
 * An OK/Cancel dialog model that wraps a product-input view model. OK validates only when both the
 * base check and the wrapped input's AreParametersOk pass.
 */
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Extension;
using System.Windows;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public class ProductInputEditViewModel : OkCancelViewModel<ViewModelBase<ProductInputBase>>
    {
        public ProductInputEditViewModel(ViewModelBase<ProductInputBase> model)
            : base(model)
        {
            Content = model;
        }

        protected override bool CanValidate(Window w)
        {
            // The && stops early, so AreParametersOk runs only after the base validation succeeds.
            return base.CanValidate(w) && Content.Model.AreParametersOk();
        }
    }
}
