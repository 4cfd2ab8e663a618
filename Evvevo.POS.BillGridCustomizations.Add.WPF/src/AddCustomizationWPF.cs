/*
 * Plugs an add-style customization into the WPF bill grid, supplying its icon dictionary, the F2
 * shortcut and no extra resources or edit view model. Constructing an instance copies the
 * inherited Name into the static IconKey, which all instances share.
 */
using Evvevo.POS.BillGridCustomizations.Add.Model;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.BillGridCustomizations.Add.WPF
{
    public sealed class AddCustomizationWPF : AddExtension, IBillGridCustomizationWPFExtension
    {
        public static string IconKey { get; set; }
        /// <summary>
        /// Every new instance overwrites the static IconKey, so the value set by the last
        /// constructed instance is the one kept.
        /// </summary>
        public AddCustomizationWPF() => IconKey = Name;

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // The relative URI is built from this assembly's own name, so it points into this
            // assembly's embedded XAML.
            yield return new ResourceDictionary { Source = new Uri($"{typeof(AddCustomizationWPF).Assembly.GetName().Name};component/WPF/View/ControlIcons.xaml", UriKind.Relative) };
        }

        public Key GetKey() => Key.F2;

        public IEnumerable<ResourceDictionary> GetResources()
        {
            // Yields an empty sequence rather than null, so callers can enumerate the result
            // without a null check.
            yield break;
        }

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem, Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            // Returns the type's default, so no edit view model is supplied.
            return default;
        }
    }
}
