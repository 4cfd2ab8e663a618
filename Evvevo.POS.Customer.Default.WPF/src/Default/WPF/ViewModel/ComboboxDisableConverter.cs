/*
 * A binding can use this converter to turn a combo box item's CustomerRegTypePath data into a
 * bool. Callers share one instance through Instance, and the private constructor blocks other
 * instances.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace Evvevo.POS.Customer.Default.WPF.ViewModel
{
    public sealed class ComboboxDisableConverter : IValueConverter
    {
        public static IValueConverter Instance => instance;

        private ComboboxDisableConverter() { }

        public object Convert(object value, Type targetType, object parameter,
                              CultureInfo culture)
        {
            if (value is ComboBoxItem item && item.DataContext is CustomerRegTypePath model)
            {
                return model.Visibility;
            }
            // Any value that is not a ComboBoxItem with a CustomerRegTypePath data context falls
            // back to true.
            return (true);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  CultureInfo culture)
        {
            // The conversion is one-way only, so binding back throws.
            throw new NotImplementedException();
        }

        private static readonly IValueConverter instance = new ComboboxDisableConverter();
    }
}
