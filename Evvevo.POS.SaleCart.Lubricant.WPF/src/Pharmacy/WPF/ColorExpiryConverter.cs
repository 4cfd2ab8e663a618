/*
 * Colours an expiry date by the whole days left between now and the date in local time; null gets
 * the fixed hex brush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    public class ColorExpiryConverter : IValueConverter
    {
        public static IValueConverter Instance => new ColorExpiryConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                TimeSpan timeSpan = ((DateTimeOffset)value).ToLocalTime().Subtract(DateTimeOffset.Now);
                // Days truncates toward zero, so 30 days 20 hours gives 30 and red, 31 days gives
                // the hex brush, and past dates give negative days and red.
                if (timeSpan.Days <= 30)
                {
                    return Brushes.Red;
                }
                else
                {
                    return (SolidColorBrush)(new BrushConverter().ConvertFromString("#BAE0B8"));
                }
            }
            else
                return (SolidColorBrush)(new BrushConverter().ConvertFromString("#BAE0B8"));
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
