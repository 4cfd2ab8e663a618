/*
 * Declares a settable link from an int BillNo to a long SalesReturnPk, with a double
 * AdjustedAmount and a string Type.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISaleRrnDetails
    {
        int BillNo { get; set; }
        long SalesReturnPk { get; set; }
        double AdjustedAmount { get; set; }
        string Type { get; set; }
        string ClientUID { get; set; }
    }
}
