/*
 * Maps an outlet record to a SQLite row and JSON under matching camelCase names. The record holds
 * the name, type, domain, tax numbers, state code, location and registration types, and ledger
 * code.
 */
using SQLite;
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Outlet: IOutlet
    {
        /// <summary>
        /// The Id property is stored and serialized as code, so table queries and JSON payloads
        /// must use that name rather than id.
        /// </summary>
        [PrimaryKey]
        [Column("code")]
        [JsonProperty("code")]
        public int Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("type")]
        [JsonProperty("type")]

        public string Type { get;  set; }

        [Column("syncTS")]
        [JsonProperty("syncTS")]

        public long SyncTS { get;  set; }

        [Column("domain")]
        [JsonProperty("domain")]
        public string Domain { get; set; }

        [Column("tinNo")]
        [JsonProperty("tinNo")]
        public string TinNo { get; set; }

        [Column("gstNo")]
        [JsonProperty("gstNo")]
        public string GstNo { get; set; }

        /// <summary>
        /// State code, location type and registration type are plain ints, and this class gives no
        /// meaning to their values.
        /// </summary>
        [Column("stateCode")]
        [JsonProperty("stateCode")]
        public int StateCode { get; set; }

        [Column("locationType")]
        [JsonProperty("locationType")]
        public int LocationType { get; set; }

        [Column("registrationType")]
        [JsonProperty("registrationType")]
        public int RegistrationType { get; set; }

        [Column("ledgerCode")]
        [JsonProperty("ledgerCode")]
        public int LedgerCode { get; set; }
    }
}
