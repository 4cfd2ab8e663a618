/*
 * Connects the multi-currency payment to the WPF payment screen. It supplies one icon dictionary
 * loaded from a relative pack URI, no extra resources and the F2 shortcut key. For a
 * MultiCurrencyPayment model it also returns the configuration view model that edits it.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.MultiCurrency.Model;
using Evvevo.POS.Payments.MultiCurrency.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Payments.Cash.WPF
{
    public sealed class MultiCurrencyPaymentWPF : Payments.MultiCurrency.MultiCurrencyExtension, IPaymentWPFExtension
    {       
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.Payments.MultiCurrency.WPF;component/WPF/View/MultiCurrencyPaymentConfiguration.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }

        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            // Any other model type yields null. The as cast also yields null unless T is
            // PaymentBase, the generic argument the view model is built on.
            return model is MultiCurrencyPayment multicurrency ? new MultiCurrencyPaymentConfigurationViewModel(multicurrency) as ViewModelBase<T> : null;
        }
    }
}
