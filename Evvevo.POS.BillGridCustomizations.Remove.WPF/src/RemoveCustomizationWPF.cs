/*
 * Supplies the WPF side of a RemoveExtension bill-grid customization: an icon resource dictionary,
 * the F2 shortcut key, no extra resources and an edit view-model hook. Each construction copies
 * the inherited Name into a static icon key shared by all instances.
 */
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

namespace Evvevo.POS.BillGridCustomizations.Remove.WPF
{
    public sealed class RemoveCustomizationWPF : RemoveExtension, IBillGridCustomizationWPFExtension
    {
        /// <summary>
        /// Static, so one value serves every instance; it stays null until the first instance is
        /// constructed.
        /// </summary>
        public static string IconKey { get; set; }
        public RemoveCustomizationWPF()
        {
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // The relative URI uses the assembly-name;component form, so WPF loads the XAML from
            // that assembly's compiled resources.
            yield return new ResourceDictionary() {
                Source = new Uri("Evvevo.POS.BillGridCustomizations.Remove.WPF;component/WPF/ControlIcons.xaml",UriKind.Relative)
            };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            // Yields an empty sequence rather than null, so callers can enumerate it without a
            // null check.
            yield break;
        }

        #region IBillGridCustomizationWPFExtension Members

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem, Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var extendedModel = model as Model.RemoveCustomization;
            return null;
        }

        #endregion
    }
}
