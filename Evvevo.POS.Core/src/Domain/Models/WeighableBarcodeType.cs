/*
 * A barcode item is either Countable (0) or Weighable (1).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum WeighableBarcodeType
    {
        Countable = 0,
        Weighable =1
    }
}
