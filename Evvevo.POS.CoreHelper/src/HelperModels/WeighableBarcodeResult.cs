/*
 * Holds the values for a weighable barcode: item name, alias and code, rate, amount, weight and
 * prefix, plus a WeighableResult for the error case. It has no JSON mapping.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class WeighableBarcodeResult : IWeighableBarcodeResult
    {
        public string ItemName { get; set; }
        public string ItemAlias { get; set; }
        public double Rate { get; set; }
        public long ItemCode { get; set; }
        public double Amount { get; set; }
        public double Weight { get; set; }
        public string Prefix { get; set; }
        public WeighableResult WeighableErrorResult { get; set; }
    }
}
