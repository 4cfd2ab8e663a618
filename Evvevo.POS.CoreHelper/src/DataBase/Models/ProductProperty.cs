/*
 * Holds per-product state that lives only in memory. Every property is marked both JsonIgnore and
 * Ignore, so none of it is serialized or given a SQLite column. It mixes cart flags, a disease
 * selection, display text, WPF Visibility values and tax split results, and it depends on
 * System.Windows for the Visibility type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using System.Collections.Generic;
using System.Windows;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class ProductProperty
    {
        [JsonIgnore,Ignore]
        public bool IsFreeQuantityApplied { get; set; }

        [JsonIgnore, Ignore]
        public bool ShowMoreDetailsButton { get; set; }

        [JsonIgnore, Ignore]
        public bool IsShouldRefreshTaxCalculation { get; set; }

        [JsonIgnore, Ignore]
        public bool DiscountRestrictionIfPriceLevelApplied { get; set; }

        [JsonIgnore, Ignore]
        public long DiseasePk { get; set; }

        [JsonIgnore, Ignore]
        public string DiseaseName { get; set; }

        [JsonIgnore, Ignore]
        public bool ShowWeighingMachineConfigured { get; set; }

        [JsonIgnore, Ignore]
        public bool IsChecked { get; set; }

        [JsonIgnore, Ignore]
        public string SalesOrderNo { get; set; }

        [JsonIgnore, Ignore]
        public string SubProductsCount { get; set; }

        /// <summary>
        /// The only property with an explicit initial value, true. The other bools start false, and
        /// the strings, dictionaries and PriceList start null.
        /// </summary>
        [JsonIgnore, Ignore]
        public bool IsEnableFreeQuantity { get; set; } = true;

        [JsonIgnore, Ignore]
        public string MedicalItemShortName { get; set; }

        /// <summary>
        /// default(Visibility) is Visible, so each Visibility property here starts as Visible until
        /// it is set to Hidden or Collapsed.
        /// </summary>
        [JsonIgnore, Ignore]
        public Visibility MedicalItemVisibility { get; set; }

        [JsonIgnore, Ignore]
        public string SalesCartProductDetailsContent { get; set; }

        [JsonIgnore, Ignore]
        public Visibility SalesCartProductDetailsVisibility { get; set; }

        [JsonIgnore, Ignore]
        public Visibility BarcodeVisiblity { get; set; }

        [JsonIgnore, Ignore]
        public Visibility MeterVisibility { get; set; }

        [JsonIgnore, Ignore]
        public string MeterContent { get; set; }

        [JsonIgnore, Ignore]
        public string SalesCartContent { get; set; }

        [JsonIgnore, Ignore]
        public bool IsCartLevelPriceListApplied { get; set; }

        [JsonIgnore, Ignore]
        public Visibility SalesCartContentVisiblity { get; set; }

        [JsonIgnore, Ignore]
        public PriceLevel PriceList { get; set; }

        /// <summary>
        /// Null until assigned, so readers need a null check before looking up a key.
        /// </summary>
        [JsonIgnore, Ignore]
        public Dictionary<string, double> TaxSplitUpResult { get; set; }

        [JsonIgnore, Ignore]
        public List<Dictionary<string, double>> ModifierTaxSplitUpResult { get; set; }
    }
}
