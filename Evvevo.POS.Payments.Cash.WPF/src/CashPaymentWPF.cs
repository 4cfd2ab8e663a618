/*
 * Plugs cash payment into the WPF payment screen. It supplies one icon resource dictionary, the F2
 * shortcut key, no extra resources, and a CashPaymentConfigurationViewModel for editing a
 * CashPayment.
 */
using Evvevo.POS.Payments.Cash.Model;
using Evvevo.POS.Payments.Cash.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Payments.Cash.WPF
{
    public sealed class CashPaymentWPF : CashExtension, IPaymentWPFExtension
    {
        public System.Collections.Generic.IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.Payments.Cash.WPF;component/WPF/View/CashPaymentConfiguration.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            var _model = model as CashPayment;
            // Returns null when the model is not a CashPayment. Because generic classes are
            // invariant, it also returns null unless T is exactly PaymentBase.
            return _model == null ? null : new CashPaymentConfigurationViewModel(_model) as ViewModelBase<T>;
        }

        public System.Collections.Generic.IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }
    }
}
