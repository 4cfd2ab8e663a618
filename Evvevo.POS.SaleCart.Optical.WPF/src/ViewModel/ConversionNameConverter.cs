using System;
using System.Globalization;
using System.Windows.Data;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.SaleCart.Optical.WPF.ViewModel
{
    /// <summary>
    /// Shows the Name of a ConversionMapping in bindings; anything else, including null, becomes an
    /// empty string.
    /// </summary>
    public class ConversionNameConverter : IValueConverter
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static IValueConverter Instance => new ConversionNameConverter();

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value != null
                && value is ConversionMapping conversionMapping)
            {
                return conversionMapping.Name;
            }
            // Empty rather than null so the bound text clears instead of falling back to a binding
            // default.
            return string.Empty; 
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // One-way only; a two-way binding on this converter would throw when the target
            // changes.
            throw new NotImplementedException();
        }
    }
}
