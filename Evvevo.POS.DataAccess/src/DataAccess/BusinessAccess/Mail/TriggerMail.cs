/*
 * Builds a mail request record and posts it to the web reporter's trigger-mail endpoint, reporting
 * the outcome through OperationResult instead of throwing. GetMailInvoiceData copies its arguments
 * plus the register name from AppSettings into a MailInvoiceData, and its sendMail flag becomes
 * SendDataToBFL, which SaleInvoiceMail turns into an extra query flag on the URL. SaleInvoiceMail
 * fetches auth headers first, wraps the record in a one-item list inside a CollectionWrapper,
 * serializes it to JSON and sends it by POST. Failures land in InternalException, and only
 * exceptions caught inside the methods are logged here.
 */
namespace Evvevo.POS.DataAccess.BusinessAccess.Mail
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Net.Http;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models.Export;
    using Evvevo.POS.Platform.SyncEngine.Client;
    using Newtonsoft.Json;

    /// <summary>
    /// To manage TriggerMail.
    /// </summary>
    public class TriggerMail
    {
        /// <summary>
        /// Perform mail service execution.
        /// </summary>
        /// <param name="mailInvoiceData">MailInvoiceData.</param>
        /// <param name="token">Cancellation Token.</param>
        /// <returns>MailInvoiceData Model.</returns>
        public virtual async Task<OperationResult<bool>> SaleInvoiceMail(MailInvoiceData mailInvoiceData, CancellationToken token)
        {
            // Returned on every path; Result is set to true only on the success branch, so callers
            // should check InternalException rather than rely on Result alone.
            var result = new OperationResult<bool>();
            try
            {
                // The parts are joined with no separator, so WebReporterAPILink must already end
                // where a path can follow, such as with a slash; SendDataToBFL true adds a query
                // flag after triggerMails, false adds nothing. A null mailInvoiceData throws here
                // and reaches the catch block.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AppSettings.WebReporter.WebReporterAPILink, "triggerMails", mailInvoiceData.SendDataToBFL ? "?sendToObritia=true" : string.Empty);
                // Auth headers are obtained before anything is serialized, so an auth failure
                // returns early with the copied InternalException, sends no request and is not
                // logged here.
                var authTokenResult = await AuthHeaders.GetAuthHeaders();
                var headers = authTokenResult.Result;
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }

                headers = authTokenResult.Result;
                // Even a single mail goes out as a one-element list wrapped in CollectionWrapper.
                var collection = new List<MailInvoiceData>() { mailInvoiceData };
                var collectionWrapper = new CollectionWrapper<List<MailInvoiceData>>(collection);
                var jsonRequest = JsonConvert.SerializeObject(collectionWrapper, Formatting.Indented);
                var client = new APIClient(host, AuthenticationType.Basic, HttpMethod.Post, headers, jsonRequest);
                // The configured request timeout applies; transport failures come back as a failed
                // result.
                var mailAPIResult = await client.GetAPIResultAsync(token, 2);
                // A call that succeeds sets Result; one that fails with no API error records
                // "Unable to trigger mail".
                if (mailAPIResult.HasError)
                {
                    // The API's own error is passed through as is, without a new message or
                    // logging.
                    result.InternalException = mailAPIResult.InternalException;
                }
                else if (mailAPIResult.IsSuccess)
                {
                    result.Result = true;
                }
                else
                {
                    // Tagged with the same ExtensionProcess type and WebApiTimeout code as the
                    // catch block below.
                    result.InternalException = ExceptionHandler.Exception(new Exception("Unable to trigger mail"), "Unable to trigger mail", string.Empty, "", string.Empty, InternalExceptionType.ExtensionProcess, ErrorCode.WebApiTimeout, ExceptionType.ERROR, true);
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown in the try block, such as from a null argument or
                // serialization, is logged once here and returned rather than rethrown.
                InternalException internalException = ExceptionHandler.Exception(ex, "Error occurred while trigger mail", string.Empty, "", string.Empty, InternalExceptionType.ExtensionProcess, ErrorCode.WebApiTimeout, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// To get mail detail.
        /// </summary>
        /// <param name="toMailIds">Sending mail id.</param>
        /// <param name="subject">mail Subject.</param>
        /// <param name="body">Mail Body.</param>
        /// <param name="invoiceNo">BillNo.</param>
        /// <param name="invoiceDate">BillDate.</param>
        /// <param name="ccMailIds">Mail, to be CC.</param>
        /// <param name="bccMailIds">BCC Mail Id.</param>
        /// <param name="attachmentContent">Attachment File Name.</param>
        /// <param name="attachmentType">File Type.</param>
        /// <param name="attachmentExtension">FileExtension.</param>
        /// <param name="additionalData">To add additional details.</param>
        /// <param name="sendMail">To send mail.</param>
        /// <returns>MailInvoiceData Model.</returns>
        public virtual async Task<OperationResult<MailInvoiceData>> GetMailInvoiceData(string toMailIds, string subject, string body, long invoiceNo, string invoiceDate, string ccMailIds = null, string bccMailIds = null, string attachmentContent = null, string attachmentType = null, string attachmentExtension = null,  string additionalData = "", bool sendMail = false)
        {
            var operationResult = new OperationResult<MailInvoiceData>();
            try
            {
                // Has no await, so it completes synchronously; Register is read from AppSettings
                // at call time, SaleDate keeps invoiceDate as an unparsed string, and omitted
                // optional values stay null except AdditionalData, which defaults to an empty
                // string.
                var mailInvoiceData = new MailInvoiceData()
                {
                    ToMailIds = toMailIds,
                    Subject = subject,
                    Body = body,
                    Register = AppSettings.WebReporter.RegisterName,
                    SaleDate = invoiceDate,
                    InvoiceNo = invoiceNo,
                    BccMailIds = bccMailIds,
                    CcMailIds = ccMailIds,
                    AttachmentType = attachmentType,
                    AttachmentContent = attachmentContent,
                    AttachmentExtension = attachmentExtension,
                    AdditionalData = additionalData,
                    SendDataToBFL = sendMail,
                };
                operationResult.Result = mailInvoiceData;
            }
            catch (Exception ex)
            {
                // Reached only if building the object throws, for example when
                // AppSettings.WebReporter is null; the error is logged and returned with Result
                // left unset.
                InternalException internalException = ExceptionHandler.Exception(ex, "Error occurred while trigger mail", string.Empty, "", string.Empty, InternalExceptionType.ExtensionProcess, ErrorCode.WebApiTimeout, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }
    }
}
