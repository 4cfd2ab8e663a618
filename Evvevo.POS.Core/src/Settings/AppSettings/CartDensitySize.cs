/*
 * Exposes the CartDensitySizeType values through EnumHelper.GetValues, plus a holder that pairs
 * one such value with a description and an arbitrary content object, both nested in AppSettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Settings
{
    public static partial class AppSettings
    {
    public class CartDensitySize
    {
        public static IEnumerable<CartDensitySizeType> Values { get { return EnumHelper.GetValues<CartDensitySizeType>(); } }
    }

    public class CartDensitySizeTypeItem
    {
        public CartDensitySizeType Name { get; set; }
        public string Description { get; set; }
        public Object Content { get; set; }
    }
    }
}
