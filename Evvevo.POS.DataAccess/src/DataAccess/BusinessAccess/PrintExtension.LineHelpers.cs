/*
 * Turns collection entries and sales-order lines into PrintProduct lists for receipts, builds
 * newline-separated restaurant modifier names and prices, and works out per-unit prices with
 * discounts or inclusive tax taken out. The modifier helpers return an empty string unless the
 * current vertical is a restaurant. They read modifiers either from the SyncEngine's SQLite table
 * for a Sale or from the order's in-memory list for a SalesOrderCommon.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
	/// <summary>
	/// This class will support printing extension to POS platform sync engine.
	/// </summary>
	public partial class PrintExtension
	{
		#region PrintProducts

		/// <summary>
		/// Returns one PrintProduct per distinct prefixed invoice number among the entry's bills,
		/// in the order those numbers first appear.
		/// </summary>
		private async Task<List<PrintProduct>> BuildCollectionEntry(CoreHelper.DataBase.Models.CollectionEntry collectionEntry, List<UnicodeProduct> unicodeProducts, SyncEngine syncEngine)
		{
			List<PrintProduct> printReceipt = new List<PrintProduct>();
			// Grouping on InvoiceNoWithPrefix and taking the first keeps only the first bill for
			// each number, so two bills both numbered "A-10" print as one line.
			var collectionBillsList = collectionEntry.BillNos.GroupBy(b => b.InvoiceNoWithPrefix).Select(g => g.First()).ToList();


			// send bill nos
			foreach (CollectionEntryBill item in collectionBillsList)
			{
				// Prints the bare invoice number normally, and the prefixed number when
				// third-party login access is on.
				PrintProduct printReceipts = new PrintProduct()
				{
					BillNo = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? item.InvoiceNo.ToString() : item.InvoiceNoWithPrefix,
					BillType = item.BillType,
					Amount = item.BillAmt,
					TotalQuantity = Convert.ToInt64(item.TotalQuantity)
				};


				printReceipt.Add(printReceipts);
			}

			return printReceipt;


		}

		/// <summary>
		/// Matches modifiers on the product's row number and the sale's ClientUID. Each name is
		/// followed by a newline, so a non-empty result ends with a trailing newline.
		/// </summary>
		private string GetModifiersName(SaleProduct saleProduct, SyncEngine syncEngine, Sale sale)
		{
			string modifiersName = string.Empty;
			if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
			{
				foreach (var itemModifier in syncEngine.SQLiteConnection.Table<RestaurantSaleModifier>()?.Where(a => a.ItemRowNo == saleProduct.RowNo && a.ClientUID == sale.ClientUID))
				{
					modifiersName = modifiersName + itemModifier.Name + Environment.NewLine;
				}
			}
			return modifiersName;
		}

		/// <summary>
		/// Reads the modifiers already attached to the order rather than querying the database.
		/// </summary>
		private string GetModifiersName(SalesOrderCommonProduct saleProduct, SyncEngine syncEngine, SalesOrderCommon sale)
		{
			string modifiersName = string.Empty;

			if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
			{
				foreach (var itemModifier in sale.Modifiers.Where(a => a.ItemRowNo == saleProduct.RowNo))
				{
					modifiersName += itemModifier.Name + Environment.NewLine;
				}
			}

			return modifiersName;
		}

		/// <summary>
		/// Uses the same filter as the matching GetModifiersName overload, so the price lines run
		/// in the same order as the name lines.
		/// </summary>
		private string GetModifiersSellingPrice(SaleProduct saleProduct, SyncEngine syncEngine, Sale sale)
		{
			string modifiersSM = string.Empty;

			if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
			{
				foreach (var itemModifier in syncEngine.SQLiteConnection.Table<RestaurantSaleModifier>()?.Where(a => a.ItemRowNo == saleProduct.RowNo && a.ClientUID == sale.ClientUID))

				{
					// Adding a double to a string formats the price with the current culture.
					modifiersSM += itemModifier.Price + Environment.NewLine;
				}
			}
			return modifiersSM;
		}


		private string GetModifiersSellingPrice(SalesOrderCommonProduct saleProduct, SyncEngine syncEngine, SalesOrderCommon sale)
		{
			string modifiersSM = string.Empty;

			if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
			{
				foreach (var itemModifier in sale.Modifiers.Where(a => a.ItemRowNo == saleProduct.RowNo))

				{
					modifiersSM += itemModifier.Price + Environment.NewLine;
				}
			}

			return modifiersSM;
		}


		/// <summary>
		/// Null detail entries are skipped, so the result can be shorter than the input.
		/// </summary>
		private List<PrintProduct> BuildProducts(List<SalesOrderDetail> salesOrderDetails, List<UnicodeProduct> unicodeProducts, SalesOrder salesOrder)
		{
			var printProducts = new List<PrintProduct>();

			foreach (var SOdetail in salesOrderDetails)
			{
				if (SOdetail != null)
				{
					PrintProduct printProduct = new PrintProduct()
					{
						Amount = SOdetail.OrderAmount,

						ItemDiscountAmount = SOdetail.OfferItemDiscountAmount,

						ItemDiscountPercentage = SOdetail.OfferItemDiscountPercent,
						Mrp = SOdetail.MaxRate,
						Name = SOdetail.ItemName,
						BarcodeValue = SOdetail.BarcodeValue,
						Price = SOdetail.MaxRate,
						Quantity = SOdetail.Quantity.ToString("0.################", CultureInfo.InvariantCulture),
						RowNo = SOdetail.RowId
					};

					// Takes the first unicode product whose ItemId equals the line's ItemCode. If
					// there is none, the next line falls back to the plain item name.
					var unicodeName = unicodeProducts?.FirstOrDefault(i => i?.ItemId == SOdetail.ItemCode)?.Name;
					//print unicode name if not null othervise print normal item name
					printProduct.UnicodeName = unicodeName ?? SOdetail.ItemName;
					printProduct.ItemBillDiscountAmount = SOdetail.DiscountAmount;
					printProduct.Tax = SOdetail.TotalTaxAmnt;

					// Adds up only the CGST and SGST rows for this GST code and product, so 9 and
					// 9 give 18. Any other tax type is left out, and a missing order or tax list
					// gives 0.
					printProduct.GstSumPercentage = salesOrder?.ProductTaxes?.Where(i => i.Id == SOdetail.GstCode && i.ProductId == SOdetail.ItemCode && (i.Type == "CGST" || i.Type == "SGST"))?.Sum(j => j.Value) ?? 0;

					// Spreads the offer discount over the units. For example, MaxRate 100 with an
					// offer discount of 30 on 3 units gives 90. The quantity check avoids dividing
					// by zero.
					printProduct.PriceWithoutItemDiscount = (SOdetail.OfferItemDiscountAmount > 0) && SOdetail.Quantity > 0 ? (SOdetail.MaxRate - (SOdetail.OfferItemDiscountAmount / SOdetail.Quantity)) : SOdetail.MaxRate;

					// For example, MaxRate 100 and ItemRate 85 on 2 units give a saving of 30.
					printProduct.ItemWiseSavedAmount = (SOdetail.MaxRate - SOdetail.ItemRate) * SOdetail.Quantity;
					printProduct.ManufactureName = SOdetail.Product?.ManufacturerName ?? string.Empty;
					printProduct.Pack = SOdetail.Product?.Pack ?? string.Empty;
					printProduct.Description = SOdetail.Product?.Description ?? string.Empty;
					printProducts.Add(printProduct);
				}
			}
			return printProducts;
		}

		/// <summary>
		/// Method to fetch product price without discount.
		/// </summary>
		/// <param name="price">Actual price</param>
		/// <param name="itemDiscountAmount">Item discount Amount</param>
		/// <param name="offerItemDiscountAmount">Item Offer amount</param>
		/// <returns></returns>
		private double CalculatePriceWithoutDiscount(double price, double itemDiscountAmount, double offerItemDiscountAmount, double quantity)
		{
			// Takes both discounts off as per-unit amounts. For example, price 50, item discount
			// 10, offer discount 20 and quantity 5 give 50 − 2 − 4 = 44. A quantity of zero or
			// less leaves the price unchanged.
			double priceWithoutDiscount = price;

			if (itemDiscountAmount > 0 && quantity > 0)
			{
				priceWithoutDiscount = priceWithoutDiscount - (itemDiscountAmount / quantity);
			}

			if (offerItemDiscountAmount > 0 && quantity > 0)
			{
				priceWithoutDiscount = priceWithoutDiscount - (offerItemDiscountAmount / quantity);
			}

			return priceWithoutDiscount;
		}

		/// <summary>
		/// Method to Calculate Price Without Tax
		/// </summary>
		/// <param name="price">Actual Price</param>
		/// <param name="taxAmount">Tax Amount</param>
		/// <param name="quantity">Quantity</param>
		/// <param name="isInclusiveTax">Whether Tax Inclusive or Exclusive Tax</param>
		/// <returns></returns>
		private double CalculatePriceWithoutTax(double price, double taxAmount, double quantity, string isInclusiveTax
			)
		{
			// Only the exact value "Y" counts as inclusive tax, and any other value returns the
			// price unchanged. For example, price 118 with tax 36 on 2 units gives 100.
			double priceWithoutTax = price;

			if (isInclusiveTax == "Y")
			{
				priceWithoutTax = priceWithoutTax - (taxAmount / quantity);
			}

			return priceWithoutTax;
		}

		#endregion

	}
}
