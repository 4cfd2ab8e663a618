/*
 * Connects the card payment to the WPF shell. It supplies the configuration view's resource
 * dictionary, the F1 shortcut and no icons. When it is given a card payment model, it builds the
 * view model used to edit it.
 */
using System.Collections.Generic;
using System.Windows;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.Card.Model;
using Evvevo.POS.Payments.Card.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.Card.WPF
{
    public sealed class CardPaymentWPF : CardExtension, IPaymentWPFExtension
    {
        #region Methods

        public IEnumerable<ResourceDictionary> GetResources()
        {
            // The relative component URI resolves the view's XAML inside this assembly, so the
            // shell can merge the card screen's templates before showing it.
            yield return new ResourceDictionary { Source = new System.Uri("Evvevo.POS.Payments.Card.WPF;component/WPF/View/CardPaymentConfiguration.xaml", System.UriKind.Relative) };
        }

        public System.Windows.Input.Key GetKey()
        {
            return System.Windows.Input.Key.F1;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield break;
        }

        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
        {
            CardPayment paymentPopUp = model as CardPayment;
            // Both casts use as, so a model that is not a CardPayment, or a T that the view model
            // cannot convert to, gives null instead of throwing.
            return paymentPopUp == null ? null : new CardPaymentConfigurationViewModel(paymentPopUp) as ViewModelBase<T>;
        }
        #endregion
    }
}
