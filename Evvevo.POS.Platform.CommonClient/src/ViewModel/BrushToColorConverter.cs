/*
 * Turns a bound SolidColorBrush into its Color for one-way bindings. Any other value, null
 * included, is returned unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class BrushToColorConverter : IValueConverter
    {
        /// <summary>
        /// Each read builds a new converter. It holds no state, so separate instances behave the
        /// same.
        /// </summary>
        public static IValueConverter Instance
        {
            get { return new BrushToColorConverter(); }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value != null && value is SolidColorBrush)
            {
                var _brush = value as SolidColorBrush;
                return _brush.Color;
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

}
