/*
 * A one-way WPF converter that totals one column of products for display. A List<Product> is
 * summed directly. A single Product sums its SubProducts, and for TotalWithDiscount its own amount
 * is added as well. The converter parameter names the column, and the sum is returned through
 * DoubleHelper.RoundedStringWithCurrency.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public sealed class TotalCalculationSumConverter : IValueConverter
    {
        private TotalCalculationSumConverter()
        {
        }

        public static IValueConverter Instance
        {
            get { return instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // These defaults mean that a null value, or one of another type, is summed as an empty
            // list.
            List<Product> values = new List<Product>();
            Product product = new Product();
            if(value != null)
            {
                if(value is List<Product>)
                {
                    values = (List<Product>)value;
                }
                else if(value is Product) {
                    product = (Product)value;
                    // For the Tax, ItemDiscountAmount and EditedPrice columns, Sum is called on
                    // this list directly, so a null SubProducts is not guarded there.
                    // TotalWithDiscount guards it with ?.
                    values = product.SubProducts;
                }
            }
           // The parameter must not be null. An unknown column name matches no case and leaves sum
           // at 0.
           string columnName = parameter.ToString();
           double sum = 0;
           switch(columnName)
            {
                case "Tax":
                    sum = values.Sum(x => x.Tax);
                    break;
                case "ItemDiscountAmount":
                    sum = values.Sum(x => x.ItemDiscountAmount);
                    break;
                case "TotalWithDiscount":
                    // With a List<Product> input, product is the blank new Product, so its own
                    // TotalWithDiscount is what gets added to the list sum.
                    double? itemSum = product.TotalWithDiscount;
                    double? subitemSum = values?.Sum(x => x.TotalWithDiscount);
                    // Nullable addition: with a product total of 100 and sub-products of 20 and
                    // 30, amt is 150. If subitemSum is null, amt is null and the sum becomes 0.
                    double? amt = (itemSum + subitemSum);
                    sum = amt ?? 0;
                    break;
                case "EditedPrice":
                    sum = values.Sum(x => x.EditedPrice);
                    break;
            }
            string sumText = sum.ToString();
            double parsedSum;
            // The sum goes through a string and back. If parsing fails, parsedSum is left at 0.
            double.TryParse(sumText ?? "0", out parsedSum);
            return DoubleHelper.RoundedStringWithCurrency(parsedSum);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A single instance is created when the class is first used, and it is shared through
        /// Instance.
        /// </summary>
        private static readonly IValueConverter instance = new TotalCalculationSumConverter();

    }
}
