/*
 * Turns a binding proxy into a WPF Visibility for a check box. It returns Collapsed only when the
 * proxy wraps a ReceiptsViewModel whose HideCheckBox is true. Null, any other value, or other
 * proxy data all give Visible. Conversion runs one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class CheckBoxVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Each read of Instance builds a new converter rather than returning one shared object.
        /// </summary>
        public static IValueConverter Instance
        {
            get
            {
                return new CheckBoxVisibilityConverter();
            }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Evvevo.POS.WPF.Shared.Helpers.BindingProxy proxy)
            {
                if (proxy.Data is ReceiptsViewModel receiptsViewModel && receiptsViewModel.HideCheckBox)
                {
                    return Visibility.Collapsed;
                }
            }

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding back from the view is unsupported, so this must only be used in one-way
            // bindings.
            throw new NotImplementedException();
        }
    }
}
