/*
 * Maps a null binding value to Collapsed and any other value to Visible.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    public class NullVisibilityConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Each read of Instance creates a new converter object.
        /// </summary>
        public static IValueConverter Instance => new NullVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported, so a binding that writes back will throw here.
            throw new NotSupportedException();
        }
    }
}
