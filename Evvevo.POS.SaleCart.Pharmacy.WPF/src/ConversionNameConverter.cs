/*
 * Shows the Name of a bound ConversionMapping, such as a packing unit, in one-way XAML bindings.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System;
    using System.Windows.Data;

    using Evvevo.POS.CoreHelper.DataBase.Models;

    public class ConversionNameConverter : IValueConverter
    {
        public static IValueConverter Instance => new ConversionNameConverter();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value or any other type yields an empty string rather than null, so the bound
            // text is blank.
            if (value != null && (value as ConversionMapping) is ConversionMapping result)
            {
                return result.Name; 
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
