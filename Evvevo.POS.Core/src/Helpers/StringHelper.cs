/*
 * Collects string extensions for case conversion, numeric checks, hashing and formatting.
 * CheckDigits and CheckWholeValue validate typed numbers against the configured RoundOffValue and
 * a maximum, and the helpers differ in culture: ToInt and IsNumeric read with the current culture
 * while PopulateVariables formats with invariant culture.
 */
using Evvevo.POS.Core.Exceptions;
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Evvevo.POS.Core.Settings;
using log4net;
using System.Linq;

namespace Evvevo.POS.Core.Helpers
{
    public static class StringHelper
    {
        public static string ConvertLower(this string value)
        {
            // Null or empty input gives empty text; the invariant culture avoids culture-specific
            // case rules.
            return string.IsNullOrEmpty(value) ? string.Empty : value.ToLower(CultureInfo.InvariantCulture);
        }

        public static string ConvertUpper(this string value)
        {
            return string.IsNullOrEmpty(value) ? string.Empty : value.ToUpper(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Index of the last Environment.NewLine, or of the last bare line feed when there is
        /// none; -1 when the text holds neither.
        /// </summary>
        public static int LastLineBreakIndex(this string value)
        {
            int index = value.LastIndexOf(Environment.NewLine, StringComparison.Ordinal);
            return index >= 0 ? index : value.LastIndexOf('\n');
        }

        /// <summary>
        /// this function will check for number of decimals a string contains and compares with the 
        /// decimal places set 
        /// </summary>
        /// <param name="value">input string</param>
        /// <returns>true if decimals are within bounds</returns>
        public static bool CheckDigits(this string value, bool isManual = false, int decimalValue = 0)
        {
            // Non-manual calls use the configured RoundOffValue, or 0 when ConfigurationFactory is
            // null, so any fraction then fails.
            decimalValue = isManual == false ? AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0 : decimalValue;

            if (!string.IsNullOrEmpty(value) && value.Contains("."))
            {
                string[] valArray;
                // Only the part after the first dot is checked: with 2 places "1.25" and "12."
                // pass while "1.234" fails.
                valArray = value.Split('.');
                string restVal;
                restVal = valArray[1];
                if (restVal.Length == 0)
                {
                    return true;
                }
                else if (restVal.Length <= decimalValue && restVal.Length != 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Check whole value is within range
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="maxValue">Maximum Value</param>
        /// <returns>true if Value is within range else false</returns>
        public static bool CheckWholeValue(this string value, int maxValue)
        {
            // The bound is exclusive, so a value equal to maxValue fails.
            if (IntHelper.ConvertLong(value) < maxValue)
            {
                return true;
            }

            return false;
        }

        public static int ToInt(this string value, int defaultValue=0)
        {
            int number = 0;
            try
            {
                // Null, non-numeric or overflowing text is logged and replaced by defaultValue.
                number = int.Parse(value, CultureInfo.CurrentCulture);
            }
            catch(Exception ex)
            {
                Log.Error(ex);
                number = defaultValue;
            }

            return number;
        }

        public static string ConvertStringtoMD5(this string strword)
        {
            MD5 md5 = MD5.Create();
            // ASCII encoding turns each non-ASCII character into '?' before hashing; the 16-byte
            // hash is written as 32 lowercase hex digits.
            byte[] inputBytes = ASCIIEncoding.ASCII.GetBytes(Convert.ToString(strword));
            byte[] hash = md5.ComputeHash(inputBytes);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }

            return sb.ToString();
        }

        public static string Pluralize(this string value, int count = 0)
        {
            // Only a count of exactly 1 keeps the word; the default 0 and any other count append
            // s, e.g. item becomes items.
            if (count == 1)
            {
                return value;
            }
            else
            {
                return value + "s";
            }
        }

        public static bool Contains(this string sourceString, string checkString, StringComparison stringComparison)
        {
            if (string.IsNullOrEmpty(sourceString))
            {
                return false;
            }

            return sourceString.IndexOf(checkString, stringComparison) >= 0;
        }

        public static bool IsNumeric(this string source)
        {
            var isValid = false;

            // A null string converts to 0 without throwing, so null counts as numeric.
            try
            {
                // Any text the current culture reads as a double passes.
                Convert.ToDouble(source);
                isValid = true;
            }
            catch
            {
                isValid = false;
            }

            return isValid;
        }

        public static string PopulateVariables(this string mystring, params object[] args)
        {
            // Placeholders use {0}-style indexes; braces that don't match the arguments throw
            // FormatException.
            return string.Format(CultureInfo.InvariantCulture, mystring, args);
        }
    }
}
