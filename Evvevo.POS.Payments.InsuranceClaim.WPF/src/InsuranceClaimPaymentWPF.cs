/*
 * Connects the insurance claim payment to the WPF payment extension points. It supplies no icons
 * and binds the F2 key. It registers the configuration XAML resource dictionary and builds the
 * edit view model only for InsuranceClaimPayment models.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.InsuranceClaim.Model;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Payments.InsuranceClaim.WPF
{
    public sealed class InsuranceClaimPaymentWPF : InsuranceClaimExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield break;
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary() { Source = new Uri("Evvevo.POS.Payments.InsuranceClaim.WPF;component/WPF/View/InsuranceClaimPaymentConfiguration.xaml", UriKind.Relative) };
        }

        /// <summary>
        /// Returns null for any other model, and also when T is not compatible with
        /// ViewModelBase&lt;PaymentBase&gt;, because the cast is done with "as".
        /// </summary>
        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            InsuranceClaimPayment currentModel = model as InsuranceClaimPayment;

            if (currentModel == null)
                return null;

            return new ViewModel.InsuranceClaimPaymentConfigurationViewModel(currentModel) as ViewModelBase<T>;
        }
    }
}
