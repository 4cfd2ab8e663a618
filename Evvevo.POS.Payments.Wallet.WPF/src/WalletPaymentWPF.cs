/*
 * Registers the wallet tender with the WPF shell: it supplies the configuration view's resource
 * dictionary, binds the tender to F2, adds no icons, and builds the edit view model only for
 * WalletPayment models.
 */
using Evvevo.POS.Payments.Wallet.Model;
using Evvevo.POS.Payments.Wallet.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;


namespace Evvevo.POS.Payments.Wallet.WPF
{
    public sealed class WalletPaymentWPF : WalletExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary() { Source = new System.Uri("Evvevo.POS.Payments.Wallet.WPF;component/WPF/View/WalletPaymentConfiguration.xaml", System.UriKind.Relative) };
        }

        public Key GetKey()
        {
            return System.Windows.Input.Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield break;
        }

        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            WalletPayment paymentModel = model as WalletPayment;
            // Any other model type yields null, so the caller gets no editor for it.
            return paymentModel == null ? null : new WalletPaymentConfigurationViewModel(paymentModel) as ViewModelBase<T>;
        }
    }
}
