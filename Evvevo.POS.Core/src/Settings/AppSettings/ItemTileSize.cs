/*
 * Exposes the ItemTileSizeType values through EnumHelper.GetValues, plus a holder that pairs one
 * such value with a description and an arbitrary content object, both nested in AppSettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Settings
{
    public static partial class AppSettings
    {
    public class ItemTileSize
    {
        public static IEnumerable<ItemTileSizeType> Values { get { return EnumHelper.GetValues<ItemTileSizeType>(); } }
    }

    public class ItemTileSizeTypeItem
    {
        public ItemTileSizeType Name { get; set; }
        public string Description { get; set; }
        public Object Content { get; set; }
    }
    }
}
