/*
 * Defines two prescription shapes. OptPrescription nests a Doctor object and a list of detail
 * lines. OptPrescriptionMaster flattens the record into strings and keys for one SQLite row, which
 * is tied to a sales order by OrderNo.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OptPrescription : IOpticalPrescription<OptPrescriptionDtl>
    {
        [Column("pName")]
        [JsonProperty("pName")]
        public string PrescriptionName { get; set; }

        [Column("docCode")]
        [JsonProperty("docCode")]
        public int DoctorCode { get; set; }

        [Column("docInfo")]
        [JsonProperty("docInfo")]
        public Doctor DoctorInfo { get; set; }

        [Column("pDate")]
        [JsonProperty("pDate")]
        public string PrescriptionDate { get; set; }

        [Column("dueDate")]
        [JsonProperty("dueDate")]
        public string DueDate { get; set; }

        [Column("prescriptionDtls")]
        [JsonProperty("prescriptionDtls")]
        public List<OptPrescriptionDtl> PrescriptionDtls { get; set; }
    }

    [JsonObject(Title = "prescriptionMast")]
    public class OptPrescriptionMaster : IOptPrescriptionMaster
    {
        /// <summary>
        /// Foreign key to SalesOrder, so this row is found from its order; JsonIgnore keeps it from
        /// being read from or written to JSON.
        /// </summary>
        [JsonIgnore]
        [Column("orderNo")]
        [JsonProperty("orderNo")]
        [SQLiteNetExtensions.Attributes.ForeignKey(typeof(SalesOrder))]
        public int OrderNo { get; set; }

        [Column("rowId")]
        [JsonProperty("rowId")]
        public int RowId { get; set; }

        [Column("pId")]
        [JsonProperty("pId")]
        public int PrescriptionId { get; set; }

        [Column("pName")]
        [JsonProperty("pName")]
        public string PrescriptionName { get; set; }

        [Column("docCode")]
        [JsonProperty("docCode")]
        public int DoctorCode { get; set; }

        /// <summary>
        /// Held as a string here, unlike the Doctor object in OptPrescription, so the doctor data
        /// must be turned into text before it is saved.
        /// </summary>
        [Column("docInfo")]
        [JsonProperty("docInfo")]
        public string DoctorInfo { get; set; }

        [Column("pDate")]
        [JsonProperty("pDate")]
        public string PrescriptionDate { get; set; }

        [Column("dueDate")]
        [JsonProperty("dueDate")]
        public string DueDate { get; set; }

        /// <summary>
        /// Lens values are kept as one string per eye rather than as detail rows.
        /// </summary>
        [Column("rightLens")]
        [JsonProperty("rightLens")]
        public string RightLens { get; set; }

        [Column("leftLens")]
        [JsonProperty("leftLens")]
        public string LeftLens { get; set; }

        /// <summary>
        /// Auto-incremented key: SQLite assigns it on insert, and JsonIgnore keeps it out of JSON.
        /// </summary>
        [JsonIgnore]
        [Column("autoId")]
        [JsonProperty("autoId")]
        [PrimaryKey, AutoIncrement]
        public int AutoId { get; set; }
    }
}
