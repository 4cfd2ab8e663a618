/*
 * Plugs the conversion bill-grid customization into the WPF host, supplying an icon dictionary, a
 * configuration view dictionary, the F2 key and, when asked, the edit view model. GetEditViewModel
 * decides whether a configuration screen appears at all: first it checks that the product has
 * conversion mappings, then it reads a setting that depends on the cart type, and it records each
 * refusal on the model before returning null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.BillGridCustomizations.Conversion.Model;
using Evvevo.POS.BillGridCustomizations.Conversion.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.Conversion.WPF
{
    public sealed class ConversionCustomizationWPF : ConversionExtension, IBillGridCustomizationWPFExtension
    {
        /// <summary>
        /// Static, so every instance shares it; each construction overwrites it with that
        /// instance's Name.
        /// </summary>
        public static string IconKey { get; set; }

        public ConversionCustomizationWPF()
        {
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.Conv.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.Conv.WPF;component/WPF/View/ConversionConfiguration.xaml", UriKind.Relative) };
        }

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem, Func<string, System.Threading.CancellationToken, System.Threading.Tasks.Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var conversionCustomizationModel = model as ConversionCustomization;
            // Sales-order carts read the ORDERCONV flag; any other cart type reads ITMCONV.
            bool isEnableExternalCustomization = conversionCustomizationModel.CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetConfigBoolValues("ORDERCONV") : AppSettings.WebReporter.GetConfigBoolValues("ITMCONV");

            // Applicable only when the product is a Product flagged ConversionApplicable with at
            // least one mapping; an empty mapping list counts as not applicable.
            if (conversionCustomizationModel.Product != null && (conversionCustomizationModel.Product as CoreHelper.DataBase.Models.Product).ConversionApplicable  && (conversionCustomizationModel.Product as CoreHelper.DataBase.Models.Product).ConversionMappings != null && (conversionCustomizationModel.Product as CoreHelper.DataBase.Models.Product).ConversionMappings.Count > 0)
            { 
                conversionCustomizationModel.IsNotApplicableForProduct = false;
            }
            else
            {
                conversionCustomizationModel.IsNotApplicableForProduct = true;
                return null;
            }

            // Checked after applicability, so a product without mappings reports
            // IsNotApplicableForProduct and leaves IsDisableConfiguration unchanged.
            if (!isEnableExternalCustomization)
            {
                conversionCustomizationModel.IsDisableConfiguration = true;
                return null;
            }

            // Only the tax delegate reaches the view model; generic classes are invariant, so this
            // as-cast gives null unless T is exactly BillGridCustomizationBase.
            return conversionCustomizationModel == null ? null : new ConversionConfigurationViewModel(conversionCustomizationModel, calculateTaxForSingleItem) as ViewModelBase<T>;
        }
    }
}
