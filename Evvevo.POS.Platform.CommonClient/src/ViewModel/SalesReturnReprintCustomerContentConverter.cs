/*
 * Builds a one-line customer label for WPF binding from a ReprintSelectionFWViewModel, giving name
 * plus mobile, or an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SalesReturnReprintCustomerContentConverter : IValueConverter
    {
        /// <summary>
        /// Each read creates a fresh converter instance; nothing is cached.
        /// </summary>
        public static IValueConverter Instance { get { return new SalesReturnReprintCustomerContentConverter(); } }
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ReprintSelectionFWViewModel reprintSelectionFWViewModel;
            // Null or any other type falls through to the empty string.
            if (value != null && (reprintSelectionFWViewModel = value as ReprintSelectionFWViewModel) != null)
            {
                // Mobile is appended only when a name exists: name "Ann", mobile "555" gives "Ann
                // | 555", while an empty name gives "" even with a mobile.
                string customer = string.IsNullOrEmpty(reprintSelectionFWViewModel.RePrintContent.CustomerName) ? string.Empty
                    : reprintSelectionFWViewModel.RePrintContent.CustomerName + (string.IsNullOrEmpty(reprintSelectionFWViewModel.RePrintContent.CustomerMobile) ? string.Empty
                    : " | " + reprintSelectionFWViewModel.RePrintContent.CustomerMobile);
                return customer;
            }
            else
                return string.Empty;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way, so bindings must not push values back.
            throw new NotImplementedException();
        }
    }
}
