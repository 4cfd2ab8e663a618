/*
 * Connects the credit-sale payment to the WPF payment screen. It supplies one resource dictionary
 * for the configuration view, binds the F1 key and provides no icons. It builds the edit view
 * model only for CreditSalePayment models.
 */
using Evvevo.POS.Payments.CreditSale.Model;
using Evvevo.POS.Payments.CreditSale.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Payments.CreditSale.WPF
{
    public class CreditSalePaymentWPF : CreditSaleExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetResources()
        {

            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.Payments.CreditSale.WPF;component/WPF/View/CreditSalePaymentConfiguration.xaml", UriKind.Relative) };
        }

        public Key GetKey() { return Key.F1; }

        public IEnumerable<ResourceDictionary> GetIcons() { yield break; }

        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            // A model that is not a CreditSalePayment gives null. The final cast also gives null
            // unless T is PaymentBase, because the view model derives from
            // ViewModelBase<PaymentBase>.
            var cashPayModel = model as CreditSalePayment;
            if (cashPayModel == null)
                return null;
            return new CreditSalePaymentConfigurationViewModel(cashPayModel) as ViewModelBase<T>;
        }
    }
}
