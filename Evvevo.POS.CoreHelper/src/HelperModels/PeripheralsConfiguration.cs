/*
 * Newtonsoft.Json models for serial peripheral settings and port listings.
 * PeripheralsConfiguration reaches the weighing scale and the pole display through its "configs"
 * object. Each device has its own port name and line settings. The scale also has a mode, a tare
 * character and a Position block of start, length, prefix, suffix and decimal settings.
 * SerialPortDetails is a separate shape made of a list of port names and a status string. A JSON
 * key that is absent leaves its property at the default, which is null for strings and objects and
 * zero for numbers.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class PeripheralsConfiguration
    {
        [JsonProperty("configs")]
        public Configs Configs { get; set; }
    }

    public class Configs
    {
        [JsonProperty("weighingScale")]
        public WeighingScale WeighingScale { get; set; }

        [JsonProperty("poleDisplay")]
        public PoleDisplay PoleDisplay { get; set; }
    }

    public class PoleDisplay
    {
        [JsonProperty("port")]
        public string Port { get; set; }

        [JsonProperty("baud")]
        public long Baud { get; set; }

        /// <summary>
        /// Parity, data bits and stop bits are kept as plain longs, and nothing here maps them to
        /// serial-port enums or checks their range.
        /// </summary>
        [JsonProperty("parity")]
        public long Parity { get; set; }

        [JsonProperty("dataBits")]
        public long DataBits { get; set; }

        [JsonProperty("stopBits")]
        public long StopBits { get; set; }
    }

    public class WeighingScale
    {
        [JsonProperty("port")]
        public string Port { get; set; }

        [JsonProperty("baud")]
        public long Baud { get; set; }

        [JsonProperty("parity")]
        public long Parity { get; set; }

        [JsonProperty("dataBits")]
        public long DataBits { get; set; }

        [JsonProperty("stopBits")]
        public long StopBits { get; set; }

        [JsonProperty("mode")]
        public long Mode { get; set; }

        [JsonProperty("position")]
        public Position Position { get; set; }

        [JsonProperty("tareChar")]
        public string TareChar { get; set; }
    }

    public class Position
    {
        [JsonProperty("start")]
        public long Start { get; set; }

        [JsonProperty("length")]
        public long Length { get; set; }

        [JsonProperty("prefix")]
        public string Prefix { get; set; }

        [JsonProperty("suffix")]
        public string Suffix { get; set; }

        [JsonProperty("enterCount")]
        public long EnterCount { get; set; }

        [JsonProperty("getNthVal")]
        public long GetNthVal { get; set; }

        [JsonProperty("decimalPlace")]
        public long DecimalPlace { get; set; }

        [JsonProperty("decimalChar")]
        public string DecimalChar { get; set; }
    }

    public class SerialPortDetails
    {
        [JsonProperty("ports")]
        public List<string> Ports { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

    }
}
