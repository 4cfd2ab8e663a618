/*
 * Plugs the free-item bill grid customization into the WPF shell: it supplies one icon dictionary,
 * binds to F2 and adds no other resources. Asked for an edit view model, it only checks the user's
 * free-quantity setting and may mark the model's configuration disabled, returning null either
 * way.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.Free.Model;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;


namespace Evvevo.POS.BillGridCustomizations.Free.WPF
{
    public sealed class FreeCustomizationWPF : FreeExtension, IBillGridCustomizationWPFExtension
    {
        public static string IconKey { get; set; }

        public FreeCustomizationWPF()
        {
            // Static, so each new instance overwrites the one value shared by all instances with
            // this extension's Name.
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary
            {
                Source = new System.Uri("Evvevo.POS.BillGridCustomizations.Free.WPF;component/WPF/View/ControlIcons.xaml",
                    System.UriKind.Relative)
            };

        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }


        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem,
            Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication,
            Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var freeModel = model as FreeCustomization;
            // Sales orders read the ORDER_FREEQTY user setting, and every other cart type reads
            // FREEQTY.
            var FreeQtyConfig = freeModel.CartType == CartType.SalesOrder ? "ORDER_FREEQTY" : "FREEQTY";
            // Expects model to be a FreeCustomization whose Product is a Product; the flag is set
            // only when the setting is off and the product allows free items.
            if (!AppSettings.WebReporter.GetUserConfigBoolValues(FreeQtyConfig) &&
                (freeModel.Product as Product).AllowFree)
            {
                freeModel.IsDisableConfiguration = true;
                return null;
            }
            return null;
        }
    }
}
