/*
 * Holds the organization's identity, address, tax registration, bill print text and plan settings.
 * It is one sqlite-net row and also the JSON shape Newtonsoft reads and writes. Nearly every
 * property uses the same name for its column and its JSON key. TaxId's JSON key differs in case
 * from its column, and RegType and BillPreFix carry keys that differ from their property names.
 * The only behavior is a default of true for IsUTGST. Date-like fields stay plain strings, so no
 * parsing or formatting happens here.
 */
using SQLite;
using Newtonsoft.Json;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class Organization : IOrganization
    {
        /// <summary>
        /// The primary key. A plain insert of a second organization with the same Id is rejected,
        /// while insert-or-replace overwrites the stored row.
        /// </summary>
        [SQLite.Column("id"), Newtonsoft.Json.JsonProperty("id")]
        [SQLite.PrimaryKey]
        public long Id { get; set; }

        [SQLite.Column("name"), Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; }

        [SQLite.Column("mobile"), Newtonsoft.Json.JsonProperty("mobile")]
        public string Mobile { get; set; }

        [SQLite.Column("email"), Newtonsoft.Json.JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Kept as a string, like FinancialYearEnd and CalamityCessStartDate. Neither DateFormat
        /// nor any parsing is applied in this class, so the text keeps whatever format the source
        /// supplied.
        /// </summary>
        [SQLite.Column("financialYearStart"), Newtonsoft.Json.JsonProperty("financialYearStart")]
        public string FinancialYearStart { get; set; }

        [SQLite.Column("financialYearEnd"), Newtonsoft.Json.JsonProperty("financialYearEnd")]
        public string FinancialYearEnd { get; set; }

        [SQLite.Column("currencySymbol"), Newtonsoft.Json.JsonProperty("currencySymbol")]
        public string CurrencySymbol { get; set; }

        [SQLite.Column("address"), Newtonsoft.Json.JsonProperty("address")]
        public string Address { get; set; }

        [SQLite.Column("countryName"), Newtonsoft.Json.JsonProperty("countryName")]
        public string CountryName { get; set; }

        [SQLite.Column("state"), Newtonsoft.Json.JsonProperty("state")]
        public string State { get; set; }

        /// <summary>
        /// An int that stays 0 when the payload omits stateCode.
        /// </summary>
        [SQLite.Column("stateCode"), Newtonsoft.Json.JsonProperty("stateCode")]
        public int StateCode { get; set; }
        [SQLite.Column("city"), Newtonsoft.Json.JsonProperty("city")]
        public string City { get; set; }

        [SQLite.Column("pin"), Newtonsoft.Json.JsonProperty("pin")]
        public string Pin { get; set; }

        [SQLite.Column("fax"), Newtonsoft.Json.JsonProperty("fax")]
        public string Fax { get; set; }

        [SQLite.Column("companyId"), Newtonsoft.Json.JsonProperty("companyId")]
        public string CompanyId { get; set; }

        /// <summary>
        /// The JSON key is "TaxId" while the column is "taxId". Newtonsoft writes "TaxId", and on
        /// input it also accepts "taxId" because its property matching falls back to a
        /// case-insensitive compare.
        /// </summary>
        [SQLite.Column("taxId"), Newtonsoft.Json.JsonProperty("TaxId")]
        public string TaxId { get; set; }

        [SQLite.Column("web"), Newtonsoft.Json.JsonProperty("web")]
        public string Web { get; set; }

        [SQLite.Column("cstNo"), Newtonsoft.Json.JsonProperty("cstNo")]
        public string CstNo { get; set; }

        [SQLite.Column("drugNo"), Newtonsoft.Json.JsonProperty("drugNo")]
        public string DrugNo { get; set; }

        [SQLite.Column("addDrugNo"), Newtonsoft.Json.JsonProperty("addDrugNo")]
        public string AddDrugNo { get; set; }

        [SQLite.Column("billPrintMsg"), Newtonsoft.Json.JsonProperty("billPrintMsg")]
        public string BillPrintMsg { get; set; }

        [SQLite.Column("addBillPrintMsg"), Newtonsoft.Json.JsonProperty("addBillPrintMsg")]
        public string AddBillPrintMsg { get; set; }

        [SQLite.Column("narration"), Newtonsoft.Json.JsonProperty("narration")]
        public string Narration { get; set; }

        [SQLite.Column("addNarration"), Newtonsoft.Json.JsonProperty("addNarration")]
        public string AddNarration { get; set; }

        [SQLite.Column("cinNo"), Newtonsoft.Json.JsonProperty("cinNo")]
        public string CinNo { get; set; }
        [SQLite.Column("taxType"), Newtonsoft.Json.JsonProperty("taxType")]
        public string TaxType { get; set; }

        [SQLite.Column("gstNo"), Newtonsoft.Json.JsonProperty("gstNo")]
        public string GstNo { get; set; }

        [SQLite.Column("companyCode"), Newtonsoft.Json.JsonProperty("companyCode")]
        public string CompanyCode { get; set; }

        [SQLite.Column("verticalName"), Newtonsoft.Json.JsonProperty("verticalName")]
        public string VerticalName { get; set; }

        [SQLite.Column("verticalId"), Newtonsoft.Json.JsonProperty("verticalId")]
        public int VerticalId { get; set; }

        [SQLite.Column("syncTS"), Newtonsoft.Json.JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        /// <summary>
        /// The true default holds for newly constructed objects and for JSON that omits isUTGST,
        /// because Newtonsoft assigns only the fields present. A row read from SQLite takes its
        /// stored column value instead.
        /// </summary>
        [SQLite.Column("isUTGST"), Newtonsoft.Json.JsonProperty("isUTGST")]
        public bool IsUTGST { get; set; } = true;

        [SQLite.Column("calamityCessStartDate"), Newtonsoft.Json.JsonProperty("calamityCessStartDate")]
        public string CalamityCessStartDate { get; set; }

        [SQLite.Column("serviceAuthKey"), Newtonsoft.Json.JsonProperty("serviceAuthKey")]
        public string ServiceAuthKey { get; set; }

        /// <summary>
        /// The property is named RegType, but the column and JSON key are gstRegType. Newtonsoft
        /// writes the enum as its numeric value unless a string enum converter is configured.
        /// sqlite-net stores enums as integers unless the enum is marked to store as text.
        /// </summary>
        [SQLite.Column("gstRegType"), Newtonsoft.Json.JsonProperty("gstRegType")]
        public RegType RegType { get; set; }

        /// <summary>
        /// The property is spelled BillPreFix, but the column and JSON key are billPrefix, so code
        /// and payloads use different spellings.
        /// </summary>
        [SQLite.Column("billPrefix"), Newtonsoft.Json.JsonProperty("billPrefix")]
        public string BillPreFix { get; set; }

        [SQLite.Column("address2"), Newtonsoft.Json.JsonProperty("address2")]
        public string Address2 { get; set; }
        [SQLite.Column("dateFormat"), Newtonsoft.Json.JsonProperty("dateFormat")]
        public string DateFormat { get; set; }
        [SQLite.Column("planName"), Newtonsoft.Json.JsonProperty("planName")]
        public string PlanName { get; set; }

        /// <summary>
        /// A bool that is false when the payload omits isInvoiceRestricted.
        /// </summary>
        [SQLite.Column("isInvoiceRestricted"), Newtonsoft.Json.JsonProperty("isInvoiceRestricted")]
        public bool IsInvoiceRestricted { get; set; }
    }
}
