/*
 * Formats the five serial number fields of a SerialNumberDetail as one line of text, skipping
 * empty fields; null or any other value gives an empty string, and an exception gives null.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    public class SerialItemContentConverter : IValueConverter
    {
        public static IValueConverter Instance => new SerialItemContentConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                StringBuilder serialnoStrBuilder = new StringBuilder();
                SerialNumberDetail serialNumberDetail;
                if (value != null && (serialNumberDetail = (value as SerialNumberDetail)) != null)
                {
                    // The first non-empty field gets no prefix and each later one a comma with no
                    // space: SerialNo1 "A1", SerialNo2 empty and SerialNo3 "C3" give "SerialNo1 :
                    // A1,SerialNo3 : C3".
                    serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo1) ? string.Empty
                                                    : "SerialNo1 : " + serialNumberDetail.SerialNo1);
                    // The comma test checks what the builder holds so far, so with SerialNo1 empty
                    // and SerialNo2 "B" the text begins "SerialNo2 : B" with no leading comma.
                    serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo2) ? string.Empty
                                                    : (string.IsNullOrEmpty(serialnoStrBuilder.ToString()) ? string.Empty : ",") + "SerialNo2 : " + serialNumberDetail.SerialNo2);
                    serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo3) ? string.Empty
                                                    : (string.IsNullOrEmpty(serialnoStrBuilder.ToString()) ? string.Empty : ",") + "SerialNo3 : " + serialNumberDetail.SerialNo3);
                    serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo4) ? string.Empty
                                                    : (string.IsNullOrEmpty(serialnoStrBuilder.ToString()) ? string.Empty : ",") + "SerialNo4 : " + serialNumberDetail.SerialNo4);
                    serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo5) ? string.Empty
                                                    : (string.IsNullOrEmpty(serialnoStrBuilder.ToString()) ? string.Empty : ",") + "SerialNo5 : " + serialNumberDetail.SerialNo5);
                    // Returns a string, unlike the product-details converter, which builds the
                    // same list with a " | " prefix and returns its builder.
                    return serialnoStrBuilder.ToString();
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
