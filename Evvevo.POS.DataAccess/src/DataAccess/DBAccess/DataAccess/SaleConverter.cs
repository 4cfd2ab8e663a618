using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Copies a bill between the general Sale model the screens use and the RestaurantSale model
    /// the restaurant vertical stores and posts. Only fields both models hold are carried over.
    /// </summary>
    public class SaleConverter
    {
        /// <summary>
        /// Builds a new RestaurantSale from the given Sale. Each product, customer, payment, tax
        /// and item-tax entry becomes a new restaurant object. A null source list stays null rather
        /// than becoming an empty list, and an empty list gives an empty list.
        /// </summary>
        public RestaurantSale ConvertSaleToRestaurantSale(Sale sale)
        {
            // A null bill yields null instead of an exception, so callers have to check the
            // result.
            if (sale == null)
            {
                return null;
            }

            // RoundOffType is text on Sale and an int on RestaurantSale. TryParse leaves the value
            // at 0 when the text is null, empty or not a whole number, so "2" gives 2 while "abc"
            // gives 0.
            int.TryParse(sale.RoundOffType, out int roundOffType);
            // TotalDiscountAmount is the sum of the item and bill discounts, e.g. 10 + 5 gives 15,
            // and the reverse method splits it back by subtraction. InvoiceNo, each product's
            // IgstAmount and CessAmount, and each customer's StateCode go out as invariant-culture
            // text, so the output does not depend on the device's regional settings. Each payment
            // copies the bill-level IsAutoMode, and each item tax narrows ProductId to int with an
            // explicit cast.
            return new RestaurantSale
            {
                ClientUID = sale.ClientUID,
                SaleId = sale.SaleId,
                SessionId = sale.SessionId,
                RegisterId = sale.RegisterId,
                LocationId = sale.LocationId,
                InvoiceNo = sale.InvoiceNo.ToString(CultureInfo.InvariantCulture),
                TokenNo = sale.TokenNo,
                OrderTypeId = sale.OrderTypeId,
                DeliveryTypeId = sale.DeliveryType,
                SaleDate = sale.SaleDate,
                TotalAmount = sale.TotalAmount,
                TotalTaxAmount = sale.TotalTaxAmount,
                TotalInclusiveTaxAmount = sale.TotalInclusiveTaxAmount,
                TotalItemDiscountAmount = sale.TotalItemDiscountAmount,
                TotalDiscountAmount = sale.TotalItemDiscountAmount + sale.TotalBillDiscountAmount,
                RoundOffAmount = sale.RoundOffAmount,
                RoundOffType = roundOffType,
                Status = sale.Status,
                UserId = sale.UserId,
                Notes = sale.Remark,
                PaymentAmount = sale.PaymentAmount,
                TotalProducts = sale.TotalProducts,
                TotalQuantity = sale.TotalQuantity,
                TaxType = sale.TaxType,
                IsExempted = sale.IsGstExempted,
                SalesmanId = sale.RepCode,
                TotalServiceChargeAmount = sale.TotalServiceChargeAmount,
                TotalInclusiveServiceChargeAmount = sale.TotalInclusiveServiceChargeAmount,
                TotalPackingAmount = sale.PackingCharge,
                TipsAmount = sale.TipsAmount,
                DeliveryChargeAmount = sale.DeliveryCharge,
                SalesJSONString = sale.SalesJSONString,
                CustomerNameForDisplay = sale.CustomerNameForDisplay,
                Modifiers = sale.Modifiers,
                ModifierTaxes = sale.ModifierTaxes,
                Items = sale.Products?.Select(i => new RestaurantSaleProduct
                {
                    ClientUID = sale.ClientUID,
                    AutoId = i.AutoId,
                    RowNo = i.RowNo,
                    Id = i.Id,
                    Name = i.Name,
                    Remark = i.Remark,
                    SalePrice = i.Price,
                    OriginalPrice = i.OriginalPrice,
                    PriceWithoutTax = i.PriceWithoutTax,
                    Quantity = i.Quantity,
                    FreeQuantity = i.FreeQuantity,
                    Amount = i.Amount,
                    DiscountAmount = i.ItemDiscountAmount,
                    ItemDiscountPercentage = i.ItemDiscountPercentage,
                    BillDiscountAmount = i.BillDiscountAmount,
                    BillDiscountPercentage = i.BillDiscountPercentage,
                    HsnCode = i.HsnCode,
                    TaxAmount = i.TaxAmount,
                    TaxId = i.TaxId,
                    VariantId = i.VariantId,
                    CategoryId = i.CategoryId,
                    InclusiveTax = i.IsInclusiveTax,
                    ServiceTaxApplicable = i.ServiceTaxApplicable,
                    ServiceChargeApplicable = i.ServiceChargeApplicable,
                    ServiceChargeAmount = i.ServiceChargeAmount,
                    PackingAmount = i.PackingAmount,
                    AbatementPercentage = i.SaleAbatementPercentage,
                    CgstAmount = i.CgstAmount,
                    SgstAmount = i.SgstAmount,
                    IgstAmount = i.IgstAmount.ToString(CultureInfo.InvariantCulture),
                    RestaurantCessAmount = i.CessAmount.ToString(CultureInfo.InvariantCulture),
                    CgstPercentage = i.CgstPercentage,
                    SgstPercentage = i.SgstPercentage,
                    IgstPercentage = i.IgstPercentage,
                    DecimalPlaces = i.DecimalPlaces,
                    UomId = i.ConversionId,
                    UomName = i.ConversionName,
                    ConversionQuantity = i.ConversionQuantity,
                    ConversionVolume = i.ConversionVolume,
                    Dividend = i.Dividend,
                    Divisor = i.Divisor,
                }).ToList(),
                Customers = sale.Customers?.Select(i => new RestaurantSaleCustomer
                {
                    ClientUID = sale.ClientUID,
                    CustomerId = i.CustomerId,
                    Name = i.Name,
                    LastName = i.LastName,
                    Mobile = i.Mobile,
                    Email = i.Email,
                    GstNo = i.GstNumber,
                    PanNo = i.PanNumber,
                    AadharNo = i.AadharNumber,
                    IsExempted = i.IsGstExempted,
                    CreditLimit = i.CreditLimit,
                    CreditDays = i.CreditDays,
                    Dob = i.BirthDate,
                    Anniversary = i.AnniversaryDate,
                    Address = i.Address1,
                    DeliveryAddress = i.DeliveryAddress,
                    City = i.City,
                    StateCode = i.StateCode.ToString(CultureInfo.InvariantCulture),
                    State = i.StateName,
                    Pincode = i.Pincode,
                    Country = i.Country,
                }).ToList(),
                Payments = sale.Payments?.Select(i => new RestaurantSalePayment
                {
                    ClientUID = sale.ClientUID,
                    Id = i.Id,
                    Amount = i.Amount,
                    PaymentType = i.Type,
                    RefId = i.ReferenceId,
                    Name = i.PaymentName,
                    IsAutoMode = sale.IsAutoMode,
                }).ToList(),
                Taxes = sale.Taxes?.Select(i => new RestaurantSaleTax
                {
                    ClientUID = sale.ClientUID,
                    Id = i.Id,
                    Amount = i.Amount,
                    TaxType = i.Type,
                    Percentage = i.Value,
                }).ToList(),
                ItemTaxes = sale.ProductTaxes?.Select(i => new RestaurantSaleItemTax
                {
                    ClientUID = sale.ClientUID,
                    Id = i.Id,
                    ItemId = (int)i.ProductId,
                    RowNo = i.RowNo,
                    Amount = i.Amount,
                    TaxType = i.Type,
                    GoodsAmount = i.GoodsAmount,
                    Percentage = i.Value,
                }).ToList(),
            };
        }

        /// <summary>
        /// Payment names are not kept on the restaurant bill, so they are read back from the local
        /// Payment table.
        /// </summary>
        public Sale ConvertRestaurantSaleToSale(RestaurantSale restaurantSale, SyncEngine syncEngine)
        {
            // A null bill returns null before syncEngine is used. Otherwise syncEngine is
            // consulted only for payments whose Name is null, with one lookup per such payment. A
            // null syncEngine or a missing Payment row leaves PaymentName null.
            if (restaurantSale == null)
            {
                return null;
            }

            // InvoiceNo is text on the restaurant bill. long.TryParse gives 0 for null, empty or
            // non-numeric text and for a value with a decimal point, so "1042" becomes 1042 but
            // "1042.0" becomes 0. RoundOffType goes back as invariant text, so a type that failed
            // to parse on the way out returns as "0".
            long.TryParse(restaurantSale.InvoiceNo, out long invoiceNo);
            return new Sale
            {
                ClientUID = restaurantSale.ClientUID,
                SaleId = restaurantSale.SaleId,
                SessionId = restaurantSale.SessionId,
                RegisterId = restaurantSale.RegisterId,
                LocationId = restaurantSale.LocationId,
                InvoiceNo = invoiceNo,
                TokenNo = restaurantSale.TokenNo,
                OrderTypeId = restaurantSale.OrderTypeId,
                DeliveryType = restaurantSale.DeliveryTypeId,
                SaleDate = restaurantSale.SaleDate,
                TotalAmount = restaurantSale.TotalAmount,
                TotalTaxAmount = restaurantSale.TotalTaxAmount,
                TotalInclusiveTaxAmount = restaurantSale.TotalInclusiveTaxAmount,
                TotalItemDiscountAmount = restaurantSale.TotalItemDiscountAmount,
                TotalBillDiscountAmount = restaurantSale.TotalDiscountAmount - restaurantSale.TotalItemDiscountAmount,
                RoundOffAmount = restaurantSale.RoundOffAmount,
                RoundOffType = restaurantSale.RoundOffType.ToString(CultureInfo.InvariantCulture),
                Status = restaurantSale.Status,
                UserId = restaurantSale.UserId,
                Remark = restaurantSale.Notes,
                PaymentAmount = restaurantSale.PaymentAmount,
                TotalProducts = restaurantSale.TotalProducts,
                TotalQuantity = restaurantSale.TotalQuantity,
                TaxType = restaurantSale.TaxType,
                IsGstExempted = restaurantSale.IsExempted,
                RepCode = restaurantSale.SalesmanId,
                TotalServiceChargeAmount = restaurantSale.TotalServiceChargeAmount,
                TotalInclusiveServiceChargeAmount = restaurantSale.TotalInclusiveServiceChargeAmount,
                PackingCharge = restaurantSale.TotalPackingAmount,
                TipsAmount = restaurantSale.TipsAmount,
                DeliveryCharge = restaurantSale.DeliveryChargeAmount,
                SalesJSONString = restaurantSale.SalesJSONString,
                CustomerNameForDisplay = restaurantSale.CustomerNameForDisplay,
                Modifiers = restaurantSale.Modifiers,
                ModifierTaxes = restaurantSale.ModifierTaxes,
                Products = restaurantSale.Items?.Select(i => new SaleProduct
                {
                    ClientUID = restaurantSale.ClientUID,
                    AutoId = i.AutoId,
                    RowNo = i.RowNo,
                    Id = i.Id,
                    Name = i.Name,
                    Remark = i.Remark,
                    Price = i.SalePrice,
                    OriginalPrice = i.OriginalPrice,
                    PriceWithoutTax = i.PriceWithoutTax,
                    Quantity = i.Quantity,
                    FreeQuantity = i.FreeQuantity,
                    Amount = i.Amount,
                    ItemDiscountAmount = i.DiscountAmount,
                    ItemDiscountPercentage = i.ItemDiscountPercentage,
                    BillDiscountAmount = i.BillDiscountAmount,
                    BillDiscountPercentage = i.BillDiscountPercentage,
                    HsnCode = i.HsnCode,
                    TaxAmount = i.TaxAmount,
                    TaxId = i.TaxId,
                    VariantId = i.VariantId,
                    CategoryId = i.CategoryId,
                    IsInclusiveTax = i.InclusiveTax,
                    ServiceTaxApplicable = i.ServiceTaxApplicable,
                    ServiceChargeApplicable = i.ServiceChargeApplicable,
                    ServiceChargeAmount = (int)i.ServiceChargeAmount,
                    PackingAmount = (int)i.PackingAmount,
                    SaleAbatementPercentage = i.AbatementPercentage,
                    CgstAmount = i.CgstAmount,
                    SgstAmount = i.SgstAmount,
                    IgstAmount = ToDouble(i.IgstAmount),
                    CessAmount = ToDouble(i.RestaurantCessAmount),
                    CgstPercentage = i.CgstPercentage,
                    SgstPercentage = i.SgstPercentage,
                    IgstPercentage = i.IgstPercentage,
                    DecimalPlaces = i.DecimalPlaces,
                    ConversionId = i.UomId,
                    ConversionName = i.UomName,
                    ConversionQuantity = i.ConversionQuantity,
                    ConversionVolume = i.ConversionVolume,
                    Dividend = i.Dividend,
                    Divisor = i.Divisor,
                }).ToList(),
                Customers = restaurantSale.Customers?.Select(i => new SaleCustomer
                {
                    ClientUID = restaurantSale.ClientUID,
                    CustomerId = i.CustomerId,
                    Name = i.Name,
                    LastName = i.LastName,
                    Mobile = i.Mobile,
                    Email = i.Email,
                    GstNumber = i.GstNo,
                    PanNumber = i.PanNo,
                    AadharNumber = i.AadharNo,
                    IsGstExempted = i.IsExempted,
                    CreditLimit = i.CreditLimit,
                    CreditDays = i.CreditDays,
                    BirthDate = i.Dob,
                    AnniversaryDate = i.Anniversary,
                    Address1 = i.Address,
                    DeliveryAddress = i.DeliveryAddress,
                    City = i.City,
                    StateCode = (int)ToDouble(i.StateCode),
                    StateName = i.State,
                    Pincode = i.Pincode,
                    Country = i.Country,
                }).ToList(),
                Payments = restaurantSale.Payments?.Select(i => new SalePayment
                {
                    ClientUID = restaurantSale.ClientUID,
                    Id = i.Id,
                    Amount = i.Amount,
                    Type = i.PaymentType,
                    ReferenceId = i.RefId,
                    PaymentName = i.Name ?? syncEngine?.SQLiteConnection.Table<Payment>()?.FirstOrDefault(j => j.Id == i.Id)?.Name,
                }).ToList(),
                Taxes = restaurantSale.Taxes?.Select(i => new SaleTax
                {
                    ClientUID = restaurantSale.ClientUID,
                    Id = i.Id,
                    Amount = i.Amount,
                    Type = i.TaxType,
                    Value = i.Percentage,
                }).ToList(),
                ProductTaxes = restaurantSale.ItemTaxes?.Select(i => new SaleProductTax
                {
                    ClientUID = restaurantSale.ClientUID,
                    Id = i.Id,
                    ProductId = i.ItemId,
                    RowNo = i.RowNo,
                    Amount = i.Amount,
                    Type = i.TaxType,
                    GoodsAmount = i.GoodsAmount,
                    Value = i.Percentage,
                }).ToList(),
            };
        }

        /// <summary>
        /// Reads a number from the restaurant model's text fields for the reverse conversion. It
        /// never throws on bad input and returns 0 when the text is null, empty or not a number.
        /// </summary>
        private static double ToDouble(string value)
        {
            // NumberStyles.Any with the invariant culture accepts a sign, ',' as a thousands
            // separator, '.' as the decimal point, exponents and surrounding spaces. So " 1,234.50
            // " gives 1234.5, and "1,5" gives 15 because a comma is never read as a decimal point.
            double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out double result);
            // On failure TryParse sets result to 0, which is what callers get, so a real 0 and
            // unreadable text cannot be told apart.
            return result;
        }
    }
}
