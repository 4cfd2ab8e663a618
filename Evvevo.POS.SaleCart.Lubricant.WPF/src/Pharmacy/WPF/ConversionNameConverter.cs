/*
 * Shows a ConversionMapping as its Name; null or any other value gives an empty string, and
 * converting back is not supported.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    public class ConversionNameConverter : IValueConverter
    {
        /// <summary>
        /// Each read builds a new converter, so bindings using Instance do not share one.
        /// </summary>
        public static IValueConverter Instance => new ConversionNameConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ConversionMapping conversionMapping;
            if (value != null && (conversionMapping = value as ConversionMapping) != null)
            {
                return conversionMapping.Name;
            }
            return string.Empty;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
