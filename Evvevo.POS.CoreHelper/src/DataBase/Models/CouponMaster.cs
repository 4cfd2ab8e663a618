/*
 * Describes a coupon, in SQLite and JSON, together with its list of denominations.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using SQLite;

using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class CouponMaster : Evvevo.POS.Core.Domain.Interfaces.ICouponMaster<CouponDenomination>
    {
        [PrimaryKey, Column("id"), JsonProperty("id")]
        public int Id { get; set; }

        [Column("description"), JsonProperty("description")]
        public string Description { get; set; }

        [Column("status"), JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// The relationship attribute keeps this list out of the table's columns. It is filled,
        /// saved and deleted with the master only through the SQLiteNetExtensions WithChildren
        /// calls, so a plain Get leaves it empty.
        /// </summary>
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [Column("denominations"), JsonProperty("denominations")]
        public List<CouponDenomination> Denominations { get; set; }
    }
}
