/*
 * Plugs the pharmacy customer into the customer WPF extension point: no icons, the F2 key, one
 * configuration resource dictionary, and an edit view model built only for PharmacyCustomer
 * models.
 */
using Evvevo.POS.Customer.Pharmacy.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.Customer.Pharmacy.Model;

using System.Windows;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Windows.Input;

namespace Evvevo.POS.Customer.Pharmacy.WPF
{
    public sealed class PharmacyCustomerWPF : PharmacyExtension, ICustomerWPFExtension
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
            yield return new ResourceDictionary() { Source = new System.Uri("Evvevo.POS.Customer.Pharmacy.WPF;component/WPF/View/PharmacyConfiguration.xaml", System.UriKind.Relative) };
        }

        /// <summary>
        /// Other model types get null, as does a PharmacyCustomerViewModel that is not a
        /// ViewModelBase&lt;T&gt; for the requested T.
        /// </summary>
        ViewModelBase<T> ICustomerWPFExtension.GetEditViewModel<T>(T model) => model is PharmacyCustomer pharmacyCustomerModel ? new PharmacyCustomerViewModel(pharmacyCustomerModel) as ViewModelBase<T> : null;
    }
}
