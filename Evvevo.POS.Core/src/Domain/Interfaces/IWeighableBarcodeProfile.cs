/*
 * A weighable barcode profile with its total length, status, an update stamp and its fields. The
 * field type W is left open to the implementer.
 */
using Evvevo.POS.Core.Domain.Models;
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IWeighableBarcodeProfile<W>
    {
        long Id { get; set; }

        long Length { get; set; }

        string Status { get; set; }

        long updated_at { get; set; }

        List<W> WeighableBarcodeFields { get; set; }
    }
}
