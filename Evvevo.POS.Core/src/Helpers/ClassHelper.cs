/*
 * Reads values off objects by reflection. GetPropValue walks a dotted property path, stepping into
 * the first element of generic collections, and turns a final double or decimal into a string
 * rounded through DoubleHelper.RoundedString; Isdigit decides which types get that rounding.
 * GetPropValueAsString is a single, case-insensitive lookup that returns the value's text, or null
 * when the property is missing.
 */
using Evvevo.POS.Core.Settings;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Evvevo.POS.Core.Helpers
{
    public static class ClassHelper
    {
        public static object GetPropValue(this object obj, string name, object endObj = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            foreach (string tempName in name.Split('.'))
            {
                if (obj == null)
                {
                    return null;
                }

                // A segment equal to the current object's type name is skipped, so "Order.Total"
                // read on an Order object resolves only Total.
                if (obj.GetType().Name == tempName)
                {
                    continue;
                }

                Type type = obj.GetType();
                PropertyInfo info = type.GetProperty(tempName);
                if (info == null)
                {
                    return null;
                }

                obj = info?.GetValue(obj, null);
                if (obj == null)
                {
                    return null;
                }

                type = obj?.GetType();
                // A generic value is replaced by endObj when one is given; otherwise only its
                // first element is kept, and a collection whose items are value types fails the
                // cast and yields null.
                if (type != null && type.IsGenericType && endObj != null)
                {
                    obj = endObj;
                }
                else if (type?.IsGenericType == true)
                {
                    List<object> objList = (obj as IEnumerable<object>)?.ToList();
                    obj = objList?.FirstOrDefault();
                }
            }

            if (obj == null)
            {
                return null;
            }

            if (Isdigit(obj.GetType()))
            {
                obj = DoubleHelper.RoundedString(Convert.ToDouble(obj.ToString()));
            }

            return obj;
        }

        public static bool Isdigit(this Type value)
        {
            TypeCode typeCode = Type.GetTypeCode(value);
            switch (typeCode)
            {
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
            }

            return false;
        }

        public static string GetPropValueAsString(object src, string propName)
        {
            return src.GetType().GetProperty(propName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(src, null)?.ToString();
        }
    }
}
