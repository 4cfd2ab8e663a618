/*
 * Connects the loyalty payment to the WPF shell by supplying its icon dictionary, shortcut key and
 * an edit view model for loyalty payment models.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.Loyalty.Model;
using Evvevo.POS.Payments.Loyalty.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.Loyalty.WPF
{
    public sealed class LoyaltyPaymentWPF : LoyaltyExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.Payments.Loyalty.WPF;component/WPF/View/LoyaltyPaymentConfiguration.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            // Produces an empty sequence rather than null.
            yield break;
        }

        ViewModelBase<TIWPFModel> IPaymentWPFExtension.GetEditViewModel<TIWPFModel>(TIWPFModel model)
        {
            if (model is LoyaltyPayment editModel)
            {
                // The as-cast gives null whenever the constructed view model is not a
                // ViewModelBase of the requested TIWPFModel.
                return new LoyaltyPaymentConfigurationViewModel(editModel) as ViewModelBase<TIWPFModel>;
            }
            // Models that are not LoyaltyPayment also get null.
            return null;
        }

    }
}
