/*
 * Connects the department product input to the WPF host: it builds an edit view model for
 * department inputs, supplies one icon resource dictionary, claims the F2 key and adds no other
 * resources.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.ProductInput;
using Evvevo.POS.ProductInput.Department.WPF.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.ProductInput.Department.Model;

namespace Evvevo.POS.ProductInput.Department.WPF
{
    public sealed class DepartmentProductInputWPF : DepartmentExtension, IProductInputWPFExtension
    {
        ViewModelBase<T> IProductInputWPFExtension.GetEditViewModel<T>(T model)
        {
            var department = model as DepartmentProductInput;
            // Non-department models get null, and so does any T other than ProductInputBase,
            // because the view model derives from ViewModelBase<ProductInputBase> and class
            // generics are invariant.
            return department == null ? null : new DepartmentProductInputViewModel(department) as ViewModelBase<T>;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary() { Source = new Uri("Evvevo.POS.ProductInput.Department.WPF;component/WPF/View/DepartmentConfiguration.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }
    }
}
