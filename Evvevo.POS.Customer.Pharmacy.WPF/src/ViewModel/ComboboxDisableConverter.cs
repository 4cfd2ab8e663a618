/*
 * Turns a ComboBoxItem into a bool read from its data context, so a binding can use each entry's
 * CustomerRegTypePath.Visibility flag. One shared converter is reached through the static Instance
 * property, since the constructor is private. ConvertBack throws, so only one-way bindings work.
 */
using Evvevo.POS.Core.Domain.Models;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Evvevo.POS.Customer.Pharmacy.WPF.ViewModel
{
    public class CustomerRegTypePath
    {
        public CustomerRegType Name { get; set; }
        public string Description { get; set; }
        public bool Visibility { get; set; }
    }
    public sealed class ComboboxDisableConverter : IValueConverter
    {
        private static readonly IValueConverter instance = new ComboboxDisableConverter();

        public static IValueConverter Instance
        {
            get
            {
                return instance;
            }
        }

        private ComboboxDisableConverter()
        {

        }
        public Object Convert(Object value, Type targetType, Object parameter,
             CultureInfo culture)
        {

            // A null value, a non-ComboBoxItem, or an item whose DataContext is not a
            // CustomerRegTypePath falls through to the final return true.
            if (value != null && value is ComboBoxItem)
            {

                CustomerRegTypePath item = ((ComboBoxItem)value)?.DataContext as CustomerRegTypePath;
                if (item != null)
                {

                    return item.Visibility;
                }
            }
            return true;

        }

        public Object ConvertBack(Object value, Type targetType, Object parameter,
             CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }

}
