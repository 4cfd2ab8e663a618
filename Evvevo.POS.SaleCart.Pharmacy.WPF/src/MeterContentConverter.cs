/*
 * Returns a measure text only when a flag binding equals "Y", for one-way multi-bindings.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System;
    using System.Linq;
    using System.Windows.Data;

    public class MeterContentConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new MeterContentConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Needs exactly two non-null values: values[0] is the flag and values[1] is the
                // text to show.
                if (values != null && values.Count() == 2 && values[0] != null && values[1] != null)
                {
                    /// To check whether multi measure support catered or not
                    return values[0]?.ToString() == "Y" ? values[1]?.ToString() : string.Empty;
                }
                else
                {
                    // Too few values or a null value gives an empty string, whereas an exception
                    // below gives null.
                    return string.Empty;
                }

            }
            catch (Exception)
            {
                return null;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
