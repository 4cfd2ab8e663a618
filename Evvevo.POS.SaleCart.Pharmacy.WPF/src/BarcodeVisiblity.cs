/*
 * Decides whether a bound SKU's barcode is shown, returning a Visibility for XAML bindings; it is
 * one-way only.
 */
namespace Evvevo.POS.SaleCart.Pharmacy.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;

    /// <summary>
    /// Convert barcode visiblity based on webface
    /// </summary>
    public class BarcodeVisiblity : IValueConverter
    {
        /// <summary>
        /// Each read of Instance builds a new converter, so no state is shared between bindings.
        /// </summary>
        public static IValueConverter Instance => new BarcodeVisiblity();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visible only when the "BARVIS" setting is on, the value is a SkuDetail and its
            // BarCode is non-empty; anything else collapses.
            if (AppSettings.WebReporter.GetConfigBoolValues("BARVIS") && value != null && (value as SkuDetail) is SkuDetail skuDetail && !string.IsNullOrEmpty(skuDetail.BarCode))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
