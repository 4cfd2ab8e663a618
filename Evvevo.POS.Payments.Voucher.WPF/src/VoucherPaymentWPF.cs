/*
 * Plugs the voucher payment into the WPF front end: it points to the configuration view's XAML,
 * binds the payment to F2, and builds the edit view model for a voucher payment.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Payments.Voucher.Model;
using Evvevo.POS.Payments.Voucher.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;


namespace Evvevo.POS.Payments.Voucher.WPF
{
    public sealed class VoucherPaymentWPF : VoucherExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return
                new ResourceDictionary()
                {
                    Source =
                        new Uri(
                            "Evvevo.POS.Payments.Voucher.WPF;component/WPF/View/VoucherPaymentConfiguration.xaml",
                            UriKind.Relative)
                };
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
        /// Returns null for any model that is not a VoucherPayment; the final `as` also gives null
        /// unless T is PaymentBase, the type the view model is built on.
        /// </summary>
        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            if (!(model is VoucherPayment payment)) return null;

            return new VoucherPaymentConfigurationViewModel(payment) as ViewModelBase<T>;
        }
    }
}
