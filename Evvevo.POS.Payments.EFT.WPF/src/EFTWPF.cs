/*
 * Connects the EFT payment to the WPF payment screens. GetIcons yields one resource dictionary
 * loaded from the EFTConfiguration.xaml view. GetResources yields nothing, and GetKey returns
 * Key.None. Editing an EFT model produces an EFTConfigurationViewModel wrapped around that model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.EFT.Model;
using Evvevo.POS.Payments.EFT.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.EFT.WPF
{
    public sealed class EFTWPF : EFTExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return
                new ResourceDictionary
                {
                    Source =
                        new Uri("Evvevo.POS.Payments.EFT.WPF;component/WPF/View/EFTConfiguration.xaml", UriKind.Relative)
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

        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            // Any model that is not an EFT payment gives null. The `as ViewModelBase<T>` cast also
            // gives null unless T is PaymentBase, because the view model derives from
            // ViewModelBase<PaymentBase>.
            var eftPayment = model as Model.EFT;
            if (eftPayment != null) return new EFTConfigurationViewModel(eftPayment) as ViewModelBase<T>;
            return null;
        }
    }
}
