/*
 * Builds a rack\shelf\bin location label from three bindings, for one-way multi-bindings.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System;
    using System.Linq;
    using System.Windows.Data;

    public class RSBFormatConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new RSBFormatConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // All three values must be present and non-null; otherwise null is returned.
                if (values != null && values.Count() == 3 && values[0] != null && values[1] != null && values[2] != null)
                {
                    // An empty part is shown as "0", so rack "A", shelf "" and bin "3" give A\0\3.
                    string rack = values[0].ToString() == string.Empty ? "0" : values[0].ToString();
                    string shelf = values[1].ToString() == string.Empty ? "0" : values[1].ToString();
                    string bin = values[2].ToString() == string.Empty ? "0" : values[2].ToString();

                    // The "\\" literal is a single backslash between the parts.
                    return rack + "\\" + shelf + "\\" + bin;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // Any exception during conversion gives null to the binding.
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
