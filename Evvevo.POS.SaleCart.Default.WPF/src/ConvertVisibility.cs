/*
 * Supplies WPF binding converters for sale cart line items, turning bound values and application
 * settings into Visibility values or display text. Several visibility converters ignore the bound
 * value and read a setting from AppSettings.WebReporter on every call, so all elements bound to
 * them share one answer. Others inspect a bound Product, SkuDetail, SerialNumberDetail or item
 * type string. The multi-value converters build line text by joining parts with " | ". No
 * converter keeps state between calls, and the converters that wrap their work in try/catch return
 * null on any exception.
 */
using static Evvevo.POS.Core.Settings.AppSettings;
using System;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;


namespace Evvevo.POS.SaleCart.Default.WPF
{
    /// <summary>
    /// Shows or hides an element based only on a global setting, so every element bound through it
    /// follows that setting together.
    /// </summary>
    public class ConversionVisiblity : IValueConverter
    {
        /// <summary>
        /// Each access creates a new converter instance rather than reusing one.
        /// </summary>
        public static IValueConverter Instance
        {
            get
            {
                return new ConversionVisiblity();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A log entry is written on every binding evaluation, so a cart with many rows writes
            // one entry per row each time the bindings refresh.
            Log.Info(" Inside ConversionVisiblity  ", MethodBase.GetCurrentMethod(), "");
            // Visibility depends only on the ITMCONV setting; the bound value is ignored.
            if (WebReporter.GetConfigBoolValues("ITMCONV"))
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        /// <summary>
        /// Only one-way bindings work with this converter, because a two-way binding that pushes a
        /// value back would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads the AIDISC entry from the user configuration list instead of calling
    /// GetConfigBoolValues, and matches the tag after trimming it, so a tag stored as " AIDISC "
    /// still matches.
    /// </summary>
    public class ItemDiscountVisiblity : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new ItemDiscountVisiblity();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Log.Info(" Inside ItemDiscountVisiblity  ", MethodBase.GetCurrentMethod(), "");
            int val = 0;
            // Visible only when the AIDISC user setting parses to exactly 1; a missing or
            // non-numeric value parses to 0 and collapses.
            string strValue = AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId?.Trim() == "AIDISC")?.ConfigValue;
            // The null-conditional chain yields null when UserConfiguration is null or no entry
            // matches, and TryParse accepts null, so these cases collapse without throwing. For
            // example, a ConfigValue of "1" is visible, while "2" or "true" collapse.
            int.TryParse(strValue, out val);
            Log.Info($" def value {val} ", MethodBase.GetCurrentMethod(), "");
            if (val == 1)
            {
                Log.Info("inside if", MethodBase.GetCurrentMethod(), "");
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Turns a bound ConversionMapping into its display name for text bindings.
    /// </summary>
    public class ConversionNameConverter : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new ConversionNameConverter();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Log.Info(" Inside ConversionNameConverter  ", MethodBase.GetCurrentMethod(), "");
            // Anything that is not a ConversionMapping shows an empty name.
            if (value != null && value is ConversionMapping conversionMapping)
            {
                // A mapping whose Name is null passes null through to the target instead of an
                // empty string.
                return conversionMapping.Name;
            }
            else
                return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Same pattern as the other setting-driven converters, keyed on the SMETER setting; the bound
    /// value plays no part.
    /// </summary>
    public class MeterVisiblity : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new MeterVisiblity();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Log.Info(" Inside MeterVisiblity  ", MethodBase.GetCurrentMethod(), "");
            if (AppSettings.WebReporter.GetConfigBoolValues("SMETER"))
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Keyed on the GSMRP setting; the bound value plays no part.
    /// </summary>
    public class MrpVisiblity : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new MrpVisiblity();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Log.Info(" Inside MrpVisiblity  ", MethodBase.GetCurrentMethod(), "");
            if (AppSettings.WebReporter.GetConfigBoolValues("GSMRP"))
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

   /// <summary>
   /// Combines a flag and a meter value into the meter text shown on a line.
   /// </summary>
   public class MeterContentConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance
        {
            get
            {
                return new MeterContentConverter();
            }
        }
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                Log.Info(" Inside MeterContentConverter  ", MethodBase.GetCurrentMethod(), "");
                // Example: values {"Y", 2.5} give "2.5", while {"y", 2.5} or {"Y", null} give an
                // empty string. The number is formatted by its own ToString, which uses the
                // current thread culture rather than the culture argument.
                if (values != null && values.Count() == 2 && values[0] != null && values[1] != null)
                {
                    // Meter text shows only when the first value is exactly "Y" (case-sensitive);
                    // otherwise, or with a null or a count other than two, it is empty.
                    return values[0]?.ToString() == "Y" ? values[1]?.ToString() : string.Empty;
                }
                return string.Empty;
            }
            catch (Exception)
            {
                // Any exception is swallowed here, and the target receives null rather than the
                // error.
                return null;
            }
        }

        /// <summary>
        /// The multi-value reverse conversion is not supported either.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Shows the barcode element for a SKU only when barcodes are enabled and the SKU actually has
    /// one.
    /// </summary>
    public class BarcodeVisiblity : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new BarcodeVisiblity();
            }
        }

        /// <summary>
        /// The BARVIS setting is queried first, so it is read even when the value is null or not a
        /// SkuDetail.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Log.Info(" Inside BarcodeVisiblity  ", MethodBase.GetCurrentMethod(), "");

            // Needs both the BARVIS setting and a SkuDetail with a non-empty barcode.
            if (AppSettings.WebReporter.GetConfigBoolValues("BARVIS") && value != null && value is SkuDetail skuDetail && !string.IsNullOrEmpty(skuDetail.BarCode))
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Decides visibility from the bound price level value itself rather than from a setting.
    /// </summary>
    public class PriceLevelVisiblity : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new PriceLevelVisiblity();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Log.Info(" Inside PriceLevelVisiblity  ", MethodBase.GetCurrentMethod(), "");
            int val;
            // Shown only for a value that parses to a positive integer; null, text or decimals
            // such as "1.5" parse to 0 and collapse.
            int.TryParse(value != null ? value.ToString() : null, out val);
            // Negative numbers such as "-1" parse but fail this test, and text such as "1,000"
            // fails to parse under the default integer style, so both collapse.
            if(val > 0)
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Shows serial-number UI only for items whose bound type string is serialized.
    /// </summary>
    public class SerialItemVisiblity : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new SerialItemVisiblity();
            }
        }

        /// <summary>
        /// The null and empty checks run before ConvertUpper, so that helper never receives null or
        /// empty text.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Log.Info(" Inside SerialItemVisiblity  ", MethodBase.GetCurrentMethod(), "");
            // Matches the item type case-insensitively against "SERIALIZED".
            if (value != null && !string.IsNullOrEmpty(value.ToString()) && StringHelper.ConvertUpper(value.ToString()) == "SERIALIZED")
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Formats up to five serial numbers of one line into a single display string.
    /// </summary>
    public class SerialItemContentConverter : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new SerialItemContentConverter();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A fresh builder is created on each call, so nothing carries over between rows.
                StringBuilder strContent = new StringBuilder();
                if (value != null && value is SerialNumberDetail serialNumberDetail)
                {
                    // Non-empty serial numbers are joined in order 1 to 5 with commas and no
                    // space, e.g. "SerialNo1 : A,SerialNo3 : C" when 2 is empty.
                    strContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo1) ? string.Empty : "SerialNo1 : " + serialNumberDetail.SerialNo1);
                    // The comma is added only once something is already written, so an empty
                    // SerialNo1 leaves no leading comma.
                    strContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo2) ? string.Empty : (string.IsNullOrEmpty(strContent.ToString()) ? string.Empty : ",") + "SerialNo2 : " + serialNumberDetail.SerialNo2);
                    // Each append checks the builder's text at that moment, so the separator
                    // depends on whether any earlier serial was written, not on the serial's
                    // position.
                    strContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo3) ? string.Empty : (string.IsNullOrEmpty(strContent.ToString()) ? string.Empty : ",") + "SerialNo3 : " + serialNumberDetail.SerialNo3);
                    strContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo4) ? string.Empty : (string.IsNullOrEmpty(strContent.ToString()) ? string.Empty : ",") + "SerialNo4 : " + serialNumberDetail.SerialNo4);
                    strContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo5) ? string.Empty : (string.IsNullOrEmpty(strContent.ToString()) ? string.Empty : ",") + "SerialNo5 : " + serialNumberDetail.SerialNo5);

                    // When all five serials are empty, the result is an empty string, the same as
                    // for a value that is not a SerialNumberDetail.
                    return strContent.ToString();
                }
                return string.Empty;
            }
            catch (Exception)
            {
                // A failure here leaves the bound text null.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Shows the open-item remarks element only for an open item that also carries remarks, so an
    /// open item without remarks stays hidden.
    /// </summary>
    public class OpenItemVisibility : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new OpenItemVisibility();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a Product collapses; no catch is present in this converter.
            if (value is Product product && product.IsOpenItem && !string.IsNullOrEmpty(product.OpenItemRemarks)) 
            {
                return Visibility.Visible;
            }
            else
                return Visibility.Collapsed;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Builds the secondary text of a cart line from the product, a discount value and a packing
    /// conversion, in that order.
    /// </summary>
    public class SalesCartContentConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance
        {
            get
            {
                return new SalesCartContentConverter();
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder strContent = new StringBuilder();
            try
            {
                // Exactly three bound values are expected: product, discount value, conversion
                // mapping; any other count shows an empty string.
                if (values != null && values.Count() == 3 && values[0] is Product product)
                {
                    // Touch view prefixes the rounded edited price with currency; other views show
                    // only the tax name before the optional parts.
                    if (ConfigFileResolver.ConfigInfo.View == View.Touch)
                    {
                        // In touch view the line starts with the price text from DoubleHelper,
                        // then " | ", then the tax name. This is the only place EditedPrice is
                        // shown.
                        strContent.Append(DoubleHelper.RoundedStringWithCurrency(product.EditedPrice) + " | " + product.TaxName);
                    }
                    else
                    {
                        strContent.Append(product.TaxName);
                    }
                    double discount = 0;
                    double.TryParse(values[1]?.ToString(), out discount);
                    // The discount segment appears only when the bound discount value parses to
                    // more than zero; an unparsable or null value counts as 0.
                    if (discount > 0)
                    {
                        // The bound value only decides whether the segment shows; the text uses
                        // the product's ItemDiscountPercentage, e.g. " | Disc. 5%".
                        strContent.Append(" | Disc. " + product.ItemDiscountPercentage.ToString() + "%");
                    }

                    // The packing segment is added only in touch view, so a bound mapping is
                    // ignored in other views. Example in touch view: tax "VAT", bound discount 3,
                    // ItemDiscountPercentage 3 and mapping "Box" give "<price> | VAT | Disc. 3% |
                    // Packing Box".
                    if (values[2] != null && values[2] is ConversionMapping conversionMapping)
                    {
                        if (ConfigFileResolver.ConfigInfo.View == View.Touch)
                        {
                            strContent.Append(" | Packing " + conversionMapping.Name);
                        }
                    }
                    // Returns the StringBuilder itself, not a string, so the bound target receives
                    // the builder's ToString text.
                    return strContent;
                }
                // A wrong value count, or a first value that is not a Product, returns an empty
                // string before the view is checked.
                return string.Empty;
            }
            catch (Exception)
            {
                // Returns null on failure, for example if reading ConfigFileResolver.ConfigInfo
                // throws.
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Builds the detail text under a cart line from the unicode name, serial numbers and matrix
    /// detail, each included only when its condition holds.
    /// </summary>
    public class SalesCartProductDetailsConverter : IMultiValueConverter
    {
        public static IMultiValueConverter Instance
        {
            get
            {
                return new SalesCartProductDetailsConverter();
            }
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            StringBuilder strContent = new StringBuilder();
            try
            {
                // Five values are expected: product, show-unicode flag, item type, serial detail,
                // matrix trigger.
                if (values != null && values.Count() == 5 && values[0] is Product product)
                {
                    // values[1] is cast straight to bool; a null or non-bool there throws and the
                    // catch returns null.
                    if ((bool)values[1])
                    {
                        // With the flag false, no name is written, and every later part starts the
                        // text without a separator.
                        strContent.Append(product.UnicodeName);
                    }
                    // The serial segment is added only for items whose type reads "SERIALIZED"
                    // ignoring case.
                    if (values[2] != null && !string.IsNullOrEmpty(values[2].ToString()) && StringHelper.ConvertUpper(values[2].ToString()) == "SERIALIZED")
                    {
                        if ((bool)values[1])
                        {
                            // The " | " separators are written only when the unicode name is
                            // shown, so without it the serial and matrix parts run together.
                            strContent.Append(" | ");
                        }
                        if (values[2] != null && values[3] is SerialNumberDetail serialNumberDetail)
                        {
                            // The serials go into their own builder, so the leading-comma check
                            // sees only serial text and not the unicode name already in
                            // strContent.
                            StringBuilder strSerialContent = new StringBuilder();
                            strSerialContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo1) ? string.Empty : "SerialNo1 : " + serialNumberDetail.SerialNo1);
                            strSerialContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo2) ? string.Empty : (string.IsNullOrEmpty(strSerialContent.ToString()) ? string.Empty : ",") + "SerialNo2 : " + serialNumberDetail.SerialNo2);
                            strSerialContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo3) ? string.Empty : (string.IsNullOrEmpty(strSerialContent.ToString()) ? string.Empty : ",") + "SerialNo3 : " + serialNumberDetail.SerialNo3);
                            strSerialContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo4) ? string.Empty : (string.IsNullOrEmpty(strSerialContent.ToString()) ? string.Empty : ",") + "SerialNo4 : " + serialNumberDetail.SerialNo4);
                            strSerialContent.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo5) ? string.Empty : (string.IsNullOrEmpty(strSerialContent.ToString()) ? string.Empty : ",") + "SerialNo5 : " + serialNumberDetail.SerialNo5);
                            // The serial text is appended after the optional " | ", so an item
                            // with no serial numbers still leaves that separator at the end of the
                            // name.
                            strContent.Append(strSerialContent);
                        }
                    }
                    // values[4] is only tested for null; the text written comes from
                    // product.MatrixDetailValue.
                    if (values[4] != null && product.MatrixDetailValue != null)
                    {
                        if ((bool)values[1])
                        {
                            strContent.Append(" | ");
                        }
                        // Example: flag true, name "X", type "serialized", SerialNo1 "A" and
                        // matrix "Red" give "X | SerialNo1 : A | Red". With the flag false, the
                        // result is "SerialNo1 : ARed".
                        strContent.Append(product.MatrixDetailValue);
                    }
                    // When nothing was appended, a Visibility value is returned instead of text,
                    // so the bound element's content becomes that value.
                    if (string.IsNullOrEmpty(strContent.ToString()))
                    {
                        return Visibility.Collapsed;
                    }
                    return strContent;
                }
                // A wrong value count, or a first value that is not a Product, returns an empty
                // string rather than Visibility.Collapsed.
                return string.Empty;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Decides whether the offer tag is shown for a product line; anything that is not a Product
    /// stays collapsed.
    /// </summary>
    public class OfferTagVisibilityConverter : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new OfferTagVisibilityConverter();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if(value != null && value is Product product)
                {
                    // Either an applied offer or a free item shows the tag.
                    if(product.IsOfferApplied || product.IsFree)
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
            }
            catch (Exception)
            {
                // Returns null on an exception, which gives the Visibility target null instead of
                // a Visibility value.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Picks the value shown inside the offer tag; it pairs with the visibility converter above,
    /// which shows the tag under the same two flags.
    /// </summary>
    public class OfferTagContentConverter : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new OfferTagContentConverter();
            }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null && value is Product product)
                {
                    // A free item shows the free tag even when an offer is also applied; free
                    // takes priority.
                    if (product.IsFree)
                    {
                        // Returns OfferType.Free itself rather than formatted text, so how it
                        // displays depends on the binding target.
                        return OfferType.Free;
                    }
                    else if (product.IsOfferApplied)
                    {
                        // OfferAppliedType is returned unchanged, so a null there reaches the
                        // target as null.
                        return product.OfferAppliedType;
                    }
                }
                // A product with neither flag set, or a value that is not a Product, shows an
                // empty tag.
                return string.Empty;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
