/*
 * Stores a named shortcut entry as a SQLite row and a JSON object, with global and extension flags
 * and the Shortcut bound to it.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ShortcutEntry : IShortcutEntry
    {

        /// <summary>
        /// SQLite auto-increments this id on insert, and it becomes the value that
        /// Shortcut.ShortcutEntryId points to.
        /// </summary>
        [PrimaryKey]
        [Column("id"), JsonProperty("id"), AutoIncrement]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// This one-to-one link is resolved through the foreign key on Shortcut. With
        /// CascadeOperation.All, SQLiteNetExtensions saves, loads and deletes that shortcut
        /// together with this entry.
        /// </summary>
        [Column("shortcut")]
        [JsonProperty("shortcut")]
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Shortcut Shortcut { get; set; }


        [Column("classNameSpace")]
        [JsonProperty("classNameSpace")]
        public string ClassNameSpace { get; set; }

        [Column("isGlobal")]
        [JsonProperty("isGlobal")]
        public bool IsGlobal { get; set; }

        [Column("isExtension")]
        [JsonProperty("isExtension")]
        public bool IsExtension { get; set; }

        [Column("extensionName")]
        [JsonProperty("extensionName")]
        public string ExtensionName { get; set; }

        [Column("extensionModuleName")]
        [JsonProperty("extensionModuleName")]
        public string ExtensionModuleName { get; set; }

    }
}
