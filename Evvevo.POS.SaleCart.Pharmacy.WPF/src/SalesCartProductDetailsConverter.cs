/*
 * Builds a product detail line from six bindings: brand, unicode name with IU, serial numbers for
 * serialized items, and matrix detail. Boolean values[1] also decides separators. When nothing is
 * appended, it returns Visibility.Collapsed instead of text. Any exception gives null.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Data;

    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Core.Properties;

    public class SalesCartProductDetailsConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new SalesCartProductDetailsConverter();
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var sb = new StringBuilder();

            try
            {
                if (values != null && values.Count() == 6 && (values[0] as Product) is Product item)
                {
                    // Convert.ToString turns null into an empty string, so a null values[5] skips
                    // the brand; values[5] only gates, and the brand comes from the product.
                    if (System.Convert.ToString(values[5]) != string.Empty)
                    {
                        sb.Append("Brand: " + item.BrandName);
                    }

                    // values[1] is unboxed to bool, so a null or non-bool value throws and the
                    // method returns null.
                    if ((bool)values[1])
                    {
                        // This part begins with " | " even when no brand was written, so the text
                        // can start with a separator.
                        sb.Append(" | " + item.UnicodeName + " | " + Resources.SaleCartExtension_IU + ":" + item.SkuDetail.IU.ToString());
                    }

                    // The tracking type in values[2] is matched against "SERIALIZED" after
                    // ConvertUpper.
                    if (values[2] != null && !string.IsNullOrEmpty(values[2].ToString()) && values[2].ToString().ConvertUpper() == "SERIALIZED")
                    {
                        if ((bool)values[1])
                        {
                            sb.Append(" | ");
                        }

                        // The serial detail itself is taken from values[3]; if it is not a
                        // SerialNumberDetail, nothing is added.
                        if (values[2] != null && (values[3] as SerialNumberDetail) is SerialNumberDetail serial)
                        {
                            StringBuilder stb = new StringBuilder();

                            // Only the first serial number carries the leading " | ". Later ones
                            // get a comma only when something is already in stb. With SerialNo1
                            // "X" and SerialNo2 "Y", this gives " | SerialNo1 : X,SerialNo2 : Y".
                            stb.Append(string.IsNullOrEmpty(serial.SerialNo1) ? string.Empty : " | SerialNo1 : " + serial.SerialNo1);
                            // When SerialNo1 is empty and SerialNo2 is "A1", the text starts
                            // "SerialNo2 : A1" with neither comma nor pipe.
                            stb.Append(string.IsNullOrEmpty(serial.SerialNo2) ? string.Empty : (string.IsNullOrEmpty(stb.ToString()) ? string.Empty : ",") + "SerialNo2 : " + serial.SerialNo2);
                            stb.Append(string.IsNullOrEmpty(serial.SerialNo3) ? string.Empty : (string.IsNullOrEmpty(stb.ToString()) ? string.Empty : ",") + "SerialNo3 : " + serial.SerialNo3);
                            stb.Append(string.IsNullOrEmpty(serial.SerialNo4) ? string.Empty : (string.IsNullOrEmpty(stb.ToString()) ? string.Empty : ",") + "SerialNo4 : " + serial.SerialNo4);
                            stb.Append(string.IsNullOrEmpty(serial.SerialNo5) ? string.Empty : (string.IsNullOrEmpty(stb.ToString()) ? string.Empty : ",") + "SerialNo5 : " + serial.SerialNo5);

                            sb.Append(stb);
                        }
                    }

                    // values[4] only gates; the appended text is the product's MatrixDetailValue.
                    if (values[4] != null && item.MatrixDetailValue != null)
                    {
                        if ((bool)values[1])
                        {
                            sb.Append(" | ");
                        }

                        sb.Append(item.MatrixDetailValue);
                    }
                    // The empty case returns a Visibility, not text, so the bound target gets
                    // Collapsed.
                    if (string.IsNullOrEmpty(sb.ToString()))
                    {
                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return sb;
                    }
                }
                else
                {
                    // A wrong value count or a non-Product first value yields an empty string.
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
