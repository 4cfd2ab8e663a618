/*
 * Plugs the optical sale cart into the WPF shell: it supplies one icon dictionary loaded from this
 * assembly's XAML, no extra resources, the F2 key, and an edit view model built only for an
 * OpticalSaleCart.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.SaleCart.Optical.Model;
using Evvevo.POS.SaleCart.Optical.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.SaleCart.Optical.WPF
{
    public sealed class OpticalSaleCartWPF : OpticalExtension, ISaleCartWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary() { Source = new Uri("Evvevo.POS.SaleCart.Optical.WPF;component/WPF/View/OpticalConfiguration.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }

        ViewModelBase<T> ISaleCartWPFExtension.GetEditViewModel<T>(T model, Action callback,Action<object> update,Action<object,string,bool> customization,Action lineItemCustomization)
        {
            var source = model as OpticalSaleCart;
            // Any other model type gives null rather than an exception.
            if (source == null) return null;

            // The view model derives from ViewModelBase<SaleCartBase>, so this cast succeeds only
            // when T is SaleCartBase; for any other T the result is null.
            return new OpticalSaleCartViewModel(callback,update,customization,lineItemCustomization, source) as ViewModelBase<T>;
        }
    }
}
