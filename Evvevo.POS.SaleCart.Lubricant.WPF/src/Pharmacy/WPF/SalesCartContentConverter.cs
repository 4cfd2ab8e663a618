/*
 * Builds the secondary text for a cart line from six bound values, where values[0] must be the
 * Product. Segments follow in a fixed order: price and tax (touch view) or tax alone, then
 * discount, packing name, SKU number and formatted expiry date. Later segments are prefixed with "
 * | ". Some values only switch a segment on, and its text is read from the product instead.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    public class SalesCartContentConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance => new SalesCartContentConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder saleCartContent = new StringBuilder();
            Product product;
            double discount;
            ConversionMapping conversionMapping;
            try
            {
                if (values != null && values.Count() == 6 && (product = (values[0] as Product)) != null)
                {
                    // The touch view puts the price with currency ahead of the tax name.
                    if (ConfigFileResolver.ConfigInfo.View == View.Touch)
                    {
                        saleCartContent.Append(DoubleHelper.RoundedStringWithCurrency(product.EditedPrice) + " | " + product.TaxName);
                    }
                    else
                    {
                        saleCartContent.Append(product.TaxName);
                    }

                    discount = 0.0;
                    double.TryParse(values[1]?.ToString(), out discount);
                    // values[1] only gates this segment, with an unparsable value counting as 0;
                    // the shown percentage is product.ItemDiscountPercentage, so a non-touch line
                    // taxed "GST" with ItemDiscountPercentage 5 reads "GST | Disc 5%".
                    if (discount > 0)
                    {
                        saleCartContent.Append(" | " + "Disc " + product.ItemDiscountPercentage + "%");
                    }

                    if (values[2] != null && (conversionMapping = values[2] as ConversionMapping) != null)
                    {
                        saleCartContent.Append(" | Packing " + conversionMapping.Name);
                    }

                    // Any non-null values[3] switches this on, but the number shown is read from
                    // product.SkuDetail.
                    if (values[3] != null)
                    {
                        saleCartContent.Append(" | SkuNo " + product.SkuDetail.SkuNo);
                    }

                    if (values[4] != null && values[5] != null)
                    {
                        DateTimeOffset date = (DateTimeOffset)values[4];
                        string dateFormat = values[5].ToString();
                        saleCartContent.Append(" | Expiry " + DateHelper.FormatDate(date.ToLocalTime(), dateFormat));
                    }
                    // The StringBuilder itself is returned, not a string; fewer than six values or
                    // no Product give an empty string, and exceptions give null.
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
