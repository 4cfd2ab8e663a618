/*
 * Turns a SKU into a barcode visibility: Visible only when the "BARVIS" setting is on and the
 * value is a SkuDetail with a non-empty BarCode, Collapsed for null or any other value.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    public class BarcodeVisiblity : IValueConverter
    {
        /// <summary>
        /// Each read builds a new converter instance.
        /// </summary>
        public static IValueConverter Instance => new BarcodeVisiblity();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SkuDetail skuDetail;
            if (AppSettings.WebReporter.GetConfigBoolValues("BARVIS") && value != null && (skuDetail = (value as SkuDetail)) != null && !string.IsNullOrEmpty(skuDetail.BarCode))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
