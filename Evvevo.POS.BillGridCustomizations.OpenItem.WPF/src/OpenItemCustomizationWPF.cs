/*
 * Plugs the open-item bill grid customization into the WPF shell. It supplies the icon and
 * configuration resource dictionaries, binds the F2 key and builds the edit view model.
 * GetEditViewModel only returns an editor when the product is flagged as an open item, passing the
 * tax callback to OpenItemConfigurationViewModel. Otherwise it marks the model's configuration as
 * disabled and returns null. The other callbacks it receives go unused.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.OpenItem.Model;
using Evvevo.POS.BillGridCustomizations.OpenItem.WPF.ViewModel;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Threading.Tasks;
using System.Threading;
using Evvevo.POS.Core.Helpers;
using System.Windows.Controls;

namespace Evvevo.POS.BillGridCustomizations.OpenItem.WPF
{
    public sealed class OpenItemCustomizationWPF : OpenItemExtension, IBillGridCustomizationWPFExtension
    {
        public static string IconKey { get; set; }


        public OpenItemCustomizationWPF()
        {
            // IconKey is static, so each new instance overwrites it with its own Name, and the
            // value is shared by all instances.
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // Iterator method, so the dictionary is created only when the caller enumerates; the
            // pack URI is relative to this assembly's component.
            yield return new ResourceDictionary()
            {
                Source = new System.Uri("Evvevo.POS.BillGridCustomizations.OpenItem.WPF;component/WPF/View/ControlIcons.xaml", System.UriKind.Relative)
            };
        }
        public Key GetKey()
        {
            return Key.F2;
        }
        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary()
            {
                Source = new System.Uri("Evvevo.POS.BillGridCustomizations.OpenItem.WPF;component/WPF/View/OpenItemConfiguration.xaml", System.UriKind.Relative)
            };
        }
        
        /// <summary>
        /// The as-cast yields null unless T is exactly BillGridCustomizationBase, because generic
        /// class types are invariant.
        /// </summary>
        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem, Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var openitemModel = model as OpenItemCustomization;
            var product = openitemModel.Product as Product;
            if (product.IsOpenItem)
            {
                return openitemModel != null ? new OpenItemConfigurationViewModel(openitemModel, calculateTaxForSingleItem) as ViewModelBase<T> : null;
            }
            else
            {
                // No editor is offered for a regular product; the flag on the model is how the
                // caller learns that configuration is disabled.
                openitemModel.IsDisableConfiguration = true;
                return null;
            }
        }
    }
}
