/*
 * Formats an expiry date for display using a format string that comes from a second binding, for
 * one-way multi-bindings.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System;
    using System.Linq;
    using System.Windows.Data;
    using Evvevo.POS.Core.Helpers;

    public class ExpiryDateFormatConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new ExpiryDateFormatConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Needs exactly two values, both non-null: the date first, then the format;
                // otherwise null is returned.
                if (values != null && values.Count() == 2 && values[0] != null && values[1] != null)
                {
                    // The first value must be a DateTimeOffset; a wrong type throws and is caught
                    // below.
                    var expiryDate = (DateTimeOffset)values[0];
                    string format = values[1].ToString();

                    // The date is moved to local time before formatting, so the shown day follows
                    // the machine's time zone.
                    return expiryDate.ToLocalTime().FormatDate(format);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // Any failure, including a bad cast or a formatting error, makes the binding
                // receive null.
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
