/*
 * Plugs the AddAt bill-grid customization into the WPF shell. It supplies the icon and
 * configuration resource dictionaries, binds the customization to F2 and builds the edit view
 * model the shell shows for an AddAt line. Every construction overwrites the shared static IconKey
 * with Name. GetEditViewModel wraps only AddAtCustomization models and passes on just the tax
 * callback.
 */
using Evvevo.POS.BillGridCustomizations.AddAt.Model;
using Evvevo.POS.BillGridCustomizations.AddAt.WPF.ViewModel;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.BillGridCustomizations.AddAt.WPF
{
    public sealed class AddAtCustomizationWPF : AddAtExtension, IBillGridCustomizationWPFExtension, IBillGridCustomizationExtension, IExtension, IWPFExtension
    {
        /// <summary>
        /// Static, so it is shared by every instance; each constructor call replaces it with that
        /// instance's Name.
        /// </summary>
        public static string IconKey { get; set; }

        public AddAtCustomizationWPF()
        {
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // Because this is an iterator, each enumeration creates a new dictionary pointing at
            // the assembly-relative XAML.
            yield return new ResourceDictionary
            {
                Source = new Uri("Evvevo.POS.BillGridCustomizations.AddAt.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative)
            };
        }

        public Key GetKey()
        {
            // F2 is the shortcut key the shell associates with this customization.
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary
            {
                Source = new Uri("Evvevo.POS.BillGridCustomizations.AddAt.WPF;component/WPF/View/AddAtConfiguration.xaml", UriKind.Relative)
            };
        }

        /// <summary>
        /// Only model and calculateTaxForSingleItem reach the view model; the authentication and
        /// footer/rate-history callbacks are accepted to satisfy the interface and then ignored.
        /// </summary>
        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem,
            Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication,
            Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var customization = model as AddAtCustomization;
            // Returns null for any model that is not an AddAtCustomization; the 'as' cast also
            // yields null when AddAtConfigurationViewModel is not a ViewModelBase<T> for the
            // requested T.
            return customization == null ? null : new AddAtConfigurationViewModel(customization, calculateTaxForSingleItem) as ViewModelBase<T>;
        }
    }
}
