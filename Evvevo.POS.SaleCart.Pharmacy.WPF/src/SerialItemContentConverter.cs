/*
 * Joins a SerialNumberDetail's non-empty SerialNo1 to SerialNo5 into one comma-separated string,
 * each written as "SerialNoN : value". Empty numbers are skipped. Any other input type gives an
 * empty string, and an exception gives null.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System;
    using System.Text;
    using System.Windows.Data;

    using Evvevo.POS.CoreHelper.DataBase.Models;

    public class SerialItemContentConverter : IValueConverter
    {
        public static IValueConverter Instance => new SerialItemContentConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            StringBuilder sb;
            try
            {
                sb = new StringBuilder();
                // A null value or another type falls to the empty-string branch.
                if (value != null && (value as SerialNumberDetail) is SerialNumberDetail item)
                {
                    // The first non-empty number is written without a leading comma.
                    sb.Append(string.IsNullOrEmpty(item.SerialNo1) ? string.Empty : "SerialNo1 : " + item.SerialNo1);
                    // A comma is added only when earlier text exists. With SerialNo1 "", SerialNo2
                    // "A" and SerialNo4 "C", the result is "SerialNo2 : A,SerialNo4 : C".
                    sb.Append(string.IsNullOrEmpty(item.SerialNo2) ? string.Empty : (string.IsNullOrEmpty(sb.ToString()) ? string.Empty : ",") + "SerialNo2 : " + item.SerialNo2);
                    sb.Append(string.IsNullOrEmpty(item.SerialNo3) ? string.Empty : (string.IsNullOrEmpty(sb.ToString()) ? string.Empty : ",") + "SerialNo3 : " + item.SerialNo3);
                    sb.Append(string.IsNullOrEmpty(item.SerialNo4) ? string.Empty : (string.IsNullOrEmpty(sb.ToString()) ? string.Empty : ",") + "SerialNo4 : " + item.SerialNo4);
                    sb.Append(string.IsNullOrEmpty(item.SerialNo5) ? string.Empty : (string.IsNullOrEmpty(sb.ToString()) ? string.Empty : ",") + "SerialNo5 : " + item.SerialNo5);
                    // The result is returned as a string, not as the builder.
                    return sb.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (System.Exception)
            {
                // Any exception while reading the serial numbers gives null to the binding.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
