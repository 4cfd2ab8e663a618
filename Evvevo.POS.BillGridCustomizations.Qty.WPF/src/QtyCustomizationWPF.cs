/*
 * Registers the quantity bill-grid customization with the WPF layer. It points to its icon and
 * view resource dictionaries through relative component URIs, binds the customization to the F2
 * key, and builds the edit view model for a line. GetEditViewModel passes on only the tax
 * callback; the password, footer and rate-history delegates are not used.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.Qty.Model;
using Evvevo.POS.BillGridCustomizations.Qty.WPF.ViewModel;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.Qty.WPF
{
    public sealed class QtyCustomizationWPF : QtyExtension, IBillGridCustomizationWPFExtension
    {
        public static string IconKey { get; set; }

        public QtyCustomizationWPF()
        {
            // IconKey is static, so every new instance overwrites the one shared value with its
            // own Name.
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.Qty.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative) };

        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.Qty.WPF;component/WPF/View/QuantityConfiguration.xaml", UriKind.Relative) };
        }

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, 
            Func<object, object> calculateTaxForSingleItem, 
            Func<string, System.Threading.CancellationToken, System.Threading.Tasks.Task<Core.Common.OperationResult<Core.Domain.Models.PasswordAuthenticationResult>>> performPasswordAuthentication,
            Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var quantityModel = model as QtyCustomization;
            // A model that is not a QtyCustomization gives null. The as-cast also gives null
            // unless T is BillGridCustomizationBase, since the view model derives from
            // ViewModelBase<BillGridCustomizationBase>.
            return quantityModel == null ? null : new QuantityConfigurationViewModel(quantityModel, calculateTaxForSingleItem) as ViewModelBase<T>;
        }
    }
}
