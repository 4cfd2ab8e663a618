/*
 * Connects the third-party finance payment to the WPF shell. It supplies one resource dictionary
 * loaded from a XAML path inside this assembly, binds the F2 key and adds no other resources. It
 * builds a configuration view model only for a ThirdPartyFinancePayment.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Payments.ThirdPartyFinance.Model;
using Evvevo.POS.WPF.Shared;

namespace Evvevo.POS.Payments.ThirdPartyFinance.WPF
{
    public sealed class ThirdPartyFinancePaymentWPF : ThirdPartyFinanceExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary()
                   {
                       Source =
                           new System.Uri("Evvevo.POS.Payments.ThirdPartyFinance.WPF;component/WPF/View/ThirdPartyFinancePaymentConfiguration.xaml",
                           System.UriKind.Relative)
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

        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            var payment = model as ThirdPartyFinancePayment;
            // Any other model yields null. The cast also yields null when T is not PaymentBase,
            // because ViewModelBase<T> is a class and its type argument must match exactly.
            return payment == null ? null : new ViewModel.ThirdPartyFinancePaymentConfigurationViewModel(payment) as ViewModelBase<T>;
        }
    }
}
