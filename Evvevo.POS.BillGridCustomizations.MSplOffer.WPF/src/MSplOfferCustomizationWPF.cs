/*
 * Plugs the special-offer bill-grid customization into the WPF host. It supplies the icon and view
 * resource dictionaries, binds the customization to the F2 key, and builds the edit view model
 * when the host asks for one. The host passes a model plus several callbacks. Here the model is
 * cast to MSplOfferCustomization and handed, with the tax callback, to
 * MSplOfferConfigurationViewModel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.BillGridCustomizations.MSplOffer.Model;
using System.Threading.Tasks;
using System.Threading;
using Evvevo.POS.BillGridCustomizations.MSplOffer.WPF.ViewModel;
using Model=Evvevo.POS.BillGridCustomizations.MSplOffer.Model;

namespace Evvevo.POS.BillGridCustomizations.MSplOffer.WPF
{
    public sealed class MSplOfferCustomizationWPF : MSplOfferExtension, IBillGridCustomizationWPFExtension
    {
        /// <summary>
        /// Static, so every instance shares it; each construction overwrites it with that
        /// instance's Name.
        /// </summary>
        public static string IconKey { get; set; }

        public MSplOfferCustomizationWPF()
        {
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.MSplOffer.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative) };
        }

        public Key GetKey() { return Key.F2; }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.MSplOffer.WPF;component/WPF/View/MSplOfferConfiguration.xaml", UriKind.Relative) };
        }

        /// <summary>
        /// Both `as` casts yield null when the model is not an MSplOfferCustomization or the view
        /// model is not a ViewModelBase&lt;T&gt;.
        /// </summary>
        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem, Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            MSplOfferCustomization offerModel = model as MSplOfferCustomization;
            return new MSplOfferConfigurationViewModel(offerModel, calculateTaxForSingleItem) as ViewModelBase<T>;
        }
    }
}
