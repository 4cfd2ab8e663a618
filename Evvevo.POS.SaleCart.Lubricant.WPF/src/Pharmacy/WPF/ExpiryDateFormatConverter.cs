/*
 * Formats an expiry date from two bound values. The first is a DateTimeOffset, which is shifted to
 * local time. The second gives the format through its ToString. Both are passed to
 * DateHelper.FormatDate.
 */
using Evvevo.POS.Core.Helpers;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    public class ExpiryDateFormatConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new ExpiryDateFormatConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A count other than two or a null value yields null, and the catch turns a failed
                // cast or formatting error into null as well.
                if (values != null && values.Count() == 2 && values[0] != null && values[1] != null)
                {
                    DateTimeOffset date = (DateTimeOffset)values[0];
                    string dateFormat = values[1].ToString();
                    return DateHelper.FormatDate(date.ToLocalTime(), dateFormat);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
