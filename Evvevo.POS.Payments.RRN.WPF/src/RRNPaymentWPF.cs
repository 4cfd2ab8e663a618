/*
 * Plugs the RRN payment into the WPF point-of-sale shell: it binds the payment to F1, supplies no
 * icons, loads two XAML resource dictionaries from this assembly and builds the edit view model
 * for an RRNPayment.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Payments.RRN.Model;
using Evvevo.POS.Payments.RRN.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.RRN.WPF
{
    public class RRNPaymentWPF : RRNExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield break;
        }

        public Key GetKey()
        {
            return Key.F1;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.Payments.RRN.WPF;component/WPF/View/RRNPaymentConfiguration.xaml", UriKind.Relative) };

            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.Payments.RRN.WPF;component/WPF/View/RRNPaymentCompleteConfiguration.xaml", UriKind.Relative) };
        }

        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            RRNPayment rrnModel = model as RRNPayment;
            if (rrnModel == null)
            {
                return null;
            }
            // Invoice and fast-sales carts get RRNPaymentConfigurationViewModel, and any other
            // cart type gets the complete view model; a model that is not an RRNPayment yields
            // null.
            if (rrnModel.CartType == Core.Domain.Models.CartType.Invoice || rrnModel.CartType == Core.Domain.Models.CartType.FastSales)
            {
                return new RRNPaymentConfigurationViewModel(rrnModel) as ViewModelBase<T>;
            }

            return new RRNPaymentCompleteConfigurationViewModel(rrnModel) as ViewModelBase<T>;
        }
    }
}
