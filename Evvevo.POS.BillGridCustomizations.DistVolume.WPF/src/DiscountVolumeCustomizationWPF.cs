/*
 * Plugs the per-litre volume discount into the WPF bill grid: it supplies the icon and view
 * resource dictionaries, binds the F2 key, and builds the editing view model for a line.
 * GetEditViewModel runs a gate on the user's discount configuration for the cart type before it
 * creates any view model, and it flags the customization as disabled when the gate fails.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.DistVolume.WPF.ViewModel;
using Evvevo.POS.BillGridCustomizations.DisctVolume.Model;
using Evvevo.POS.BillGridCustomizations.DiscountVolume;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Key = System.Windows.Input.Key;

#endregion

namespace Evvevo.POS.BillGridCustomizations.DistVolume.WPF
{
    public class DiscountVolumeCustomizationWPF : DiscountVolumeExtension, IBillGridCustomizationWPFExtension
    {
        /// <summary>
        /// Static, so the last constructed instance's Name is what every reader sees.
        /// </summary>
        public static string IconKey { get; set; }

        public DiscountVolumeCustomizationWPF()
        {
            IconKey = Name;
        }
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // Relative pack URI into this assembly's resources; it is only resolved when WPF loads
            // the dictionary.
            yield return new ResourceDictionary
            {
                Source = new Uri("Evvevo.POS.BillGridCustomizations.DistVolume.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative)
            };
            yield break;
        }
        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary
            {
                Source = new Uri(
                    "Evvevo.POS.BillGridCustomizations.DistVolume.WPF;component/WPF/View/DiscountVolumeConfiguration.xaml",
                    UriKind.Relative)
            };
            yield break;
        }

        /// <summary>
        /// Returns null whenever the discount cannot be edited, so callers must handle a missing
        /// view model.
        /// </summary>
        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model,
                                                                       Func<object, object> calculateTaxForSingleItem,
                                                                       Func<string, System.Threading.CancellationToken, System.Threading.Tasks.Task<OperationResult<PasswordAuthenticationResult>>>
                                                                           performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var customization = model as DiscountVolumeCustomization;
            // Sales-order carts read their own permission tag, and all other carts share the plain
            // one.
            string discountConfig = customization.CartType == CartType.SalesOrder ? "ORDER_AIDISC" : "AIDISC";
            int originalvalue = 0;
          // A missing configuration, a missing value or a non-numeric value all leave
          // originalvalue at 0, which counts as "not allowed".
          int.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId == discountConfig)?.ConfigValue, out originalvalue);
            // Either a zero setting or a product that does not accept discounts disables editing;
            // IsDisableConfiguration tells the grid the feature is off for this line.
            if (originalvalue == 0 || !(customization.Product as Product).DiscountApplicable)
            {
                customization.IsDisableConfiguration = true;
                return null;
            }
            if (customization != null)
                return new DiscountVolumeConfigurationViewModel(customization , calculateTaxForSingleItem) as ViewModelBase<T>;
            return null;
        }
    }
}
