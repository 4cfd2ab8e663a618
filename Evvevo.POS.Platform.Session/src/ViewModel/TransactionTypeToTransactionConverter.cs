/*
 * Turns a bound transaction type into display text for WPF bindings. Null gives an empty string,
 * "return" in any casing becomes "refund", and the text then goes through StringHelper.Pluralize
 * with a count of 0.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Platform.Session.ViewModel
{
    public class TransactionTypeToTransactionConverter : IValueConverter
    {
        /// <summary>
        /// Created once and shared by every binding that uses Instance.
        /// </summary>
        static readonly IValueConverter InstanceValue = new TransactionTypeToTransactionConverter();

        public static IValueConverter Instance
        {
            get
            {
                return InstanceValue;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = string.Empty;

            if (value != null)
            {
                string s = value.ToString();

                if (s.Equals("return", StringComparison.OrdinalIgnoreCase))
                {
                    s = "refund";
                }

                // Other values, such as an enum member, reach this call as their unchanged
                // ToString() text.
                return StringHelper.Pluralize(s, 0);
            }

            return text;
        }

        /// <summary>
        /// Any binding that writes back through this converter throws NotImplementedException.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
