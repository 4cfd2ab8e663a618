/*
 * Adapts the delete bill-grid customization for WPF: it supplies one icon dictionary loaded from
 * this assembly, binds the action to F2, adds no other resources and returns no edit view model.
 * The constructor copies the inherited Name into a static icon key.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.Delete.Model;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.Delete.WPF
{
    public sealed class DeleteCustomizationWPF : DeleteExtension, IBillGridCustomizationWPFExtension
    {
        /// <summary>
        /// Static, so all instances share one value, and each new instance overwrites it with its
        /// own Name.
        /// </summary>
        public static string IconKey { get; set; }

        public DeleteCustomizationWPF()
        {
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // The iterator runs on each enumeration, so every pass builds a new dictionary from
            // the relative component URI.
            yield return new ResourceDictionary
            {
                Source =
                    new Uri(
                        "Evvevo.POS.BillGridCustomizations.Delete.WPF;component/WPF/View/ControlIcons.xaml",
                        UriKind.Relative)
            };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            // Yields an empty sequence, not null.
            yield break;
        }

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model,
            Func<object, object> calculateTaxForSingleItem,
            Func<string, System.Threading.CancellationToken, System.Threading.Tasks.Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication,
            Action footerDisplayTrue,
            Action footerDisplayFalse,
            Action invokeRateHistory)
        {
            var deleteModel = model as DeleteCustomization;

            // Callers get null as the edit view model, whatever model is passed in.
            return null;

        }
    }
}
