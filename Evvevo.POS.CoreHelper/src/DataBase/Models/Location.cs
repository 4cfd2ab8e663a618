/*
 * Describes one outlet location: contact, address, tax registration and billing settings, plus
 * links to a registration record and a parent location. Every property is both a SQLite column and
 * a JSON key of the same name, so a JSON payload can be deserialized and inserted straight into
 * the table. Nullable ints stay NULL in the row and null in JSON when the value is absent, while
 * non-nullable numbers and bools fall back to 0 or false.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Location : ILocation
    {

        /// <summary>
        /// Not auto-incremented, so the id must arrive already set; a plain insert of an id already
        /// in the table fails, while an insert-or-replace overwrites the existing row.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public long Id { get; set; }

        [Column("name")]
        [JsonProperty("name")]
        public string Name { get; set; }

        [Column("mobile")]
        [JsonProperty("mobile")]
        public string Mobile { get; set; }

        [Column("currencySymbol")]
        [JsonProperty("currencySymbol")]
        public string CurrencySymbol { get; set; }

        [Column("address")]
        [JsonProperty("address")]
        public string Address { get; set; }

        [Column("countryName")]
        [JsonProperty("countryName")]
        public string CountryName { get; set; }

        [Column("state")]
        [JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// Nullable so a missing state code is kept as NULL instead of being read as 0.
        /// </summary>
        [Column("stateCode")]
        [JsonProperty("stateCode")]
        public int? StateCode { get; set; }

        [Column("city")]
        [JsonProperty("city")]
        public string City { get; set; }

        [Column("pin")]
        [JsonProperty("pin")]
        public string Pin { get; set; }

        [Column("taxId")]
        [JsonProperty("taxId")]
        public string TaxId { get; set; }

        [Column("cstNo")]
        [JsonProperty("cstNo")]
        public string CstNo { get; set; }

        [Column("gstNo")]
        [JsonProperty("gstNo")]
        public string GstNo { get; set; }

        [Column("localLang")]
        [JsonProperty("localLang")]
        public string LocalLang { get; set; }

        [Column("email")]
        [JsonProperty("email")]
        public string Email { get; set; }

        [Column("companyId")]
        [JsonProperty("companyId")]
        public string CompanyId { get; set; }

        /// <summary>
        /// Plain long; its meaning and unit are set by whatever code writes it, not by this class.
        /// </summary>
        [Column("syncTS")]
        [JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [Column("taxType")]
        [JsonProperty("taxType")]
        public string TaxType { get; set; }

        [Column("outletType")]
        [JsonProperty("outletType")]
        public int? OutletType { get; set; }

        [Column("gstType")]
        [JsonProperty("gstType")]
        public int? GstType { get; set; }

        [Column("erpCode")]
        [JsonProperty("erpCode")]
        public string ErpCode { get; set; }

        /// <summary>
        /// Marks the RegistrationData this location belongs to for SQLiteNetExtensions relationship
        /// operations.
        /// </summary>
        [ForeignKey(typeof(RegistrationData))]
        [Column("registerId")]
        [JsonProperty("registerId")]
        public int RegisterId { get; set; }

        /// <summary>
        /// Non-nullable int, so a location with no parent is stored as 0.
        /// </summary>
        [Column("parentLocation")]
        [JsonProperty("parentLocation")]
        public int ParentLocation { get; set; }

        [Column("isUTGST")]
        [JsonProperty("isUTGST")]
        public bool IsUTGST { get; set; }

        /// <summary>
        /// Enum column; with default settings both SQLite and Json.NET store it as its underlying
        /// number.
        /// </summary>
        [Column("gstRegType")]
        [JsonProperty("gstRegType")]
        public RegType GstRegType { get; set; }

        [Column("billPrefix")]
        [JsonProperty("billPrefix")]
        public string BillPrefix { get; set; }

        [Column("unicodeCompanyName")]
        [JsonProperty("unicodeCompanyName")]
        public string UnicodeCompanyName { get; set; }

        /// <summary>
        /// Separate from Id, which is the table key; both are longs and nothing here ties one to
        /// the other.
        /// </summary>
        [Column("outletId")]
        [JsonProperty("outletId")]
        public long OutletId { get; set; }

        [Column("dealerCode")]
        [JsonProperty("dealerCode")]
        public string DealerCode { get; set; }
    }
}
