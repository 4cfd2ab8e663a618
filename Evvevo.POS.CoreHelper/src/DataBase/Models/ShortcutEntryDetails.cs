/*
 * Wraps the JSON array under the key shortcutEntry as a list of ShortcutEntry objects; this class
 * declares no SQLite columns.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ShortcutEntryDetails : IShortcutEntryDetails<ShortcutEntry>
    {
        [JsonProperty("shortcutEntry")]
        public List<ShortcutEntry> ShortcutEntry { get; set; }
    }
}
