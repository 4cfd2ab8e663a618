/*
 * Turns an object's properties into a name-to-value dictionary and reads typed values back out of
 * such dictionaries. ToDictionary keeps only properties whose value is a T, and the typed getters
 * for string, bool, double, long and int return empty text, false or 0 when the dictionary is
 * null, the key is missing or the value is null.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Evvevo.POS.Core.Helpers
{
    public static class ObjectToDictionaryHelper
    {
        public static IDictionary<string, object> ToDictionary(this object source)
        {
            return source.ToDictionary<object>();
        }

        public static IDictionary<string, T> ToDictionary<T>(this object source)
        {
            if (source == null)
            {
                return null;
            }

            var dictionary = new Dictionary<string, T>();

            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(source))
            {
                AddPropertyToDictionary<T>(property, source, dictionary);
            }

            return dictionary;
        }

        public static T GetValue<T>(this Dictionary<string, T> source, string key)
        {
            // A missing key gives default(T); a null dictionary throws.
            source.TryGetValue(key, out var value);
            return value;
        }

        public static string GetStringValue<T>(this Dictionary<string, T> source, string key)
        {
            string value = string.Empty;
            if (source != null && source.ContainsKey(key) && source[key] != null)
            {
                value = source[key].ToString();
            }

            return value;
        }

        public static bool GetBoolValue<T>(this Dictionary<string, T> source, string key)
        {
            bool value = false;
            if (source != null && source.ContainsKey(key) && source[key] != null)
            {
                // bool.Parse accepts only True or False in any letter case; other text throws
                // FormatException.
                value = bool.Parse(source[key].ToString());
            }

            return value;
        }

        public static double GetDoubleValue<T>(this Dictionary<string, T> source, string key)
        {
            double value = 0;
            if (source != null && source.ContainsKey(key) && source[key] != null)
            {
                // Unlike the other numeric getters, text that is not a number gives 0 instead of
                // throwing.
                value = DoubleHelper.ConvertDouble(source[key].ToString());
            }

            return value;
        }

        public static long GetLongValue<T>(this Dictionary<string, T> source, string key)
        {
            long value = 0;
            if (source != null && source.ContainsKey(key) && source[key] != null)
            {
                // Parsed with the current culture; non-numeric or out-of-range text throws.
                value = long.Parse(source[key].ToString());
            }

            return value;
        }

        public static int GetIntValue<T>(this Dictionary<string, T> source, string key)
        {
            int value = 0;
            if (source != null && source.ContainsKey(key) && source[key] != null)
            {
                // Same rules as GetLongValue but within int's range; larger values throw
                // OverflowException.
                value = int.Parse(source[key].ToString());
            }

            return value;
        }

        private static void AddPropertyToDictionary<T>(PropertyDescriptor property, object source, Dictionary<string, T> dictionary)
        {
            object value = property.GetValue(source);
            // A null value is never a T, so null properties are left out; with T as object every
            // non-null value is kept.
            if (IsOfType<T>(value))
            {
                dictionary.Add(property.Name, (T)value);
            }
        }

        private static bool IsOfType<T>(object value)
        {
            return value is T;
        }
    }
}
