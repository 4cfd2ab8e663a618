using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.Coupon.Model;
using Evvevo.POS.Payments.Coupon.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.Coupon.WPF
{
    /// <summary>
    /// WPF front end of the coupon payment: supplies its icon, shortcut key and the configuration
    /// view model for the payment screen.
    /// </summary>
    public sealed class CouponPaymentWPF : CouponExtension, IPaymentWPFExtension
    {
        /// <summary>
        /// Provide List of ResourceDictionary to front end. It will helps to render any UI elements
        /// </summary>
        /// <returns> List of Icon. It will be rendered in front end select payment button </returns>
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // Relative pack URI into this assembly, so renaming the assembly or moving the XAML
            // under WPF/View breaks icon loading.
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.Payments.Coupon.WPF;component/WPF/View/CouponPaymentConfiguration.xaml", UriKind.Relative) };
        }


        public Key GetKey()
        {
            // F2 selects this payment type at the checkout; another payment extension bound to F2
            // would clash.
            return Key.F2;
        }

        /// <summary>
        /// Provide List of ResourceDictionary to front end. It will helps to render any UI elements
        /// </summary>
        /// <returns> List of ResourceDictionary. It will be rendered in front end select payment button </returns>
        public IEnumerable<ResourceDictionary> GetResources()
        {          
            yield break;
        }

        /// <summary>
        /// This will return model data to configuration view model and provide UI for model data.
        /// </summary>
        /// <typeparam name="T">Payment inherited extension</typeparam>
        /// <param name="model">Either payment inherited extension or null</param>
        /// <returns>configuration view model of payment extension</returns>
        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            // Any model that is not a CouponPayment yields null instead of throwing, so callers
            // must handle a missing view model.
            CouponPayment CouponPayment = model as CouponPayment;
            return CouponPayment is null ? null : new CouponPaymentConfigurationViewModel(CouponPayment) as ViewModelBase<T>;
        }        
    }
}
