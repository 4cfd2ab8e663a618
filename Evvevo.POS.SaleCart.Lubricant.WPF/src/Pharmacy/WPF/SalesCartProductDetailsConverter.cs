/*
 * Builds the product-details line for a cart item from six bound values, values[0] being the
 * Product, or returns Visibility.Collapsed when no segment applies. In order it adds the brand
 * when values[5] is non-empty, and the Unicode name and IU when values[1] is true. It adds serial
 * numbers when values[2] reads "SERIALIZED" in any case and values[3] is a SerialNumberDetail.
 * Last comes the matrix value when values[4] and product.MatrixDetailValue are set.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    public class SalesCartProductDetailsConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new SalesCartProductDetailsConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder saleCartContent = new StringBuilder();
            Product product;
            SerialNumberDetail serialNumberDetail;

            try
            {
                if (values != null && values.Count() == 6 && (product = (values[0] as Product)) != null)
                {
                    // Convert.ToString gives an empty string for null, so a null values[5] also
                    // leaves out the brand.
                    if (System.Convert.ToString(values[5]) != string.Empty)
                    {
                        saleCartContent.Append("Brand: " + product.BrandName);
                    }

                    // values[1] must be a boxed bool; anything else makes the cast throw, and the
                    // catch returns null. This segment starts with " | " even when no brand came
                    // before it.
                    if ((bool)values[1])
                    {
                        saleCartContent.Append(" | " + product.UnicodeName + " | " + Resources.SaleCartExtension_IU + ":" + product.SkuDetail.IU.ToString());
                    }

                    if (values[2] != null && !string.IsNullOrEmpty(values[2].ToString())
                        && StringHelper.ConvertUpper(values[2].ToString()) == "SERIALIZED")
                    {
                        if ((bool)values[1])
                        {
                            saleCartContent.Append(" | ");
                        }

                        // The first serial written starts with " | " and later ones with a bare
                        // comma, so SerialNo1 "A" and SerialNo3 "C" give " | SerialNo1 :
                        // A,SerialNo3 : C"; with SerialNo1 empty the list starts straight at
                        // "SerialNo2 : ".
                        if (values[2] != null && (serialNumberDetail = values[3] as SerialNumberDetail) != null)
                        {
                            StringBuilder serialnoStrBuilder = new StringBuilder();
                            serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo1) ? string.Empty
                                                            : " | SerialNo1 : " + serialNumberDetail.SerialNo1);
                            serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo2) ? string.Empty
                                                            : (string.IsNullOrEmpty(serialnoStrBuilder.ToString()) ? string.Empty : ",") + "SerialNo2 : " + serialNumberDetail.SerialNo2);
                            serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo3) ? string.Empty
                                                            : (string.IsNullOrEmpty(serialnoStrBuilder.ToString()) ? string.Empty : ",") + "SerialNo3 : " + serialNumberDetail.SerialNo3);
                            serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo4) ? string.Empty
                                                            : (string.IsNullOrEmpty(serialnoStrBuilder.ToString()) ? string.Empty : ",") + "SerialNo4 : " + serialNumberDetail.SerialNo4);
                            serialnoStrBuilder.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo5) ? string.Empty
                                                            : (string.IsNullOrEmpty(serialnoStrBuilder.ToString()) ? string.Empty : ",") + "SerialNo5 : " + serialNumberDetail.SerialNo5);
                            saleCartContent.Append(serialnoStrBuilder);
                        }
                    }

                    if (values[4] != null && product.MatrixDetailValue != null)
                    {
                        // A separator precedes the matrix value only when values[1] is true.
                        if ((bool)values[1])
                        {
                            saleCartContent.Append(" | ");
                        }

                        saleCartContent.Append(product.MatrixDetailValue);
                    }

                    // An empty result becomes Collapsed so the same binding can hide the line;
                    // otherwise the StringBuilder itself is returned.
                    if (string.IsNullOrEmpty(saleCartContent.ToString()))
                    {
                        return Visibility.Collapsed;
                    }
                    return saleCartContent;
                }
                return string.Empty;
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
