using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using System.Net.Http;
using Newtonsoft.Json;
using System.Globalization;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class InvoiceProcessor
    {
        /// <summary>
        /// Fetches the next invoice number sequence for the configured tax type. A connectivity
        /// check runs first so an unreachable server gives the "unable to connect" warning rather
        /// than an API timeout.
        /// </summary>
        public async virtual Task<OperationResult<InvoiceSequence>> GetInvoiceSequence(string invoiceType, CancellationToken token)
        {
            var resultResponse = new OperationResult<InvoiceSequence>();
            Log.Info("Inside GetInvoiceSequence", MethodBase.GetCurrentMethod(), string.Empty);
            try
            {
                var connResult = await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink, 2);
                if (!connResult)
                {
                    var customEx = ExceptionHelper.CustomException("Unable to connect the server");
                    resultResponse.InternalException = ExceptionHandler.Exception(customEx, Resources.UnableToConnectServerWarning, "", "", "", InternalExceptionType.UIException, ErrorCode.Invoice, ExceptionType.ERROR, false);
                    return resultResponse;
                }

                // A tax type of "GVAT" (any letter case) is sent as "GST"; every other tax type is
                // passed through unchanged.
                var taxType = AppSettings.WebReporter.ConfigurationFactory.TaxType.Equals("GVAT", StringComparison.OrdinalIgnoreCase) ? "GST" : AppSettings.WebReporter.ConfigurationFactory.TaxType;
                var endPoint = $"invoiceSequence?taxType={taxType}";
                var host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, endPoint);
                // May rewrite the URL for the current base product's company context, so it has to
                // run after the query string is built.
                host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host);
                var authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    resultResponse.InternalException = authTokenResult.InternalException;
                    return resultResponse;
                }

                var headers = authTokenResult.Result;
                // The header values fall back to "SERVE" for a null register name and "R" for a
                // null invoice type. Company and division ids use the invariant culture so the
                // numbers are formatted the same on every machine.
                headers.Add("Register-Id", AppSettings.WebReporter.RegisterName ?? "SERVE");
                headers.Add("Company-Id", AppSettings.WebReporter.CompanyId.ToString(CultureInfo.InvariantCulture));
                headers.Add("Division-Id", AppSettings.WebReporter.DivisionId.ToString(CultureInfo.InvariantCulture));
                headers.Add("Invoice-Type", invoiceType ?? "R");

                var client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                var apiResult = await client.GetAPIResultAsync(token, 2);

                if (apiResult.HasError && !apiResult.IsSuccess)
                {
                    // This reads the inner exception's message and falls back to an empty message
                    // when there is none. The method then returns the error result through the
                    // final return below.
                    var customEx = ExceptionHelper.InvoiceNumerException(apiResult.InternalException.InnerException?.Message ?? string.Empty);
                    resultResponse.InternalException = ExceptionHandler.Exception(customEx, customEx.Message, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.Invoice, ExceptionType.ERROR, false);
                }
                else if (apiResult.IsSuccess)
                {
                    // If the body is a JSON null, the deserialized result is null and reading
                    // InvoiceSequence throws. That exception is caught below and reported with the
                    // generic invoice-number error.
                    var result = JsonConvert.DeserializeObject<InvoiceSequenceRoot>(apiResult.JSONString);
                    resultResponse.Result = result.InvoiceSequence;
                    return resultResponse;
                }
                return resultResponse;
            }
            catch (Exception ex)
            {
                var internalEx = ExceptionHandler.Exception(ex, Resources.Invoice_Number_Error, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.Invoice, ExceptionType.ERROR, false);
                Log.Error(internalEx, MethodBase.GetCurrentMethod());
                resultResponse.InternalException = internalEx;
                return resultResponse;
            }
        }
    }
}
