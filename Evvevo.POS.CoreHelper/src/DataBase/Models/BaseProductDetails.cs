/*
 * Holds product name, code and version strings in a SQLite row keyed by AutoId, with no JSON
 * mapping declared.
 */
using SQLite;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class BaseProductDetails : IBaseProductDetails
    {
        [PrimaryKey]
        [Column("autoId")]
        public int AutoId { get; set; }

        [Column("webReproterVersion")]
        public string WebReproterVersion { get; set; }

        [Column("productVersion")]
        public string ProductVersion { get; set; }

        [Column("productName")]
        public string ProductName { get; set; }

        [Column("baseProductCode")]
        public string BaseProductCode { get; set; }

        /// <summary>
        /// Because this is marked Ignore, it has no column and is never saved to or loaded from the
        /// table.
        /// </summary>
        [Ignore]
        public long MasterCleanUpTimeStamp { get; set; }
    }
}
