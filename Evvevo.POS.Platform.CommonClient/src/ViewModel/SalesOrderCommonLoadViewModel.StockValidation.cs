/*
 * Sorts the products of a loaded sales order into three groups before they reach the cart: lines
 * to bind, lines reported as mismatched with their available stock, and lines short of stock.
 * ToCheckStockValidation handles each product in turn. It either checks local stock, after
 * subtracting what earlier lines already bound for the same SKU and converting units, or asks the
 * stock service to reserve live stock. Every product added to the bound list first passes through
 * UpdateProduct, which starts a stock update for its quantity. LoadMore fetches the next page of
 * sales orders and appends it to SalesOrders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows.Controls;
using System.Windows.Threading;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderCommonLoadViewModel : OkCancelViewModel<SalesViewModel>
    {
        /// <summary>
        /// Check Stock Validation after retrieve All the Product Record
        /// </summary>
        /// <param name="products"></param>
        /// <returns></returns>
        private async Task<StockValidationResponse> ToCheckStockValidation(List<Product> products, CancellationToken token)
        {
            // Any exception thrown while validating is logged and turns the whole result into
            // null, so callers must handle a null response rather than a partial one.
            try
            {
                // All three lists start empty. BindingProducts is read again while the loop runs,
                // both to subtract quantities already bound and to be passed to the live stock
                // service, so the order of the products matters.
                StockValidationResponse stockValidationResponse = new StockValidationResponse
                {
                    BindingProducts = new List<Product>(),
                    MatchProductList = new List<MisMatchProductList>(),
                    InsufficientStockProduct = new List<Product>()
                };

                foreach (var product in products)
                {
                    // Products that could not be fetched are reported with available stock "0" and
                    // their full quantity still pending.
                    if (product.IsUnableToFetch)
                    {
                        stockValidationResponse.MatchProductList.Add(new MisMatchProductList { AvailableStock = "0", IsBindedInCart = false, PendingStock = product.Quantity, Product = product });
                    }
                    else if (product.Status.ToUpperInvariant() != "ACTIVE")
                    {
                        // Status is compared in upper case, so "active" in any casing passes. Any
                        // other status is reported as "InActive".
                        stockValidationResponse.MatchProductList.Add(new MisMatchProductList { AvailableStock = "InActive", IsBindedInCart = false, PendingStock = product.Quantity, Product = product });
                    }
                    else if (!product.IsOpenItem && product.IsInventoryTracking && product.ProductType != "Service")
                    {
                        // Because && binds tighter than ||, a null SkuDetails list always lands
                        // here, but an empty list lands here only for non-serialized products;
                        // serialized products with no SKUs go on to the stock checks.
                        if (product.SkuDetails == null || product.SkuDetails.Count() == 0 && StringHelper.ConvertUpper(product.ProductType) != "SERIALIZED")
                        {
                            stockValidationResponse.MatchProductList.Add(new MisMatchProductList { AvailableStock = "0", IsBindedInCart = false, PendingStock = product.Quantity, Product = product });

                        }
                        else
                        {
                            // When live stock is off, the check uses the locally held
                            // product.Stock; otherwise the else branch asks the stock service.
                            if (!AppSettings.WebReporter.IsLiveStockEnabled)
                            {
                                List<SkuDetail> skuDetails = await Model.BillGridViewModel.GetGroupedSkuDetails(product);
                                // The price used to pick a SKU is the selected SKU's price if
                                // there is one, otherwise the edited price.
                                double price = product.SkuDetail != null ? product.SkuDetail.Price : product.EditedPrice;

                                double skuStock = product.Stock;

                                if (product.SkuDetail == null)
                                {
                                    // With third-party login access no SKU is chosen; otherwise it
                                    // takes the first grouped SKU whose Mrp and price both match,
                                    // or null if none does.
                                    product.SkuDetail = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? null : skuDetails?.FirstOrDefault(i => i.Mrp == product.Mrp && i.Price == price);

                                    // If no SKU matched, the existing SkuNo is kept.
                                    product.SkuNo = product?.SkuDetail?.SkuNo ?? product.SkuNo;
                                }

                                // Sums, in base units, what earlier bound lines of the same
                                // product and SKU already use: quantity times ConversionFactor, or
                                // times Dividend/Divisor when the factor is zero, or plain
                                // quantity with no conversion. For example, one bound line of 2
                                // with factor 12 gives 24. With no SKU on this product the filter
                                // matches nothing and the sum is 0.
                                double? preProductStock = stockValidationResponse.BindingProducts?.Where(i => i.Id == product.Id && product.SkuDetail != null && i.SkuDetail?.Id == product.SkuDetail.Id)?.Sum(j => j.SelectedConversion != null ? j.SelectedConversion.ConversionFactor == default(double) ? (j.SelectedConversion.Dividend / j.SelectedConversion.Divisor) * j.Quantity : j.SelectedConversion.ConversionFactor * j.Quantity : j.Quantity);
                                // Stock still free for this line, for example 30 on hand minus 24
                                // already bound leaves 6.
                                double stock = skuStock - (preProductStock.HasValue ? preProductStock.GetValueOrDefault() : 0);

                                if (product.SelectedConversion != null)
                                {
                                    // The factor is ConversionFactor when it is non-zero, else
                                    // Dividend/Divisor when either is non-zero, else 1. With
                                    // Dividend 12 and Divisor 1, 6 free base units become 0.5 in
                                    // the selected unit.
                                    var conversionFactor = product.SelectedConversion.ConversionFactor == default(double) ? ((product.SelectedConversion.Dividend != 0 || product.SelectedConversion.Divisor != 0)
                                                                                                                ? product.SelectedConversion.Dividend / product.SelectedConversion.Divisor : 1) : product.SelectedConversion.ConversionFactor;
                                    // Dividing puts stock in the same unit as product.Quantity, so
                                    // the comparisons below are like for like.
                                    stock /= conversionFactor;
                                }

                                // A mismatch in serial fetching is reported with available stock
                                // "0" without checking the numbers.
                                if (product.IsMisMatchSerialFetching)
                                {
                                    stockValidationResponse.MatchProductList.Add(new MisMatchProductList { AvailableStock = "0", IsBindedInCart = false, PendingStock = product.Quantity, Product = product });
                                }
                                else if (StringHelper.ConvertUpper(product.ProductType) == "SERIALIZED"
                                     || (StringHelper.ConvertUpper(product.ProductType) == "STANDARD" && (product.SkuDetails?.Count() > 1)))
                                {
                                    // Serialized products, and standard products with more than
                                    // one SKU, are never bound here when short. Any available part
                                    // goes to the mismatch list, and the remainder goes to
                                    // InsufficientStockProduct.
                                    if (stock < product.Quantity)
                                    {
                                        if (stock > 0)
                                        {
                                            // The copy carries the available quantity, so the
                                            // original product can keep the remainder.
                                            Product bindingProduct = product.ToModel();

                                            bindingProduct.Quantity = stock;
                                            bindingProduct.SaleReturnQty = bindingProduct.Quantity;

                                            stockValidationResponse.MatchProductList.Add(new MisMatchProductList
                                            {
                                                AvailableStock = stock.ToString(),
                                                IsBindedInCart = false,
                                                PendingStock = product.Quantity,
                                                Product = bindingProduct
                                            });
                                        }

                                        // For example, ordering 5 with 3 free leaves 5 - 3 = 2 on
                                        // the original. With 0 or less free, the full 5 stays.
                                        product.Quantity = stock <= 0 ? product.Quantity : product.Quantity - stock;
                                        // Gives the remainder line a key one above the largest key
                                        // in the input list, so it is distinct from the split-off
                                        // line.
                                        product.Key = products.Max(j => j.Key) + 1;

                                        stockValidationResponse.InsufficientStockProduct.Add(product);
                                    }
                                    else if (AppSettings.WebReporter.GetConfigBoolValues(false, "DS_LOV") && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                                    {
                                        // With enough stock, these lines are bound only when the
                                        // DS_LOV setting is on and third-party login is off.
                                        stockValidationResponse.BindingProducts.AddRange(UpdateProduct(product));
                                    }
                                    else
                                    {
                                        // Otherwise a line with enough stock is still only
                                        // reported, with its free stock, and not bound.
                                        stockValidationResponse.MatchProductList.Add(new MisMatchProductList { AvailableStock = stock.ToString(), IsBindedInCart = false, PendingStock = product.Quantity, Product = product });
                                    }
                                }

                                else if (stock < product.Quantity && (product.SkuDetail == null || product.SkuDetails == null || product.SkuDetails.Count == 0) && !product.AllowNegativeStock)
                                {
                                    // Reached when a line is short, has no chosen SKU or SKU list,
                                    // and negative stock is not allowed. The free part is bound as
                                    // a copy, and the remainder is reported.
                                    if (stock > 0)
                                    {
                                        Product bindingProduct = product.ToModel();

                                        bindingProduct.Quantity = stock;
                                        bindingProduct.SaleReturnQty = bindingProduct.Quantity;

                                        stockValidationResponse.BindingProducts.AddRange(UpdateProduct(bindingProduct));
                                    }

                                    // Same remainder rule as above: the original keeps only the
                                    // quantity that could not be bound.
                                    product.Quantity = stock <= 0 ? product.Quantity : product.Quantity - stock;
                                    product.Key = products.Max(j => j.Key) + 1;

                                    stockValidationResponse.MatchProductList.Add(new MisMatchProductList
                                    {
                                        AvailableStock = stock.ToString(),
                                        IsBindedInCart = false,
                                        PendingStock = product.Quantity,
                                        Product = product
                                    });
                                }

                                else if (product.AllowNegativeStock)
                                {
                                    // Lines allowed to go negative are bound whatever the free
                                    // stock.
                                    stockValidationResponse.BindingProducts.AddRange(UpdateProduct(product));
                                }
                                else if (product.Quantity <= stock)
                                {
                                    // Enough free stock, so the line is bound with its full
                                    // quantity.
                                    stockValidationResponse.BindingProducts.AddRange(UpdateProduct(product));
                                }

                                else if (product.Quantity > stock)
                                {
                                    // In the lubricant vertical the line is capped at the stock
                                    // still free for it and bound, and the shortfall is listed.
                                    if (AppSettings.WebReporter.CurrentBaseProduct.LubricantVertical)
                                    {
                                        // PendingStock is the shortfall, for example 5 - 3 = 2.
                                        // The same product instance is then reduced to the free
                                        // stock and bound, so the mismatch entry's Product also
                                        // shows the reduced quantity.
                                        stockValidationResponse.MatchProductList.Add(new MisMatchProductList
                                        {
                                            AvailableStock = stock.ToString(),
                                            IsBindedInCart = false,
                                            PendingStock = (product.Quantity - stock),
                                            Product = product
                                        });
                                        product.Quantity = stock;
                                        stockValidationResponse.BindingProducts.AddRange(UpdateProduct(product));
                                    }
                                    else
                                    {
                                        // Other verticals split the line instead: the free part is
                                        // bound as a copy, and the original keeps the remainder.
                                        if (stock > 0)
                                        {
                                            Product bindingProduct = product.ToModel();

                                            bindingProduct.Quantity = stock;
                                            bindingProduct.SaleReturnQty = bindingProduct.Quantity;

                                            stockValidationResponse.BindingProducts.AddRange(UpdateProduct(bindingProduct));
                                        }

                                        // With 0 or less free, nothing is bound and the whole
                                        // quantity is reported.
                                        product.Quantity = stock <= 0 ? product.Quantity : product.Quantity - stock;
                                        product.Key = products.Max(j => j.Key) + 1;

                                        stockValidationResponse.MatchProductList.Add(new MisMatchProductList
                                        {
                                            AvailableStock = stock.ToString(),
                                            IsBindedInCart = false,
                                            PendingStock = product.Quantity,
                                            Product = product
                                        });
                                    }
                                }
                            }
                            else
                            {
                                // In the live stock path the SKU is matched on Mrp and the
                                // original price, with no third-party login check.
                                List<SkuDetail> skuDetails = await Model.BillGridViewModel.GetGroupedSkuDetails(product);
                                if (product.SkuDetail == null)
                                {
                                    product.SkuDetail = skuDetails?.FirstOrDefault(i => i.Mrp == product.Mrp && i.Price == product.GetOriginalPrice);

                                    product.SkuNo = product?.SkuDetail?.SkuNo ?? product.SkuNo;
                                }

                                if (product.AllowNegativeStock)
                                {
                                    // Negative stock lines skip the reservation and are bound
                                    // directly.
                                    stockValidationResponse.BindingProducts.AddRange(UpdateProduct(product));
                                }
                                else
                                {
                                    // Registers an UPDATE reservation with the stock service. It
                                    // passes the lines already bound and the cart segment, and the
                                    // caller's cancellation token flows through here.
                                    var jobResult = await new StockServiceAccess().LiveStockRegisterAsync(product, stockValidationResponse.BindingProducts, Model.CartSegment, Model.Model.SyncHelper.SyncEngine, ReserveStockType.UPDATE, token);

                                    // A null job result or a false result leaves the line unbound,
                                    // reported as "Live Stock" with its full quantity pending.
                                    if (jobResult != null && jobResult.Result)
                                    {
                                        stockValidationResponse.BindingProducts.AddRange(UpdateProduct(product));
                                    }
                                    else
                                    {
                                        stockValidationResponse.MatchProductList.Add(new MisMatchProductList
                                        {
                                            AvailableStock = "Live Stock",
                                            IsBindedInCart = false,
                                            PendingStock = product.Quantity,
                                            Product = product
                                        });
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Open items, products without inventory tracking and Service products are
                        // bound without any stock check.
                        stockValidationResponse.BindingProducts.AddRange(UpdateProduct(product));
                    }
                }

                return stockValidationResponse;
            }
            catch (Exception ex)
            {
                // The exception is wrapped before logging, so the log entry names this method.
                InternalException exp = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(exp, MethodBase.GetCurrentMethod());
                return null;
            }
        }

        /// <summary>
        /// Update the Entered Qty in STMA
        /// </summary>
        /// <param name="product"></param>
        /// <returns></returns>
        private List<Product> UpdateProduct(Product product)
        {
            // Wraps the single product in a list, because both the repository call and the
            // callers' AddRange take lists.
            List <Product> products = new List<Product>();
            products.Add(product);
            // The update call is not awaited, so the list is returned without waiting for the
            // stock update to finish. It updates by the product's current quantity, so any
            // quantity split made before the call is what gets recorded.
            new ProductRepositryAccess().UpdateProductStockAsync(products, Model.Model.SyncHelper.SyncEngine, CartType.Vat, CancellationToken.None, product.Quantity, 0);

            return products;
        }

        public async Task LoadMore()
        {
            // With no internet connection nothing changes, including the page number.
            if (!AppSettings.WebReporter.IsInternetAvailable())
            { return; }

            LoadingPrevious = Visibility.Visible;

            LoadSOPopupHeight -= 40;
            // The page number advances before the fetch and is not rolled back if the fetch fails,
            // so the next call asks for the page after that.
            PageNo++;

            // Fetches the requested page of sales orders matching the current search text.
            var jobResult = await new SalesOrderCommonRepoAccess().GetSalesOrderAccess(SalesOrderSearchViewModel.SearchTextContent, 0, false, Model.Model.SyncHelper.SyncEngine, false, CancellationToken.None, 100, true, default, default, 0, false, false, false, true, PageNo);
            if (!jobResult.HasError && jobResult.Result != null)
            {
                // Builds a new collection from the old items plus the new page and assigns it
                // through the SalesOrders setter, instead of adding items to the existing
                // collection.
                List<SalesOrderCommon> orders = SalesOrders.ToList();
                orders.AddRange(jobResult.Result.ToList());
                SalesOrders = new ObservableCollection<SalesOrderCommon>(orders);
            }

            // Hides the indicator whether or not the fetch returned results.
            LoadingPrevious = Visibility.Collapsed;
            LoadSOPopupHeight += 40;
        }
    }
}
