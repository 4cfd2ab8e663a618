/*
 * Holds one product information section with its name, position and status, owning a list of field
 * rows through SQLiteNetExtensions.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ProductInformation : IProductInformation<ProductInformationField>
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("position")]
        [JsonProperty("position")]
        public int Position { get; set; }

        /// <summary>
        /// Kept out of the table by the relationship attribute and loaded or saved with
        /// WithChildren calls; with no JsonProperty, Json.NET uses the property name as its key.
        /// </summary>
        [Column("productInformationFields")]
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<ProductInformationField> ProductInformationFields { get; set; }

        [Column("status")]
        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// With no Column attribute it is still stored, under its property name, and every new
        /// instance starts at 1.
        /// </summary>
        public long SerialVersionUID { get; set; } = 1L;
    }
}
