/*
 * Registers the restaurant sale cart with the WPF host. It supplies two icon resource dictionaries
 * in a fixed order, no extra resources, and the F2 key. When asked for an edit screen, it builds
 * either a touch or a standard view model around the cart.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.SaleCart.Restaurant.Model;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.SaleCart.Restaurant.WPF.ViewModel;
using Evvevo.POS.Core.Domain.Interfaces;
using System;

namespace Evvevo.POS.SaleCart.Restaurant.WPF
{
    public sealed class RestaurantSaleCartWPF : RestaurantExtension, ISaleCartWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary { Source = new System.Uri("Evvevo.POS.SaleCart.Restaurant.WPF;component/WPF/View/RestaurantConfiguration.xaml", System.UriKind.Relative) };
            yield return new ResourceDictionary { Source = new System.Uri("Evvevo.POS.SaleCart.Restaurant.WPF;component/WPF/View/RestaurantTouchConfiguration.xaml", System.UriKind.Relative) };
        }
        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }
        /// <summary>
        /// Returns null when the model isn't a RestaurantSaleCart. It also returns null when the
        /// view model it builds isn't a ViewModelBase&lt;T&gt; for the requested T. The cart's own
        /// CurrentView picks the touch screen; any other view gets the standard one.
        /// </summary>
        ViewModelBase<T> ISaleCartWPFExtension.GetEditViewModel<T>(T model, Action callback, Action<object> update, Action<object, string, bool> customization, Action lineItemCustomization)
        {
            var operatingModel = model as RestaurantSaleCart;
            if (operatingModel is null)
                return null;

            if (operatingModel.CurrentView == Core.Settings.View.Touch)
            {
                return new RestaurantTouchSaleCartViewModel(callback, update, customization, lineItemCustomization, operatingModel) as ViewModelBase<T>;
            }

            return new RestaurantSaleCartViewModel(callback, update, customization, lineItemCustomization, operatingModel) as ViewModelBase<T>;
        }
    }
}
