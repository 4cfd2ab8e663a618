/*
 * Plugs the doctor editor into the customer WPF extensions: it adds no icons, binds F2, supplies
 * the DoctorConfiguration view resources and builds a DoctorViewModel for DefaultDoctor models.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Customer.Doctor.Model;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Customer.Doctor.WPF.ViewModel;
using Evvevo.POS.Customer.Doctor;

namespace Evvevo.POS.Customer.Pharmacy.WPF
{
    public sealed class DefaultDoctorWPF : DoctorExtension, ICustomerWPFExtension
    {
        #region Methods
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // Yields an empty sequence rather than null.
            yield break;
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary()
            {
                Source = new System.Uri("Evvevo.POS.Customer.Doctor.WPF;component/WPF/View/DoctorConfiguration.xaml", System.UriKind.Relative)
            };
        }

        ViewModelBase<T> ICustomerWPFExtension.GetEditViewModel<T>(T model)
        {
            var extensionModel = model as DefaultDoctor;
            // Returns null for a model that is not a DefaultDoctor. Generic classes are invariant,
            // so the as-cast also gives null unless T is exactly CustomerBase.
            return extensionModel == null ? null : new DoctorViewModel(extensionModel) as ViewModelBase<T>;
        }
        #endregion
    }
}
