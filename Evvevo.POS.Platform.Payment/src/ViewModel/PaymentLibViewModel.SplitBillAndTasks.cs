/*
 * Splits a cart into invoice pages under per-category volume limits, and runs the posting steps
 * behind a payment: sales orders, order-common records, receipts, collection entries, sale returns
 * and sale saves. SplitBillItems uses PendingSplitQty on the cart's products as the running
 * remainder of each line, and SplitProduct to make each page line. The receipt, collection-entry,
 * sales-order and order-common tasks build or take a document, post it, wrap the outcome as an
 * OperationResult<bool> whose Result means "no error", and store the returned number in
 * transactionSequenceNumber. PerformSaleReturn and PerformBillEditSuccess consume such results and
 * call EnablePaymentRunning when they fail.
 */
namespace Evvevo.POS.Platform.Payment.ViewModel
{
    using Evvevo.POS.BusinessAccess.DataAccess;
    using Evvevo.POS.BusinessEngine.DataAccess;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.LibraryHelper;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.DataAccess.BusinessAccess;
    using Evvevo.POS.DataAccess.BusinessAccess.CollectionEntry;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
    using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess.Collection;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Class to Create PaymentLibViewModel
    /// </summary>
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        /// <summary>
        /// Splits the bill items
        /// </summary>
        /// <param name="products">The products.</param>
        /// <returns>bill items</returns>
        public List<ObservableCollection<Product>> SplitBillItems(IEnumerable<Product> products)
        {
            // Each entry is one page, and each page becomes one invoice.
            var modelBillItems = new List<ObservableCollection<Product>>();
            // Setting "0" turns splitting off: the whole cart becomes one page, and
            // PendingSplitQty is never set.
            if (AppSettings.WebReporter.ConfigurationFactory.RestrictOrSplitInvoiceBasedOnLimit == "0")
            {
                modelBillItems.Add(new ObservableCollection<Product>(products.ToList()));
                return modelBillItems;
            }

            // PendingSplitQty holds the part of each line not yet placed on a page; the do loop
            // below drains it to zero.
            foreach (var product in products)
            {
                product.PendingSplitQty = product.Quantity;
            }

            // GST and GVAT lines skip the category limits and all go, whole, onto the first page.
            var gstProducts = products.Where(i => i.TaxType == "GST" || i.TaxType == "GVAT")?.ToList() ?? new List<Product>();
            if (gstProducts.Any())
            {
                modelBillItems.Add(new ObservableCollection<Product>(gstProducts));
            }

            // From here products holds only VAT lines, so the do loop's exit test sums only them;
            // lines with any other tax type land on no page when splitting is on.
            products = products.Where(i => i.TaxType == "VAT")?.ToList() ?? new List<Product>();
            if (!products.Any())
            {
                return modelBillItems;
            }

            var categoryRepositryAccess = new CategoryRepositryAccess();
            // Blocks on the async call through .Result. The join is an inner join, so a product
            // whose CategoryId matches no category gets no group entry and is later placed whole.
            var categoryResult = categoryRepositryAccess.GetCategoriesAsync(SyncEngine, CancellationToken.None).Result?.Result;
            // One ProductCatGroup per matched product, pairing the category id with its
            // MaximumQuantityInVolume; a category can appear more than once, and the lookup below
            // takes the first entry.
            var productCatGroups = products.Join(categoryResult, p => p.CategoryId, s => s.Id, (p, s) => new ProductCatGroup
            {
                CatId = p.CategoryId,
                AllowedQty = s.MaximumQuantityInVolume
            }).ToList();
            // Each pass builds one page, and passes repeat while any VAT line still has a pending
            // quantity.
            do
            {
                var tempPageProducts = new ObservableCollection<Product>();
                // Category 0 lines are placed whole on the first pass they are seen, because their
                // pending quantity is zeroed at once.
                if (products.Any(i => i.CategoryId == 0 && i.PendingSplitQty != 0))
                {
                    var items = products.Where(i => i.CategoryId == 0 && i.PendingSplitQty != 0)?.ToList();
                    products.Where(i => i.CategoryId == 0 && i.PendingSplitQty != 0)?.ToList().ForEach(j => j.PendingSplitQty = 0);
                    if (!ListHelper.IsNullOrEmpty(items))
                    {
                        items.ForEach(j => j.PendingSplitQty = 0);
                    }

                    ListHelper.AddRange(tempPageProducts, items);
                }

                // For each line still pending, this finds its category limit, measures how much of
                // that category the page already holds, and places all, part or none of the line.
                foreach (var item in products.Where(i => i.PendingSplitQty != 0 && i.CategoryId != 0))
                {
                    // A line whose category has no limit entry goes whole onto the current page.
                    var pgc = productCatGroups.FirstOrDefault(i => i.CatId == item.CategoryId && item.CategoryId != 0);
                    if (pgc == null)
                    {
                        tempPageProducts.Add(this.SplitProduct(item, item.PendingSplitQty));
                        item.PendingSplitQty = 0;
                        continue;
                    }

                    // Pending quantity of this line in base units times volume. This is the same
                    // measure that qty sums over lines already on the page.
                    double quantity = this.GetQuantity(item);
                    // Volume already on this page for the category. A Volume of 0 counts as 1
                    // here, whereas GetQuantity leaves the quantity unscaled.
                    var qty = tempPageProducts.Where(j => j.CategoryId == pgc.CatId)?.Sum(i => (i.SelectedConversion != null ? i.Quantity * i.ConversionFactor : i.Quantity) * (i.Volume != 0 ? i.Volume : 1)) ?? 0;
                    double balanceQty = pgc.AllowedQty - qty;

                    // Mode "2": once the page holds any line of a category with a limit entry, the
                    // page closes. Each page then carries at most one such line, and later lines
                    // wait for the next pass.
                    if (AppSettings.WebReporter.ConfigurationFactory.RestrictOrSplitInvoiceBasedOnLimit == "2" && tempPageProducts.Any() && tempPageProducts.Any(i => productCatGroups.Any(j => j.CatId == i.CategoryId)))
                    {
                        break;
                    }
                    else if (balanceQty == 0 && pgc.AllowedQty != 0)
                    {
                        continue;
                    }
                    else if (pgc.AllowedQty == 0 || quantity <= balanceQty)
                    {
                        tempPageProducts.Add(this.SplitProduct(item, item.PendingSplitQty));
                        item.PendingSplitQty = 0;
                    }
                    else if (quantity > balanceQty)
                    {
                        var tempQty = item.SelectedConversion != null ? balanceQty / item.ConversionFactor : balanceQty;
                        // The cast to long drops part pieces. With Volume 0, no rounding happens
                        // and tempQty may stay fractional.
                        var pieceQty = item.Volume != 0 ? (long)(tempQty / item.Volume) : tempQty;
                        // Not even one piece fits the remaining allowance, so nothing of this line
                        // is added on this pass, unless the invoice holds nothing of this category;
                        // then one piece is placed.
                        if (pieceQty <= 0)
                        {
                            if (qty != 0)
                            {
                                continue;
                            }

                            // Forcing one piece, or the fraction left if it is smaller, lets a
                            // line whose single piece exceeds the limit still drain. The page may
                            // then hold more than AllowedQty, and a negative balance leads to a
                            // skip at the qty check above.
                            pieceQty = Math.Min(1, item.PendingSplitQty);
                        }

                        tempPageProducts.Add(this.SplitProduct(item, pieceQty));
                        item.PendingSplitQty -= pieceQty;
                    }
                }

                // The page is appended even when this pass placed lines only partly.
                modelBillItems.Add(tempPageProducts);
            }
            while (products.Sum(i => i.PendingSplitQty) != 0);

            return modelBillItems;
        }

        /// <summary>
        /// Gets the quantity
        /// </summary>
        /// <param name="product">The product</param>
        /// <returns>The quantity</returns>
        private double GetQuantity(Product product)
        {
            // For 3 pending, ConversionFactor 12 and Volume 0.5: 3 × 12 = 36, then 36 × 0.5 = 18.
            // With no conversion, PendingSplitQty is used as is, and a Volume of 0 leaves the
            // value unscaled.
            var quantity = (product.SelectedConversion != null ? product.PendingSplitQty * product.ConversionFactor : product.PendingSplitQty);
            if (product.Volume != 0)
            {                
                quantity *= product.Volume;
            }

            return quantity;
        }

        /// <summary>
        /// Assigns the delivery address.
        /// </summary>
        /// <param name="deliveryAdd">The delivery add.</param>
        /// <returns>The DeliveryAddress</returns>
        public DeliveryAddress AssignDeliveryAddress(DeliveryAddress deliveryAdd)
        {
            // Requires the cart customer to be a Customer; the billing address is built from it,
            // not from deliveryAdd.
            Customer customer = this.CartSegment.Customer as Customer;
            // Id is one below the given address's Id. Address1 and Street take customer.Address2,
            // and Address takes customer.Address1.
            DeliveryAddress billAddress = new DeliveryAddress
            {
                Id = deliveryAdd.Id - 1,
                ShippingName = customer.Name,
                Address1 = customer.Address2,
                Mobile = customer.Mobile,                
                Address = customer.Address1,
                Street = customer.Address2,
                CustomerId = customer.Id,
                State = customer.StateCode.ToString(),              
                Type = "billing",
            };

            billAddress.IsAdded = true;
            billAddress.CustomerId = (this.CartSegment.Customer as Customer).Id;

            return billAddress;
        }

        /// <summary>
        /// Splits the product.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="qty">The qty.</param>
        /// <returns>Product.</returns>
        private Product SplitProduct(Product product, double qty)
        {
            // The new line gets the split quantity, and its own PendingSplitQty is zeroed.
            // Reducing the source line's remainder is left to the caller.
            var newProduct = product.ToModel();
            newProduct.Name = product.Name;
            newProduct.Quantity = qty;
            newProduct.PendingSplitQty = 0;
            return newProduct;
        }

        /// <summary>
        /// Performs the sales order common task.
        /// </summary>
        /// <param name="invoiceNo">The invoice number.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>async Task.</returns>
        private async Task<OperationResult<bool>> PerformSalesOrderCommonTask(long invoiceNo, CancellationToken token)
        {
            // Stays empty unless third-party login is on, in which case OrderNo falls back to 0.
            OperationResult<InvoiceReturnDetail> invoiceResult = new OperationResult<InvoiceReturnDetail>();
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                invoiceResult.Result = await GetInvoiceNumber(token);
            }

            LocalSalesOrderCommon.OrderNo = invoiceResult?.Result?.SaleActAsOrderNumber ?? 0;

            var salesOrderProcessorAccess = new SalesOrderCommonProcessorAccess();
            var operationResult = await salesOrderProcessorAccess.PostSalesOrderCommonAsync(LocalSalesOrderCommon, CartSegment.IsOrderEdit, SyncEngine, token);

            // Result is true exactly when the post reported no error.
            var result = new OperationResult<bool>() { Result = !operationResult.HasError, InternalException = operationResult?.InternalException };

            //This updates the invoice number to the local DB only when PostSalesOrderCommonAsync operationResult sucess
            if (!result.HasError && result.Result && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.SalePostErrorCode == null)
            {
                // Record Id 1 holds the next sales-order invoice number, advanced past the one
                // just used.
                var invoiceDetail = new SalesOrderInvoiceDetail { Id = 1, NextInvoiceNumber = invoiceNo + 1 };
                await InvoiceDetailRepositryAccess.CommitSalesOrderInvoiceDetailsAsync(SyncEngine, invoiceDetail, token);
                // Relies on invoiceResult.Result from GetInvoiceNumber; this branch is reached
                // only with third-party login, where it was fetched.
                await WriteInvoiceNumber(invoiceResult.Result.InvoiceNumber - 1, invoiceResult.Result.SaleActAsOrderNumber);
            }
            else if (!result.HasError && result.Result && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                var invoiceDetail = new SalesOrderInvoiceDetail { Id = 1, NextInvoiceNumber = invoiceNo + 1 };
                await InvoiceDetailRepositryAccess.CommitSalesOrderInvoiceDetailsAsync(SyncEngine, invoiceDetail, token);
            }            

            // Set whether or not the post succeeded.
            this.transactionSequenceNumber = operationResult?.Result;
            LocalSalesOrderCommon.OrderNoWithPrefix = operationResult?.Result;

            return result;
        }

        /// <summary>
        /// Performs the receipts task.
        /// </summary>
        /// <param name="paymentMadeEvent">The payment made event.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>async Task.</returns>
        private async Task<OperationResult<bool>> PerformReceiptsTask(PaymentMadeEvent paymentMadeEvent, CancellationToken token)
        {
            var receiptRepositryAccess = new ReceiptAccess();
            var receiptBuilderAccess = new ReceiptBuilderAccess();
            // The explicit casts throw if the bridge holds another type; the "as" casts yield null
            // instead.
            var receiptResult = await receiptBuilderAccess.GetReceiptBuilderAsync(
                CartSegment,
                (IEnumerable<OutstandingBill>)PaymentToClientBridge.OutStandingBill,
                (RegistrationData)PaymentToClientBridge.RegistrationData,
                PaymentToClientBridge.CustomerOutStandingBill as Evvevo.POS.CoreHelper.HelperModels.CustomerOutstanding,
                PaymentToClientBridge.ReceiptCustomer as Customer,
                paymentMadeEvent,
                token);

            var receipts = receiptResult.Result;
            BillGridModelItems.Receipts = receipts;
            // Posts the receipts just stored on BillGridModelItems, so both hold the same
            // receipts.
            var operationResult = await receiptRepositryAccess.POSTReceiptAsync(BillGridModelItems.Receipts, SyncEngine, token);
            var result = new OperationResult<bool>() { Result = !operationResult.HasError, InternalException = operationResult?.InternalException };
            transactionSequenceNumber = operationResult?.Result;

            return result;
        }

        /// <summary>
        /// Performs the collection entry task.
        /// </summary>
        /// <param name="paymentMadeEvent">The payment made event.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>Task.</returns>
        private async Task<OperationResult<bool>> PerformCollectionEntryTask(PaymentMadeEvent paymentMadeEvent, CancellationToken token)
        {
            var collectionEntryBuilderAccess = new CollectionEntryBuilderAccess();   // CollectionEntryBuilderAccess
            // Builds the due-bill collection from the bridge's sales, the active session and the
            // payment event.
            var collectionEntryResult = await collectionEntryBuilderAccess.GetDueBillCollectionBuilderAsync(
                (IEnumerable<Sale>)PaymentToClientBridge.CollectionEntrySale,
                CartSegment,
                (RegistrationData)PaymentToClientBridge.RegistrationData,
                PaymentToClientBridge.SessionLibrary.ActiveSession as Session,
                paymentMadeEvent,
                SyncEngine,
                token);
            var collectionEntry = collectionEntryResult.Result;
            this.BillGridModelItems.CollectionEntry = collectionEntry;
            // Posted with CancellationToken.None, so token can cancel only the build step.
            var operationResult = await new CollectionEntryProcessor().PostCollectionEntry(collectionEntryResult.Result, CancellationToken.None);
            var result = new OperationResult<bool>() { Result = !operationResult.HasError, InternalException = operationResult?.InternalException };
            this.transactionSequenceNumber = operationResult?.Result;

            return result;
        }

        /// <summary>
        /// Performs the sales order task.
        /// </summary>
        /// <param name="paymentMadeEvent">The payment made event.</param>
        /// <param name="token">The cancellation token.</param>
        /// <returns>async Task.</returns>
        private async Task<OperationResult<bool>> PerformSalesOrderTask(PaymentMadeEvent paymentMadeEvent, CancellationToken token)
        {
            var salesOrderBuilderAccess = new SalesOrderBuilderAccess();
            // The order is built from the cart's current bill lines in
            // BillGridModelItems.ModelBillItem.
            var salesOrderResult = await salesOrderBuilderAccess.GetSaleOrderBuilderAsync(
                CartSegment,
                BillGridModelItems.ModelBillItem,
                paymentMadeEvent,
                (RegistrationData)PaymentToClientBridge.RegistrationData,
                PaymentToClientBridge.SessionLibrary.ActiveSession as Session,
                token);

            LocalSalesOrder = salesOrderResult.Result;
            var salesOrderProcessorAccess = new SalesOrderProcessorAccess();

            // IsEditMode is passed to the post along with the built order.
            var operationResult = await salesOrderProcessorAccess.PostSalesOrderAsync(LocalSalesOrder, this.CartSegment.IsEditMode, SyncEngine, token);
            var result = new OperationResult<bool>() { Result = !operationResult.HasError, InternalException = operationResult?.InternalException };
            this.transactionSequenceNumber = operationResult?.Result;

            return result;
        }

        /// <summary>
        /// Performs the sale return.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private async void PerformSaleReturn(OperationResult<bool> operationResult)
        {
            // As an async void method, it returns before the return is posted; the outcome reaches
            // the caller only through Success or ShowWindowHelper.ShowError.
            if (operationResult.HasError)
            {
                Log.Error(operationResult.InternalException);
                EnablePaymentRunning();
            }
            else
            {
                ExecuteAsync(async (tempToken) =>
                {
                    // Runs the post on the thread pool while the wait indicator is shown on
                    // ParentModel.
                    return await Task.Run(() => SalesReturnTask(operationResult, tempToken));
                }, onError: ShowWindowHelper.ShowError, onResult: Success, waitIndicatorRequired: true, message: Resources.WPF_Shared_Task_InProgress, model: ParentModel);
            }
        }

        /// <summary>
        /// Sales return task.
        /// </summary>
        private async Task<OperationResult<bool>> SalesReturnTask(OperationResult<bool> operationResult, CancellationToken cancellationToken)
        {
            var saleReturnRepositryAccess = new SalesReturnAccess();
            var result = await saleReturnRepositryAccess.POSTSaleReturnAsync(BillGridModelItems.SaleReturn, SyncEngine, cancellationToken);
            var salesReturnResult = new OperationResult<bool>() { Result = false };

            // Success needs both no error and a returned number; the number becomes the
            // transaction sequence number and the view's invoice number.
            if (!result.HasError && result.Result != null)
            {
                transactionSequenceNumber = result.Result;
                AssignSaleForView(result.Result, BillGridModelItems.Sale);
                salesReturnResult.Result = true;
            }
            else
            {
                // On failure the view shows the return's own InvoiceNo, and the exception carried
                // is the one from the incoming operationResult, not from this post.
                AssignSaleForView(BillGridModelItems.SaleReturn?.InvoiceNo, BillGridModelItems.Sale);
                salesReturnResult.InternalException = operationResult.InternalException;
            }
            
            return salesReturnResult;
        }

        /// <summary>
        /// Performs the sync bill.
        /// </summary>
        private async Task<OperationResult<bool>> PerformSyncBill(CancellationToken cancellationToken)
        {
            var isPrintRequired = true;
            // Printing is skipped only when printing goes to the server, confirm-before-print is
            // on, and the user answers anything but Yes.
            if (ConfigFileResolver.ConfigInfo.TargetPrinter.IsServerPrint() && AppSettings.WebReporter.ConfigurationFactory.ConfirmBeforePrint)
            {
                if (AlertHelper.ConfirmBeforePrintMessage(CartSegment.CartType) != DialogResult.Yes)
                {
                    isPrintRequired = false;
                }
            }

            var saleRepositryAccess = new SaleRepositryAccess();
            // Saves the sale held in localSale, which must already be built; the repository result
            // is returned unchanged.
            var operationResult = await saleRepositryAccess.SaveSalesAsync(localSale, SyncEngine, isPrintRequired, cancellationToken);
            return operationResult;
        }

        /// <summary>
        /// Performs the bill edit success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void PerformBillEditSuccess(OperationResult<bool> operationResult)
        {
            try
            {
                if (operationResult.HasError)
                {
                    // Shows the inner exception, so InternalException must be non-null here.
                    ShowWindowHelper.ShowError(operationResult.InternalException.InnerException);
                    EnablePaymentRunning();
                }
                else if (operationResult.Result)
                {
                    // The flag is cleared after opening, so a later success does not open the
                    // drawer again unless the flag is set anew.
                    if (invokeCashDrawer)
                    {
                        PeripheralsHelper.OpenCashDrawer(CancellationToken.None, null);
                        invokeCashDrawer = false;
                    }

                    this.AfterSalesComplete();
                }
                else
                {
                    Log.Info("PerformSale result : False");
                    EnablePaymentRunning();
                }
            }
            catch (Exception ex)
            {
                // Payment is re-enabled before rethrowing, so the screen stays usable even though
                // the exception propagates.
                Log.Error(ex, MethodBase.GetCurrentMethod());
                EnablePaymentRunning();
                throw;
            }
        }
    }
}
