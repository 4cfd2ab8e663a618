/*
 * Dialog view model that shows a customer-based view model as its content, under a header taken
 * from tagName, and allows confirming only when the wrapped model's parameters check out.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using Evvevo.POS.Core.Extension;
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class AddVerticalItemViewModel : OkCancelViewModel<ViewModelBase<CustomerBase>>
    {
        public AddVerticalItemViewModel(ViewModelBase<CustomerBase> model, bool isVirtualKeyBoardRequired, string tagName) : base(model, null, null, true, null, false, true)
        {
            Content = model;
            IsVirtualKeyBoardRequired = isVirtualKeyBoardRequired.ToVisibility();
            Header = tagName;
        }
        
        public Visibility IsVirtualKeyBoardRequired { get; set; }

        public string Header { get; set; }

        protected override bool CanValidate(Window w)
        {
            // The base check runs first, and AreParametersOk is skipped if it fails.
            return base.CanValidate(w) && Content.Model.AreParametersOk();
        }
    }
}
