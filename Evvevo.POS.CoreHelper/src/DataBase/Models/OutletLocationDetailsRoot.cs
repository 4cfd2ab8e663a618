/*
 * Models outlet location data. OutletLocationDetails is a row stored in SQLite and read from JSON.
 * OutletLocationDetailsRoot is a paged JSON envelope that wraps a list of those rows together with
 * paging counts. Only the inner type carries column and key mappings.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OutletLocationDetails : IOutletLocationDetails
    {
        /// <summary>
        /// Keyed by the id from the JSON rather than an auto-incremented value, so storing the same
        /// location again targets the same row.
        /// </summary>
        [JsonProperty("id"), Column("id"), PrimaryKey]
        public long Id { get; set; }

        [JsonProperty("name"), Column("name")]
        public string Name { get; set; }

        [JsonProperty("mobile"), Column("mobile")]
        public string Mobile { get; set; }

        [JsonProperty("address"), Column("address")]
        public string Address { get; set; }

        [JsonProperty("city"), Column("city")]
        public string City { get; set; }

        [JsonProperty("email"), Column("email")]
        public string Email { get; set; }

        [JsonProperty("state"), Column("state")]
        public string State { get; set; }

        [JsonProperty("stateCode"), Column("stateCode")]
        public int StateCode { get; set; }

        [JsonProperty("countryName"), Column("countryName")]
        public string CountryName { get; set; }

        [JsonProperty("pin"), Column("pin")]
        public string Pin { get; set; }

        [JsonProperty("syncTS"), Column("syncTS")]
        public long SyncTS { get; set; }

        [JsonProperty("logoUrl"), Column("logoUrl")]
        public string LogoUrl { get; set; }
        [JsonProperty("companyId"), Column("companyId")]
        public long CompanyId { get; set; }

        [JsonProperty("warehouseId"), Column("warehouseId")]
        public long WarehouseId { get; set; }

        [JsonProperty("gstNo"),Column("gstNo")]
        public string GstNo { get; set; }
    }
    public class OutletLocationDetailsRoot
    {

        /// <summary>
        /// Null when the payload has no locationDetails key, so code iterating it needs a null
        /// check first.
        /// </summary>
        [JsonProperty("locationDetails")]
        public List<OutletLocationDetails> LocationDetails { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// The paging keys use snake_case with underscores, unlike the camelCase keys of the
        /// location rows, so these exact names must appear in the payload for the counts to fill;
        /// otherwise they stay 0.
        /// </summary>
        [JsonProperty("total_records")]
        public int TotalRecords { get; set; }

        [JsonProperty("current_page")]
        public int CurrentPage { get; set; }

        [JsonProperty("per_page")]
        public int PerPage { get; set; }

        [JsonProperty("total_pages")]
        public int TotalPages { get; set; }
    }
}
