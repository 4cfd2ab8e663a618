/*
 * Plugs the pharmacy sale cart into the WPF host: it supplies two resource dictionaries, the F1
 * key, an empty icon set, and an edit view model chosen by the current view mode.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using Core.Extension;
    using Evvevo.POS.WPF.Shared.ExtensionHelper;

    using Model;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using ViewModel;


    public class PharmacySaleCartWPF : PharmacyExtension, ISaleCartWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetResources()
        {
            // Pack-relative URIs load XAML compiled into this assembly; the standard configuration
            // is yielded before the touch configuration.
            yield return new ResourceDictionary() { Source = new System.Uri("Evvevo.POS.SaleCart.Pharmacy.WPF;component/WPF/View/PharmacyConfiguration.xaml", System.UriKind.Relative) };
            yield return new ResourceDictionary() { Source = new System.Uri("Evvevo.POS.SaleCart.Pharmacy.WPF;component/WPF/View/PharmacyTouchConfiguration.xaml", System.UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F1;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // yield break gives an empty sequence, not null, so callers can enumerate it safely.
            yield break;
        }

        ViewModelBase<T> ISaleCartWPFExtension.GetEditViewModel<T>(T model, System.Action callback, System.Action<object> update, System.Action<object,
            string, bool> customization, System.Action lineItemCustomization)
        {
            PharmacySaleCart ext = model as PharmacySaleCart;
            // A model that is not a PharmacySaleCart gets no view model at all.
            if (ext == null) { return null; }
            // Touch view gets the touch view model; every other view gets the standard one. The
            // cast to ViewModelBase<T> gives null when the created model does not match T.
            if (ext.CurrentView == Core.Settings.View.Touch)
                return new PharmacyTouchSaleCartViewModel(callback, update, customization, lineItemCustomization, ext) as ViewModelBase<T>;
            else
                return new PharmacySaleCartViewModel(callback, update, customization, lineItemCustomization, ext) as ViewModelBase<T>;
        }
    }
}
