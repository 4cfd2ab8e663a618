/*
 * Carries in-memory optical order state: prescription, lens choice, frame and lens products and a
 * category combination. Every property is marked Ignore and JsonIgnore, so none of it reaches the
 * database or JSON.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class OpticalDetail
    {
        [Ignore]
        [JsonIgnore]
        public bool MergeInOneRow { get; set; }

        [Ignore]
        [JsonIgnore]
        public OptPrescription Prescription { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool IsPrescriptionAvilable { get; set; }

        [Ignore]
        [JsonIgnore]
        public object FrameAndLensDetails { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool PrescriptionNotRequired { get; set; }

        [Ignore]
        [JsonIgnore]
        public bool IsRightLensSelect { get; set; }

        [Ignore]
        [JsonIgnore]
        public object FrameLensProducts { get; set; }

        /// <summary>
        /// Defaults to "N" on each new instance, so unset objects never hold null here.
        /// </summary>
        [Ignore]
        [JsonIgnore]
        public string LensType { get; set; } = "N";

        [Ignore]
        [JsonIgnore]
        public string PrescriptionContent { get; set; }

        [Ignore]
        [JsonIgnore]
        public ProductCatCombination ProductCatCombination { get; set; }

    }

}
