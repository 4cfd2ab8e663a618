/*
 * Registers cheque payment with the WPF payment host. It supplies one resource dictionary holding
 * the configuration view, binds F1, offers no icons, and builds the edit view model only when the
 * model passed in is a ChequePayment.
 */
using Evvevo.POS.Payments.Cheque.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Payments.Cheque.WPF
{
    public sealed class ChequePaymentWPF : ChequeExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary() { Source = new Uri("Evvevo.POS.Payments.Cheque.WPF;component/WPF/View/ChequePaymentConfiguration.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F1;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield break;
        }

        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            var chequePayment = model as Model.ChequePayment;
            // Other model types give null, and so does any T other than PaymentBase, because the
            // generic class cast is invariant.
            return chequePayment == null ? null : new ChequePaymentConfigurationViewModel(chequePayment) as ViewModelBase<T>;
        }
    }
}
