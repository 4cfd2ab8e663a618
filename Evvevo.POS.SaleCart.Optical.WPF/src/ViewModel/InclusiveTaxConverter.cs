/*
 * Turns a tax-inclusive flag into display text: "N" shows "No", and every other value, "Y"
 * included, shows "Yes".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Optical.WPF.ViewModel
{
    public class InclusiveTaxConverter : IValueConverter
    {
        /// <summary>
        /// Every access returns the same instance, created once by the static field below.
        /// </summary>
        public static IValueConverter Instance => instance;
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string type = value.ToString();

            switch (type)
            {
                case "Y":
                    return "Yes";
                case "N":
                    return "No";
                default:
                    // Unrecognised flags read as inclusive, the same as "Y".
                    return "Yes";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static readonly IValueConverter instance = new InclusiveTaxConverter();
    }
}
