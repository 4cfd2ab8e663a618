/*
 * Wraps the JSON array under the key shortcut as a list of Shortcut objects, with no SQLite
 * mapping.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ShortcutDetails : IShortcut<Shortcut>
    {
        [JsonProperty("shortcut")]
        public List<Shortcut> Shortcuts { get; set; }
    }
}
