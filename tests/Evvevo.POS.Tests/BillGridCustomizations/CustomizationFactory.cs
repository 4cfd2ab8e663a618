using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Tests.BillGridCustomizations
{
    /// <summary>
    /// Builds a customization the way the bill grid does (the extension's BuildNew on the edited
    /// copy of the line's product) and asks the WPF extension for its editor.
    /// </summary>
    internal static class CustomizationFactory
    {
        public static T Build<T>(IBillGridCustomizationWPFExtension extension, object product, CartType cartType = CartType.Invoice) where T : BillGridCustomizationBase
        {
            var customization = (T)((BillGridCustomizationExtensionBase)extension).BuildNew(product);
            customization.CartType = cartType;
            return customization;
        }

        public static ViewModelBase<BillGridCustomizationBase> Editor(IBillGridCustomizationWPFExtension extension, BillGridCustomizationBase customization)
        {
            return extension.GetEditViewModel(customization, null, null, null, null, null);
        }

        /// <summary>
        /// Types into a property of an editor whose class is internal to its part.
        /// </summary>
        public static void Type(object viewModel, string propertyName, string text)
        {
            viewModel.GetType().GetProperty(propertyName).SetValue(viewModel, text);
        }
    }
}
