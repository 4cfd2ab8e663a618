/*
 * Converts between enum values, names, integers and display text. The parsing helpers ignore
 * letter case, and the description helpers read DescriptionAttribute, which also finds
 * LocalizedDescriptionAttribute since it derives from it, so its resource lookup supplies the
 * text. GetDescriptionList applies GetDescription to each value of a sequence.
 */
using System.ComponentModel;
using System.Linq;
using log4net;
using Evvevo.POS.Core.Exceptions;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Evvevo.POS.Core.Helpers
{
    public static class EnumHelper
    {
        /// <summary>
        /// T must be an enum type; Enum.GetValues throws ArgumentException otherwise.
        /// </summary>
        public static IEnumerable<T> GetValues<T>()
            where T : struct
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// Parses to Enum
        /// </summary>
        /// <typeparam name="T">Enum</typeparam>
        /// <param name="value">Value to parse</param>
        /// <returns>Parsed Value</returns>
        public static T ParseEnum<T>(string value)
        {
            // Throws for null, empty or unknown names; numeric text such as "2" parses even when
            // no member has that value.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static TEnum TryParseEnum<TEnum>(string value, TEnum defaultValue)
            where TEnum : struct
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            else
            {
                TEnum checkValue;
                // Enum.TryParse also accepts numeric text, so an undefined number parses to that
                // value instead of returning defaultValue.
                var isParsed = Enum.TryParse(value, true, out checkValue);

                return isParsed ? checkValue : defaultValue;
            }
        }

        /// <summary>
        /// Parses to Enum
        /// </summary>
        /// <typeparam name="T">Enum</typeparam>
        /// <param name="value">Value to parse</param>
        /// <returns>Parsed Value</returns>
        public static T ParseInt<T>(int value)
        {
            // No check is made that the number is a defined member.
            return (T)Enum.ToObject(typeof(T), value);
        }

        #region Description of Enum

        /// <summary>
        /// Gets the description
        /// </summary>
        /// <typeparam name="T">Enum</typeparam>
        /// <param name="e">e object</param>
        /// <returns>Description</returns>
        public static string GetDescription<T>(this T e)
            where T : IConvertible
        {
            // Non-enum IConvertible values such as plain numbers skip the lookup and get null.
            if (e is Enum)
            {
                Type type = e.GetType();
                Array values = System.Enum.GetValues(type);
                // Unboxing each value to int assumes an int-backed enum; other underlying types
                // throw InvalidCastException here.
                foreach (int val in values)
                {
                    if (val == e.ToInt32(CultureInfo.InvariantCulture))
                    {
                        // A matching member without the attribute falls through, so the method
                        // returns null.
                        MemberInfo[] memInfo = type.GetMember(type.GetEnumName(val));
                        System.ComponentModel.DescriptionAttribute descriptionAttribute = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
                        if (descriptionAttribute != null)
                        {
                            return descriptionAttribute.Description;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get description of Enum
        /// </summary>
        /// <param name="enumValue">Enum Value</param>
        /// <returns>String Value</returns>
        public static string GetResourceDescription(this Enum enumValue)
        {
            // The value must name a single member; an undefined number or combined flags gives
            // text with no matching field.
            FieldInfo field = enumValue.GetType().GetField(enumValue.ToString());
            System.ComponentModel.DescriptionAttribute[] attribs = (System.ComponentModel.DescriptionAttribute[])field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), true);
            if (attribs != null && attribs.Length > 0)
            {
                return attribs[0].Description;
            }

            return enumValue.ToString();
        }

        /// <summary>
        /// Gets the description list.
        /// </summary>
        /// <typeparam name="T">Type of object</typeparam>
        /// <param name="values">The object values</param>
        /// <returns>List of enum values with description</returns>
        public static ObservableCollection<string> GetDescriptionList<T>(IEnumerable<T> values)
        where T : IConvertible
        {
            ObservableCollection<string> data = new ObservableCollection<string>();
            string description;
            foreach (T enumValue in values)
            {
                // Values without a description add null entries, keeping the input order.
                description = enumValue.GetDescription();
                data.Add(description);
            }

            return data;
        }

        #endregion Description of Enum
    }
}
