/*
 * Combines two bound values: when both are present and the first reads "Y", the second is shown as
 * text, otherwise an empty string.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Optical.WPF.ViewModel
{
  public  class MeterContentConverter : IMultiValueConverter
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static IMultiValueConverter Instance => new MeterContentConverter();
        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                // Any other number of inputs, or a null in either slot, also gives an empty
                // string.
                if (values != null
                     && values.Count() == 2
                     && values[0] != null
                     && values[1] != null)
                {
                    return values[0]?.ToString() == "Y" ? values[1]?.ToString() : string.Empty;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Any exception is swallowed and null is returned instead of rethrowing.
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
