/*
 * Provides the WPF side of the discount bill-grid customization: it publishes the base name as a
 * static icon key, supplies icon and configuration resource dictionaries from this assembly's
 * XAML, binds the editor to F2 and builds the edit view model. Before building that view model,
 * GetEditViewModel reads a user configuration value whose tag depends on whether the cart is a
 * sales order. If that value doesn't parse to a nonzero integer, or the product doesn't allow
 * discounts, it marks the customization's configuration as disabled and returns no view model.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.BillGridCustomizations.Discount.WPF
{
    public sealed class DiscountCustomizationWPF : DiscountExtension, IBillGridCustomizationWPFExtension
    {
        public DiscountCustomizationWPF()
        {
            // The key is static, so each new instance overwrites it with its own base name, and it
            // can be read without an instance.
            DiscountCustomizationWPF.IconKey = base.Name;
        }

        public static string IconKey { get; set; }

        /// <summary>
        /// As an iterator, this creates a new dictionary each time the sequence is enumerated, not
        /// when the method is called.
        /// </summary>
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary
            {
                Source = new Uri("Evvevo.POS.BillGridCustomizations.Discount.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative)
            };
        }

        public Key GetKey() =>
            Key.F2;

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary
            {
                Source = new Uri("Evvevo.POS.BillGridCustomizations.Discount.WPF;component/WPF/View/DiscountConfiguration.xaml", UriKind.Relative)
            };
        }

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem,Func<string, CancellationToken, Task<Core.Common.OperationResult<Core.Domain.Models.PasswordAuthenticationResult>>> performPasswordAuthentication = null, Action footerDisplayTrue = null, Action footerDisplayFalse = null, Action invokeRateHistory = null)
        {
            var discountCustomization = model as Model.DiscountCustomization;

            int id = 0;
            string discountConfig = discountCustomization.CartType == Core.Domain.Models.CartType.SalesOrder ? "ORDER_AIDISC" : "AIDISC";
            // TryParse leaves id at 0 when the tag is absent, the list is null or the value isn't
            // an integer, so any of these disables the editor below.
            int.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId == discountConfig)?.ConfigValue, out id);
            if (id == 0 || !(discountCustomization.Product as CoreHelper.DataBase.Models.Product).DiscountApplicable)
            {
                discountCustomization.IsDisableConfiguration=true;
                return null;
            }

            // The view model derives from ViewModelBase<BillGridCustomizationBase>, so the `as`
            // cast gives null for any other T.
            return discountCustomization == null
                ? null
                : new Evvevo.POS.BillGridCustomizations.Discount.WPF.ViewModel.DiscountConfigurationViewModel(discountCustomization, calculateTaxForSingleItem) as ViewModelBase<T>;
        }
    }
}
