/*
 * Turns a sale's product rows into the list of PrintProduct lines used for printing. Each row
 * first has missing tax, matrix, serial and product references filled from its own detail lists or
 * the supplied unicode products, matched by row number or item id; these assignments change the
 * caller's SaleProduct objects. In item-group mode only rows with a ReferralItemId are kept, and
 * rows sharing one are folded into a single GroupItem header whose GroupItems list holds the
 * members. Otherwise each row becomes its own line, with an alias lookup per row when the
 * ShowItemAlias setting is "Y" and the row has no assembly quantity.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.CoreHelper;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        #region Print Product
        /// <summary>
        /// Returns a new list, which is empty when products is null; lines appear in the order rows
        /// or group headers are first met.
        /// </summary>
        public async Task<List<PrintProduct>> GetPrintProductsAsync(SyncEngine syncEngine, List<SaleProduct> products, List<UnicodeProduct> unicodeProducts, Sale sale, bool isItemGroup = false)
        {
            List<PrintProduct> saleProducts = new List<PrintProduct>();
            if (products != null)
                foreach (var saleProduct in products)
                {
                    // The tax detail must match both product id and row number, while the matrix
                    // and serial details below match on row number alone; a reference that is
                    // already set is kept.
                    if (saleProduct.SaleTax == null && saleProduct.SaleProductTaxes != null)
                    {
                        saleProduct.SaleTax = saleProduct.SaleProductTaxes.FirstOrDefault(i => i.ProductId == saleProduct.Id && i.RowNo == saleProduct.RowNo);
                    }
                    if (saleProduct.SaleMatrix == null && saleProduct.SaleMatrixDetails != null)
                    {
                        saleProduct.SaleMatrix = saleProduct.SaleMatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                    }
                    if (saleProduct.SaleSerial == null && saleProduct.SaleSerialDetail != null)
                    {
                        saleProduct.SaleSerial = saleProduct.SaleSerialDetail.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                    }
                    // Product is filled only while null; if no unicode entry has a matching ItemId
                    // it stays null.
                    if (saleProduct.Product == null && unicodeProducts != null)
                    {
                        saleProduct.Product = unicodeProducts?.FirstOrDefault(i => i?.ItemId == saleProduct.Id);
                    }
                    PrintProduct item = new PrintProduct(saleProduct, saleProduct.SaleTax, printSaleProductViewModel: null);
                    if (isItemGroup)
                    {
                        // In group mode, rows not tied to a referral item are dropped entirely
                        // rather than printed as standalone lines.
                        if (saleProduct.ReferralItemId == null)
                            continue;

                        PrintProduct itemInGroup = new PrintProduct(saleProduct, saleProduct.SaleTax)
                        {
                            ItemType = itemType.GroupItem
                        };

                        // Group headers are keyed by the referral item id, so all rows pointing at
                        // the same parent merge into the first header created for it.
                        var exist = saleProducts.FirstOrDefault(i => i.ItemType == itemType.GroupItem && i.ItemId == saleProduct.ReferralItemId);
                        if (exist != null)
                        {
                            // Member quantity is converted to group units: with exist.Qty 1,
                            // ItemGroupQty 3 and a row Qty of 3, the header Qty becomes 2, Amount
                            // becomes 2 times the header ItemPrice, and SubTotal is set equal to
                            // that Amount.
                            double qty = exist.Qty + saleProduct.Qty / exist.ItemGroupQty;
                            exist.Qty = qty;
                            exist.Amount = qty * exist.ItemPrice;
                            exist.SubTotal = exist.Amount;
                            // MRP adds the raw row value, while Qty above is scaled by
                            // ItemGroupQty.
                            exist.MRP += saleProduct.MRP;
                            if (saleProduct.LineDiscount > 0)
                                exist.LineDiscount += saleProduct.LineDiscount;
                            if (saleProduct.CashBackAmount > 0)
                            {
                                exist.CashBackAmount += saleProduct.CashBackAmount;
                            }
                            if (saleProduct.SaleTax != null)
                            {
                                // Only an existing tax entry with the row's TaxId is updated; no
                                // entry is added when none matches, and the CGST and SGST updates
                                // run only inside this case.
                                var tax = exist.TotalTax.FirstOrDefault(i => i.TaxId == saleProduct.TaxId);
                                if (tax != null)
                                {
                                    tax.Qty += saleProduct.Qty / exist.ItemGroupQty;
                                    if ("Exclusive".Equals(saleProduct.SaleTax.TaxMethod, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // Uses the tax entry's accumulated Qty after the increment
                                        // above, times its ItemPrice.
                                        tax.Amount += tax.Qty * tax.ItemPrice;
                                    }
                                    // TaxValue grows by the taxable MRP times the accumulated Qty,
                                    // less that gross scaled by totalHundred over TaxRate plus
                                    // totalHundred, which is the tax share held within a
                                    // tax-inclusive gross.
                                    tax.TaxValue += (exist.TaxtableMRP * tax.Qty) - ((((exist.TaxtableMRP * tax.Qty) / (tax.TaxRate + totalHundred)) * totalHundred));
                                    // CGST and SGST entries are matched by Id rather than TaxId,
                                    // and take the row's tax price and amount unscaled while their
                                    // quantity is divided by ItemGroupQty.
                                    var cgst = exist.TotalTax.FirstOrDefault(i => i.Id == saleProduct.TaxId && i.Type == "CGST");
                                    if (cgst != null)
                                    {
                                        cgst.ItemPrice += saleProduct.SaleTax.ItemPrice;
                                        cgst.Amount += saleProduct.SaleTax.Amount;
                                        cgst.Qty += saleProduct.SaleTax.Qty / exist.ItemGroupQty;
                                        cgst.TaxValue += (exist.TaxtableMRP * cgst.Qty) - ((((exist.TaxtableMRP * cgst.Qty) / (cgst.TaxRate + totalHundred)) * totalHundred));
                                    }
                                    var sgst = exist.TotalTax.FirstOrDefault(i => i.Id == saleProduct.TaxId && i.Type == "SGST");
                                    if (sgst != null)
                                    {
                                        sgst.ItemPrice += saleProduct.SaleTax.ItemPrice;
                                        sgst.Amount += saleProduct.SaleTax.Amount;
                                        sgst.Qty += saleProduct.SaleTax.Qty / exist.ItemGroupQty;
                                        sgst.TaxValue += (exist.TaxtableMRP * sgst.Qty) - ((((exist.TaxtableMRP * sgst.Qty) / (sgst.TaxRate + totalHundred)) * totalHundred));
                                    }
                                }
                            }

                            if (exist.ItemType == itemType.GroupItem)
                            {
                                // Members are merged by ItemId within the header, so one item
                                // appearing on several rows shows once with combined quantity.
                                var Item = exist.GroupItems.FirstOrDefault(i => i.ItemId == itemInGroup.ItemId);
                                if (Item == null)
                                    exist.GroupItems.Add(itemInGroup);
                                else
                                {
                                    // The member quantity is also divided by the header's
                                    // ItemGroupQty before being added to the stored member's Qty.
                                    double qty1 = Item.Qty + itemInGroup.Qty / exist.ItemGroupQty;
                                    Item.Qty = qty1;
                                    Item.Amount = qty1 * Item.ItemPrice;
                                    Item.SubTotal = Item.Amount;
                                    if (itemInGroup.LineDiscount > 0)
                                        Item.LineDiscount += itemInGroup.LineDiscount;
                                    // When the merged discount exceeds the member's MRP, MRP is
                                    // subtracted once; a discount of 150 with MRP 100 becomes 50.
                                    if (Item.LineDiscount > Item.MRP)
                                        Item.LineDiscount = Item.LineDiscount - Item.MRP;
                                    if (saleProduct.CashBackAmount > 0)
                                    {
                                        Item.CashBackAmount += saleProduct.CashBackAmount;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The new header's Qty is the member's Qty in group units: Qty 6 with
                            // ItemGroupQty 3 gives 2, and Amount is ItemPrice times 2.
                            double Qty = itemInGroup.Qty / itemInGroup.ItemGroupQty;
                            // Header code and name come from the member's referral fields, falling
                            // back to the member's own name when no referral name is set.
                            PrintProduct groupItem = new PrintProduct
                            {
                                ItemId = (long)saleProduct.ReferralItemId,
                                ItemCode = itemInGroup.RefferalItemCode,
                                ItemName = itemInGroup.RefferalItemName ?? itemInGroup.ItemName,
                                ItemType = itemType.GroupItem,
                                Qty = Qty,
                                GroupItems = new List<PrintProduct>(),
                                LineDiscount = (itemInGroup.LineDiscount > 0) ? itemInGroup.LineDiscount : 0,
                                Amount = itemInGroup.ItemPrice * Qty,
                                ItemGroupQty = itemInGroup.ItemGroupQty,
                                CreatedDateTime = itemInGroup.CreatedDateTime,
                                ItemPrice = itemInGroup.ItemPrice,
                                KotQty = itemInGroup.KotQty,
                                ExchangePrice = itemInGroup.ExchangePrice,
                                MRP = itemInGroup.MRP,
                                TaxtableMRP = itemInGroup.TaxtableMRP,
                                ToBePrinted = itemInGroup.ToBePrinted,
                                CashBackAmount = itemInGroup.CashBackAmount,
                                ItemGroupId = (isItemGroup) ? null : itemInGroup.ItemGroupId,
                                ValidTillDate = itemInGroup.ValidTillDate
                            };

                            //NOTE: Same column injecting into class even if column is not available in query result thats why check sqlcolumn exist or not .
                            var SqlColumns = DataAccessUtils.GetAllSqlColumns(saleProduct);

                            // SalePromotionMappingId is copied only when the row's SQL column list
                            // contains that name, compared ignoring case and surrounding spaces.
                            if (SqlColumns.Any(a => a.Trim().Equals("SalePromotionMappingId", StringComparison.OrdinalIgnoreCase)))
                            {
                                groupItem.SalePromotionMappingId = saleProduct.SalePromotionMappingId;
                            }

                            // The first member is stored inside the new header; later rows with
                            // the same referral id take the merge path above.
                            groupItem.GroupItems.Add(itemInGroup);
                            saleProducts.Add(groupItem);
                        }
                    }
                    else if ("Y".Equals(AppSettingsHelper.ShowItemAlias) && saleProduct.AssemblyQty == 0)
                    {
                        // Awaits one alias lookup per qualifying row, so this setting adds a call
                        // for each printed product.
                        string itemAlias = await new UrlNavigateExtension().GetItemAliasAsync(saleProduct.Id);
                        if (!string.IsNullOrEmpty(itemAlias))
                        {
                            itemAlias = NameFormatBasedOnAlias(item.ItemName, itemAlias);
                            // Length is judged with newlines turned into spaces: if that form has
                            // 20 characters or fewer it becomes ItemName and ItemAlias is null;
                            // otherwise ItemName keeps the newline form and ItemAlias gets the
                            // flattened text.
                            item.ItemName = itemAlias.Replace("\n", " ").Length <= 20 ? itemAlias.Replace("\n", " ") : itemAlias;
                            item.ItemAlias = itemAlias.Replace("\n", " ").Length > 20 ? itemAlias.Replace("\n", " ") : null;
                            // SubItemName is cleared when ItemStyle is blank and left as is
                            // otherwise.
                            item.SubItemName = string.IsNullOrWhiteSpace(item.ItemStyle) ? null : item.SubItemName;
                            saleProducts.Add(item);
                        }
                        else
                        {
                            // Rows with no alias are still printed, keeping the item as built from
                            // the sale row.
                            saleProducts.Add(item);
                        }
                    }
                    else
                    {
                        saleProducts.Add(item);
                    }
                }
            return saleProducts;
        }
        #endregion
    }
}
