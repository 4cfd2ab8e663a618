/*
 * Builds, fetches and posts customer data for the point of sale, with each result wrapped in an
 * OperationResult. Lookups that take a SyncEngine for one customer request the Customer sync table
 * and write the returned JSON into the local table through UpdateRealmTable. They then read the
 * customer back through CustomerRepositry, so the caller gets the stored record. The other lookups
 * build URLs from AppSettings.WebReporter links and call APIClient directly. Each async method
 * catches exceptions from its try block and returns them as an InternalException on the result.
 * Quick-add customers are shaped by BuildQuickAddCustomer and then sent by PostQuickAddCustomer.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// Keeps no fields of its own; calls read shared settings from AppSettings.WebReporter, and two
    /// of them write SalePostErrorCode there when a request fails. Every async method is virtual,
    /// so a subclass can replace a single lookup.
    /// </summary>
    public class CustomerBuildHelper
    {
        /// <summary>
        /// Turns dynamic customer-master columns into sale attributes on the cart and builds a
        /// customer from two known columns. It makes no server call. On any exception it returns a
        /// result carrying a warning with ErrorCode.EX113 instead of a customer.
        /// </summary>
        public virtual async Task<OperationResult<Customer>> GetCustomerBuilderAsync(List<CustomerMasterAttribute> customerMasters, CartSegment cartSegment, CancellationToken token)
        {
            Log.Info(" Inside GetCustomerBuilderAsync ", MethodBase.GetCurrentMethod());
            OperationResult<Customer> customerResult = new OperationResult<Customer>();
            try
            {
                List<ISaleCustomerAttribute> customerAttributes = new List<ISaleCustomerAttribute>();
                // A null customerMasters list throws here, and the catch turns that into the EX113
                // warning result.
                foreach (CustomerMasterAttribute customerMaster in customerMasters)
                {
                    SaleCustomerAttribute customerAttribute = new SaleCustomerAttribute();
                    // Every attribute gets the cart id as text, so all attributes from one call
                    // belong to the same cart.
                    customerAttribute.ClientUID = cartSegment.CartId.ToString();
                    customerAttribute.ColName = customerMaster.ColName;
                    customerAttribute.AttributeValue = customerMaster.Value;
                    customerAttributes.Add(customerAttribute);
                }
                // This replaces the cart's whole attribute list rather than adding to it, so
                // attributes set earlier on the cart are dropped.
                cartSegment.CustomerAttributes = customerAttributes;

                Customer customer = new Customer();
                // Column names are compared with ==, so the match is exact and case-sensitive;
                // when no column matches, Name or Mobile stays null.
                customer.Name = customerMasters.Find(i => i.ColName == "MCM_CUST_NAME")?.Value.ToString(CultureInfo.InvariantCulture);
                customer.Mobile = customerMasters?.Find(i => i.ColName == "mcm_phone2")?.Value.ToString(CultureInfo.InvariantCulture);
                // Marks the customer as built from master attributes rather than loaded from the
                // server or the local table.
                customer.IsDynamicCustomerMaster = true;
                Log.Debug(" Customer Name:" + customer.Name + "Mobile:" + customer.Mobile, MethodBase.GetCurrentMethod());
                customerResult.Result = customer;
                return customerResult;
            }
            catch (Exception ex)
            {
                // The wrapped exception keeps the original message and is returned on the result,
                // not thrown.
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.EX113, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                customerResult.InternalException = exception;
                return customerResult;
            }
        }

        /// <summary>
        /// Looks a customer up on the server by Id when Id is above zero, otherwise by Mobile. A
        /// match is saved to the local table and returned as read back through the repository. When
        /// no record matches a mobile search, the input customer itself is returned without an
        /// error. When no record matches an id search, an EX7 warning is returned.
        /// </summary>
        public virtual async Task<OperationResult<Customer>> GetLiveCustomerAsync(Customer customer, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<Customer> customerResult = new OperationResult<Customer>();
            try
            {
                long customerId = customer.Id;
                // Auth headers come from the sync engine so the request uses the same credentials
                // as table sync.
                Dictionary<string, string> authHeaders = await syncEngine.GetFullSyncVariables();
                // Picks the first sync-table entry for Customer whose ShouldFetchData is not
                // false; if none exists, table is null and is passed on as is.
                TablesSync table = syncEngine.SyncMeta?.TablesSync?.FirstOrDefault(i => i.ShouldFetchData != false && i.ClassName == nameof(Customer));
                // For example Id 42 gives "?q=id==42"; Id 0 with Mobile "12345" gives
                // "?q=mobile==12345". A null Mobile gives "?q=mobile==".
                string query = customerId > 0 ? "?q=id==" + customerId : "?q=mobile==" + customer.Mobile;
                // With third-party login access an "&" is appended, so the id example becomes
                // "?q=id==42&".
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    query += "&";
                }

                APIResult response = await syncEngine.GetSyncTableAPIResult(table, authHeaders, string.Empty, false, token, false, query, true, 0.1, true);

                if (response.IsSuccess)
                {
                    JsonSerializerSettings jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
                    string jsonString = response.JSONString;
                    ResultType resultType = JsonConvert.DeserializeObject<ResultType>(jsonString, jsonSettings);

                    // The server text "No record available" counts as an empty result, just as an
                    // empty body does.
                    bool hasEmptyData = jsonString.Contains("No record available") || string.IsNullOrEmpty(jsonString);
                    if (hasEmptyData)
                    {
                        Exception ex = ExceptionHelper.CustomException("No record available");
                        InternalException _exceptionResult = ExceptionHandler.Exception(ex, Resources.CustomerFetchingException, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX7, ExceptionType.WARNING, true, false, false, false, false);
                        // An id lookup treats a miss as an error. A mobile lookup logs it and
                        // returns the caller's customer, so a new walk-in customer can still be
                        // used.
                        if (customerId > 0)
                        {
                            customerResult.InternalException = _exceptionResult;
                            return customerResult;
                        }
                        else if (!(customerId > 0))
                        {
                            Log.Error(_exceptionResult);
                            customerResult.Result = customer;
                            return customerResult;
                        }
                    }
                    // Takes the first customer from the parsed response; if the list is missing or
                    // empty, customer becomes null and the result stays empty with no exception.
                    customer = resultType?.Customer?.FirstOrDefault();
                    // The raw JSON is written to the local table before the read-back, so the
                    // repository call finds the fresh row.
                    await syncEngine.UpdateRealmTable(table, jsonString, false, token);
                    if (customer != null)
                    {
                        // Reads back by the server id with an empty mobile filter, so the returned
                        // customer is the local record, not the parsed JSON object.
                        OperationResult<Customer> getCustomer = await new CustomerRepositry().GetCustomerIdORMobileBySearchAsync(customer.Id, string.Empty, syncEngine, token);
                        if (getCustomer != null && !getCustomer.HasError && getCustomer.Result != null)
                            customerResult.Result = getCustomer.Result;
                        else
                        {
                            Log.Error(getCustomer?.InternalException, MethodBase.GetCurrentMethod());
                            customerResult.InternalException = getCustomer?.InternalException;
                        }
                    }
                }
                else
                {
                    // The failed response's error code is kept in shared settings, and the error
                    // returned to the caller is rewrapped as an EX7 warning around the response's
                    // inner exception.
                    AppSettings.WebReporter.SalePostErrorCode = response?.ErrorCode;
                    Log.Error(response?.InternalException, MethodBase.GetCurrentMethod());
                    InternalException exception = ExceptionHandler.Exception(response?.InternalException?.InnerException, Resources.CustomerFetchingException, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX7, ExceptionType.WARNING, true, false, false, false, false);
                    customerResult.InternalException = exception;
                }
                return customerResult;
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, Resources.CustomerFetchingException, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX7, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                customerResult.InternalException = exception;
                return customerResult;
            }
        }

        /// <summary>
        /// Fetches one customer by server id, saves it to the local table and returns the local
        /// record. When the data is empty it returns neither a result nor an error. A failed
        /// response hands the response's own exception back without rewrapping.
        /// considerInactiveCustomer is passed to the repository read-back.
        /// </summary>
        public virtual async Task<OperationResult<Customer>> GetLiveCustomerByIdAsync(long customerId, SyncEngine syncEngine, CancellationToken token, bool considerInactiveCustomer = false, bool isQueryParam = false)
        {
            OperationResult<Customer> customerResult = new OperationResult<Customer>();
            try
            {
                Dictionary<string, string> authHeaders = await syncEngine.GetFullSyncVariables();
                TablesSync table = syncEngine.SyncMeta?.TablesSync?.FirstOrDefault(i => i.ShouldFetchData != false && i.ClassName == nameof(Customer));
                // For id 42, isQueryParam true gives "?q=id==42" and false gives the path form
                // "/42"; the same flag is passed on to the sync call.
                string query = isQueryParam ? ("?q=id==" + customerId) : ("/" + customerId);
                APIResult response = await syncEngine.GetSyncTableAPIResult(table, authHeaders, string.Empty, false, token, false, query, isQueryParam, 0.3, false);

                if (response.IsSuccess)
                {
                    JsonSerializerSettings jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
                    string jsonString = response.JSONString;
                    ResultType resultType = JsonConvert.DeserializeObject<ResultType>(jsonString, jsonSettings);
                    // The response may come back as a single UniqueCustomer or as a Customer list.
                    // It is normalised into a one-item customers list, so the cache update gets the
                    // same shape either way.
                    List<Customer> customers = new List<Customer>() { resultType.UniqueCustomer ?? resultType.Customer?.FirstOrDefault() };
                    // This re-serialised text, not the raw response, is what the local table
                    // receives.
                    string jsonString1 = JsonConvert.SerializeObject(new ResultType { Customer = customers }, Newtonsoft.Json.Formatting.Indented);


                    // The same "No record available" or empty-body test as in
                    // GetLiveCustomerAsync, applied to the raw response.
                    bool hasEmptyData = jsonString.Contains("No record available") || string.IsNullOrEmpty(jsonString);
                    if (hasEmptyData)
                    {
                        // Returns the fresh result, so the caller sees no Result and no
                        // InternalException and must treat that as not found.
                        return customerResult;
                    }
                    else
                    {
                        await syncEngine.UpdateRealmTable(table, jsonString1, false, token);
                        // With third-party login access the id comes from the first item of the
                        // Customer list; otherwise it comes from UniqueCustomer.
                        long systemId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? resultType.Customer.FirstOrDefault().Id : resultType.UniqueCustomer.Id;
                        OperationResult<Customer> getCustomer = await new CustomerRepositry().GetCustomerIdORMobileBySearchAsync(systemId, string.Empty, syncEngine, token, considerInactiveCustomer);
                        if (getCustomer != null && !getCustomer.HasError && getCustomer.Result != null)
                            customerResult.Result = getCustomer.Result;
                        else
                        {
                            Log.Error(getCustomer?.InternalException, MethodBase.GetCurrentMethod());
                            customerResult.InternalException = getCustomer?.InternalException;
                        }
                    }
                }
                else
                {
                    // Unlike GetLiveCustomerAsync, this passes the response's exception through
                    // unchanged and leaves SalePostErrorCode alone.
                    customerResult.InternalException = response.InternalException;
                }
                return customerResult;
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, Resources.CustomerFetchingException, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX7, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                customerResult.InternalException = exception;
                return customerResult;
            }
        }

        /// <summary>
        /// Fetches the first credit-info record for a customer straight from the API, using
        /// AuthHeaders rather than the sync engine. Errors become an EX27 warning on the result.
        /// </summary>
        public virtual async Task<OperationResult<CreditInfo>> GetLiveCustomerCreditInfosAsync(Customer customer, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside GetCreditInfoAsync ", MethodBase.GetCurrentMethod());
            OperationResult<CreditInfo> customerResult = new OperationResult<CreditInfo>();
            try
            {

                // For customer Id 42 and company 7 this gives the API link followed by
                // "creditInfos?customerCode=42&companyId=7".
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}&{3}",
                    AppSettings.WebReporter.WebReporterAPILink,
                    "creditInfos", "customerCode=" + customer.Id,
                    "companyId=" + AppSettings.WebReporter.CompanyId);

                // When no auth headers can be obtained, the method stops here and returns that
                // failure without sending a request.
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    customerResult.InternalException = authTokenResult.InternalException;
                    return customerResult;
                }
                Dictionary<string, string> headers = authTokenResult.Result;
                // Authentication type is None because the auth token travels in the headers
                // obtained above.
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult response = await client.GetAPIResultAsync(token, 2d, false, false, true);
                // Only a response that both has an error and is not a success counts as a failure.
                // A response that is neither a success nor an error falls through with an empty
                // result.
                if (response.HasError && !response.IsSuccess)
                {
                    // The failure code is stored in shared settings, as in GetLiveCustomerAsync.
                    AppSettings.WebReporter.SalePostErrorCode = response.ErrorCode;
                    customerResult.InternalException = response.InternalException;
                }
                else if (response.IsSuccess)
                {
                    ResultType resultType = JsonConvert.DeserializeObject<ResultType>(response.JSONString);
                    // Null when the response has no credit info; no error is set in that case.
                    customerResult.Result = resultType?.CreditInfo?.FirstOrDefault();
                    return customerResult;
                }
                return customerResult;
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, Resources.CustomerFetchingException, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX27, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                customerResult.InternalException = exception;
                return customerResult;
            }
        }

        /// <summary>
        /// Fetches all loyalty-point records for a customer, following the same auth and response
        /// rules as the credit-info lookup. The company id here comes from the configured
        /// organization rather than CompanyId.
        /// </summary>
        public virtual async Task<OperationResult<List<LoyaltyPoint>>> GetLiveCustomerLoyaltyPointsInfosAsync(Customer customer, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside GetCreditInfoAsync ", MethodBase.GetCurrentMethod());
            OperationResult<List<LoyaltyPoint>> customerResult = new OperationResult<List<LoyaltyPoint>>();
            try
            {

                // For customer Id 42 and organization 7 the query is
                // "loyaltyPoints?q=customerCode==42&companyId=7"; with no organization configured
                // it ends in "companyId=".
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}&{3}",
                    AppSettings.WebReporter.WebReporterAPILink,
                    "loyaltyPoints", "q=customerCode==" + customer.Id, "companyId=" + AppSettings.WebReporter.ConfigurationFactory?.Organization?.Id);

                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    customerResult.InternalException = authTokenResult.InternalException;
                    return customerResult;
                }
                Dictionary<string, string> headers = authTokenResult.Result;
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult response = await client.GetAPIResultAsync(token, 2d, false, false, true);
                // Unlike the credit-info lookup, a failure here does not touch SalePostErrorCode.
                if (response.HasError && !response.IsSuccess)
                {
                    customerResult.InternalException = response.InternalException;
                }
                else if (response.IsSuccess)
                {
                    ResultType resultType = JsonConvert.DeserializeObject<ResultType>(response.JSONString);
                    // The whole list is returned, or null when the response has no loyalty points.
                    customerResult.Result = resultType?.LoyaltyPoint?.ToList();
                    return customerResult;
                }
                return customerResult;
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, Resources.CustomerFetchingException, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX27, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                customerResult.InternalException = exception;
                return customerResult;
            }
        }

        /// <summary>
        /// Finds a customer by customer code (the reference number) on the API and returns the
        /// first match. When nothing matches, it sets a "not available" EX27 warning. Nothing is
        /// written to the local table.
        /// </summary>
        public virtual async Task<OperationResult<Customer>> GetCustomerByRefNoAsync(string refNo, CancellationToken token)
        {
            Log.Info("Inside getCustomerByRefNoAsync", MethodBase.GetCurrentMethod());
            OperationResult<Customer> customerResult = new OperationResult<Customer>();
            try
            {
                // For refNo "C001" the query is "customers?q=customerCode==C001"; refNo is
                // inserted as is, without encoding.
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?q=customerCode=={2}", AppSettings.WebReporter.WebReporterAPILink, "customers", refNo);
                // This lookup sends the stored authentication key as X-Auth-Token instead of
                // calling AuthHeaders.GetAuthHeaders.
                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult response = await client.GetAPIResultAsync(CancellationToken.None, 2d, false, false, true);
                // An empty body that is not an error skips both branches and returns a result with
                // no customer and no error.
                if (response.HasError && !response.IsSuccess)
                {
                    customerResult.InternalException = response.InternalException;

                }
                else if (!string.IsNullOrEmpty(response.JSONString))
                {
                    ResultType resultType = JsonConvert.DeserializeObject<ResultType>(response.JSONString);

                    // Count() > 0 also guards FirstOrDefault, so a result is set only when at
                    // least one customer came back.
                    if (resultType.Customer != null && resultType.Customer.Count() > 0)
                    {
                        customerResult.Result = resultType.Customer.FirstOrDefault();
                    }
                    else
                    {
                        Log.Debug("Customer not available with the specified reference number ::: " + refNo, MethodBase.GetCurrentMethod());
                        // The not-found case is returned as an error on the result rather than as
                        // an empty success.
                        Exception ex = ExceptionHelper.CustomException("Customer not available with the specified reference number");
                        customerResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX27, ExceptionType.WARNING, false, false, false, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, Resources.CustomerFetchingException, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX27, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                customerResult.InternalException = exception;
                return customerResult;
            }
            return customerResult;
        }

        /// <summary>
        /// Reads a customer's outstanding balance from the accounts API by id. An empty list is
        /// returned as success with no result.
        /// </summary>
        public virtual async Task<OperationResult<CustomerOutstanding>> GetCustomerOutstandingDetails(long customerId, CancellationToken token)
        {
            OperationResult<CustomerOutstanding> customerResult = new OperationResult<CustomerOutstanding>();
            try
            {
                // For id 42 this gives the web reporter link followed by
                // "/api/accounts/v1/customerOutstanding?q=id==42". It uses WebReporterLink, not
                // the API link used by the other lookups.
                string host = string.Format("{0}{1}customerOutstanding?q=id=={2}", AppSettings.WebReporter.WebReporterLink, "/api/accounts/v1/", customerId);
                // Base products that need a company context get "&companyId=" plus CompanyId
                // appended, for example "...q=id==42&companyId=7".
                if (AppSettings.WebReporter.CurrentBaseProduct.IsCompanyDataContextRequired)
                    host += $"&companyId={AppSettings.WebReporter.CompanyId}";
                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult response = await client.GetAPIResultAsync(CancellationToken.None, 2d, false, false, true);
                // As in the other direct lookups, an empty non-error body returns a result with
                // neither value nor error.
                if (response.HasError && !response.IsSuccess)
                {
                    customerResult.InternalException = response.InternalException;

                }
                else if (!string.IsNullOrEmpty(response.JSONString))
                {
                    ResultType resultType = JsonConvert.DeserializeObject<ResultType>(response.JSONString);

                    // Only the first outstanding record is used when several come back.
                    if (resultType.CustomerOutstandings != null && resultType.CustomerOutstandings.Count() > 0)
                    {
                        customerResult.Result = resultType.CustomerOutstandings.FirstOrDefault();
                    }
                    else
                    {
                        // Not updated yet in cloud it is normal case /////
                        customerResult.InternalException = null;
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, Resources.CustomerFetchingException, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX27, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                customerResult.InternalException = exception;
            }
            return customerResult;
        }

        /// <summary>
        /// Searches customers with a caller-built query string, saves any matches into the local
        /// Customer table and returns them all. An empty match list becomes a "not available" EX27
        /// warning.
        /// </summary>
        public virtual async Task<OperationResult<List<Customer>>> GetLiveCustomerBySearch(string attributes, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<Customer>> customerResult = new OperationResult<List<Customer>>();
            try
            {
                // attributes goes in after "?" exactly as given, so the caller must pass a
                // complete, encoded query such as "q=mobile==12345".
                string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}?{2}", AppSettings.WebReporter.WebReporterAPILink, "customers", attributes);
                Dictionary<string, string> headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
                APIClient client = new APIClient(host, AuthenticationType.None, HttpMethod.Get, headers);
                APIResult response = await client.GetAPIResultAsync(CancellationToken.None, 2d, false, false, true);
                if (response.HasError && !response.IsSuccess)
                {
                    customerResult.InternalException = response.InternalException;
                }
                else if (!string.IsNullOrEmpty(response.JSONString))
                {
                    ResultType resultType = JsonConvert.DeserializeObject<ResultType>(response.JSONString);
                    // Only a non-empty list is saved and returned; a null or empty list takes the
                    // not-found path below.
                    if (resultType.Customer != null && resultType.Customer.Any())
                    {
                        TablesSync table = syncEngine.SyncMeta?.TablesSync?.FirstOrDefault(i => i.ShouldFetchData != false && i.ClassName == nameof(Customer));
                        // Writes the parsed result object, not raw JSON, into the local table, so
                        // the cache holds every match before the list is returned.
                        await syncEngine.UpdateRealmTable(table, resultType, false, token);
                        customerResult.Result = resultType.Customer.ToList();
                    }
                    else
                    {
                        // Logs the full request URL, which contains the search attributes.
                        Log.Debug("Customer not available with the mobile number :::: " + host, MethodBase.GetCurrentMethod());
                        Exception ex = ExceptionHelper.CustomException("Customer not available with the specified mobile number");
                        customerResult.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX27, ExceptionType.WARNING, false, false, false, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException exception = ExceptionHandler.Exception(ex, Resources.CustomerFetchingException, "", "", "", InternalExceptionType.UnableToAccessServer, ErrorCode.EX27, ExceptionType.WARNING, true, false, false, false, false);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                customerResult.InternalException = exception;
            }
            return customerResult;
        }

        /// <summary>
        /// Maps a customer into the single-item list that PostQuickAddCustomer sends. It returns an
        /// empty list when customer is null. session must not be null, because its Id and
        /// RegisterName are read. Location, user and device ids come from shared settings, not from
        /// the customer.
        /// </summary>
        public List<QuickAddCustomer> BuildQuickAddCustomer(Customer customer, UnicodeCustomer unicodeCustomerObj, CartSegment cart, SyncEngine syncEngine, GstStateMaster stateMaster, Session session)
        {
            List<QuickAddCustomer> customerList = new List<QuickAddCustomer>();
            // A null customer gives an empty list, not an error; the inline rules below set
            // CustomerId to 0 for ids of zero or less, send GstNumber only for tax type GST or
            // GVAT (any case), send Mobile as "0" when empty, and fall back to the default
            // registration type when GstType is empty.
            if (customer != null)
            {
                QuickAddCustomer quickAddCustomer = new QuickAddCustomer
                {
                    Name = customer.Name,
                    CustomerId = customer.Id > 0 ? customer.Id : 0,
                    AadharNumber = customer.AadharNumber,
                    Address1 = customer.Address1,
                    Address2 = customer.Address2,
                    CreditLimit = customer.CreditLimit,
                    CreditDays = customer.CreditDays,
                    Email = customer.Email,
                    GstNumber = (string.Equals(AppSettings.WebReporter.ConfigurationFactory.TaxType, "GST", StringComparison.OrdinalIgnoreCase)
                              || string.Equals(AppSettings.WebReporter.ConfigurationFactory.TaxType, "GVAT", StringComparison.OrdinalIgnoreCase)) ? customer.GstNumber : string.Empty,
                    NifNumber = customer.NifNumber,
                    IsCreditAllowed = customer.IsCreditAllowed,
                    IsGstExempted = customer.IsGstExempted,
                    Mobile = string.IsNullOrEmpty(customer.Mobile) ? "0" : customer.Mobile,
                    Outstanding = customer.Outstanding,
                    PanNumber = customer.PanNumber,
                    Pincode = customer.Pincode,
                    StateCode = customer.StateCode,
                    AdditionalCustAttribs = GetAdditionalCustAttribs(customer),
                    StateName = stateMaster?.Name ?? string.Empty,
                    CustomerGstType = (string.IsNullOrEmpty(customer.GstType) ? AppSettings.WebReporter.AppType.DefaultCustomerRegType.ToString() : customer.GstType),
                    CategoryId = customer.CustomerTypeCode,
                    CustomerPriceLevelId = customer.PriceLevelId,
                    AreaCode = customer.AreaCode,
                    BeatCode = customer.BeatCode,
                    MarketCode = customer.MarketCode,
                    AnniversaryDate = customer.AnniversaryDate,
                    BirthDate = customer.BirthDate,
                    AskReminderDays = customer.AskReminderDays,
                    ContactName = customer.ContactName,
                    LocationTypeCode = AppSettings.WebReporter.LocationId,
                    UserId = AppSettings.WebReporter.UserName,
                    SessionId = session.Id,
                    DeviceId = AppSettings.WebReporter.DeviceId,
                    RegisterName = session.RegisterName
                };
                // The is-pattern already rejects null, so the Unicode name and addresses are
                // copied only when a UnicodeCustomer object is given.
                if (unicodeCustomerObj != null && unicodeCustomerObj is UnicodeCustomer unicodeCustomer)
                {
                    quickAddCustomer.UnicodeAddress1 = unicodeCustomer.CustomerUnicodeAddress1;
                    quickAddCustomer.UnicodeAddress2 = unicodeCustomer.CustomerUnicodeAddress2;
                    quickAddCustomer.UnicodeName = unicodeCustomer.CustomerUnicodeName;
                }
                // Exactly one entry is added, so a non-null customer always yields a one-item
                // list.
                customerList.Add(quickAddCustomer);
            }
            return customerList;
        }

        /// <summary>
        /// Packs seven extra customer fields into one string in a fixed order, with the same
        /// delimiter between each: default doctor, age, gender, father or husband name, reminder
        /// flag, email, VAT TIN. The receiver relies on this order and on all seven slots being
        /// present.
        /// </summary>
        private string GetAdditionalCustAttribs(Customer customer)
        {
            // The delimiter is placed between fields only, never at the start or end, giving six
            // delimiters for seven fields.
            string token = "!@#$%";
            // Convert.ToString gives an empty string for a null value, so a missing doctor or age
            // is sent as "0".
            string Additional = string.IsNullOrEmpty(Convert.ToString(customer.DefaultDoctor, CultureInfo.InvariantCulture)) ? "0" : Convert.ToString(customer.DefaultDoctor, CultureInfo.InvariantCulture);
            Additional += token;
            Additional += string.IsNullOrEmpty(Convert.ToString(customer.Age, CultureInfo.InvariantCulture)) ? "0" : Convert.ToString(customer.Age, CultureInfo.InvariantCulture);
            Additional += token;
            // For example, a null doctor, age 30, empty gender, no name, reminder on, empty email
            // and no VAT TIN give "0", "30", "NOT SPECIFIED", "", "true", "", "" joined by the
            // delimiter.
            Additional += string.IsNullOrEmpty(customer.Gender) ? "NOT SPECIFIED" : customer.Gender;
            Additional += token;
            Additional += string.IsNullOrEmpty(customer.FatherHusbandName) ? string.Empty : customer.FatherHusbandName;
            Additional += token;
            // The flag is written as "true" or "False" with these exact spellings.
            Additional += customer.AskReminderDays ? "true" : "False";
            Additional += token;
            Additional += string.IsNullOrEmpty(customer.Email) ? string.Empty : customer.Email;
            Additional += token;
            Additional += string.IsNullOrEmpty(customer.VatTin) ? string.Empty : customer.VatTin;
            Log.Info("Additional Customer Attributes: " + Additional, MethodBase.GetCurrentMethod());
            return Additional;
        }

        /// <summary>
        /// Sends the quick-add customer list to the customers API and returns the first id the
        /// server assigns. Any exception becomes an EX100 business-logic warning on the result.
        /// </summary>
        public virtual async Task<OperationResult<string>> PostQuickAddCustomer(bool isedit, bool customerExists, List<QuickAddCustomer> customer, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<string> customerResult = new OperationResult<string>();
            {
                try
                {
                    // The body has the form {"customers":[...]}, with the list serialised under
                    // that single key.
                    Dictionary<string, object> cartDictionary = new Dictionary<string, object>();
                    cartDictionary.Add("customers", customer);
                    string output = JsonConvert.SerializeObject(cartDictionary);
                    string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "customers");

                    OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false);
                    if (authTokenResult.HasError || authTokenResult.Result == null)
                    {
                        customerResult.InternalException = authTokenResult.InternalException;
                        return customerResult;
                    }
                    Dictionary<string, string> headers = authTokenResult.Result;
                    // PUT is used only when isedit and customerExists are both true; every other
                    // combination sends a POST to the same URL.
                    APIClient client = new APIClient(host, AuthenticationType.None, isedit && customerExists ? HttpMethod.Put : HttpMethod.Post, headers, output);
                    APIResult json = await client.GetAPIResultAsync(token, 2d, false, false, true);
                    if (json.IsSuccess)
                    {
                        // A success response is expected to carry Result.Ids; the first IdValue is
                        // returned, or null when the id list is empty.
                        ResultRoot resultRoot = JsonConvert.DeserializeObject<ResultRoot>(json.JSONString);
                        string id = resultRoot.Result.Ids.FirstOrDefault()?.IdValue;
                        customerResult.Result = id;
                        return customerResult;
                    }
                    else
                    {
                        // A failed response is logged and its exception returned without
                        // rewrapping.
                        Log.Error(json.InternalException, MethodBase.GetCurrentMethod());
                        customerResult.InternalException = json.InternalException;
                        return customerResult;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is wrapped with an empty message. Control then leaves the
                    // block and reaches the final return below.
                    InternalException exception = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.EX100, ExceptionType.WARNING, true, false, false, false, false);
                    Log.Error(exception, MethodBase.GetCurrentMethod());
                    customerResult.InternalException = exception;
                }
            }
            // Reached only after the catch, since every path through the try block returns early.
            return customerResult;
        }
    }
}
