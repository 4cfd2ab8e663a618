/*
 * Decides whether a bound SKU shows its barcode: Visible only when the BARVIS setting is on and
 * the value is a SkuDetail with a non-empty barcode, otherwise Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.SaleCart.Optical.WPF.ViewModel
{
    public class BarcodeVisiblity : IValueConverter
    {
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static IValueConverter Instance => new BarcodeVisiblity();


        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // The setting is checked first, so when it is off the value is never inspected; null,
            // another type or an empty barcode all collapse.
            if (AppSettings.WebReporter.GetConfigBoolValues("BARVIS") 
                && value != null
                && value is SkuDetail skuDetail
                && !string.IsNullOrEmpty(skuDetail.BarCode))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Binding is one-way only, so converting back throws.
            throw new NotImplementedException();
        }
    }
}
