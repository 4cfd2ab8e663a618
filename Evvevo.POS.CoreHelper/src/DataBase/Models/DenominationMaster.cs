using Newtonsoft.Json;
using SQLite;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Domain.Interfaces;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Denomination row as received from the server and stored locally; the fields marked Ignore
    /// exist only for the counting screen and are never persisted or serialized.
    /// </summary>
    [JsonObject]
    public class DenominationMaster : IDenominationMaster
    {
        [Column("id")]
        [JsonProperty("id")]
        [PrimaryKey]
        public long Id { get; set; }

        //Column Data Mappings
        [Column("denominationId")]
        [JsonProperty("denominationId")]
        public long DenominationId { get; set; }

        //Column Data Mappings
        [Column("denominationValue")]
        [JsonProperty("denomination")]
        public double DenominationValue { get; set; }

        //Column Data Mappings
        [Column("denominationDescription")]
        [JsonProperty("denominationName")]
        public string DenominationDescription { get; set; }

        //Column Data Mappings
        [Column("denominationtype")]
        [JsonProperty("type")]
        public string DenominationType { get; set; }

        //Column Data Mappings
        [Column("syncTs")]
        [JsonProperty("syncTs")]
        public long SyncTs { get; set; }

        //These below 5 members are only to perform db insertion because we cannot directly get the attributes in dynamic pivot screen
        [JsonIgnore]
        [Ignore]
        public string DenominationTotalUI
        {
            get; set;
        }
        [JsonIgnore]
        [Ignore]
        public double DenominationTotal { get; set; }

        /// <summary>
        /// Setting the count from code raises IsViewDenomination before updating the text, so the
        /// UIDenominationCount setter does not parse its own echo back into the count.
        /// </summary>
        [JsonIgnore]
        [Ignore]
        public long DenominationCount {
            get {
                return denominationCount;
            } 
            set {
                denominationCount = value;
                IsViewDenomination = true;
                UIDenominationCount = value.ToString();
            }
        }

        /// <summary>
        /// Starts as "0" so a denomination that was never counted shows zero rather than an empty
        /// box.
        /// </summary>
        string uiDenominationCount = "0";

        bool isViewDenomination = false;

        [JsonIgnore]
        [Ignore]
        public string UIDenominationCount
        {
            get
            {
                return uiDenominationCount;
            }
            set
            {
                uiDenominationCount = value;
                // When the user types, the flag is false and the text is parsed; a value that is
                // not a long goes through IntHelper.ConvertLong and still sets DenominationCount.
                if (!IsViewDenomination)//this will not be skipped when data binding while user enters non long value ( check view model to know what is causing this)
                {
                    DenominationCount = IntHelper.ConvertLong(value);
                }
                // Cleared on every set so the next user edit is parsed again; the guard applies to
                // one assignment only.
                IsViewDenomination = false;//set it to false always
            }
        }

        //TO NORMALIZE THE SETTING OF UIDenominationCount
        [JsonIgnore]
        [Ignore]
        public bool IsViewDenomination
        {
            get
            {
                return isViewDenomination;
            }
            set
            {
                isViewDenomination = value;
            }
        }

        long denominationCount;

        [JsonIgnore]
        [Ignore]
        public long DenominationAutoId
        {
            get; set;
        }
    }
}
