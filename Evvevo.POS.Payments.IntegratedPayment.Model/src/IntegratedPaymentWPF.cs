using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Payments.IntegratedPayment.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.IntegratedPayment.WPF
{
    /// <summary>
    /// The integrated payment tender's WPF pieces: its icon, no shortcut key, and the amount entry
    /// that the payment screen shows before its Initiate Payment button starts the transaction
    /// (Platform.Payment's IntegratedPaymentQRViewModel).
    /// </summary>
    public sealed class IntegratedPaymentWPF : IntegratedPaymentExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return
                new ResourceDictionary
                {
                    Source =
                        new Uri("Evvevo.POS.Payments.IntegratedPayment.Model;component/WPF/View/IntegratedPaymentConfiguration.xaml", UriKind.Relative)
                };
        }

        public Key GetKey()
        {
            return Key.None;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }

        /// <summary>
        /// Only an integrated payment model gets a view model; any other payment type yields null.
        /// </summary>
        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            var integratedPayment = model as Model.IntegratedPayment;
            if (integratedPayment != null) return new IntegratedPaymentConfigurationViewModel(integratedPayment) as ViewModelBase<T>;
            return null;
        }
    }
}
