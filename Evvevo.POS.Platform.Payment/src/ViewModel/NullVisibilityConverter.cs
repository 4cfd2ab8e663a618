/*
 * Maps a bound value to Collapsed when it is null and to Visible otherwise, for one-way bindings
 * only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public class NullVisibilityConverter : IValueConverter
    {

        public static IValueConverter Instance
        {
            // Returns a new converter on each access; the converter keeps no state.
            get { return new NullVisibilityConverter(); }
        }

        public object Convert(object value, Type targetType,
                                 object parameter,
                                 System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return Visibility.Collapsed;
            return Visibility.Visible;
        }

        /// <summary>
        /// Converting back is unsupported, so a two-way binding that uses this converter throws
        /// when it writes back.
        /// </summary>
        public object ConvertBack(object value, Type targetType,
                                    object parameter,
                                   System.Globalization.CultureInfo culture)
        {
            // Not needed here.
            throw new NotSupportedException();
        }
    }
}
