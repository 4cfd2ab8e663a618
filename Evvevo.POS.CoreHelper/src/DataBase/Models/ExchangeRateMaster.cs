/*
 * Holds one exchange rate for a currency, over a start date and a validity date, in SQLite and
 * JSON.
 */
using SQLite;

using Newtonsoft.Json;

using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class ExchangeRateMaster : Evvevo.POS.Core.Domain.Interfaces.IExchangeRateMaster
    {
        [Column("id"), PrimaryKey, JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// BaseCurrencyId has no ForeignKey attribute, so only CurrencyId links a rate to a
        /// CurrencyMaster.
        /// </summary>
        [Column("baseCurrencyId"), JsonProperty("baseCurrencyId")]
        public long BaseCurrencyId { get; set; }

        /// <summary>
        /// CurrencyMaster.ExchangeRateMasters is built by matching this value against the
        /// currency's Id.
        /// </summary>
        [Column("currencyId"), JsonProperty("currencyId"), ForeignKey(typeof(CurrencyMaster))]
        public long CurrencyId { get; set; }

        [Column("exchangeRate"), JsonProperty("exchangeRate")]
        public double ExchangeRate { get; set; }

        [Column("companyId"), JsonProperty("companyId")]
        public long CompanyId { get; set; }

        [Column("validUpTo"), JsonProperty("validUpTo")]
        public System.DateTimeOffset ValidUpTo { get; set; }

        [Column("startDate"), JsonProperty("startDate")]
        public System.DateTimeOffset StartDate { get; set; }
    }
}
