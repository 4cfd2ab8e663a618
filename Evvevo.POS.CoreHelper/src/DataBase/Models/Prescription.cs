/*
 * Maps prescriptions and their item lines to SQLite tables and to JSON. A Prescription owns its
 * PrescriptionDtl lines through a cascade one-to-many relation, and each line points back through
 * PrescriptionFK to PrescriptionPK. Lines also carry a ClientUid key toward Sale.
 * SalePrescriptionDtl reuses the same columns under its own table.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class Prescription : IPrescription<PrescriptionDtl>
    {
        [JsonProperty("userPrescriptionNo")]
        [Column("userPrescriptionNo")]
        public string UserPrescriptionid { get; set; }

        [JsonProperty("customerCode")]
        [Column("customerCode")]
        public long Prescriptionforcustomer { get; set; }


        [JsonProperty("prescriptionPk")]
        [Column("prescriptionPk")]
        [PrimaryKey]
        public long PrescriptionPK { get; set; }

        [JsonProperty("repeatNumber")]
        [Column("repeatNumber")]
        public long RepeatNumber { get; set; }

        [JsonProperty("refillNumber")]
        [Column("refillNumber")]
        public long RefillNumber { get; set; }

        //One to many relation
        [OneToMany(CascadeOperations = CascadeOperation.All)]
        [JsonProperty("details")]
        [Column("details")]
        public List<PrescriptionDtl> PrescriptionDtl { get; set; }

        /// <summary>
        /// JsonIgnore only hides this from JSON. Without Ignore, sqlite-net still maps it as a
        /// column, so it is kept in the table but never read from or written to JSON.
        /// </summary>
        [JsonIgnore]
        public string CustomerName { get; set; }

        /// <summary>
        /// Like CustomerName, this is stored in SQLite but absent from JSON.
        /// </summary>
        [JsonIgnore]
        public bool PrescriptionTypeNew { get; set; }
    }

    public class PrescriptionDtl : IPrescriptionDtl
    {

        /// <summary>
        /// Holds the PrescriptionPK of the owning Prescription. That match is how the WithChildren
        /// calls find a prescription's lines.
        /// </summary>
        [JsonProperty("prescriptionFk")]
        [Column("prescriptionFk")]
        [ForeignKey(typeof(Prescription))]
        public long PrescriptionFK { get; set; }

        [JsonProperty("prescriptionItemCode")]
        [Column("prescriptionItemCode")]
        public long PrescriptonItemCode { get; set; }


        [JsonProperty("prescriptionQty")]
        [Column("prescriptionQty")]
        public double PrescribedQty { get; set; }

        [JsonProperty("dosage")]
        [Column("dosage")]
        public double Dosage { get; set; }

        [JsonProperty("usageDetails")]
        [Column("usageDetails")]
        public string UsageDetails { get; set; }

        /// <summary>
        /// JsonIgnore takes precedence over JsonProperty in Newtonsoft.Json, so id is neither read
        /// nor written as JSON. The value comes only from SQLite's auto-increment.
        /// </summary>
        [JsonProperty("id")]
        [Column("id")]
        [JsonIgnore]
        [PrimaryKey]
        [AutoIncrement]
        public long Id { get; set; }

        /// <summary>
        /// Links the line to a Sale by this string key. It is hidden from JSON, so only code, not
        /// JSON input, can set it.
        /// </summary>
        [JsonProperty("clientUId")]
        [Column("clientUId")]
        [ForeignKey(typeof(Sale))]
        [JsonIgnore]
        public string ClientUid { get; set; }
    }

    /// <summary>
    /// A prescription line saved with a sale (Sale.PrescriptionDetails); it keeps the columns of
    /// PrescriptionDtl in its own table.
    /// </summary>
    public class SalePrescriptionDtl : PrescriptionDtl
    {
    }
}
