/*
 * Connects the lubricant sale cart to the WPF sale-cart host. It supplies two XAML resource
 * dictionaries for icons, no extra resources and the F2 shortcut key. It also builds the edit view
 * model, choosing it from the cart's CurrentView: touch carts get the touch view model and every
 * other view gets the standard one.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.SaleCart.Lubricant.Model;
using Evvevo.POS.SaleCart.Lubricant.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.SaleCart.Lubricant.WPF
{
    public class LubricantSaleCartWPF : LubricantExtension, ISaleCartWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // The "assembly;component/path" form of these relative URIs makes WPF load the XAML
            // compiled into this assembly.
            yield return new ResourceDictionary() { Source = new Uri("Evvevo.POS.SaleCart.Lubricant.WPF;component/WPF/View/LubricantConfiguration.xaml", UriKind.Relative) };
            yield return new ResourceDictionary() { Source = new Uri("Evvevo.POS.SaleCart.Lubricant.WPF;component/WPF/View/LubricantTouchConfiguration.xaml", UriKind.Relative) };
        }
        
        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }

        ViewModelBase<T> ISaleCartWPFExtension.GetEditViewModel<T>(T model, Action callback, Action<object> update, Action<object, string, bool> customization, Action lineItemCustomization)
        {
            LubricantSaleCart saleCart = model as LubricantSaleCart;
            // A model that is not a LubricantSaleCart gets no view model at all.
            if (saleCart == null)
            {
                return null;
            }
            else
            {
                // The as cast yields null when the created view model is not a ViewModelBase<T>
                // for the requested T; LubricantSaleCartViewModel is one only when T is
                // SaleCartBase.
                return saleCart.CurrentView == View.Touch ? new LubricantTouchSaleCartViewModel(callback, update, customization, lineItemCustomization, saleCart) as ViewModelBase<T> : new LubricantSaleCartViewModel(callback, update, customization, lineItemCustomization, saleCart) as ViewModelBase<T>;
            }
        }
    }
}
