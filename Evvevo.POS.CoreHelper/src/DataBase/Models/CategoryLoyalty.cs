/*
 * Defines the tables and JSON shapes for loyalty programs. A LoyaltyProgram row owns four child
 * lists: earning slabs, calculation slabs, per-item rules and per-category rules. Each child
 * points back to its program through a LoyaltyId foreign key. SQLiteNetExtensions uses those keys
 * and the OneToMany attributes to insert, update and delete a program together with its children
 * when the with-children operations are called. Plain sqlite-net calls touch only one table. The
 * two map classes pair a category or an item with loyalty amounts and points, and they declare no
 * primary key.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// A per-category earning rule. It appears in a program's CategoryWiseLoyalty list only when
    /// LoyaltyId equals that program's Id and children are loaded.
    /// </summary>
    public class CategoryLoyaltyMaster : ICategoryLoyaltyMaster
    {
        [SQLite.Column("id"), Newtonsoft.Json.JsonProperty("id")]
        [PrimaryKey]
        public long Id { get; set; }
        
        [SQLite.Column("loyaltyId"), Newtonsoft.Json.JsonProperty("loyaltyId")]
        [ForeignKey(typeof(LoyaltyProgram))]
        public long LoyaltyId { get; set; }

        [SQLite.Column("syncTS"), Newtonsoft.Json.JsonProperty("syncTS")]
        public long SyncTS { get; set; }

        [SQLite.Column("quantity"), Newtonsoft.Json.JsonProperty("quantity")]
        public double Quantity { get; set; }
        [SQLite.Column("points"), Newtonsoft.Json.JsonProperty("points")]
        public long Points { get; set; }
        [SQLite.Column("mainCategoryCode"), Newtonsoft.Json.JsonProperty("mainCategoryCode")]
        public long MainCategoryCode { get; set; }
        /// <summary>
        /// CategoryCode is a double while MainCategoryCode is a long, so matching it against
        /// integer category codes goes through a numeric conversion.
        /// </summary>
        [SQLite.Column("categoryCode"), Newtonsoft.Json.JsonProperty("categoryCode")]
        public double CategoryCode { get; set; }
        [SQLite.Column("amount"), Newtonsoft.Json.JsonProperty("amount")]
        public double Amount { get; set; }
        /// <summary>
        /// This is an int here, but the same-named field in CategoryWiseLoyaltyMap is a double.
        /// </summary>
        [SQLite.Column("accumulatePoints"), Newtonsoft.Json.JsonProperty("accumulatePoints")]
        public int AccumulatePoints { get; set; }
    }

    /// <summary>
    /// No primary key is declared, so sqlite-net can insert and query these rows but cannot update
    /// or delete one by object.
    /// </summary>
    public class CategoryWiseLoyaltyMap
    {
        [SQLite.Column("categoryCode"), Newtonsoft.Json.JsonProperty("categoryCode")]
        public double CategoryCode { get; set; }
        [SQLite.Column("loyaltyAmount"), Newtonsoft.Json.JsonProperty("loyaltyAmount")]
        public double LoyaltyAmount { get; set; }
        [SQLite.Column("itemAmount"), Newtonsoft.Json.JsonProperty("itemAmount")]
        public double ItemAmount { get; set; }
        [SQLite.Column("accumulatePoints"), Newtonsoft.Json.JsonProperty("accumulatePoints")]
        public double AccumulatePoints { get; set; }
        [SQLite.Column("loyaltyPoints"), Newtonsoft.Json.JsonProperty("loyaltyPoints")]
        public long LoyaltyPoints { get; set; }
    }
    /// <summary>
    /// The root of the cascade. Its Id is the value every child stores in LoyaltyId.
    /// </summary>
    public class LoyaltyProgram : ILoyaltyProgram<LoyaltySlabDetail, LoyaltyCalculationSlabDetail, ItemLoyaltyMaster, CategoryLoyaltyMaster>
    {
        [SQLite.Column("id"), Newtonsoft.Json.JsonProperty("id")]
        [PrimaryKey]
        public long Id { get; set; }
        [SQLite.Column("loyaltyName"), Newtonsoft.Json.JsonProperty("loyaltyName")]
        public string LoyaltyName { get; set; }
        [SQLite.Column("startDate"), Newtonsoft.Json.JsonProperty("startDate")]
        public string StartDate { get; set; }
        [SQLite.Column("toDate"), Newtonsoft.Json.JsonProperty("toDate")]
        public string ToDate { get; set; }
        [SQLite.Column("type"), Newtonsoft.Json.JsonProperty("type")]
        public string Type { get; set; }
        [SQLite.Column("isActive"), Newtonsoft.Json.JsonProperty("isActive")]
        public bool IsActive { get; set; }
        [SQLite.Column("isAmountBased"), Newtonsoft.Json.JsonProperty("isAmountBased")]
        public bool IsAmountBased { get; set; }
        [SQLite.Column("syncTS"), Newtonsoft.Json.JsonProperty("syncTS")]
        public long SyncTS { get; set; }
        [SQLite.Column("minimumRedeemPoint"), Newtonsoft.Json.JsonProperty("minimumRedeemPoint")]
        public double MinimumRedeemPoint { get; set; }
        /// <summary>
        /// The OneToMany attribute keeps this list out of the program's own table; the slabs live
        /// in their own table and only the JSON key matters here. Inserting or updating with
        /// children also writes every slab in the list, and a recursive delete removes them. After
        /// a plain read without loading children, the list stays null.
        /// </summary>
        [SQLite.Column("slabDetails"), Newtonsoft.Json.JsonProperty("slabDetails")]
        [OneToMany(CascadeOperations = CascadeOperation.CascadeInsert | CascadeOperation.CascadeUpdate | CascadeOperation.CascadeDelete )]
        public List<LoyaltySlabDetail> SlabDetails { get; set; }

        /// <summary>
        /// Cascades the same way as SlabDetails. The JSON key is calcSlabDetails rather than the
        /// property name, so a payload must use that key for the list to be filled.
        /// </summary>
        [SQLite.Column("calcSlabDetails"), Newtonsoft.Json.JsonProperty("calcSlabDetails")]
        [OneToMany(CascadeOperations = CascadeOperation.CascadeInsert | CascadeOperation.CascadeUpdate | CascadeOperation.CascadeDelete)]
        public List<LoyaltyCalculationSlabDetail> CalculateSlabDetails { get; set; }

        /// <summary>
        /// Filled from the JSON key itemLoyaltyMast, and from ItemLoyaltyMaster rows whose
        /// LoyaltyId matches when children are loaded.
        /// </summary>
        [SQLite.Column("itemLoyaltyMast"), Newtonsoft.Json.JsonProperty("itemLoyaltyMast")]
        [OneToMany(CascadeOperations = CascadeOperation.CascadeInsert | CascadeOperation.CascadeUpdate | CascadeOperation.CascadeDelete)]
        public List<ItemLoyaltyMaster> ItemWiseLoyalty { get; set; }

        /// <summary>
        /// Filled from the JSON key categoryLoyaltyMast, with the same cascade rules as the other
        /// child lists.
        /// </summary>
        [SQLite.Column("categoryLoyaltyMast"), Newtonsoft.Json.JsonProperty("categoryLoyaltyMast")]
        [OneToMany(CascadeOperations = CascadeOperation.CascadeInsert | CascadeOperation.CascadeUpdate | CascadeOperation.CascadeDelete)]
        public List<CategoryLoyaltyMaster> CategoryWiseLoyalty { get; set; }
    }

    /// <summary>
    /// A calculation slab row. It links to its program like the other children, but its key
    /// property is named PrimaryKey and maps to the id column.
    /// </summary>
    public class LoyaltyCalculationSlabDetail : ILoyaltyCalculationSlabDetail
    {
        [SQLite.Column("loyaltyId"), Newtonsoft.Json.JsonProperty("loyaltyId")]
        [ForeignKey(typeof(LoyaltyProgram))]
        public long LoyaltyId { get; set; }

        [SQLite.Column("slabNo"), Newtonsoft.Json.JsonProperty("slabNo")]
        public long SlabNo { get; set; }

        [SQLite.Column("isActive"), Newtonsoft.Json.JsonProperty("isActive")]
        public bool IsActive { get; set; }
        [SQLite.Column("isAmountBased"), Newtonsoft.Json.JsonProperty("isAmountBased")]
        public bool IsAmountBased { get; set; }
        /// <summary>
        /// StartAmount and EndAmount bound the slab, and IsAmountBased travels with each slab as
        /// well as with the program.
        /// </summary>
        [SQLite.Column("startAmount"), Newtonsoft.Json.JsonProperty("startAmount")]
        public double StartAmount { get; set; }
        [SQLite.Column("endAmount"), Newtonsoft.Json.JsonProperty("endAmount")]
        public double EndAmount { get; set; }
        [SQLite.Column("prevLevelPoint"), Newtonsoft.Json.JsonProperty("prevLevelPoint")]
        public double PrevLevelPoint { get; set; }
        [SQLite.Column("completeDecimalPoints"), Newtonsoft.Json.JsonProperty("completeDecimalPoints")]
        public int CompleteDecimalPoints { get; set; }
        [SQLite.Column("levelValue"), Newtonsoft.Json.JsonProperty("levelValue")]
        public double LevelValue { get; set; }
        [SQLite.Column("equivPoint"), Newtonsoft.Json.JsonProperty("equivPoint")]
        public double EquivPoint { get; set; }
        /// <summary>
        /// This has a SQLite column name but no JSON name, so Newtonsoft reads and writes it under
        /// "PrimaryKey". An "id" field in a payload does not fill it, and it stays 0 unless the
        /// payload has a PrimaryKey field.
        /// </summary>
        [SQLite.Column("id")]
        [PrimaryKey]
        public long PrimaryKey { get; set; }
    }

    /// <summary>
    /// A per-item earning rule, linked to its program through LoyaltyId like CategoryLoyaltyMaster.
    /// Here ItemId is a long.
    /// </summary>
    public class ItemLoyaltyMaster : IItemLoyaltyMaster
    {
        [SQLite.Column("id"), Newtonsoft.Json.JsonProperty("id")]
        [PrimaryKey]
        public long Id { get; set; }
        [SQLite.Column("loyaltyId"), Newtonsoft.Json.JsonProperty("loyaltyId")]
        [ForeignKey(typeof(LoyaltyProgram))]
        public long LoyaltyId { get; set; }

        [SQLite.Column("syncTS"), Newtonsoft.Json.JsonProperty("syncTS")]
        public long SyncTS { get; set; }
        [SQLite.Column("itemId"), Newtonsoft.Json.JsonProperty("itemId")]
        public long ItemId { get; set; }
        [SQLite.Column("quantity"), Newtonsoft.Json.JsonProperty("quantity")]
        public double Quantity { get; set; }
        [SQLite.Column("points"), Newtonsoft.Json.JsonProperty("points")]
        public long Points { get; set; }
    }

    /// <summary>
    /// Like CategoryWiseLoyaltyMap, this declares no primary key, so rows cannot be updated or
    /// deleted by object.
    /// </summary>
    public class ItemWiseLoyaltyMap
    {
        /// <summary>
        /// ItemId is a double here, unlike the long ItemLoyaltyMaster.ItemId. A long converts
        /// implicitly, and it converts exactly only up to 2^53.
        /// </summary>
        [SQLite.Column("itemId"), Newtonsoft.Json.JsonProperty("itemId")]
        public double ItemId { get; set; }
        [SQLite.Column("loyaltyCode"), Newtonsoft.Json.JsonProperty("loyaltyCode")]
        public long LoyaltyCode { get; set; }
        [SQLite.Column("loyaltyQty"), Newtonsoft.Json.JsonProperty("loyaltyQty")]
        public double LoyaltyQty { get; set; }
        [SQLite.Column("itemQty"), Newtonsoft.Json.JsonProperty("itemQty")]
        public double ItemQty { get; set; }
        [SQLite.Column("loyaltyPoints"), Newtonsoft.Json.JsonProperty("loyaltyPoints")]
        public long LoyaltyPoints { get; set; }
    }
    /// <summary>
    /// An earning slab: StartValue and EndValue bound the slab, and Points, Value and their amount
    /// fields are stored with it.
    /// </summary>
    public class LoyaltySlabDetail : ILoyaltySlabDetail
    {
        [SQLite.Column("id"), Newtonsoft.Json.JsonProperty("id")]
        [PrimaryKey]
        public long Id { get; set; }
        [SQLite.Column("loyaltyId"), Newtonsoft.Json.JsonProperty("loyaltyId")]
        [ForeignKey(typeof(LoyaltyProgram))]
        public long LoyaltyId { get; set; }
        [SQLite.Column("slabNo"), Newtonsoft.Json.JsonProperty("slabNo")]
        public long SlabNo { get; set; }
        [SQLite.Column("startValue"), Newtonsoft.Json.JsonProperty("startValue")]
        public double StartValue { get; set; }
        [SQLite.Column("endValue"), Newtonsoft.Json.JsonProperty("endValue")]
        public double EndValue { get; set; }
        [SQLite.Column("points"), Newtonsoft.Json.JsonProperty("points")]
        public double Points { get; set; }
        [SQLite.Column("pointsAmount"), Newtonsoft.Json.JsonProperty("pointsAmount")]
        public double PointsAmount { get; set; }
        [SQLite.Column("value"), Newtonsoft.Json.JsonProperty("value")]
        public double Value { get; set; }
        [SQLite.Column("valueAmount"), Newtonsoft.Json.JsonProperty("valueAmount")]
        public double ValueAmount { get; set; }
        [SQLite.Column("syncTS"), Newtonsoft.Json.JsonProperty("syncTS")]
        public long SyncTS { get; set; }
        /// <summary>
        /// Excluded from both JSON and the table, so it never round-trips and is rebuilt from the
        /// stored bounds each time it is read.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [Ignore]
        public string UISlabValue
        {
            get
            {
                // For example, StartValue 100 and EndValue 500 give "100 - 500". The doubles are
                // formatted with the current culture, so 2.5 may appear as "2,5".
                return $"{StartValue} - {EndValue}";
            }
        }
    }
}
