using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// One-way WPF converter that turns a reprint row (bill or sales order) into the customer
    /// suffix ", name | mobile", or an empty string when there is no customer name.
    /// </summary>
    public class ReprintCustomerContentConverter: IValueConverter
    {
        /// <summary>
        /// Each read returns a new converter; the converter keeps no state, so sharing or not makes
        /// no difference to output.
        /// </summary>
        public static IValueConverter Instance
        {
            get { return new ReprintCustomerContentConverter(); }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other input, including null, falls through to an empty string, so the binding
            // never shows a type name.
            if (value is ReprintSelectionViewModel reprintSelection)
            {
                //below code for getting customerdetails in String foramt 
                string customerDetails = String.IsNullOrEmpty(reprintSelection.CustomerName) ? String.Empty : ", " + reprintSelection.CustomerName + 
                    (!String.IsNullOrEmpty(reprintSelection.CustomerMobile) && !reprintSelection.CustomerMobile.Equals("0", StringComparison.Ordinal) ? " | " + reprintSelection.CustomerMobile : string.Empty);
                //below code return value in String foramt for cutomerdetails
                return customerDetails;
            } //below code for getting customerdetails in String foramt for SO
            else if (value is ReprintSOCommonSelectionViewModel reprintSOCommonSelection)
            {
                // Unlike bills, a sales order mobile of "0" is still shown.
                //below code for getting customerdetails in String foramt for  SO
                string customerDetails = String.IsNullOrEmpty(reprintSOCommonSelection.CustomerName) ? String.Empty : ", " + reprintSOCommonSelection.CustomerName +
                    (String.IsNullOrEmpty(reprintSOCommonSelection.CustomerMobile)  ? String.Empty : " | " + reprintSOCommonSelection.CustomerMobile);
                //below code return value in String foramt for cutomerdetails
                return customerDetails;
            }
            else return string.Empty;
        }

        /// <summary>
        /// Display only; a two-way binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
