/*
 * Connects the variants bill-grid customization to the WPF point-of-sale screen. It supplies the
 * icon and view resource dictionaries, binds the F2 key, and builds the edit view model when the
 * host opens a `VariantsCustomization` for editing.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.Variants;
using Evvevo.POS.BillGridCustomizations.Variants.Model;
using Evvevo.POS.BillGridCustomizations.Variants.WPF.ViewModel;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.Variants.WPF
{
    public class VariantsCustomizationWPF : VariantsExtension, IBillGridCustomizationWPFExtension
    {
        public static string IconKey { get; set; }

        public VariantsCustomizationWPF()
        {
            // `IconKey` is static, so each new instance overwrites it with its own `Name` and the
            // most recently constructed instance's name is the one in effect.
            IconKey = this.Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // The relative pack-style URI loads `ControlIcons.xaml` from this assembly; a single
            // dictionary is yielded lazily when enumerated.
            yield return new ResourceDictionary() { Source = new System.Uri("Evvevo.POS.BillGridCustomizations.Variants.WPF;component/WPF/View/ControlIcons.xaml", System.UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary() { Source = new System.Uri("Evvevo.POS.BillGridCustomizations.Variants.WPF;component/WPF/View/VariantsCustomizationView.xaml", System.UriKind.Relative) };
        }

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, System.Func<object, object> calculateTaxForSingleItem, System.Func<string, System.Threading.CancellationToken, System.Threading.Tasks.Task<Core.Common.OperationResult<Core.Domain.Models.PasswordAuthenticationResult>>> performPasswordAuthentication, System.Action footerDisplayTrue, System.Action footerDisplayFalse, System.Action invokeRateHistory)
        {
            // Only the tax callback is passed on; the password, footer and rate-history delegates
            // go nowhere here. The `as` cast gives null unless `T` is `BillGridCustomizationBase`,
            // matching the view model's base type, and other model types also get null.
            if (model is VariantsCustomization variantsCustomization)
                return new VariantsConfigurationViewModel(variantsCustomization, calculateTaxForSingleItem) as ViewModelBase<T>;
            return null;
        }
    }
}
