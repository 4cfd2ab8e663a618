/*
 * Finishes a payment once it has been taken. PerformSale saves the sale when payment succeeds,
 * choosing between a sale list, a single sale and a bulk order, and then hands the saved result to
 * PaymentToClientBridge for the post-sale steps. Success handles the outcome for sales orders,
 * returns, receipts and collection entries: it numbers the document from transactionSequenceNumber
 * and triggers its export, or it shows the error that fits the cart type. Helpers read and write
 * the next invoice and sales-order numbers, post service sales and split the returned journal into
 * print text, resolve payment groups, and run the checks made before payment. The methods share
 * localSale, saleList, invokeCashDrawer, CartSegment and the BillGridModelItems document objects,
 * and many of the failure paths end by calling EnablePaymentRunning.
 */
namespace Evvevo.POS.Platform.Payment.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
    using Evvevo.POS.BusinessAccess.DataAccess;
    using Evvevo.POS.BusinessEngine.DataAccess;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Extension;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.LibraryHelper;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.DataAccess.BusinessAccess;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.Payment.Helpers;
    using Evvevo.POS.Platform.Payment.View;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using Evvevo.POS.WPF.Shared.ExtensionHelper;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;

    /// <summary>
    /// PaymentLibViewModel view model is to handle Payment library methods.
    /// </summary>
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        /// <summary>
        /// Perform sales on billing
        /// </summary>
        /// <param name="operationResult">Result of operation</param>
        private void PerformSale(OperationResult<bool> operationResult)
        {
            try
            {
                // An error result shows the inner exception held by InternalException, re-enables
                // payment and returns before anything is committed or saved.
                if (operationResult.HasError)
                {
                    ShowWindowHelper.ShowError(operationResult.InternalException.InnerException);
                    this.EnablePaymentRunning();
                    return;
                }
                else if (operationResult.Result)
                {
                    // A single repository instance per call serves the commit and whichever save
                    // path runs below.
                    SaleRepositryAccess saleRepositryAccess = new SaleRepositryAccess();
                    // Printing is on by default. It is turned off for bulk orders. It is also
                    // turned off when server printing with confirm-before-print is configured and
                    // the user gives any answer other than Yes.
                    bool isPrintRequired = true;
                    if (this.CartSegment.IsBulkOrder)
                    {
                        isPrintRequired = false;
                    }
                    else if (ConfigFileResolver.ConfigInfo.TargetPrinter.IsServerPrint()
                        && AppSettings.WebReporter.ConfigurationFactory.ConfirmBeforePrint)
                    {
                        // The prompt depends on the cart type, so the confirmation text can differ
                        // between invoices, orders and returns.
                        var printConfimation = AlertHelper.ConfirmBeforePrintMessage(this.CartSegment.CartType);
                        if (printConfimation != DialogResult.Yes)
                        {
                            isPrintRequired = false;
                        }
                    }

                    // A local sale that is not a bill edit is committed first with the "Pending"
                    // argument, and its in-memory Status then becomes "Active" before the save
                    // below. Edited bills skip this commit entirely.
                    if (this.localSale != null && !this.localSale.IsBillEdit)
                    {
                        saleRepositryAccess.CommitSalesTransaction(this.localSale, this.SyncEngine, "Pending");
                        this.localSale.Status = "Active";
                    }

                    // There are three save paths. A non-bulk cart with a sale list saves the whole
                    // list. A non-bulk cart without a list opens the cash drawer if one was
                    // requested and then saves localSale. A bulk order saves localSale on the
                    // thread pool and blocks. The first two paths start their save without
                    // awaiting it, so PerformSale carries on before the save has finished.
                    if (!this.CartSegment.IsBulkOrder && !ListHelper.IsNullOrEmpty(this.saleList))
                    {
                        saleRepositryAccess.SaveBulkSalesAsync(this.saleList, this.SyncEngine, CancellationToken.None);
                        //// for the performance Run the async method with out using await.
                    }
                    else if (!this.CartSegment.IsBulkOrder)
                    {
                        // The flag is cleared after the drawer opens, so each request opens it
                        // once; Success reads and clears the same flag.
                        if (this.invokeCashDrawer)
                        {
                            PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
                            this.invokeCashDrawer = false;
                        }

                        // The two log lines around the save call only show that the call was
                        // started, not that the save has completed.
                        Log.Info("Before SaveSalesAsync", MethodBase.GetCurrentMethod());
                        //// for the performance Run the async method with out using await.
                        saleRepositryAccess.SaveSalesAsync(this.localSale, this.SyncEngine, isPrintRequired, CancellationToken.None);
                        Log.Info("After SaveSalesAsync", MethodBase.GetCurrentMethod());
                    }
                    else
                    {
                        // Task.Run unwraps the async delegate, so Wait blocks until the bulk-order
                        // save itself finishes. A failure there reaches the catch below wrapped in
                        // an AggregateException.
                        Task.Run(() => saleRepositryAccess.SaveSalesAsync(this.localSale, this.SyncEngine, isPrintRequired, CancellationToken.None)).Wait();
                    }

                    // The post-sale step follows the save choice: a single sale goes to
                    // AfterSalesComplete and a sale list goes to AfterBulkSalesComplete. Bulk
                    // orders get neither step here.
                    if (!this.CartSegment.IsBulkOrder && ListHelper.IsNullOrEmpty(this.saleList))
                    {
                        this.AfterSalesComplete();
                    }
                    else if (!this.CartSegment.IsBulkOrder)
                    {
                        this.AfterBulkSalesComplete();
                    }
                }
                else
                {
                    // A false result with no error only logs and re-enables payment. Nothing is
                    // committed or saved.
                    Log.Info("PerformSale result : False");
                    this.EnablePaymentRunning();
                    return;
                }
            }
            catch (Exception e)
            {
                // The method logs the failure and re-enables payment before rethrowing, so the
                // payment controls come back while the caller still receives the exception.
                Log.Error(e, MethodBase.GetCurrentMethod());
                this.EnablePaymentRunning();
                throw;
            }
        }

        /// <summary>
        /// This method will call after sales complete successfully.
        /// </summary>
        private void AfterSalesComplete()
        {
            // EnablePaymentRunning is passed as a callback so the bridge can re-enable payment as
            // part of its post-sale work on localSale.
            this.PaymentToClientBridge.AfterSalesComplete(this.localSale, this.EnablePaymentRunning);
        }

        /// <summary>
        /// This method will call after bulk sales complete successfully.
        /// </summary>
        private void AfterBulkSalesComplete()
        {
            // Works like AfterSalesComplete, but hands the bridge the whole saleList instead of
            // localSale.
            this.PaymentToClientBridge.AfterBulkSalesComplete(this.saleList, this.EnablePaymentRunning);
        }

        /// <summary>
        /// Generate transactioin number
        /// </summary>
        /// <param name="invoiceNo">InvoiceNo</param>
        /// <param name="billPreFix">BillPreFix</param>
        /// <param name="invoiceType">InvoiceType</param>
        /// <returns>Return status</returns>
        private async Task<string> GenerateTranscationPrefixAsync(long invoiceNo, string billPreFix, string invoiceType)
        {
            // If generating the prefix throws, the exception is only logged and the caller gets
            // the empty string.
            string preFix = string.Empty;

            try
            {
                GenerateTranPrefix transactionPrefix = new GenerateTranPrefix();
                OperationResult<string> operationResult = await transactionPrefix.GenerateTransactionPreFix(invoiceNo, billPreFix, invoiceType, this.SyncEngine, CancellationToken.None);
                preFix = operationResult.Result;
                return preFix;
            }
            catch (Exception exception)
            {
                Log.Error(exception, MethodBase.GetCurrentMethod());
                return preFix;
            }
        }

        /// <summary>
        /// Post Service sales to DB
        /// </summary>
        /// <param name="token">cancellation token</param>
        /// <returns>task</returns>
        private async Task<OperationResult<bool>> PostServiceSalesAsync(CancellationToken token)
        {
            // Result starts as false and becomes true only when both the builder and the posting
            // succeed. On either failure, the InternalException of the step that failed is copied
            // in. Thrown exceptions are logged and rethrown, not turned into a result.
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // Invoice carts build from BillGridModelItems.Sale and every other cart type
                // builds from SaleReturn. The cast to object lets the conditional join the two
                // different types.
                var helperSale = (this.CartSegment.CartType != CartType.Invoice) ? (object)this.BillGridModelItems.SaleReturn : BillGridModelItems.Sale;
                var operationServiceBuilderResult = await new SaleBuilderAccess().GetServiceSalesBuilderAsync(helperSale, BillGridModelItems.ModelBillItem, false, token);
                if (!operationServiceBuilderResult.HasError && operationServiceBuilderResult.Result != null)
                {
                    var result = await new SalesServiceRepositryAccess().PostSalesAsync(operationServiceBuilderResult.Result, token);
                    if (!result.HasError && result.Result != null)
                    {
                        var directPrintString = new DirectPrintString();
                        // The fiscal journal text returned by the posting is split into header and
                        // footer below.
                        var fiscalPrintString = result.Result.Journal;
                        // Drops the journal's last line, then takes the new last line as the
                        // footer and everything before it as the header. For "H1\nH2\nF\n" the
                        // header is "H1\nH2" and the footer is "F". A bare line feed counts as a
                        // line break when Environment.NewLine is absent, and with no line break
                        // left the header is empty.
                        int lastLineBreak = fiscalPrintString.LastLineBreakIndex();
                        fiscalPrintString = lastLineBreak >= 0 ? fiscalPrintString.Remove(lastLineBreak) : fiscalPrintString;
                        int headerEnd = fiscalPrintString.LastLineBreakIndex();
                        directPrintString.FooterText = fiscalPrintString.Split('\n').Last();
                        directPrintString.HeaderText = headerEnd >= 0 ? fiscalPrintString.Remove(headerEnd) : string.Empty;
                        // The verification QR code from the posting result is printed with the
                        // header and footer.
                        directPrintString.QRCodeText = result.Result.VerificationQRCode;
                        // Sale always receives the print data and the transaction reference. The
                        // branch below also copies them to localSale for invoices, or to
                        // SaleReturn for every other cart type.
                        this.BillGridModelItems.Sale.PrintString = directPrintString;
                        this.BillGridModelItems.Sale.TransactionRefNo = result.Result.IN;
                        operationResult.Result = true;
                        if (this.CartSegment.CartType == CartType.Invoice)
                        {
                            this.localSale.TransactionRefNo = result.Result.IN;
                            this.localSale.PrintString = directPrintString;
                        }
                        else
                        {
                            this.BillGridModelItems.SaleReturn.TransactionRefNo = result.Result.IN;
                            this.BillGridModelItems.SaleReturn.PrintString = directPrintString;
                        }
                    }
                    else
                    {
                        operationResult.InternalException = result.InternalException;
                    }
                }
                else
                {
                    operationResult.InternalException = operationServiceBuilderResult.InternalException;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                throw;
            }

            return operationResult;
        }

        /// <summary>
        /// Invoice Success
        /// </summary>
        /// <param name="invoiceResult">Invoice Result</param>
        private async void InvoiceSuccess(OperationResult<InvoiceReturnDetail> invoiceResult)
        {
            // Because the method is async void it can serve as a callback that takes the invoice
            // result, but callers cannot await PostingSale through it.
            await this.PostingSale(invoiceResult);
        }

        /// <summary>
        /// unify write sales detail method
        /// </summary>
        /// <param name="result">operation result</param>
        private void Success(OperationResult<bool> result)
        {
            #region Call Restore Function
            // A non-null SalePostErrorCode takes priority over result. A code containing
            // "ZAK-3000" only clears isPaymentSubmitRunning. A code equal to "ZAK-7003" clears it
            // and offers to retry the payment through Pay. Any other code starts a new sale task.
            // Every case except "ZAK-7003" then runs the year-end check for sales orders.
            if (AppSettings.WebReporter.SalePostErrorCode != null)
            {
                if (AppSettings.WebReporter.SalePostErrorCode.Contains("ZAK-3000"))
                {
                    this.isPaymentSubmitRunning = false;
                }
                else if (AppSettings.WebReporter.SalePostErrorCode == "ZAK-7003")
                {
                    this.isPaymentSubmitRunning = false;
                    DialogResult dialogResult = AlertHelper.AppPermissionRestrictionAlert();
                    if (dialogResult == DialogResult.Yes)
                    {
                        this.Pay();
                    }

                    // Returning here skips the year-end process check, whatever the user answered.
                    return;
                }
                else
                {
                    this.PaymentToClientBridge.NewSaleTask(false, true);
                }

                this.PaymentToClientBridge.ValidateYearEndProcessCheck(CartType.SalesOrder);
            }
            else if (!result.HasError && result.Result)
            {
                CartType cartType = this.CartSegment.CartType;

                // The bridge saves the model under transactionSequenceNumber, and the object it
                // returns is what each export below sends.
                var clientResultObject = this.PaymentToClientBridge.CallSaveSalesModel(this.transactionSequenceNumber);

                if (this.invokeCashDrawer)
                {
                    PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
                    this.invokeCashDrawer = false;
                }

                // The pole display shows its thank-you message for every successful cart type,
                // before any export starts.
                PoleDisplayHelper.ThankyouPoleDisplay();

                // Sales orders export under their own cart type, using LocalSalesOrder or
                // LocalSalesOrderCommon depending on IsCommonSalesOrderProcess. The order number
                // is parsed from transactionSequenceNumber: "1024" gives 1024, while text that is
                // not a long, such as "SO12", gives 0.
                if (cartType == CartType.SalesOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                {
                    this.BillGridModelItems.SalesOrder = this.LocalSalesOrder;
                    bool isOrderNoParsed = long.TryParse(this.transactionSequenceNumber, out long orderNo);
                    this.BillGridModelItems.SalesOrder.OrderNo = isOrderNoParsed ? orderNo : 0;
                    this.PaymentToClientBridge.TriggerExport(clientResultObject, cartType);
                }
                else if (cartType == CartType.SalesOrder && AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                {
                    this.BillGridModelItems.SalesOrderCommon = this.LocalSalesOrderCommon;
                    bool isOrderNoParsed = long.TryParse(this.transactionSequenceNumber, out long orderNo);
                    this.BillGridModelItems.SalesOrderCommon.OrderNo = isOrderNoParsed ? orderNo : 0;
                    this.PaymentToClientBridge.TriggerExport(clientResultObject, cartType);
                }
                else if (cartType == CartType.SalesReturn)
                {
                    // The return was numbered when SalesReturnTask posted it.
                    this.BillGridModelItems.SaleReturn.InvoiceNo = this.transactionSequenceNumber;
                    // Return, receipt and collection carts all export with CartType.Invoice.
                    this.PaymentToClientBridge.TriggerExport(clientResultObject, CartType.Invoice);
                }
                else if (cartType == CartType.Receipt)
                {
                    // Receipts and collection entries store the sequence number as text, unparsed.
                    this.BillGridModelItems.Receipts.ReceiptId = this.transactionSequenceNumber;
                    this.PaymentToClientBridge.TriggerExport(clientResultObject, CartType.Invoice);
                }
                else if (cartType == CartType.CollectionEntry)
                {
                    this.BillGridModelItems.CollectionEntry.SuccessId = this.transactionSequenceNumber;
                    this.PaymentToClientBridge.TriggerExport(clientResultObject, CartType.Invoice);
                }

                // Payment is re-enabled for every successful cart type here, including types that
                // match no branch above and so are not exported.
                this.EnablePaymentRunning();
            }
            else if (result.HasError)
            {
                // The error message depends on the cart type. A sales order with no internet
                // connection gets the internet alert. A sales order or collection entry that
                // carries an InternalException shows that exception, clearing SplitPayments first
                // for express tender. Any other sales order gets the generic order error. Other
                // cart types show nothing here.
                if (!AppSettings.WebReporter.IsInternetAvailable() && this.CartSegment.CartType == CartType.SalesOrder)
                {
                    AlertHelper.SaleOrderInternetError();
                }
                else if ((this.CartSegment.CartType == CartType.SalesOrder ||
                    this.CartSegment.CartType == CartType.CollectionEntry) && result.InternalException != null)
                {
                    if (this.IsExpressTender)
                    {
                        this.SplitPayments = null;
                    }

                    this.ClientException(result.InternalException, string.Empty);
                }
                else if (this.CartSegment.CartType == CartType.SalesOrder)
                {
                    AlertHelper.SaleOrderError();
                }

                this.EnablePaymentRunning();
            }
            else
            {
                // A false result with no error shows the sales-order error for sales orders and
                // the sale-return error for every other cart type.
                if (this.CartSegment.CartType == CartType.SalesOrder)
                {
                    AlertHelper.SaleOrderError();
                }
                else
                {
                    AlertHelper.SaleReturnError();
                }

                this.EnablePaymentRunning();
            }
            #endregion
        }

        /// <summary>
        /// Non Serviceable products process
        /// </summary>
        /// <param name="verticalObject">Vertical object</param>
        /// <returns>return type</returns>
        private async Task<bool> ProcessVerticalObjects(Dictionary<string, object> verticalObject)
        {
            // Returns true only when a "Doctor" entry whose Id is zero or below is saved locally
            // and the save reports true. An existing doctor with a positive Id, a missing key or a
            // null value all return false.
            bool result = false;
            if (verticalObject.ContainsKey("Doctor") && verticalObject["Doctor"] != null)
            {
                var doctor = verticalObject["Doctor"] as Doctor;
                if (doctor.Id <= 0)
                {
                    OperationResult<bool> opResult = await new DoctorRepositryAccess().SaveDoctorLocalAsync(doctor, this.SyncEngine, CancellationToken.None);
                    result = opResult.Result;
                }
            }

            return result;
        }

        /// <summary>
        /// Get payment group (UPI, CARD, WALLET)
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="token">cancellation token</param>
        /// <returns>return task</returns>
        private async Task<PaymentGroup> GetPaymentGroup(string name, CancellationToken token = default)
        {
            // Names are compared after upper-casing both sides, so "upi" matches "UPI". Receipt
            // carts search ActiveAccountPaymentGroups and other carts search ActivePaymentGroups.
            PaymentGroup paymentGroup = (this.CartSegment.CartType == CartType.Receipt) ? PaymentHelper.ActiveAccountPaymentGroups.FirstOrDefault(i => i.Name.ToUpper() == name.ToUpper())
                : PaymentHelper.ActivePaymentGroups.FirstOrDefault(i => i.Name.ToUpper() == name.ToUpper());
            // When nothing matches, setups with custom payment groups fall back to the first
            // active group. The exact names "Integrated Payment" and "EFT" fall back to the group
            // named WALLET. Both fallbacks search ActivePaymentGroups even for receipts, and any
            // other name returns null.
            if (paymentGroup == null)
            {
                if (AppSettings.WebReporter.AppType.IsCustomPaymentGroup)
                {
                    paymentGroup = PaymentHelper.ActivePaymentGroups.FirstOrDefault();
                }
                else if (name == "Integrated Payment" || name == "EFT")
                {
                    paymentGroup = PaymentHelper.ActivePaymentGroups.FirstOrDefault(i => i.Name.ToUpper() == "WALLET");
                }
            }

            return paymentGroup;
        }

        /// <summary>
        /// Gets invoice No
        /// </summary>
        /// <param name="token">cancellation token</param>
        /// <returns>returns recent invoiceNumber</returns>
        public async Task<InvoiceReturnDetail> GetInvoiceNumber(CancellationToken token = default)
        {
            // Both numbers default to 1 and are returned unchanged when the read fails, yields no
            // detail or throws. A stored SaleActAsOrderNumber of 0 also becomes 1, while
            // NextInvoiceNumber is taken exactly as stored.
            InvoiceReturnDetail invoiceReturnDetail = new InvoiceReturnDetail() { InvoiceNumber = 1, SaleActAsOrderNumber = 1 };
            try
            {
                // This assigns the InvoiceDetailRepositryAccess that GetSalesOrderInvoiceNumber
                // and WriteInvoiceNumber use without creating one themselves.
                this.InvoiceDetailRepositryAccess = new InvoiceDetailRepositryAccess();
                OperationResult<InvoiceDetail> readResult = await this.InvoiceDetailRepositryAccess.ReadInvoiceDetailsAsync(this.SyncEngine, token);
                if (!readResult.HasError && readResult?.Result != null)
                {
                    var invoiceDetail = readResult.Result;
                    invoiceReturnDetail.InvoiceNumber = invoiceDetail.NextInvoiceNumber;
                    invoiceReturnDetail.SaleActAsOrderNumber = invoiceDetail.NextSaleActAsOrderNumber != 0 ? invoiceDetail.NextSaleActAsOrderNumber : 1;
                    return invoiceReturnDetail;
                }
                else
                {
                    return invoiceReturnDetail;
                }
            }
            catch (Exception exception)
            {
                // The failure is wrapped as a data exception with UpdateRecordFailed and only
                // logged; the caller receives the defaults.
                InternalException internalEx = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.UpdateRecordFailed, ExceptionType.ERROR);
                Log.Error(internalEx, MethodBase.GetCurrentMethod());
                return invoiceReturnDetail;
            }
        }

        /// <summary>
        /// Gets Sales Order invoice No
        /// </summary>
        /// <param name="token">cancellation token</param>
        /// <returns>returns recent invoiceNumber</returns>
        private async Task<long> GetSalesOrderInvoiceNumber(CancellationToken token)
        {
            try
            {
                // Returns 1 when the read fails, has no result or throws, and otherwise returns
                // the stored next number unchanged.
                OperationResult<SalesOrderInvoiceDetail> readResult = await this.InvoiceDetailRepositryAccess.ReadSalesOrderInvoiceDetailsAsync(this.SyncEngine, token);
                if (!readResult.HasError && readResult?.Result != null)
                {
                    var invoiceDetail = readResult.Result;
                    return invoiceDetail.NextInvoiceNumber;
                }
                else
                {
                    return 1;
                }
            }
            catch (Exception exception)
            {
                InternalException internalEx = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.UpdateRecordFailed, ExceptionType.ERROR);
                Log.Error(internalEx, MethodBase.GetCurrentMethod());
                return 1;
            }
        }

        /// <summary>
        /// Write nextInvoiceNumber
        /// </summary>
        /// <param name="invoiceNumber">Currentinvoicenumber</param>
        /// <param name="orderNumber">OrderNumber</param>
        /// <returns>Write invoive is successfull or not</returns>
        private async Task<bool> WriteInvoiceNumber(long invoiceNumber, long orderNumber)
        {
            this.InvoiceDetailBuilderAccess = new InvoiceDetailBuilderAccess();
            // The numbers stored are the ones after those just used: invoice 41 and order 7 are
            // written as 42 and 8.
            OperationResult<InvoiceDetail> builderResult = await this.InvoiceDetailBuilderAccess.GetInvoiceDetailBuilderAsync(invoiceNumber + 1, orderNumber + 1, CancellationToken.None);
            InvoiceDetail writeInvoiceDetail = builderResult.Result;
            // The built detail goes straight to the commit, and the method returns the commit's
            // Result.
            OperationResult<bool> operationResult = await this.InvoiceDetailRepositryAccess.CommitInvoiceDetailsAsync(this.SyncEngine, writeInvoiceDetail, CancellationToken.None);
            return operationResult.Result;
        }

        /// <summary>
        /// to get content
        /// </summary>
        /// <param name="item">payment base item</param>
        /// <param name="extension">extension vm</param>
        /// <returns>returns a content</returns>
        private ViewModelBase<PaymentBase> GetContent(PaymentBase item, ExtensionViewModel extension)
        {
            // Bulk orders have no edit view, so no content is built for them.
            if (this.CartSegment.IsBulkOrder)
            {
                return null;
            }

            return ((IPaymentWPFExtension)extension?.Model).GetEditViewModel(item);
        }

        /// <summary>
        /// Save Sales Order
        /// </summary>
        /// <returns>saveSO</returns>
        private bool SaveSalesOrder()
        {
            // The suggested advance is the configured percentage of the total: a total of 2000
            // with a value of 25 gives 500. An advance already set on the cart replaces the
            // suggestion.
            double configValue = AppSettings.WebReporter.GetConfigDoubleValues(0, "SOADV_MINP");
            double minAmount = (PaymentToClientBridge.TotalAmount * configValue) / 100;
            AdvanceCashHandViewModel = new AdvanceCashHandViewModel(this);
            AdvanceCashHandViewModel.HandCash = this.CartSegment.AdvanceAmount == 0 ? minAmount : this.CartSegment.AdvanceAmount;
            // The display text is the rounded form of the same amount, so the dialog opens showing
            // the suggestion.
            AdvanceCashHandViewModel.UIHandCash = AdvanceCashHandViewModel.HandCash.RoundedString();
            AdvanceCashHand advanceCashHand = new AdvanceCashHand(AdvanceCashHandViewModel);
            // The entered advance is kept only when the dialog returns OK. Any other close
            // cancels the order payment.
            if (ShowWindowHelper.ShowDialog(Resources.Advance, advanceCashHand, 550, 490, 460, 410, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true) == DialogResult.OK)
            {
                // The accepted advance is copied to the cart and to the bridge, which also
                // receives a currency-formatted display string.
                this.CartSegment.AdvanceAmount = AdvanceCashHandViewModel.HandCash;
                PaymentToClientBridge.AdvanceAmount = this.CartSegment.AdvanceAmount;
                PaymentToClientBridge.UIAdvanceAmount = this.CartSegment.AdvanceAmount.RoundedStringWithCurrency();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// this meethod will assign selected sale based on sales and sales order for view in the sale grid.
        /// </summary>
        /// <param name="invoiceNo">Invoice number</param>
        /// <param name="helperSale">Sales helper</param>
        private void AssignSaleForView(string invoiceNo, Sale helperSale)
        {
            this.PaymentToClientBridge.AssignSaleForView(invoiceNo, helperSale);
        }

        /// <summary>
        /// to check whether all validations are correct before payment is initiated
        /// </summary>
        /// <returns>returns a bool</returns>
        private async Task<bool> PaymentValidations()
        {
            // The result is exactly that of CommonPaymentValidations.
            if (!await this.CommonPaymentValidations())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// NomalPaymentCheck
        /// </summary>
        /// <returns>NormalPaymentCheckValidation</returns>
        private async Task<bool> NormalPaymentCheck()
        {
            // The checks run in order and stop at the first failure. Products must be available.
            // The cart must not be a sales return, which raises an alert. The common validations
            // must pass. The vertical's pre-sales push validation must report no error. A sales
            // order with advance charging must have its advance confirmed.
            if (!this.PaymentToClientBridge.IsProductAvailable)
            {
                return false;
            }

            if (this.CartSegment.CartType == CartType.SalesReturn)
            {
                AlertHelper.SaleReturnEnableError();
                return false;
            }

            if (!await this.CommonPaymentValidations())
            {
                return false;
            }

            // A null result from the vertical counts as passing. An error is shown as a warning
            // rather than an error, and smart search is re-enabled before the check fails.
            OperationResult<bool> operationResult = await AppSettings.WebReporter.CurrentVertical.OnPreSalesPushValidations(this.BillGridModelItems.BillItem, this.CartSegment, CancellationToken.None);
            if (operationResult != null && operationResult.HasError)
            {
                operationResult.InternalException.ExceptionType = ExceptionType.WARNING;
                this.ClientException(operationResult.InternalException, string.Empty);
                this.PaymentToClientBridge.EnableDefaultSmartSerach();
                return false;
            }

            if (this.CartSegment.CartType == CartType.SalesOrder)
            {
                // Without the advance charge option, a sales order passes without showing the
                // advance dialog.
                var result = AppSettings.WebReporter.CurrentVertical.IsAdvanceChargeOption ? this.SaveSalesOrder() : true;
                if (!result)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
