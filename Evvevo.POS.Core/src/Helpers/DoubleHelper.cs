/*
 * Provides the rounding, formatting and parsing used for money-style doubles. The arithmetic
 * helpers without a digits argument round to AppSettings' RoundOffValue, using 2 places when the
 * configuration factory is null, with midpoints moved away from zero. RoundedString prints with
 * the same precision, and the currency methods place ConfigFileResolver's currency text around
 * that number. ConvertDouble and IsNumeric return 0 or false rather than throwing.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using log4net;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Evvevo.POS.Core.Helpers
{
    public static class DoubleHelper
    {
        /// <summary>
        /// Each Rounded operation applies the configured rounding to its result, e.g. 0.5 times
        /// 0.25 is 0.125, which becomes 0.13 with 2 places.
        /// </summary>
        public static double RoundedTimes(this double value, double other)
        {
            return RoundedDouble(value * other);
        }

        public static double RoundedPlus(this double value, double other, int digits)
        {
            return RoundedDouble(value + other, digits);
        }

        public static double RoundedPlus(this double value, double other)
        {
            return RoundedDouble(value + other);
        }

        public static double RoundedMinus(this double value, double other)
        {
            return RoundedDouble(value - other);
        }

        public static double RoundedDiv(this double value, double other)
        {
            return RoundedDouble(value / other);
        }

        public static double RoundedDouble(this double value)
        {
            Log.Debug("Value-------------" + Math.Round(value, AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2, MidpointRounding.AwayFromZero));
            return Math.Round(value, AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Uses Math.Round's default to-even midpoint rule, so 0.125 at 2 digits gives 0.12, where
        /// the one-argument overload gives 0.13.
        /// </summary>
        public static double RoundedDouble(this double value, int digits)
        {
            Log.Debug("Value11111-------------" + Math.Round(value, digits, MidpointRounding.AwayFromZero));
            return Math.Round(value, digits);
        }

        /// <summary>
        /// A positive digits value rounds; zero or less cuts at the configured precision instead,
        /// e.g. 1.2 plus 0.057 with 2 places gives 125.7, truncated to 125, so 1.25.
        /// </summary>
        public static double SignificantTruncate(this double value, double other, int digits)
        {
            if (digits > 0)
            {
                return RoundedDouble(value + other, digits);
            }
            else
            {
                double d = Math.Pow(10, AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2);
                return Math.Truncate((value + other) * d) / d;
            }
        }

        public static double RoundedMaxDouble(this double value)
        {
            return Math.Round(value, 8);
        }

        public static string RoundedString(this double value)
        {
            try
            {
                // With a null factory the format is just "F", which uses the invariant culture's
                // default of 2 decimals.
                string format = "F" + AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue;
                return value.ToString(format, CultureInfo.InvariantCulture);
            }
            catch
            {
                return value.ToString("F2", CultureInfo.InvariantCulture);
            }
        }

        public static string RoundedStringWithCurrency(this double value)
        {
            try
            {
                if (ConfigFileResolver.ConfigInfo.Language == Language.Arabic)
                {
                    // Arabic output puts the currency text, reversed character by character, after
                    // the number.
                    return value.RoundedString() + Reverse(ConfigFileResolver.ConfigInfo.Currency);
                }

                // Include currency culture format for India
                if (!string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.CountryCode)
                    && ConfigFileResolver.ConfigInfo.CountryCode.Equals("IN", StringComparison.OrdinalIgnoreCase))
                {
                    // The en-IN culture groups digits in lakhs and crores; only its symbol is
                    // swapped and any whitespace the pattern inserts is removed, e.g. 1234567.5
                    // becomes the currency text followed by 12,34,567.50.
                    var format = "C" + AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue;
                    CultureInfo inInfo = CultureInfo.GetCultureInfo("en-IN");
                    var inIndianCulture = (NumberFormatInfo)inInfo.NumberFormat.Clone();
                    inIndianCulture.CurrencySymbol = ConfigFileResolver.ConfigInfo.Currency;
                    var currency = Regex.Replace(value.ToString(format, inIndianCulture), @"\s", string.Empty);
                    return currency;
                }

                return RoundedStringWithCurrencyInternal(value);
            }
            catch (Exception)
            {
                // Any exception falls back to the plain prefix form.
                return RoundedStringWithCurrencyInternal(value);
            }
        }

        /// <summary>
        /// Unlike RoundedStringWithCurrency, the number is not rounded and is turned to text with
        /// the current culture.
        /// </summary>
        public static string StringWithCurrency(this double value)
        {
            try
            {
                if (ConfigFileResolver.ConfigInfo.Language == Language.Arabic)
                {
                    return value + Reverse(ConfigFileResolver.ConfigInfo.Currency);
                }

                return ConfigFileResolver.ConfigInfo.Currency + value;
            }
            catch (Exception)
            {
                return ConfigFileResolver.ConfigInfo.Currency + value;
            }
        }

        public static string RoundedStringWithCurrencyInternal(double value)
        {
            return ConfigFileResolver.ConfigInfo.Currency + value.RoundedString();
        }

        public static string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        #region Parse Double

        /// <summary>
        /// Parses with the current culture; text that fails, including null, yields 0.
        /// </summary>
        public static double ConvertDouble(this string value)
        {
            double returnVal = 0.00;
            double.TryParse(value, out returnVal);
            return returnVal;
        }

        #endregion Parse Double

        #region Decimals Value
        public static int GetDecimalCount(this double val)
        {
            int i = 0;
            // Counts decimals by rounding at growing precision; 1.25 gives 2. Values that never
            // equal their rounding, such as NaN, stop at 15.
            while (i < 15 && Math.Round(val, i) != val)
            {
                i++;
            }

            return i;
        }

        public static bool IsNumeric(object expression)
        {
            double retNum;
            // Reads with invariant culture and NumberStyles.Any, so thousands separators, a
            // currency symbol or parentheses are accepted; a null object becomes empty text and
            // fails.
            bool isNum = Double.TryParse(Convert.ToString(expression, CultureInfo.InvariantCulture), NumberStyles.Any, NumberFormatInfo.InvariantInfo, out retNum);
            return isNum;
        }

        public static double DoubleDivision(double value, double other)
        {
            // No rounding; a zero divisor gives infinity or NaN under double arithmetic.
            return value / other;
        }

        public static double RoundUpperDouble(this double value)
        {
            return value.RoundUp(AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2);
        }

        public static double RoundUp(this double input, int places)
        {
            // Working in decimal avoids binary error before Ceiling, e.g. 1.231 at 2 places: 123.1
            // rounds up to 124, giving 1.24; negatives move toward zero, -1.239 giving -1.23. NaN,
            // infinity or values past decimal's range throw OverflowException on the cast.
            double multiplier = Math.Pow(10, Convert.ToDouble(places));
            return (double)(Math.Ceiling((decimal)input * (decimal)multiplier) / (decimal)multiplier);
        }
        #endregion
    }
}
