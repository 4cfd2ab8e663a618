/*
 * Turns a customer form Grid and a field key, passed as the binding parameter, into a Visibility
 * using the DefaultCustomer behind the Grid's view model. Checks run in order and the first match
 * wins; otherwise a field shows only when an active visibility entry names it. ConvertBack always
 * throws.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Customer.Default.Model;
using Evvevo.POS.Customer.Default.WPF.ViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Evvevo.POS.Customer.Default.WPF
{
    public sealed class CustomerAttributesVisibilityConvertor : IValueConverter
    {
        /// <summary>
        /// One shared instance serves every binding, since the constructor is private.
        /// </summary>
        private static readonly IValueConverter instance = new CustomerAttributesVisibilityConvertor();
        public static IValueConverter Instance => instance;
        private CustomerAttributesVisibilityConvertor() { }
        /// <summary>
        /// These keys are matched case-sensitively, and they stay hidden whenever pharmacy
        /// validation is off in the configuration.
        /// </summary>
        private List<string> pulseRequiredFields = new List<string> { "MediclaimId", "MediscorPCNCode", "Primary Holder", "Primary Holder ID", "Dependent SlNo" };
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is null when the value is not a Grid or its context or model has another type,
            // so every field falls to Collapsed.
            var visibilities = (((value as Grid)?.DataContext as DefaultCustomerViewModel)?.Model as DefaultCustomer)?.CustomerAttributesVisibilties?.Where(i => i.ActiveStatus);
            if (((((value as Grid)?.DataContext as DefaultCustomerViewModel)?.Model as DefaultCustomer)?.CartType == CartType.Services) && "nifNumber".Equals(parameter?.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return Visibility.Collapsed;
            }
            var key = parameter?.ToString();
            if (pulseRequiredFields.Contains(key) && !AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation)
            {
                return Visibility.Collapsed;
            }
            if (visibilities != null && visibilities.Any(i => i.Name.Equals(key, StringComparison.OrdinalIgnoreCase)))
            {
                // stateCode hides when third-party login access is off and the customer already
                // has GST state masters.
                if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && key == "stateCode" && !((((value as Grid)?.DataContext as DefaultCustomerViewModel)?.Model as DefaultCustomer)?.GstStateMasters.IsNullOrEmpty() ?? false))
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
