/*
 * Declares a settable stock-keeping unit of an item at a location: stock and free stock, prices
 * and costs, supplier, expiry and purchase dates, ten category slots, pricing policy and margin
 * figures. Dates are DateTimeOffset here, unlike the string dates on the sale interfaces, so
 * values copied between them must be formatted or parsed. PolicyType, typed by the PricePolicy
 * model, is the only member that needs the Models import.
 */
using Evvevo.POS.Core.Domain.Models;
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISkuDetail
    {
        long SerialVersionUID { get; set; }
        long Id { get; set; }
        long ItemId { get; set; }
        double StockQuantity { get; set; }
        double StockFreeQuantity { get; set; }
        long LocationId { get; set; }
        string LocationName { get; set; }
        double Price { get; set; }
        double Mrp { get; set; }
        double Cost { get; set; }
        double MinSellingPrice { get; set; }
        string SkuNo { get; set; }
        string BarCode { get; set; }
        string SupplierName { get; set; }
        int SupplierId { get; set; }
        DateTimeOffset ExpiresAt { get; set; }
        double CostWithoutTax { get; set; }
        DateTimeOffset PurchaseDate { get; set; }
        int IU { get; set; }
        int Category1 { get; set; }
        int Category2 { get; set; }
        int Category3 { get; set; }
        int Category4 { get; set; }
        int Category5 { get; set; }
        int Category6 { get; set; }
        int Category7 { get; set; }
        int Category8 { get; set; }
        int Category9 { get; set; }
        int Category10 { get; set; }
        PricePolicy PolicyType { get; set; }
        double PolicyRate { get; set; }
        string ManufacturerBatch { get; set; }
        /// <summary>
        /// AllowBatchForBilling is an int, not a bool, so the values it may take are set by the
        /// code that fills it.
        /// </summary>
        int AllowBatchForBilling { get; set; }
        double CostRateWithFree { get; set; }
        double NetRate { get; set; }
        double NetRateWithFree { get; set; }
        double ItemMargin { get; set; }
        double ItemMarginPercentage { get; set; }
        double TaxAmount { get; set; }
    }
}
