/*
 * Takes the invoice result returned after a sale is invoiced and either reports the failure or
 * finishes posting the sale. When the counter invoice sequence setting is on, an invoice number of
 * zero counts as a failure even if HasError is false. On success, the invoice number and
 * sales-order number are formatted onto the local sale, and the sale is attached to the bill grid.
 * Control then passes to one of three paths: service-sale posting followed by PerformSale,
 * bill-edit completion followed by PerformBillEditSuccess, or PerformSale directly. Any exception
 * is logged with a sales-payment error code, and payment is re-enabled.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        private async Task PostingSale(OperationResult<InvoiceReturnDetail> invoiceResult)
        {
            try
            {

                if (invoiceResult.HasError || (AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence &&
                    invoiceResult?.Result.InvoiceNumber == 0))
                {
                    // A zero invoice number without HasError gets the invoice number error.
                    if (invoiceResult.InternalException == null)
                        invoiceResult.InternalException = ExceptionHandler.Exception(new Exception(Resources.Invoice_Number_Error), Resources.Invoice_Number_Error, exceptionHandlerType: InternalExceptionType.UIException);
                    // Server-access failures get the help link and caption registered under
                    // "UnableToConnectServerWarning", so the error shown to the user can point to
                    // help.
                    if (invoiceResult.InternalException.ExceptionHandlerType == InternalExceptionType.ServerAccessProcess)
                    {
                        var HelpInfo = AlertHelper.GetHelpInfo("UnableToConnectServerWarning");
                        invoiceResult.InternalException.HelpLink = HelpInfo.HyperLink;
                        invoiceResult.InternalException.HelpLinkCaption = HelpInfo.HelpLinkCaption;
                        HelpInfo = null;
                    }
                    // Payment is re-enabled before the error is raised, so the screen is usable
                    // again once the message is dismissed.
                    EnablePaymentRunning();
                    ClientException(invoiceResult.InternalException, string.Empty);
                    return;
                }

                // This is the success test that mirrors the failure test above. If Result is null
                // and no error was flagged, neither branch runs.
                if (invoiceResult?.Result != null && (invoiceResult.Result?.InvoiceNumber > 0
                    || !AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence))
                {
                    localSale.InvoiceNo = invoiceResult.Result.InvoiceNumber;
                    // The number is zero-padded to InvoiceSequenceDigit. For example, prefix
                    // "INV", number 42 and 5 digits give "INV00042".
                    localSale.InvoiceNoWithPrefix = $"{localSale.InvoicePrefix}{localSale.InvoiceNo.ToString().PadLeft(localSale.InvoiceSequenceDigit, '0')}";
                    // The server-issued order number is used only when no order number was typed
                    // into the cart. With third-party login and any other combination of settings,
                    // the order number is cleared instead.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.AppType.SalesActAsOrder
                        && AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled && string.IsNullOrEmpty(CartSegment.SONOContent))
                    {
                        localSale.SalesOrderNo = invoiceResult?.Result?.SaleActAsOrderNumber.ToString() ?? string.Empty;
                    }
                    else if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        localSale.SalesOrderNo = string.Empty;
                    }

                    // The sale's own order number takes priority, then the number typed in the
                    // cart, otherwise empty.
                    var tempSalesOrderNo = !string.IsNullOrEmpty(localSale.SalesOrderNo) ? localSale.SalesOrderNo : !string.IsNullOrEmpty(CartSegment.SONOContent) ? CartSegment.SONOContent : string.Empty;
                    // The prefix is dropped whenever the cart has a typed number. For example,
                    // with an empty cart, number "7", prefix "SO" and 4 digits, the result is
                    // "SO0007"; with cart number "123" and the same settings, it is "0123".
                    localSale.SalesActAsOrderNoWithPrefix = !string.IsNullOrEmpty(tempSalesOrderNo) ? $"{(!string.IsNullOrEmpty(CartSegment.SONOContent) ? string.Empty : localSale.SalesActAsOrderPrefix)}{tempSalesOrderNo.PadLeft(localSale.OrderSequenceDigit, '0')}" : string.Empty;

                    BillGridModelItems.Sale = localSale;

                    if (AppSettings.WebReporter.ConfigurationFactory.ShouldCallServiceSale)
                    {
                        this.ExecuteAsync(ctx => SavePaymentOrdersAsync(ctx), result => PerformSale(result),
                            ShowWindowHelper.ShowError, message: "Posting service sales");
                    }
                    else if (CartSegment.IsBillEdit)
                    {
                        // A bill edit reuses the cart's existing SaleId, so completion targets the
                        // sale being edited.
                        localSale.SaleId = CartSegment.SaleId;
                        this.ExecuteAsync(ctx => PerformPaymentCompletion(ctx), result => PerformBillEditSuccess(result),
                            ShowWindowHelper.ShowError, message: "Posting Edit sales");
                    }
                    else
                    {
                        // With no service posting and no bill edit, the sale proceeds with a
                        // success result built locally.
                        PerformSale(new OperationResult<bool> { Result = true });
                    }

                    tempSalesOrderNo = null;
                }
            }
            catch (Exception ex)
            {
                // The exception is wrapped and logged only; the user sees no dialog from this
                // path.
                var internalEx = Core.Exceptions.ExceptionHandler.Exception(ex, ex.Message,
                    exceptionHandlerType: InternalExceptionType.Application,
                    exceptionErrorCode: ErrorCode.Sales_Payment_AfterInvoiceResult);
                Log.Error(internalEx, MethodBase.GetCurrentMethod());
                EnablePaymentRunning();
                internalEx = null;
            }
        }
    }
}
