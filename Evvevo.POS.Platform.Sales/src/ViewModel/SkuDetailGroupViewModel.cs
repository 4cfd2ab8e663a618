/*
 * Holds display data for one SKU batch and formats an expiry timestamp for a WPF multi-binding.
 * SkuDetailGroupView is a plain property bag with no change notification.
 * ExpiryDateFormatConverter takes a DateTimeOffset and a format string, shifts the date to local
 * time, and passes both to DateHelper.FormatDate.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public class SkuDetailGroupView
    {
        public string SkuNo { get; set; }
        public double StockQuantity { get; set; }
        public string DisplayStock { get; set; }
        public double Price { get; set; }
        public double Mrp { get; set; }
        public DateTimeOffset ExpiresAt { get; set; }
        public IEnumerable<SkuDetail> SkuDetailList { get; set; }
        public string ManufacturerBatch { get; set; }
        public IGrouping<string, SkuDetail> GroupedSkuList { get; set; }
        public int Allowopacity { get; set; }
        public string MRPWithCurrency { get; set; }
        public string SellingPriceWithCurrency { get; set; }
        public bool IsChecked
        {
            get;set;
        }
        public double SelectedQty
        {
            get; set;
        }
        /// <summary>
        /// Defaults to Collapsed, so the lock icon stays hidden unless a caller sets it.
        /// </summary>
        public Visibility BatchLockIconVisibility {get; set;} = Visibility.Collapsed;
    }
    public class ExpiryDateFormatConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance
        {
            // Each read returns a new converter, which is harmless because the converter holds no
            // state.
            get { return new ExpiryDateFormatConverter(); }
        }
        
        public object Convert(object[] values, Type targetType, object parameter,
            CultureInfo culture)
        {
            try
            {
                // Expects exactly two non-null values, the date first and the format second; any
                // other shape yields null.
                if (values != null && values.Count() == 2 && values[0] != null && values[1] != null)
                {
                    // A first value that is not a DateTimeOffset throws an invalid cast, which the
                    // catch below turns into null.
                    var date = (DateTimeOffset)values[0];
                    var format = values[1].ToString();
                    // Converting to local time first means the shown date follows the machine's
                    // time zone, not the stored offset.
                    return DateHelper.FormatDate(date.ToLocalTime(), format);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The binding is one-way only.
            throw new NotSupportedException();
        }
    }
}
