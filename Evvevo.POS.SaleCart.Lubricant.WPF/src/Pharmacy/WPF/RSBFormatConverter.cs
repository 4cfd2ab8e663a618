/*
 * Joins three bound values, rack, shelf and bin, into one display string separated by single
 * backslashes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    public class RSBFormatConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new RSBFormatConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A count other than three, or any null value, yields null rather than a partial
                // path.
                if (values != null && values.Count() == 3 && values[0] != null && values[1] != null && values[2] != null)
                {
                    // Each empty part becomes "0", so ("A", "", "3") gives A\0\3; the escaped "\\"
                    // literal is one backslash.
                    string rack = values[0].ToString() == string.Empty ? "0" : values[0].ToString();
                    string shelf = values[1].ToString() == string.Empty ? "0" : values[1].ToString();
                    string bin = values[2].ToString() == string.Empty ? "0" : values[2].ToString();
                    return rack + "\\" + shelf + "\\" + bin;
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
