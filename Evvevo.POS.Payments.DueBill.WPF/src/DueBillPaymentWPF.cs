/*
 * Adapts the due-bill payment for the WPF shell: it adds no shared resources, reports F1 as its
 * key, supplies one icon dictionary from its own assembly, and builds an edit view model only for
 * due-bill payment models.
 */
using Evvevo.POS.Payments.DueBill.Model;
using Evvevo.POS.Payments.DueBill.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Payments.DueBill.WPF
{
    public class DueBillPaymentWPF : DueBillExtension, IWPFExtension, IPaymentWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }

        public Key GetKey() => Key.F1;

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // The URI is built from the assembly's name, so the XAML loads from this assembly.
            yield return new ResourceDictionary { Source = new Uri($"{GetType().Assembly.GetName().Name};component/WPF/View/DueBillPaymentConfiguration.xaml", UriKind.Relative) };
        }

        /// <summary>
        /// Yields null for any other model, and also when the view model is not a
        /// ViewModelBase&lt;T&gt; for the requested T.
        /// </summary>
        ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model) => (model is DueBillPayment DueBillConfigurateModel) ? new DueBillPaymentConfigurationViewModel(DueBillConfigurateModel) as ViewModelBase<T> : null;
    }
}
