/*
 * WPF value converters for the restaurant sale-cart grid, each exposing a static Instance. Some
 * visibility converters read AppSettings.WebReporter configuration tags. The others inspect a
 * bound Product, SkuDetail, SerialNumberDetail or ConversionMapping and return a Visibility or
 * display text. The multi-value converters rely on the position of each bound value, so the
 * binding order must match the indexes used. Every ConvertBack throws, so all of them are one-way,
 * and several turn any exception into null.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;


namespace Evvevo.POS.SaleCart.Restaurant.WPF
{
    /// <summary>
    /// Shows the element only when the ITMCONV configuration flag reads true. The bound value,
    /// target type and parameter are ignored, so the result depends only on configuration at the
    /// moment the binding is evaluated.
    /// </summary>
    public class ConversionVisiblity : IValueConverter
    {
        /// <summary>
        /// Each read returns a new converter. None of these converters has fields, so a new
        /// instance gives the same output as a shared one.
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
            Log.Info(" Inside ConversionVisiblity  ", MethodInfo.GetCurrentMethod(), "");
            if (AppSettings.WebReporter.GetConfigBoolValues("ITMCONV"))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A TwoWay binding that pushes a value back through this converter throws here.
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Reads the first UserConfiguration entry whose trimmed TagId is AIDISC and shows the element
    /// only when its ConfigValue parses to 1.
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
            Log.Info(" Inside ItemDiscountVisiblity  ", MethodInfo.GetCurrentMethod(), "");
            int result = 0;
            // A null UserConfiguration, no matching entry, a null ConfigValue or non-numeric text
            // such as "true" all leave result at 0. A ConfigValue of " 1" still parses to 1,
            // because int.TryParse accepts surrounding whitespace by default.
            int.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId?.Trim() == "AIDISC")?.ConfigValue, out result);
            Log.Info($" def value {result} ", MethodInfo.GetCurrentMethod(), "");
            // Only exactly 1 shows the element; 0, 2 or any other number collapses it.
            if (result == 1)
            {
                Log.Info($"inside if", MethodInfo.GetCurrentMethod(), "");
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Shows the Name of a bound ConversionMapping. Any other value, including null, yields an
    /// empty string, so the text stays blank instead of showing a type name.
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
            Log.Info(" Inside ConversionNameConverter  ", MethodInfo.GetCurrentMethod(), "");
            ConversionMapping conversionMapping;
            if (value != null && (conversionMapping = value as ConversionMapping) != null)
            {
               return conversionMapping.Name;
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Same pattern as ConversionVisiblity, but keyed on the SMETER configuration flag.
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
            Log.Info(" Inside MeterVisiblity  ", MethodInfo.GetCurrentMethod(), "");
            if (AppSettings.WebReporter.GetConfigBoolValues("SMETER"))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Same pattern as ConversionVisiblity, but keyed on the GSMRP configuration flag.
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
            Log.Info(" Inside MrpVisiblity  ", MethodInfo.GetCurrentMethod(), "");
            if (AppSettings.WebReporter.GetConfigBoolValues("GSMRP"))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Expects exactly two bound values in order: a flag, then the text to show when the flag is
    /// set.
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
                Log.Info(" Inside MeterContentConverter  ", MethodInfo.GetCurrentMethod(), "");
                // A count other than two, or either value being null, gives an empty string.
                if (values != null && values.Count() == 2 && values[0] != null && values[1] != null)
                {
                    // The comparison is case-sensitive. A flag "Y" with a second value whose text
                    // is 12.5 yields "12.5", while "y" or "N" yields an empty string.
                    return values[0]?.ToString() == "Y" ? values[1]?.ToString() : string.Empty;
                }
                return string.Empty;
            }
            catch (Exception)
            {
                // Any exception becomes null instead of propagating into the binding.
                return null;
            }
        }
 
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Visible only when the BARVIS flag is true and the bound value is a SkuDetail with a
    /// non-empty BarCode. The flag is tested first, so with it off the value is never inspected.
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
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Log.Info(" Inside BarcodeVisiblity  ", MethodInfo.GetCurrentMethod(), "");
            if (AppSettings.WebReporter.GetConfigBoolValues("BARVIS") && value != null && value is SkuDetail skuDetail && !string.IsNullOrEmpty(skuDetail.BarCode))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Treats the bound value's text as a count. "3" shows the element; "0" and "-2" collapse it.
    /// Null or non-numeric text fails to parse, leaving 0, so the element collapses.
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
            Log.Info(" Inside PriceLevelVisiblity  ", MethodInfo.GetCurrentMethod(), "");
            int.TryParse(value?.ToString(), out int count);
            if (count > 0)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Visible only when the bound value's text, after ConvertUpper, equals SERIALIZED. Null and
    /// empty values collapse before ConvertUpper is reached.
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
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Log.Info(" Inside SerialItemVisiblity  ", MethodInfo.GetCurrentMethod(), "");
            if (value != null && !string.IsNullOrEmpty(value.ToString()) && value.ToString().ConvertUpper() == "SERIALIZED")
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }
 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
    /// <summary>
    /// Joins the non-empty serial number fields of a SerialNumberDetail into one label, in field
    /// order 1 to 5.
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
                StringBuilder serialNoString = new StringBuilder();
                if (value != null && value is SerialNumberDetail serialDetail)
                {
                    serialNoString.Append(string.IsNullOrEmpty(serialDetail.SerialNo1) ? string.Empty : "SerialNo1 : " + serialDetail.SerialNo1);
                    // A comma is prefixed only when the builder already holds text, so empty
                    // fields leave no stray separators. With SerialNo1 empty, SerialNo2 "A" and
                    // SerialNo3 "B", the result is "SerialNo2 : A,SerialNo3 : B".
                    serialNoString.Append(string.IsNullOrEmpty(serialDetail.SerialNo2) ? string.Empty : (string.IsNullOrEmpty(serialNoString.ToString()) ? string.Empty : ",") + "SerialNo2 : " + serialDetail.SerialNo2);
                    serialNoString.Append(string.IsNullOrEmpty(serialDetail.SerialNo3) ? string.Empty : (string.IsNullOrEmpty(serialNoString.ToString()) ? string.Empty : ",") + "SerialNo3 : " + serialDetail.SerialNo3);
                    serialNoString.Append(string.IsNullOrEmpty(serialDetail.SerialNo4) ? string.Empty : (string.IsNullOrEmpty(serialNoString.ToString()) ? string.Empty : ",") + "SerialNo4 : " + serialDetail.SerialNo4);
                    serialNoString.Append(string.IsNullOrEmpty(serialDetail.SerialNo5) ? string.Empty : (string.IsNullOrEmpty(serialNoString.ToString()) ? string.Empty : ",") + "SerialNo5 : " + serialDetail.SerialNo5);
                    return serialNoString.ToString();
                }
                // Any value that isn't a SerialNumberDetail gives an empty string. A detail whose
                // five fields are all empty gives an empty string too.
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
    public class OpenItemVisibility : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new OpenItemVisibility();
            }
        }
        /// <summary>
        /// Visible only for an open item that carries non-empty OpenItemRemarks; an open item
        /// without remarks collapses.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            
            // A value that is not a Product collapses.
            if (value is Product product && product.IsOpenItem && !string.IsNullOrEmpty(product.OpenItemRemarks))
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }
 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Builds the secondary text of a cart line from three bound values in order: the Product, a
    /// discount total, and a ConversionMapping.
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
            StringBuilder gridString = new StringBuilder();
            try
            {
                if (values != null && values.Count() == 3 && values[0] is Product product)
                {
                    // The view comes from ConfigFileResolver.ConfigInfo rather than from the cart
                    // model, so it follows the configured view.
                    if(ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
                    {
                        // The touch view leads with the rounded edited price and the tax name,
                        // joined by " | "; other views start with only the tax name.
                        gridString.Append(DoubleHelper.RoundedStringWithCurrency(product.EditedPrice) + " | " + product.TaxName);
                    }
                    else
                    {
                        gridString.Append(product.TaxName);
                    }
                    
                    // values[1] only gates the discount text; the shown percentage comes from the
                    // product. A total of 40 with ItemDiscountPercentage 5 appends " | Disc. 5%".
                    // A total that is zero, negative, null or non-numeric appends nothing.
                    double.TryParse(values[1]?.ToString(), out var total);
                    if (total > 0)
                    {
                        gridString.Append(" | Disc. "+ product.ItemDiscountPercentage.ToString()+"%");
                    }
                    // The packing name is appended only in the touch view; in other views a
                    // ConversionMapping adds nothing.
                    if (values[2] != null && values[2] is ConversionMapping conversionMapping)
                    {
                        if(ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
                        {
                            gridString.Append(" | Packing " + conversionMapping.Name);
                        }
                        
                    }
                    // The StringBuilder itself is returned, not a string built from it.
                    return gridString;
                }
                // A value count other than three, or a first value that isn't a Product, gives an
                // empty string.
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
    /// Builds a product detail line from five bound values in order: the Product, a bool that
    /// enables the unicode name and the separators, an item type compared with SERIALIZED, a
    /// SerialNumberDetail, and a value whose presence enables the matrix detail.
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
            StringBuilder gridString = new StringBuilder();
            try
            {
                if (values != null && values.Count() == 5 && values[0] is Product product)
                {
                    // values[1] must be a boxed bool. Null or any other type throws
                    // InvalidCastException, which the catch below turns into null.
                    if((bool)values[1])
                    { 
                        gridString.Append(product.UnicodeName);
                    }
                    if (values[2] != null && !string.IsNullOrEmpty(values[2].ToString()) && values[2].ToString().ConvertUpper() == "SERIALIZED")
                    {
                        // Separators follow the same flag as the unicode name. With the flag
                        // false, the serial text and the matrix value are joined with nothing
                        // between them.
                        if ((bool)values[1])
                        {
                            gridString.Append(" | ");
                        }
                        if(values[2] != null && values[3]is SerialNumberDetail serialNumberDetail)
                        {
                            StringBuilder serialString = new StringBuilder();
                            // Same comma rule as SerialItemContentConverter, applied to a separate
                            // builder that is then appended.
                            serialString.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo1) ? string.Empty : "SerialNo1 : " + serialNumberDetail.SerialNo1);
                            serialString.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo2) ? string.Empty : (string.IsNullOrEmpty(serialString.ToString()) ? string.Empty : ",") + "SerialNo2 : " + serialNumberDetail.SerialNo2);
                            serialString.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo3) ? string.Empty : (string.IsNullOrEmpty(serialString.ToString()) ? string.Empty : ",") + "SerialNo3 : " + serialNumberDetail.SerialNo3);
                            serialString.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo4) ? string.Empty : (string.IsNullOrEmpty(serialString.ToString()) ? string.Empty : ",") + "SerialNo4 : " + serialNumberDetail.SerialNo4);
                            serialString.Append(string.IsNullOrEmpty(serialNumberDetail.SerialNo5) ? string.Empty : (string.IsNullOrEmpty(serialString.ToString()) ? string.Empty : ",") + "SerialNo5 : " + serialNumberDetail.SerialNo5);
                            gridString.Append(serialString);
                        }
                        
                    }
                    // values[4] is only checked for null; the text appended is the product's
                    // MatrixDetailValue.
                    if (values[4] != null && product.MatrixDetailValue != null)
                    {
                        if((bool)values[1])
                        {
                            gridString.Append(" | ");
                        }
                        gridString.Append(product.MatrixDetailValue);
                    }
                    // When nothing was appended, the method returns Visibility.Collapsed instead
                    // of text; otherwise it returns the StringBuilder itself.
                    if(string.IsNullOrEmpty(gridString.ToString()))
                    {
                        return Visibility.Collapsed;
                    }
                    return gridString;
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
            throw new NotImplementedException();
        }
    }

    public class OfferTagVisibilityConverter : IValueConverter
    {
        public static IValueConverter Instance
        {
            get
            {
                return new OfferTagVisibilityConverter();
            }
        }
        /// <summary>
        /// Visible when the bound Product has an offer applied or is free; any other value,
        /// including null, collapses.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != null && value is Product product)
                {
                    if(product.IsOfferApplied || product.IsFree)
                    {
                        return Visibility.Visible;
                    }
                }
                return Visibility.Collapsed;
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
                    // IsFree is checked first, so a product that is both free and under an offer
                    // shows OfferType.Free rather than its OfferAppliedType.
                    if (product.IsFree)
                    {
                        return OfferType.Free;
                    }
                    if (product.IsOfferApplied)
                    {
                        return product.OfferAppliedType;
                    }
                }
                // Non-products, and products that are neither free nor under an offer, give an
                // empty string.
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
