/*
 * What a weighable barcode resolves to: the item's name, alias and code, its rate, amount and
 * weight, and a prefix.
 */
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IWeighableBarcodeResult
    {
        string ItemName { get; set; }

        string ItemAlias { get; set; }

        double Rate { get; set; }

        long ItemCode { get; set; }

        double Amount { get; set; }

        double Weight { get; set; }

        string Prefix { get; set; }
    }
}
