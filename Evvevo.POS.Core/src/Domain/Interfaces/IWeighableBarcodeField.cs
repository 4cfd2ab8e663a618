/*
 * One field of a weighable barcode profile, tied to that profile by BarcodeProfileId. Its start,
 * end, precision and prefix are strings, so numeric use needs a conversion first.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IWeighableBarcodeField
    {
        long Id { get; set; }

        long BarcodeProfileId { get; set; }

        string Name { get; set; }

        string Start { get; set; }

        string End { get; set; }

        string PrecisionValue { get; set; }

        string PrefixValue { get; set; }

        string Status { get; set; }

        string FieldType { get; set; }
    }
}
