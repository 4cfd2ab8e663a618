/*
 * Shows the second bound value as text only when the first is the string "Y".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    public class MeterContentConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new MeterContentConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (values != null && values.Count() == 2 && values[0] != null && values[1] != null)
                {
                    // For example ("Y", 12.5) gives "12.5" and ("N", 12.5) gives empty; a wrong
                    // count or a null value gives empty, while an exception gives null.
                    return values[0]?.ToString() == "Y" ? values[1]?.ToString() : string.Empty;
                }
                return string.Empty;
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
