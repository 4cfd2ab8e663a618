/*
 * Maps a bound Grid to the visibility of one customer attribute field, named by the converter
 * parameter. The field is visible only when the wrapped pharmacy customer has an active attribute
 * entry of that name, except stateCode, which collapses once GST state masters are present. One
 * shared instance serves every binding.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Customer.Pharmacy.Model;
using Evvevo.POS.Customer.Pharmacy.WPF.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace Evvevo.POS.Customer.Pharmacy.WPF
{
    public sealed class CustomerAttributesVisibilityConvertor : IValueConverter
    {
        private CustomerAttributesVisibilityConvertor() { }

        public static IValueConverter Instance => instance;
        static readonly IValueConverter instance = new CustomerAttributesVisibilityConvertor();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not such a Grid, view model or model leaves customer null, which
            // ends in Collapsed.
            PharmacyCustomer customer = ((value as Grid)?.DataContext as PharmacyCustomerViewModel)?.Model as PharmacyCustomer;

            IEnumerable<CustomerAttributesVisibilty> customerAttribute = customer?.CustomerAttributesVisibilties?.Where(i => i.ActiveStatus);

            var parameterControl = parameter?.ToString();

            if (customerAttribute != null && customerAttribute.Any(i => i.Name.Equals(parameter?.ToString(), StringComparison.OrdinalIgnoreCase)))
            {
                // This check is exact-case: StateCode still matches above but stays Visible. A
                // null view model or masters list makes the comparison false, so Visible.
                if (parameterControl == "stateCode" && !((value as Grid)?.DataContext as PharmacyCustomerViewModel)?.GstStateMasters?.IsNullOrEmpty() == true)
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
            throw new NotSupportedException();
        }
    }
}
