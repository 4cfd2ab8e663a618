/*
 * Sums one money field over a list of products, or over a product's sub-products, and formats the
 * total with currency; the converter parameter picks the field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.SaleCart.Optical.WPF.ViewModel
{
    public sealed class TotalCalculationSumConverter : IValueConverter
    {
        /// <summary>
        /// The constructor is private, so the static instance is the only one.
        /// </summary>
        public static IValueConverter Instance => instance;

        private TotalCalculationSumConverter()
        {
        }

        public object Convert(
            object value, Type targetType, object parameter, CultureInfo culture)
        {
            var products = new List<Product>();
            var product = new Product();

            // A List<Product> is summed directly, a Product contributes its SubProducts, and any
            // other value leaves the empty list, so the sum is 0.
            if (value != null && value is List<Product>)
            {
                products = (List<Product>)value;
            }
            else if (value != null && value is Product)
            {
                product = (Product)value;
                products = product.SubProducts;
            }
            
            // Recognised names are Tax, ItemDiscountAmount, TotalWithDiscount and EditedPrice; any
            // other name leaves the result at 0.
            string type = parameter.ToString();
            double result = 0;
            switch (type)
            {
                case "Tax":
                    result = products.Sum(x => x.Tax);
                    break;

                case "ItemDiscountAmount":
                    result = products.Sum(x => x.ItemDiscountAmount);
                    break;

                case "TotalWithDiscount":
                    // Only this case adds the parent's own value to its sub-products' total;
                    // example: parent 100 with sub-products 20 and 5 gives 125. For a list input
                    // the parent is the placeholder Product created above.
                    var withDiscount = product.TotalWithDiscount;
                    var subTotalDiscount = products?.Sum(x => x.TotalWithDiscount);
                    result = withDiscount + (subTotalDiscount ?? 0);
                    break;

                case "EditedPrice":
                    result = products.Sum(x => x.EditedPrice);
                    break;
                default:
                    break;
            }

            double.TryParse(result.ToString() ?? "0", out double sum);
            return sum.RoundedStringWithCurrency();
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static readonly IValueConverter instance = new TotalCalculationSumConverter();
    }
}
