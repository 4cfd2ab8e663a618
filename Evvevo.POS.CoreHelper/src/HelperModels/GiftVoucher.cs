/*
 * Describes a gift voucher and its issued serials as read from JSON. GiftVoucher carries the
 * voucher's name, company and whether validation is required. Its giftVoucherDetails array is
 * parsed into GiftVoucherDetail entries, each tied back to the voucher by GiftVoucherId and
 * holding up to five serial strings, a whole-number value and an expiry.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class GiftVoucher: IGiftVoucher<GiftVoucherDetail>
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("isValidationRequired")]
        public bool IsValidationRequired { get; set; }

        [JsonProperty("companyId")]
        public long CompanyId { get; set; }

        [JsonProperty("giftVoucherDetails")]
        public List<GiftVoucherDetail> GiftVoucherDetails { get; set; }
    }

    public class GiftVoucherDetail: IGiftVoucherDetail
    {
        [JsonProperty("serialAid")]
        public long SerialAid { get; set; }

        [JsonProperty("giftVoucherId")]
        public long GiftVoucherId { get; set; }

        [JsonProperty("serialNo1")]
        public string SerialNo1 { get; set; }

        [JsonProperty("serialNo2")]
        public string SerialNo2 { get; set; }

        [JsonProperty("serialNo3")]
        public string SerialNo3 { get; set; }

        [JsonProperty("serialNo4")]
        public string SerialNo4 { get; set; }

        [JsonProperty("serialNo5")]
        public string SerialNo5 { get; set; }

        [JsonProperty("value")]
        public long Value { get; set; }

        /// <summary>
        /// Parsed into a DateTimeOffset, so the expiry carries an offset along with the time.
        /// </summary>
        [JsonProperty("validUpto")]
        public DateTimeOffset ValidUpto { get; set; }
    }
}
