/*
 * Maps a record keyed by the string DONumber between JSON and a local table. The JSON keys use
 * capitalised or upper-case names while the columns are lower camel case, and some values are
 * renamed outright between the two forms. The amounts are plain doubles that become 0 when a
 * payload omits them.
 */
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class DelearDetails
    {
        /// <summary>
        /// DONumber is a string primary key that sqlite-net cannot generate, so every row must
        /// arrive with its own value. A second insert with the same number fails.
        /// </summary>
        [JsonProperty(PropertyName = "DONumber")]
        [PrimaryKey]
        [Column("DONumber")]
        public string DONumber { get; set; }

        /// <summary>
        /// The JSON key VAN becomes the column itemCode and the property ItemCode, so one value has
        /// three names across payload, code and table.
        /// </summary>
        [JsonProperty(PropertyName = "VAN")]
        [Column("itemCode")]
        public long ItemCode { get; set; }

        [JsonProperty(PropertyName = "CustomerName")]
        [Column("customerName")]
        public string CustomerName { get; set; }

        [JsonProperty(PropertyName = "AddressLine1")]
        [Column("address1")]
        public string Address1 { get; set; }

        [JsonProperty(PropertyName = "AddressLine2")]
        [Column("address2")]
        public string Address2 { get; set; }

        [JsonProperty(PropertyName = "AddressLine3")]
        [Column("address3")]
        public string Address3 { get; set; }

        [JsonProperty(PropertyName = "PinCode")]
        [Column("pinCode")]
        public string PinCode { get; set; }

        [JsonProperty(PropertyName = "CITY")]
        [Column("city")]
        public string City { get; set; }

        [JsonProperty(PropertyName = "STATE")]
        [Column("state")]
        public string State { get; set; }

        /// <summary>
        /// The JSON key CustomerPhoneNo maps to the column customerPhoneNo and to the property
        /// CustomerMobileNumber.
        /// </summary>
        [JsonProperty(PropertyName = "CustomerPhoneNo")]
        [Column("customerPhoneNo")]
        public string CustomerMobileNumber { get; set; }

        [JsonProperty(PropertyName = "InvoiceAmount")]
        [Column("invoiceAmount")]
        public double InvoiceAmount 
        {
            get; set; 
        }

        [JsonProperty(PropertyName = "NetLoanAmount")]
        [Column("netLoanAmount")]
        public double NetLoanAmount { get; set; }

        [JsonProperty(PropertyName = "CustomerDownPayment")]
        [Column("customerDownPayment")]
        public double CustomerDownPayment { get; set; }
    }
}
