/*
 * Describes a keyboard shortcut as a SQLite row and a JSON object. It holds the modifier flags and
 * key, the text shown for it, the operation and class namespace it belongs to, extension details
 * and an active flag. Each shortcut points at a ShortcutEntry through ShortcutEntryId.
 * ShortcutsList and ShortcutKey are plain holders with no mapping attributes, so Newtonsoft.Json
 * uses their property names as keys.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Shortcut : IShortcut
    {
        /// <summary>
        /// The modifier flags are independent, so Ctrl and Shift can both be true for one shortcut.
        /// </summary>
        [Column("ctrl")]
        [JsonProperty("ctrl")]
        public Boolean Ctrl { get; set; }


        [Column("alt")]
        [JsonProperty("alt")]
        public Boolean Alt { get; set; }


        [Column("shift")]
        [JsonProperty("shift")]
        public Boolean Shift { get; set; }


        [Column("key")]
        [JsonProperty("key")]
        public String Key { get; set; }


        [Column("displayKey")]
        [JsonProperty("displayKey")]
        public String DisplayKey { get; set; }


        /// <summary>
        /// This is the foreign key that SQLiteNetExtensions uses to resolve ShortcutEntry.Shortcut.
        /// </summary>
        [Column("shortcutEntryId")]
        [JsonProperty("shortcutEntryId")]
        [ForeignKey(typeof(ShortcutEntry))]
        public int ShortcutEntryId { get; set; }


        [Column("id")]
        [PrimaryKey, AutoIncrement]
        [JsonProperty("id")]
        public Int64 Id { get; set; }


        [Column("name")]
        [JsonProperty("name")]
        public String Name { get; set; }


        [Column("uniqueKey")]
        [JsonProperty("uniqueKey")]
        public String UniqueKey { get; set; }


        /// <summary>
        /// The column is shortcutGroup but the JSON key is group.
        /// </summary>
        [Column("shortcutGroup")]
        [JsonProperty("group")]
        public String ShortcutGroup { get; set; }


        /// <summary>
        /// The column and JSON key are operation, while the property name is spelled Opearation.
        /// </summary>
        [Column("operation")]
        [JsonProperty("operation")]
        public String Opearation { get; set; }


        [Column("classNameSpace")]
        [JsonProperty("classNameSpace")]
        public String ClassNameSpace { get; set; }


        [Column("isExtension")]
        [JsonProperty("isExtension")]
        public Boolean IsExtension { get; set; }

        [Column("extensionName")]
        [JsonProperty("extensionName")]
        public String ExtensionName { get; set; }

        [Column("extensionModuleName")]
        [JsonProperty("extensionModuleName")]
        public String ExtensionModuleName { get; set; }

        [Column("active")]
        [JsonProperty("active")]
        public Boolean IsActive { get; set; }

    }

    public class ShortcutsList
    {
        public List<Shortcut> ShortcutList { get; set; }
    }

    public class ShortcutKey
    {
        public String Key { get; set; }
        public String Modifiers { get; set; }
    }
}
