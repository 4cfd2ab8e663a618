/*
 * Adds a price-level editor to the bill grid as a WPF extension. It supplies the editor's icon and
 * view resource dictionaries and binds it to F2. GetEditViewModel checks the product and the
 * configuration. When editing is refused, it sets a flag on the model and returns null; otherwise
 * it wraps the model in a PriceLevelConfigurationViewModel.
 */
using Evvevo.POS.BillGridCustomizations.PriceLevel.WPF.ViewModel;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.BillGridCustomizations.PriceLevel.WPF
{
    public class PriceLevelCustomizationWPF : PriceLevelExtension, IBillGridCustomizationWPFExtension
    {
        public static string IconKey { get; set; }

        public PriceLevelCustomizationWPF()
        {
            // IconKey is static, so each new instance overwrites the shared value with its own
            // Name.
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.PriceLevel.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.PriceLevel.WPF;component/WPF/View/PriceLevelCustomizationView.xaml", UriKind.Relative) };
        }

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem, Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var currentModel = model as Model.PriceLevelCustomization;
            // A product with a manual price edit is refused unless the app type allows both. The
            // IsNotApplicableForProduct flag lets the caller tell this case apart from a
            // configuration refusal.
            if ((currentModel.Product as CoreHelper.DataBase.Models.Product).IsPriceEditApplied && !AppSettings.WebReporter.AppType.ToAllowBothPriceEditAndPriceList)
            {
                currentModel.IsNotApplicableForProduct = true;
                return null;
            }
            var alplEnabled = true;
            if (AppSettings.WebReporter.ConfigurationFactory == null) alplEnabled = false;
            // Sales-order carts read the "ORDER_ALPL" setting; every other cart type reads "ALPL".
            // Editing stays enabled only if that setting is true, a configuration factory exists
            // and its EnablePriceLevels is true.
            var isPriceLevelsEnabled = currentModel.CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetUserConfigBoolValues("ORDER_ALPL") : AppSettings.WebReporter.GetUserConfigBoolValues("ALPL");
            if (!isPriceLevelsEnabled)
                alplEnabled = false;
            else if (AppSettings.WebReporter.ConfigurationFactory != null && !AppSettings.WebReporter.ConfigurationFactory.EnablePriceLevels)
                alplEnabled = false;

            if (!alplEnabled)
            {
                currentModel.IsDisableConfiguration = true;
                return null;
            }

            // Generic classes are invariant, so the `as` cast yields null unless T is exactly
            // BillGridCustomizationBase.
            return currentModel == null ? null : new PriceLevelConfigurationViewModel(currentModel, calculateTaxForSingleItem) as ViewModelBase<T>;
        }
    }
}
