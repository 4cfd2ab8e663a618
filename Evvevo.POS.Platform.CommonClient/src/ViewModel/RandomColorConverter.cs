/*
 * Ignores the bound value and returns a brush picked at random from a fixed palette of eleven hex
 * colours. Each element converted gets its colour independently of the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class RandomColorConverter : IValueConverter
    {
        /// <summary>
        /// Each read returns a new converter.
        /// </summary>
        public static IValueConverter Instance
        {
            get { return new RandomColorConverter(); }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            BrushConverter colorConverter = new BrushConverter();
            // Ordering by a fresh Guid per item shuffles the list, and FirstOrDefault takes one,
            // so each of the eleven codes has a roughly equal chance. BrushConverter then parses
            // the "#rrggbb" string into a Brush.
            Brush newColor = (Brush)colorConverter.ConvertFromString(ColorsCode().OrderBy(a => Guid.NewGuid()).FirstOrDefault());
            return newColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private List<string> ColorsCode()
        {
            List<string> colors = new List<string>();
            colors.Add("#ff7f7f");
            colors.Add("#c77fff");
            colors.Add("#ea9ab2");
            colors.Add("#7fc1ff");
            colors.Add("#b99e8a");
            colors.Add("#8bbda7");
            colors.Add("#a6c36f");
            colors.Add("#b8bedd");
            colors.Add("#b5b682");
            colors.Add("#00C78C");
            colors.Add("#9db4c0");
            return colors;
        }
    }
}
