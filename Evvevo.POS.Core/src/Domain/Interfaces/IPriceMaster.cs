/*
 * Declares one price entry of an item SKU: purchase, selling, MRP, stockist and retailer rates.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPriceMaster
    {
        long Id { get; set; }
        long ItemId { get; set; }
        string SkuNumber { get; set; }
        long SkuId { get; set; }
        double PurchaseRate { get; set; }
        double SellingRate { get; set; }
        double Mrp { get; set; }
        /// <summary>
        /// EffectiveFrom and ExpiryDate are DateTimeOffset values bounding when the rates apply.
        /// </summary>
        DateTimeOffset EffectiveFrom { get; set; }
        double PriceToStockist { get; set; }
        double PriceToRetailer { get; set; }
        DateTimeOffset ExpiryDate { get; set; }
        long SyncTs { get; set; }
    }
}
