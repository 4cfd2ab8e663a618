/*
 * Builds a one-line, pipe-separated summary of a cart line for one-way multi-bindings. The first
 * part is price and tax in touch view, or tax only otherwise. Discount, packing, SKU number and
 * expiry follow, each added only when its binding has a value. The builder itself is returned, not
 * a string.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows.Data;

    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;

    public class SalesCartContentConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new SalesCartContentConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var sb = new StringBuilder();

            try
            {
                // Expects six values with a Product first; otherwise the result is an empty
                // string.
                if (values != null && values.Count() == 6 && (values[0] as Product) is Product item)
                {
                    // The view mode comes from the loaded configuration, not from the bound
                    // values.
                    if (ConfigFileResolver.ConfigInfo.View.Equals(Core.Settings.View.Touch))
                    {
                        sb.Append(item.EditedPrice.RoundedStringWithCurrency() + " | " + item.TaxName);
                    }
                    else
                    {
                        sb.Append(item.TaxName);
                    }

                    double discount = 0;
                    // A null or non-numeric value leaves discount at 0, so no discount part is
                    // added.
                    double.TryParse(values[1]?.ToString(), out discount);
                    if (discount > 0)
                    {
                        // values[1] only decides whether the part appears; the percentage shown is
                        // read from the product.
                        sb.Append(" | Disc " + item.ItemDiscountPercentage + "%");
                    }

                    // With tax "GST", a discount of 5 and packing "Box", non-touch view gives "GST
                    // | Disc 5% | Packing Box".
                    if (values[2] != null && (values[2] as ConversionMapping) is ConversionMapping conversion)
                    {
                        sb.Append(" | Packing " + conversion.Name);
                    }
                    if (values[3] != null)
                    {
                        // values[3] only gates this part; the SKU number is read from the
                        // product's SkuDetail.
                        sb.Append(" | SkuNo " + item.SkuDetail.SkuNo);
                    }

                    if (values[4] != null && values[5] != null)
                    {
                       // values[4] must be a DateTimeOffset and values[5] the date format; a bad
                       // cast falls into the catch and returns null.
                       var expiryDate = (DateTimeOffset)values[4];
                       string format = values[5].ToString();
                       sb.Append(" | Expiry " + expiryDate.ToLocalTime().FormatDate(format));
                    }
                    return sb;
                }
                else
                {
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
