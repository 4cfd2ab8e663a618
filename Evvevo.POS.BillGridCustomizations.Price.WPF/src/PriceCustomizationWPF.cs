/*
 * Plugs the price editor into the WPF bill grid. It supplies the icon and configuration resource
 * dictionaries from this assembly and binds the editor to F2. GetEditViewModel decides, row by
 * row, whether an editor opens. It either flags the PriceCustomization model as not applicable or
 * disabled and returns null, or it builds a PriceConfigurationViewModel. The tax-calculation
 * delegate reaches that view model only on the permission-checked path.
 */
using Evvevo.POS.BillGridCustomizations.Price.Model;
using Evvevo.POS.BillGridCustomizations.Price.WPF.ViewModel;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.BillGridCustomizations.Price.WPF
{
    public sealed class PriceCustomizationWPF : PriceExtension, IBillGridCustomizationWPFExtension
    {
        /// <summary>
        /// Static, so every construction overwrites it with that instance's Name and the most
        /// recently constructed instance decides the value.
        /// </summary>
        public static string IconKey { get; set; }

        public PriceCustomizationWPF()
        {
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.Price.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary()
            {
                Source = new Uri("Evvevo.POS.BillGridCustomizations.Price.WPF;component/WPF/View/PriceConfiguration.xaml", UriKind.Relative)
            };
        }

        /// <summary>
        /// The checks run in a fixed order: a free product first, then a child item with a zero
        /// edited price, then the rate-edit permissions.
        /// </summary>
        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem, Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var priceModel = model as PriceCustomization;

            // A free product gets no editor and is marked not applicable, which is distinct from
            // the disabled flag set further down.
            if ((priceModel.Product as Product).IsFree)
            {
                priceModel.IsNotApplicableForProduct = true;
                return null;
            }

            // A child item whose edited price is still zero always gets an editor, bypassing the
            // permission checks below, but without the tax delegate.
            if ((priceModel.Product as Product).PreparationStatus == "Child" && (priceModel.Product as Product).EditedPrice == 0)
            {
                return priceModel == null ? null : new PriceConfigurationViewModel(priceModel) as ViewModelBase<T>;
            }

            // The user-level permission key depends on the cart: ORDER_REDTT for sales orders,
            // REDTT for every other cart type.
            var orderTransactionType = (priceModel.CartType == CartType.SalesOrder)
                    ? AppSettings.WebReporter.GetUserConfigBoolValues("ORDER_REDTT")
                    : AppSettings.WebReporter.GetUserConfigBoolValues("REDTT");

            // The user setting, the global REDIT setting and the product's AllowRateEdit must all
            // permit editing; any single denial marks the model disabled instead of opening the
            // editor.
            if (!orderTransactionType || !AppSettings.WebReporter.GetConfigBoolValues("REDIT") || (priceModel.Product as Product).AllowRateEdit == "N")
            {
                priceModel.IsDisableConfiguration = true;
                return null;
            }
            return priceModel == null ? null : new PriceConfigurationViewModel(priceModel, calculateTaxForSingleItem) as ViewModelBase<T>;
        }
    }
}
