/*
 * Declares a settable tax line linked to a product by ProductId and to a row by RowNo, holding a
 * string Type beside double Value, Amount, GoodsAmount and GoodsAmountForSingleQty.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISaleProductTax
    {
        string ClientUID { get; set; }
        int AutoId { get; set; }
        int RowNo { get; set; }
        long ProductId { get; set; }
        long Id { get; set; }
        string Type { get; set; }
        double Value { get; set; }
        double Amount { get; set; }
        double GoodsAmount { get; set; }
        int AutoIncId { get; set; }
        double GoodsAmountForSingleQty { get; set; }
    }
}
