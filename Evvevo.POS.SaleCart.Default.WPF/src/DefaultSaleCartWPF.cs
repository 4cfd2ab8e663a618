/*
 * Registers the default sale cart with the WPF shell. It supplies two icon resource dictionaries,
 * no extra resources and the F2 key, and builds the edit view model for a cart.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.SaleCart.Default.WPF.ViewModel;
using Evvevo.POS.SaleCart.Default.Model;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Exceptions;

namespace Evvevo.POS.SaleCart.Default.WPF
{
    public sealed class DefaultSaleCartWPF : DefaultExtension, ISaleCartWPFExtension
    {
        /// <summary>
        /// Yields the standard and touch configuration dictionaries as relative pack URIs into this
        /// assembly, in that order.
        /// </summary>
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary() { Source = new System.Uri("Evvevo.POS.SaleCart.Default.WPF;component/WPF/View/DefaultConfiguration.xaml", System.UriKind.Relative) };
            yield return new ResourceDictionary() { Source = new System.Uri("Evvevo.POS.SaleCart.Default.WPF;component/WPF/View/DefaultTouchConfiguration.xaml", System.UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            // Yields an empty sequence, so no extra resources are merged.
            yield break;
        }

        /// <summary>
        /// Returns null for any model that is not a DefaultSaleCart. Otherwise the cart's
        /// CurrentView picks the touch or standard view model, and all four callbacks pass through
        /// unchanged. The `as` cast also gives null when the built view model is not a
        /// ViewModelBase&lt;T&gt;.
        /// </summary>
        ViewModelBase<T> ISaleCartWPFExtension.GetEditViewModel<T>(T model, System.Action callback, System.Action<object> update, System.Action<object, string, bool> customization, System.Action lineItemCustomization)
        {
            DefaultSaleCart defaultSaleCart = model as DefaultSaleCart;
            if(defaultSaleCart == null)
            {
                return null;
            }
            else if(defaultSaleCart.CurrentView == Core.Settings.View.Touch)
            {
                return new DefaultTouchSaleCartViewModel(callback, update, customization, lineItemCustomization, defaultSaleCart) as ViewModelBase<T>;
            }
            else
            {
                return new DefaultSaleCartViewModel(callback, update, customization, lineItemCustomization, defaultSaleCart) as ViewModelBase<T>;
            }

        }
    }
}
