/*
 * Formats a SerialNumberDetail as one line listing its filled serial numbers, labelled SerialNo1
 * to SerialNo5 and separated by commas; null or any other value gives an empty string.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.SaleCart.Optical.WPF.ViewModel
{
    public class SerialItemContentConverter : IValueConverter
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static IValueConverter Instance => new SerialItemContentConverter();

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                // The builder's current content decides whether a separator is needed before each
                // later entry.
                StringBuilder serialInfo = new StringBuilder();
                if (value != null
                && value is SerialNumberDetail serialNumberDetail)
                {
                    // Each slot is appended only when non-empty, and a comma is added only when
                    // the builder already holds text, so there is no leading or doubled comma.
                    // Example: SerialNo1 empty, SerialNo2 "A", SerialNo4 "B" gives "SerialNo2 :
                    // A,SerialNo4 : B".
                    serialInfo.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo1) ? string.Empty : "SerialNo1 : " + serialNumberDetail.SerialNo1);
                    serialInfo.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo2) ? string.Empty : (string.IsNullOrEmpty(serialInfo.ToString()) ? string.Empty : ",") + "SerialNo2 : " + serialNumberDetail.SerialNo2);
                    serialInfo.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo3) ? string.Empty : (string.IsNullOrEmpty(serialInfo.ToString()) ? string.Empty : ",") + "SerialNo3 : " + serialNumberDetail.SerialNo3);
                    serialInfo.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo4) ? string.Empty : (string.IsNullOrEmpty(serialInfo.ToString()) ? string.Empty : ",") + "SerialNo4 : " + serialNumberDetail.SerialNo4);
                    serialInfo.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo5) ? string.Empty : (string.IsNullOrEmpty(serialInfo.ToString()) ? string.Empty : ",") + "SerialNo5 : " + serialNumberDetail.SerialNo5);
                    // When all five slots are empty this returns an empty string.
                    return serialInfo.ToString();
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Any exception is swallowed and null is returned instead of rethrowing.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
