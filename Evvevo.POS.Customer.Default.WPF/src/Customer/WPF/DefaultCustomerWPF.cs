/*
 * Registers the default customer with the WPF shell. It contributes no icons, binds the F2 key and
 * loads one XAML resource dictionary. It builds an edit view model only for DefaultCustomer
 * models.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Customer.Default;
using Evvevo.POS.Customer.Default.Model;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.Customer.Default.WPF.ViewModel;

namespace Evvevo.POS.Customer.Default.WPF
{
    public sealed class DefaultCustomerWPF : DefaultExtension, ICustomerWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // yield break gives callers an empty sequence rather than null.
            yield break;
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary
            {
                Source = new System.Uri("Evvevo.POS.Customer.Default.WPF;component/WPF/View/DefaultConfiguration.xaml",
                                        System.UriKind.Relative)
            };
        }

        ViewModelBase<T> ICustomerWPFExtension.GetEditViewModel<T>(T model)
        {
            var customer = model as DefaultCustomer;
            // Returns null for any model that is not a DefaultCustomer. The final as-cast also
            // gives null if DefaultCustomerViewModel is not a ViewModelBase<T> for the requested
            // T.
            return (customer is null) ? null : new DefaultCustomerViewModel(customer) as ViewModelBase<T>;
        }
    }
}
