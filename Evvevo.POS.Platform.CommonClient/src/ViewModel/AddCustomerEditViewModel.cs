/*
 * Wraps a customer view model in an OK/Cancel dialog for adding or editing a customer. It also
 * gives the view a popup height and an on-screen keyboard visibility to bind to.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;

using System.Diagnostics.CodeAnalysis;
using Evvevo.POS.CoreHelper;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class AddCustomerEditViewModel : OkCancelViewModel<ViewModelBase<CustomerBase>>
    {
        private double customerEditPopupHeight;
        public AddCustomerEditViewModel(ViewModelBase<CustomerBase> model, bool isVirtualKeyBoardRequired)
            : base(model)
        {
            Content = model;
            // The flag is turned into a Visibility once, here, so the view can bind to it without
            // a converter.
            IsVirtualKeyBoardRequired = BoolHelper.ToVisibility(isVirtualKeyBoardRequired);
            // The height is read from settings once, here. The setter raises change notification,
            // so a later assignment still resizes the popup.
            CustomerEditPopupHeight = Evvevo.POS.Core.Settings.AppSettings.WebReporter.CalculateScrollHeight();

        }
        public double CustomerEditPopupHeight
        {
            get
            {
                return customerEditPopupHeight;
            }
            set
            {
                customerEditPopupHeight = value;
                OnPropertyChanged("CustomerEditPopupHeight");
            }
        }
        public Visibility IsVirtualKeyBoardRequired { get; set; }
        protected override bool CanValidate(Window w)
        {
            // This short-circuits: AreParametersOk runs only after the base check passes, and
            // validation fails whenever it returns false.
            return base.CanValidate(w) && Content.Model.AreParametersOk();
        }
    }
}
