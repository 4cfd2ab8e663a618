/*
 * Assigns invoice numbers to the sales a payment produced and passes them on to be performed or
 * posted. InvoiceSuccess checks the sale result. Several sales are numbered one by one through
 * OnAssignInvoiceAsync behind a loading window and then handed to PerformSale. A single sale is
 * stored in localSale and numbered either as a background task or inline, followed by PostingSale.
 * OnAssignInvoiceAsync derives a tax type from the cart customer and takes the number from the
 * edited bill, a counter sequence or the invoice processor, then sets the sale's transaction
 * prefix.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Microsoft.Win32;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using AppSettings = Evvevo.POS.Core.Settings.AppSettings;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        #region Public Methods
        /// <summary>
        /// Error exits that this method handles show the exception through ClientException and call
        /// EnablePaymentRunning.
        /// </summary>
        public async Task InvoiceSuccess(OperationResult<List<Sale>> saleResult)
        {
            try
            {
                if (saleResult.HasError)
                {
                    ClientException(saleResult.InternalException, string.Empty);
                    EnablePaymentRunning();
                    return;
                }
                // An empty sale list is not treated as an error: the user gets an alert, payment
                // is re-enabled and nothing is performed.
                if (ListHelper.IsNullOrEmpty(saleResult.Result))
                {
                    AlertHelper.AlertEmptyInvoiceMessage();
                    EnablePaymentRunning();
                }
                else
                {
                    List<Sale> saleList = saleResult.Result.ToList();
                    // More than one sale takes the batch path, where every sale must get a number
                    // before any is performed; otherwise only the first sale is used.
                    if (saleList.Count > 1)
                    {
                        Window window = ShowWindowHelper.ShowLoadingWindow("Performing Sales operation");
                        foreach (Sale sale in saleList)
                        {
                            // Passing the sale as saleObj makes OnAssignInvoiceAsync write the
                            // transaction prefix onto this sale instead of localSale.
                            OperationResult<InvoiceReturnDetail> invoiceResult = await OnAssignInvoiceAsync(CancellationToken.None, sale);
                            // With the counter sequence on, an invoice number of 0 means no number
                            // was obtained, so it counts as a failure even without HasError.
                            if (invoiceResult.HasError || (AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence && invoiceResult?.Result.InvoiceNumber == 0))
                            {
                                // The zero-number case carries no exception, so a generic
                                // invoice-number UI exception is built for ClientException to
                                // display.
                                if (invoiceResult.InternalException == null)
                                    invoiceResult.InternalException = ExceptionHandler.Exception(new Exception(Resources.Invoice_Number_Error), Resources.Invoice_Number_Error, exceptionHandlerType: InternalExceptionType.UIException);
                                // Only an unreachable-server failure gets the help link and
                                // caption attached before it is shown.
                                if (invoiceResult.InternalException.ExceptionHandlerType == InternalExceptionType.UnableToAccessServer)
                                {
                                    HelpInfo helpInfo = AlertHelper.GetHelpInfo("UnableToConnectServerWarning");
                                    invoiceResult.InternalException.HelpLink = helpInfo.HyperLink;
                                    invoiceResult.InternalException.HelpLinkCaption = helpInfo.HelpLinkCaption;
                                }
                                // The loading window is closed before the error is shown. Sales
                                // already numbered in this loop keep their numbers, but none of
                                // them is performed.
                                ShowWindowHelper.ShowLoadingClose(window);
                                EnablePaymentRunning();
                                ClientException(invoiceResult.InternalException, string.Empty);
                                return;
                            }

                            if (invoiceResult?.Result != null && (invoiceResult.Result?.InvoiceNumber > 0 || !AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence))
                            {
                                sale.InvoiceNo = invoiceResult.Result.InvoiceNumber;
                                // The number is zero-padded to InvoiceSequenceDigit, e.g. prefix
                                // "INV", number 42 and 5 digits give "INV00042".
                                sale.InvoiceNoWithPrefix = sale.InvoicePrefix + sale.InvoiceNo.ToString().PadLeft(sale.InvoiceSequenceDigit, '0');
                                if (AppSettings.WebReporter.AppType.SalesActAsOrder)
                                {
                                    sale.SalesOrderNo = invoiceResult.Result?.SaleActAsOrderNumber.ToString() ?? string.Empty;
                                }

                                // The prefixed order number is built for every numbered sale,
                                // whether SalesActAsOrder is on or not, from whatever SalesOrderNo
                                // holds.
                                sale.SalesActAsOrderNoWithPrefix = sale.SalesActAsOrderPrefix + sale.SalesOrderNo.ToString().PadLeft(sale.OrderSequenceDigit, '0');
                            }
                        }

                        ShowWindowHelper.ShowLoadingClose(window);
                        // The numbered list is kept in the saleList field before PerformSale runs.
                        this.saleList = saleList;
                        PerformSale(new OperationResult<bool> { Result = true });
                    }
                    else
                    {
                        Sale sale = saleList?.FirstOrDefault();
                        // localSale is set before numbering, because OnAssignInvoiceAsync called
                        // without saleObj writes the transaction prefix onto localSale.
                        this.localSale = sale;
                        this.IsBusy = false;
                        this.ParentModel.IsBusy = false;
                        if (!CartSegment.IsSynchronousMode)
                        {
                            Action<OperationResult<InvoiceReturnDetail>> invoiceSuccess = InvoiceSuccess;
                            // In asynchronous mode PerformInvoiceReturnAssignment runs through
                            // ExecuteAsync. Its result goes to the InvoiceSuccess overload that
                            // takes an invoice result, and errors go to
                            // ShowWindowHelper.ShowError.
                            ExecuteAsync<OperationResult<InvoiceReturnDetail>>(PerformInvoiceReturnAssignment, null, ShowWindowHelper.ShowError, null, invoiceSuccess, true, true, Resources.WPF_Shared_Task_InProgress, !AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence, ParentModel);
                        }
                        else
                        {
                            // In synchronous mode the sale is numbered inline, and PostingSale
                            // receives the result, including any error it carries.
                            OperationResult<InvoiceReturnDetail> invoiceResult = await OnAssignInvoiceAsync(CancellationToken.None);
                            await PostingSale(invoiceResult);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any unexpected exception is logged, shown to the user, and payment is
                // re-enabled.
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, exceptionHandlerType: InternalExceptionType.UIException);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                ClientException(internalException, string.Empty);
                EnablePaymentRunning();
            }
        }


        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Starts with a detail whose invoice and order numbers are 0, so callers see 0 when
        /// nothing is assigned. Failures come back in InternalException rather than being thrown.
        /// </summary>
        private async Task<OperationResult<InvoiceReturnDetail>> OnAssignInvoiceAsync(CancellationToken token, Sale saleObj = null)
        {
            OperationResult<InvoiceReturnDetail> operationResult = new OperationResult<InvoiceReturnDetail>();
            InvoiceReturnDetail invoiceDetails = new InvoiceReturnDetail
            {
                InvoiceNumber = 0,
                SaleActAsOrderNumber = 0
            };
            operationResult.Result = invoiceDetails;

            try
            {
                // The tax type defaults to "R". Only a customer with a positive Id can change it,
                // and an unrecognised invoice type also falls back to "R".
                string taxType = "R";
                if (CartSegment.Customer is Customer customerInfo)
                {
                    if (customerInfo.Id > 0)
                    {
                        switch (customerInfo.InvoiceType)
                        {
                            case "Retail Invoice":
                                taxType = "R";
                                break;
                            case "Tax Invoice":
                                taxType = "T";
                                break;
                            case "GST Exempted(Bill of supply)":
                                taxType = "E";
                                break;
                            default:
                                taxType = "R";
                                break;
                        }
                    }
                }
                // When a bill is being edited, no new number is drawn and the edited bill's number
                // is reused. saleObj is ignored on this path.
                if (CartSegment.IsBillEdit)
                {
                    operationResult.Result.InvoiceNumber = CartSegment.BillEditInvoiceNo;

                    Sale editSale = CartSegment.EditedSale as Sale;
                    // The edited sale's prefix is copied in trimmed form. A new prefix is
                    // generated only when that copy leaves localSale's prefix empty.
                    if (localSale != null) localSale.TransactionPrefix = string.IsNullOrEmpty(editSale.TransactionPrefix) ? string.Empty : editSale.TransactionPrefix?.Trim();
                    if (localSale != null && string.IsNullOrEmpty(localSale.TransactionPrefix) && (operationResult?.Result != null && (operationResult.Result?.InvoiceNumber > 0 || !AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence)) && localSale != null)
                    {
                        Sale editedSale = localSale;
                        string tranPrefix = await GenerateTranscationPrefixAsync(operationResult.Result.InvoiceNumber, localSale.InvoicePrefix, taxType);
                        editedSale.TransactionPrefix = tranPrefix;
                    }
                    return operationResult;
                }

                if (AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence)
                {
                    operationResult.Result = await GetInvoiceNumber(token);

                    // The order number is written unchanged when there is no SO content and auto
                    // SO is enabled; otherwise one less is written and also returned. For example,
                    // a fetched order number of 15 with SO content present is written and returned
                    // as 14.
                    await WriteInvoiceNumber(operationResult.Result.InvoiceNumber, string.IsNullOrEmpty(CartSegment.SONOContent) && AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled ? operationResult.Result.SaleActAsOrderNumber : operationResult.Result.SaleActAsOrderNumber - 1);
                    if (!(string.IsNullOrEmpty(CartSegment.SONOContent) && AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled)) operationResult.Result.SaleActAsOrderNumber -= 1;
                }
                else
                {
                    // On error, Result keeps the zero-filled default and the exception is
                    // attached. Otherwise BillNo becomes the invoice number and the order number
                    // is 0.
                    var operationResults = await new InvoiceProcessorAccess().GetInvoiceSequence(taxType, token);
                    var invoiceSequence = operationResults;
                    if (invoiceSequence.HasError)
                        operationResult.InternalException = invoiceSequence.InternalException;
                    else
                    {
                        operationResult.Result = new InvoiceReturnDetail
                        {
                            InvoiceNumber = invoiceSequence.Result.BillNo,
                            SaleActAsOrderNumber = 0
                        };
                    }
                }
                // This is the same acceptance rule InvoiceSuccess applies. When both exist,
                // saleObj takes precedence over localSale for receiving the generated prefix.
                if (operationResult?.Result != null && (operationResult.Result?.InvoiceNumber > 0 || !AppSettings.WebReporter.ConfigurationFactory.CounterInvoiceSequence))
                {
                    if (saleObj != null)
                    {
                        Sale editedSale = saleObj;
                        string tranPrefix = await GenerateTranscationPrefixAsync(operationResult.Result.InvoiceNumber, saleObj.InvoicePrefix, taxType);
                        editedSale.TransactionPrefix = tranPrefix;
                    }
                    else if (localSale != null)
                    {
                        Sale editedSale = localSale;
                        string tranPrefix = await GenerateTranscationPrefixAsync(operationResult.Result.InvoiceNumber, localSale.InvoicePrefix, taxType);
                        editedSale.TransactionPrefix = tranPrefix;
                    }
                }


                return operationResult;
            }
            catch (Exception ex)
            {
                // Result keeps whatever detail was last assigned, so callers still find an invoice
                // number alongside the exception.
                InternalException internalException = ExceptionHandler.Exception(ex, Resources.Invoice_Number_Error, exceptionHandlerType: InternalExceptionType.UIException);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
        #endregion Private Methods
    }
}
