/*
 * Finishes a payment by building and posting the document that the cart calls for.
 * PostPaymentMadeEvent first sets up shared access objects and reads the customer's state code. It
 * then decides whether the cash drawer opens, recomputes the tax split-up for any bill lines and
 * looks up the GST state master. After that it branches on CartType: each branch either builds
 * documents inline and hands a posting delegate plus a completion (PerformSaleReturn, Success or
 * PostInvoice) to ExecuteAsync, or posts directly. State is shared through CartSegment,
 * BillGridModelItems, localSale, LocalSalesOrderCommon and IsBusy.
 * PostVerticalSavedSalesReturnAsync is the sales-order-return worker: it builds the return, stores
 * it on BillGridModelItems and then calls SalesReturnTask.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Payment.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.DataAccess.DBAccess;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        /// <summary>
        /// Completes checkout for the current cart. Which branch runs is picked by CartType;
        /// SALES_ORDER is split further by IsCommonSalesOrderProcess. Every early exit re-enables
        /// payment through EnablePaymentRunning, so a failed build lets the user retry. Its awaits
        /// stay on the payment screen's thread: the completions it starts (Success, PostInvoice)
        /// open the client's screens through the bridge.
        /// </summary>
        public async Task PostPaymentMadeEvent(PaymentMadeEvent paymentMadeEvent, CancellationToken token)
        {
            // A new repository access is assigned to the shared field on every payment, before any
            // branch runs, so each checkout starts with its own instance in the field.
            InvoiceDetailRepositryAccess = new InvoiceDetailRepositryAccess();
            // One SaleBuilderAccess serves two branches: the return/exchange branch
            // (GetSaleBuilderAsync) and the record-payment branch (BuildPayments).
            SaleBuilderAccess saleBuilderAccess = new SaleBuilderAccess();
            // Stays 0 when there is no customer or the customer is not a Customer, and 0 is then
            // the key passed to GetGstMasterByStateCode.
            int stateCode = 0;
            if (CartSegment.Customer is Customer)
                stateCode = (CartSegment.Customer as Customer)?.StateCode ?? 0;

            // True only when the cart is not a sales order and at least one payment in the split
            // has OpenCashDrawer. For example, a cash-plus-card split where cash opens the drawer
            // gives true on a sale but false on a sales order.
            invokeCashDrawer = CartSegment.CartType != CartType.SalesOrder && paymentMadeEvent.PaymentSplit.Keys.Any(i => i.Payment.OpenCashDrawer);

            // A null or empty line list skips the tax recalculation entirely and goes straight to
            // the state-master lookup.
            if (!ListHelper.IsNullOrEmpty(BillGridModelItems.ModelBillItem))
            {
                // The tax split-up is recomputed from the bill lines and the cart before any
                // builder reads those lines.
                var taxCalculateResults = await new TaxCalculator().PerformUpdateTaxSplitUp(BillGridModelItems.ModelBillItem, CartSegment, token);
                // A tax failure ends checkout before the state master is read or any document is
                // built.
                if (taxCalculateResults.HasError)
                {
                    ClientException(taxCalculateResults.InternalException, string.Empty);
                    EnablePaymentRunning();
                    return;
                }
            }

            // Read once for all branches. It is used by the return/exchange, common sales-order
            // and split branches, and passed whole to the sales-order-return worker. The receipt,
            // estimate and non-common sales-order branches do not use it.
            var stateMaster = await new CustomerRepositryAccess().GetGstMasterByStateCode(stateCode, SyncEngine, token);

            // Return and exchange carts build two documents from the same bill lines: a return
            // (with the bridge's SaleReturn passed as the sale being returned), then a new sale.
            if (CartSegment.CartType == CartType.SalesReturn || CartSegment.CartType == CartType.Exchange)
            {
                SaleReturnBuilderAccess saleReturnBuilderAccess = new SaleReturnBuilderAccess();
                var saleReturnResult = await saleReturnBuilderAccess.GetSaleReturnBuilderAsync(CartSegment, BillGridModelItems.ModelBillItem, paymentMadeEvent,
                                                                                              (RegistrationData)PaymentToClientBridge.RegistrationData,
                                                                                              PaymentToClientBridge.SessionLibrary.ActiveSession as Session,
                                                                                              PaymentToClientBridge.SaleReturn as Sale, token);
                // If the return cannot be built, the method exits before the new sale is
                // attempted.
                if (saleReturnResult.HasError)
                {
                    ClientException(saleReturnResult.InternalException, string.Empty);
                    EnablePaymentRunning();
                    return;
                }
                var saleRturn = saleReturnResult.Result;

                // The new sale is the one of the two documents that receives the insurance claim
                // response and the state master.
                var result = await saleBuilderAccess.GetSaleBuilderAsync(CartSegment, BillGridModelItems.ModelBillItem, paymentMadeEvent,
                                                                            (RegistrationData)PaymentToClientBridge.RegistrationData,
                                                                            PaymentToClientBridge.SessionLibrary.ActiveSession as Session, InsuranceClaimResponse,
                                                                            stateMaster.Result, token);

                // A sale build failure exits after the return was built but before either document
                // is stored on the grid model, so nothing from this attempt is left there.
                if (result.HasError)
                {
                    ClientException(result.InternalException, string.Empty);
                    EnablePaymentRunning();
                    return;
                }

                var sale = result.Result;

                // Stored before either posting path runs. Neither the deferred lambda nor
                // PerformSaleReturn takes document arguments, so the grid model is how the built
                // return and sale reach them.
                BillGridModelItems.Sale = sale;
                BillGridModelItems.SaleReturn = saleRturn;
                localSale = sale;
                if (AppSettings.WebReporter.ConfigurationFactory.ShouldCallServiceSale)
                {
                    // When the service-sale setting is on, PerformSaleReturn runs as the
                    // completion of the API post (SavePaymentOrdersAsync posts the return and the
                    // sale stored on the grid model above). Otherwise it is called directly with a
                    // true result.
                    ExecuteAsync(async (cancellation) =>
                    {
                        return await SavePaymentOrdersAsync(cancellation);
                    }, null, new Action<Exception>(ShowWindowHelper.ShowError), null, PerformSaleReturn, true, true, "Posting service sales", true);
                }
                else
                {
                    PerformSaleReturn(new OperationResult<bool>() { Result = true });
                }
            }
            else if (CartSegment.CartType == CartType.SalesOrder && AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
            {
                // The invoice number is taken before building because the builder needs it, and
                // the same number is later handed to PerformSalesOrderCommonTask.
                var invoiceNo = await GetSalesOrderInvoiceNumber(token);

                var salesOrderBuilder = await new SalesOrderCommonBuilderAccess().GetSaleOrderBuilderAsync(
                    CartSegment, BillGridModelItems.ModelBillItem, paymentMadeEvent,
                    (RegistrationData)PaymentToClientBridge.RegistrationData,
                    PaymentToClientBridge.SessionLibrary.ActiveSession as Session, stateMaster.Result, invoiceNo, token);
                // A build failure returns before any delivery address, customer or vertical object
                // is saved.
                if (salesOrderBuilder.HasError)
                {
                    ClientException(salesOrderBuilder.InternalException, string.Empty);
                    EnablePaymentRunning();
                    return;
                }

                DeliveryAddressRepositoryAccess deliveryAddressRepositoryAccess = new DeliveryAddressRepositoryAccess(() => SyncEngine);
                // A new delivery address from AssignDeliveryAddress is saved, with the last flag
                // true, only when the customer has Id 0 and home delivery has DeliveryId 1.
                if (CartSegment.Customer != null && CartSegment.HomeDeliveryAttribute != null &&
                    (CartSegment.Customer as Customer).Id == 0 && (CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId == 1)
                {
                    DeliveryAddress shippingDetails = new DeliveryAddress();
                    DeliveryAddress newShippingDetails = new DeliveryAddress();
                    shippingDetails = AssignDeliveryAddress(newShippingDetails);
                    await deliveryAddressRepositoryAccess.SaveDeliveryAddressLocalAsync(shippingDetails, SyncEngine, token, true);
                }
                // An address added in the cart with Id 0 is saved with the flag false. An edited
                // one is read back from the local store first so that its previous values can
                // travel with the update.
                if (CartSegment.DeliveryAddress != null && CartSegment.DeliveryAddress is DeliveryAddress deliveryAddress)
                {
                    if (deliveryAddress.IsAdded && deliveryAddress.Id == 0)
                        await deliveryAddressRepositoryAccess.SaveDeliveryAddressLocalAsync(deliveryAddress, SyncEngine, token, false);
                    if (deliveryAddress.IsEdited)
                    {
                        var localshippingDetails = await deliveryAddressRepositoryAccess.GetDeliveryAddressesById(deliveryAddress.Id, token);

                        // If the stored address cannot be read back, the edit is not written at
                        // all.
                        if (localshippingDetails != null && localshippingDetails.Result != null)
                        {
                            var oldShippingDetails = localshippingDetails.Result;
                            // The snapshot is taken from the copy read back from the local store,
                            // so OldShippingDetails carries the stored values rather than the
                            // cart's edited ones.
                            oldShippingDetails.SaveOldAddress();

                            deliveryAddress.OldShippingDetails = oldShippingDetails.OldShippingDetails;
                            CartSegment.DeliveryAddress = deliveryAddress;
                            await deliveryAddressRepositoryAccess.DeliveryAddressUpdate(deliveryAddress, SyncEngine, token);
                        }
                    }
                }

                // The built order is kept on the view model only after the address work succeeds.
                // The customer is saved only when it was not already saved in hold.
                LocalSalesOrderCommon = salesOrderBuilder.Result;
                if (CartSegment.Customer is Customer customer && !customer.IsSavedInHold)
                    await PaymentToClientBridge.SaveCustomer(token);
                // Vertical objects are processed only when the cart holds some, and this is
                // awaited before posting starts.
                if (CartSegment.VerticalObjects != null)
                    await ProcessVerticalObjects(CartSegment.VerticalObjects);

                // IsBusy is cleared before ExecuteAsync takes over the posting, with Success as
                // its completion.
                IsBusy = false;
                ExecuteAsync(async (cancellation) =>
                {
                    // The order built above (with the state master resolved earlier) is posted,
                    // and the invoice number taken before building is committed.
                    return await PerformSalesOrderCommonTask(invoiceNo, cancellation);
                }, null, ShowWindowHelper.ShowError, null, Success, false, true, Evvevo.POS.Core.Properties.Resources.WPF_Shared_Task_InProgress, false, ParentModel, true);
            }
            else if (CartSegment.CartType == CartType.SalesOrderReturn)
            {
                // No document is built on this path; the worker both builds and posts the return
                // inside ExecuteAsync.
                IsBusy = false;
                ExecuteAsync(async (cancellation) =>
                {
                    return await PostVerticalSavedSalesReturnAsync(paymentMadeEvent, stateMaster, cancellation).ConfigureAwait(false);
                }, null, ShowWindowHelper.ShowError, null, Success, false, true, Evvevo.POS.Core.Properties.Resources.WPF_Shared_Task_InProgress, false, ParentModel, true);
            }
            else if (CartSegment.CartType == CartType.Estimate)
            {
                // No part holds an estimate document of its own: an estimate is built and posted
                // as the vertical sales order below is (the two shared one posting call,
                // PostVerticalSavedSalesAsync), so it is kept as an order and never billed as a sale.
                IsBusy = false;
                ExecuteAsync(async (cancellation) =>
                {
                    return await PerformSalesOrderTask(paymentMadeEvent, cancellation).ConfigureAwait(false);
                }, null, ShowWindowHelper.ShowError, null, Success, false, true, Evvevo.POS.Core.Properties.Resources.WPF_Shared_Task_InProgress, false, ParentModel, true);
            }
            else if (CartSegment.CartType == CartType.SalesOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
            {
                // This sales-order path saves the customer and vertical objects but builds no
                // document here. PerformSalesOrderTask builds the order and does the posting.
                if (CartSegment.Customer is Customer customer && !customer.IsSavedInHold)
                    await PaymentToClientBridge.SaveCustomer(token);
                if (CartSegment.VerticalObjects != null)
                    await ProcessVerticalObjects(CartSegment.VerticalObjects);

                IsBusy = false;
                // Same worker and completion as the estimate branch; only the last boolean
                // arguments differ.
                ExecuteAsync(async (cancellation) =>
                {
                    return await PerformSalesOrderTask(paymentMadeEvent, cancellation).ConfigureAwait(false);
                }, null, ShowWindowHelper.ShowError, null, Success, false, true, Evvevo.POS.Core.Properties.Resources.WPF_Shared_Task_InProgress, true, ParentModel, false);
            }
            else if (CartSegment.CartType == CartType.Receipt || CartSegment.CartType == CartType.CollectionEntry)
            {
                // Receipts and due-bill collections post their own documents; Success takes
                // their number from the post.
                IsBusy = false;
                ExecuteAsync(async (cancellation) =>
                {
                    // One worker is picked per cart type inside the same task, and both kinds of
                    // cart end in Success.
                    return CartSegment.CartType == CartType.Receipt
                        ? await PerformReceiptsTask(paymentMadeEvent, cancellation)
                        : await PerformCollectionEntryTask(paymentMadeEvent, cancellation);
                }, null, ShowWindowHelper.ShowError, null, Success, false, true, Evvevo.POS.Core.Properties.Resources.WPF_Shared_Task_InProgress, false, ParentModel, true);
            }
            else
            {
                // Any cart type not matched above falls here, including FARMERS_PUCHASE.
                DeliveryAddressRepositoryAccess deliveryAddressRepositoryAccess = new DeliveryAddressRepositoryAccess(() => SyncEngine);
                // Unlike the common sales-order branch, a customer with Id 0 gets a new delivery
                // address whatever the home-delivery setting.
                if (CartSegment.Customer != null && (CartSegment.Customer as Customer).Id == 0)
                {
                    DeliveryAddress shippingDetails = new DeliveryAddress();
                    DeliveryAddress newShippingDetails = new DeliveryAddress();
                    shippingDetails = AssignDeliveryAddress(newShippingDetails);
                    await deliveryAddressRepositoryAccess.SaveDeliveryAddressLocalAsync(shippingDetails, SyncEngine, token, true);
                }

                // Cart delivery addresses are saved here only for FARMERS_PUCHASE carts, and a new
                // address is first tied to the cart customer's Id.
                if (CartSegment.CartType == CartType.FARMERS_PUCHASE && CartSegment.DeliveryAddress != null && CartSegment.DeliveryAddress is DeliveryAddress deliveryAddress)
                {
                    if (deliveryAddress.IsAdded && deliveryAddress.Id == 0)
                    {
                        var customer = CartSegment.Customer as Customer;
                        deliveryAddress.CustomerId = customer.Id;
                        await deliveryAddressRepositoryAccess.SaveDeliveryAddressLocalAsync(deliveryAddress, SyncEngine, token, false);
                    }
                    if (deliveryAddress.IsEdited)
                    {
                        var localshippingDetails = await deliveryAddressRepositoryAccess.GetDeliveryAddressesById(deliveryAddress.Id, token);

                        if (localshippingDetails != null && localshippingDetails.Result != null)
                        {
                            var oldShippingDetails = localshippingDetails.Result;
                            oldShippingDetails.SaveOldAddress();
                            deliveryAddress.OldShippingDetails = oldShippingDetails.OldShippingDetails;
                            CartSegment.DeliveryAddress = deliveryAddress;
                            await deliveryAddressRepositoryAccess.DeliveryAddressUpdate(deliveryAddress, SyncEngine, token);
                        }
                    }
                }

                // A customer with Id above 0 and loyalty applicable goes through the loyalty
                // calculation instead of SaveCustomer. Any other Customer is saved unless already
                // saved in hold.
                if (CartSegment.Customer is Customer && (CartSegment.Customer as Customer).Id > 0 && (CartSegment.Customer as Customer).IsLoyaltyApplicable)
                {
                    var loyaltyValues = (CartSegment.Customer as Customer).LoyaltyPoints;
                    var loyaltyProgram = await new LoyaltyProgramRepositry().GetLoyaltyProgram(SyncEngine, token);
                    // This call is awaited, so the loyalty values are settled before posting
                    // continues.
                    await new TaxCalculator().CalculateLoyaltyValues(CartSegment,
                                                this.RedeemedPoints, this.RedeemedAmount,
                                                this.SelectedLoyaltyProgram, loyaltyValues,
                                                this.SyncEngine, BillGridModelItems.ModelBillItem, loyaltyProgram?.Result, token);
                }
                else if (CartSegment.Customer is Customer customer && !customer.IsSavedInHold)
                {
                    await PaymentToClientBridge.SaveCustomer(token);
                }
                // Record-payment carts post only payment rows against recordPaymentBillid and then
                // close the payment page; no sale is built or posted.
                if (CartSegment.IsRecordPayment)
                {
                    Window task = null;
                    task = ShowWindowHelper.ShowLoadingWindow(Evvevo.POS.Core.Properties.Resources.Payment, null, false);
                    var salePaymentRepositry = new SaleRepositry();

                    // BuildPayments turns the payment split into payment rows. Each row is then
                    // stamped with the bill, the customer (0 when there is none), location,
                    // device, session, register and today's date.
                    var salePayment = saleBuilderAccess.BuildPayments(paymentMadeEvent, CartSegment);

                    foreach (var item in salePayment)
                    {
                        item.BillId = recordPaymentBillid;
                        item.CustomerId = CartSegment.Customer != null ? (CartSegment.Customer as Customer).Id : 0;
                        item.LocationId = Convert.ToInt64(AppSettings.WebReporter.LocationId);
                        item.DeviceId = AppSettings.WebReporter.DeviceId;
                        item.SessionId = AppSettings.WebReporter.SessionIdFromRegister.ToString();
                        // The date is cut to midnight, so the time part is always 00:00:00; for
                        // example, a payment taken at 15:42 is recorded with time 00:00:00.
                        item.TranDate = DateTime.Now.Date.Date.ToString("yyyy-MM-dd HH:mm:ss".ToString());
                        item.RegisterId = Convert.ToInt64(AppSettings.WebReporter.RegisterId);
                    }

                    // CancellationToken.None is passed, so the checkout token cannot cancel this
                    // post. The loading window opened above is closed after it returns.
                    var recordPayment = await salePaymentRepositry.RecordPayment(salePayment, SyncEngine, CancellationToken.None);
                    ShowWindowHelper.ShowLoadingClose(task, false);

                    var opearationResult = recordPayment.Result;
                    // The outcome is kept only in IsRecordPaymentSucceded, because
                    // RecordPaymentSuccess and PaymentPageCancel run whether or not the post
                    // failed.
                    if (!recordPayment.HasError)
                    {
                        IsRecordPaymentSucceded = true;
                    }
                    else
                    {
                        IsRecordPaymentSucceded = false;
                    }

                    PaymentToClientBridge.RecordPaymentSuccess();
                    PaymentToClientBridge.PaymentPageCancel(false, true);
                }
                else if (!CartSegment.IsSynchronousMode)
                {
                    // Non-synchronous carts post through ExecuteAsync with PostInvoice as the
                    // completion.
                    ExecuteAsync(async (b) =>
                    {
                        return await PerformSplitOperation(paymentMadeEvent, stateMaster, b).ConfigureAwait(false);
                    }, null, ShowWindowHelper.ShowError, null, PostInvoice, false, true, Evvevo.POS.Core.Properties.Resources.WPF_Shared_Task_InProgress, false, ParentModel, false);
                }
                else
                {
                    // Synchronous carts await the same split operation inline, with no
                    // cancellation, and pass its result straight to PostInvoiceTask.
                    var result = await PerformSplitOperation(paymentMadeEvent, stateMaster, CancellationToken.None);
                    await PostInvoiceTask(result);
                }
            }
        }

        /// <summary>
        /// The sales-order return is built from the returned lines as a sales return is, and
        /// posted as SalesReturnTask posts one. The return builder takes no state master.
        /// </summary>
        private async Task<OperationResult<bool>> PostVerticalSavedSalesReturnAsync(PaymentMadeEvent paymentMadeEvent, OperationResult<GstStateMaster> stateMaster, CancellationToken token)
        {
            // Unlike the return/exchange branch, no new sale is built; only the return is produced
            // from the bill lines.
            var saleReturnResult = await new SaleReturnBuilderAccess().GetSaleReturnBuilderAsync(CartSegment, BillGridModelItems.ModelBillItem, paymentMadeEvent,
                                                                                              (RegistrationData)PaymentToClientBridge.RegistrationData,
                                                                                              PaymentToClientBridge.SessionLibrary.ActiveSession as Session,
                                                                                              PaymentToClientBridge.SaleReturn as Sale, token);
            // A build error comes back as a failed result carrying the exception, rather than
            // being thrown.
            if (saleReturnResult.HasError)
            {
                return new OperationResult<bool>() { InternalException = saleReturnResult.InternalException };
            }

            // Stored on the grid model before SalesReturnTask runs, since that call receives only
            // a true result and not the return itself.
            BillGridModelItems.SaleReturn = saleReturnResult.Result;
            return await SalesReturnTask(new OperationResult<bool>() { Result = true }, token);
        }
    }
}
