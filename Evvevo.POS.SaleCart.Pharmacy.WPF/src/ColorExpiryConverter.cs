/*
 * Picks a background brush from an expiry date: red when the date is 30 days away or less,
 * otherwise a fixed green-tinted brush.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    public class ColorExpiryConverter : IValueConverter
    {
        public static IValueConverter Instance => new ColorExpiryConverter();
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The value must be a DateTimeOffset; any other type throws InvalidCastException
                // here, since nothing catches it.
                var timeToExpiry = ((DateTimeOffset)value).ToLocalTime().Subtract(System.DateTimeOffset.Now);   
                // TimeSpan.Days truncates, so 30 days 23 hours gives 30 and turns red, while an
                // expired date gives a negative count and is also red.
                if (timeToExpiry.Days <= 30)
                    return Brushes.Red;
                else
                    return (SolidColorBrush)new BrushConverter().ConvertFromString("#BAE0B8");
            }
            else
                return (SolidColorBrush)new BrushConverter().ConvertFromString("#BAE0B8");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
