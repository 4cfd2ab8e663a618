/*
 * Posts one sales order, or one order-to-bill save, to the web reporter API as JSON, each wrapped
 * in a one-element collection. For an order post, the code first builds a contract resolver whose
 * ignored and un-ignored properties depend on the vertical and app type in AppSettings, and then
 * on edit mode. It then picks the URL, headers and HTTP verb, calls the API and reads the reply.
 * Both methods return an OperationResult<String>. On success it holds an id or entity number from
 * the server; on failure it holds the error description and InternalException. Exceptions are
 * logged and folded into that result rather than rethrown. A post may also rewrite the order's
 * TransactionPrefix, and for third-party login it stores the last error code and message in
 * AppSettings. A successful bill save moves the stored invoice counters forward.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System.Reflection;

namespace Evvevo.POS.DataAccess.BusinessAccess;

/// <summary>
/// Holds no instance state, so each call builds its own resolver, API client and result. The
/// methods are virtual, so a subclass can replace either call.
/// </summary>
public class SalesOrderCommonProcessor
{
    /// <summary>
    /// When isEditMode is set, the request uses PUT instead of POST, "id" is kept in the payload,
    /// and for non-third-party apps the URL gets tranType=edit. The token is passed only to the API
    /// call.
    /// </summary>
    public virtual async Task<OperationResult<String>> PostSalesOrderCommonAsync(SalesOrderCommon salesOrder, bool isEditMode, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
    {
        var result = new OperationResult<String>();
        try
        {
            // The endpoint body is a collection even for a single order, so the order is sent as a
            // list of one.
            var wrapper = new CollectionWrapper<List<SalesOrderCommon>>(new List<SalesOrderCommon> { salesOrder });
            // The resolver is changed in sequence by type and JSON property name. Each later
            // IgnoreProperty or RemoveIgnoreProperty call acts on the state the earlier calls
            // left.
            var jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();

            // These four ignores are set for every vertical and app type before branching. The
            // third-party branch later removes the ignore on billDiscountMode again.
            jsonResolver.IgnoreProperty(typeof(SaleTax), "taxGroupPk");
            jsonResolver.IgnoreProperty(typeof(SalesOrderCommon), "billedStatus");          //this property exists only in sale API
            jsonResolver.IgnoreProperty(typeof(SalesOrderCommon), "billDiscountMode");      //this property exists only in sale API
            jsonResolver.IgnoreProperty(typeof(SalesOrderCommon), "isTrackSerialBatchInPackage");

            // The restaurant check comes first, so a restaurant vertical never reaches the
            // third-party or default lists, even when ThirdPartyLoginAccess is set. This branch
            // only removes ignores and adds none.
            if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
            {
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "status");
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "id");
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "roundOffAmount");
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "transactionPrefix");
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "onlineStatus");
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "orderNo");     // Separate Field where we need to post

                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "billedQuantity");
            }
            else if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                //app specific fields, remove from ignore list
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "roundOffAmount", "orderNo");
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonCustomer), "stateCode");
                // Undoes the shared billDiscountMode ignore set above, so third-party payloads
                // carry the bill discount mode.
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "billDiscountMode", "orderSequenceDigits");
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommonProduct), "warehouseId");
                //app specific fields, add to ignore list
                jsonResolver.IgnoreProperty(typeof(SalesOrderCommon), "orderRefNo", "doNumber", "remarks", "userCode", "totalInclusiveTaxAmount", "deviceId", "divisionId", "isGstExempted", "orderType", "isCalamityCessDuration", "matrixDetails", "invoices", "userId", "offerCode", "offerAmount", "billOfferPercent", "billOfferAmount", "billSchemeOfferAmount", "billSchemeOfferPercent", "billSchemeOfferCode", "totalFlatOfferDiscountAmount", "miscellaneousCharges", "subTotalAmount", "subTotalInclusiveOfTaxAmount", "advanceAmount", "id", "billType", "calamityCessAmount", "cancelledSessionId", "cardAmount", "cardHolderName", "cardName", "cardNo", "cashAmount", "cessAmount", "cgstAmount", "childRefNo", "companyCode", "couponAmount", "couponName", "createdAt", "creditAmount", "deliveryDate", "igstAmount", "isCalamityCessApplicable", "isOfferApplied", "locationName", "orderTypeId", "packingCharge", "paymentAmount", "payments", "modifiers", "modifierTaxes", "registerName", "sgstAmount", "orderNoWithPrefix", "can_manually_fulfill", "shippingId", "shippingMethod", "shippingPincode", "syncTS", "totalVolume", "voucherNo", "payments", "channel", "doNumber");
                // Removes tax breakdown, offer, conversion and fulfilment-quantity fields from
                // each product line in the third-party payload.
                jsonResolver.IgnoreProperty(typeof(SalesOrderCommonProduct), "preparationStatus", "taxAmount", "gstCalculationBasedOn", "locationId", "pricePickedFrom", "conversionId", "conversionName", "dividend", "divisor", "conversionVolume", "conversionQuantity", "billDiscountPercentage", "billDiscountAmount", "isFree", "meters", "meterDetails", "itemTaxAmount", "offerCode", "itemOfferAmount", "itemOfferPercent", "itemOfferSlno", "billOfferAmount", "billOfferPercent", "itemSchemeOfferAmount", "itemSchemeOfferPercent", "schemeofferCode", "billSchemeOfferAmount", "billSchemeOfferPercent", "itemSchemeOfferAmountPerVolume", "itemSpecialOfferAmountPerVolume", "itemSchemeOfferType", "itemSpecialOfferType", "volumePerUnit", "flatOfferDiscountAmountPerVolume", "flatOfferDiscountPercent", "flatOfferDiscountAmount", "parentCode", "parentItemConversion", "childItemConversion", "abatementAmount", "additionalOutAttributeDetails", "billDiscountWithTax", "cessAmount", "cessPercentage", "cgstAmount", "cancelledQuantity", "packedQuantity", "shippedQuantity", "returnedQuantity", "backOrderedQuantity", "dropShippedQuantity", "cgstPercentage", "companyCode", "configDetails", "gstCode", "igstAmount", "igstPercentage", "itemDiscountWithoutTax", "itemGross", "itemTaxPercentage", "iu", "matrixCombinationId", "offlineRegisterName", "orderNo", "pack", "pDiscAmtPerLitre", "retailerStock", "saleAbatementPercentage", "salesmanCommission", "orderItemId", "salesmanCommission", "salesmanId", "sgstAmount", "sgstPercentage", "subTotal", "variantId", "variantName", "verticalType", "billedQuantity", "fulfilledQuantity", "doNumber");
                jsonResolver.IgnoreProperty(typeof(SalesOrderCommonCustomer), "aadharNumber", "isCreditAllowed", "creditLimit", "outstanding", "creditDays", "additionalCustAttribs", "customerCode", "customerContactPerson", "areaCode", "beatCode", "categoryId", "dlNo1", "dlNo2", "id", "locationTypeCode", "marketCode", "mobile1", "mobile2", "mobile3", "repCode", "shippingAddress1", "shippingDoorNo", "shippingEmail", "shippingLandMark", "customerContactPerson", "countryCode", "customerCode");
                // For third-party posts, both billId and id are dropped from bill-level taxes,
                // while product-level taxes drop only billId.
                jsonResolver.IgnoreProperty(typeof(SaleTax), "billId", "id");
                jsonResolver.IgnoreProperty(typeof(SaleProductTax), "billId");

            }
            else
            {
                //other app specific7 fields, add to ignore list
                jsonResolver.IgnoreProperty(typeof(SalesOrderCommon), "orderPrefix", "paymentStatus", "deliveryStatus", "advanceAmount", "id", "billType", "calamityCessAmount", "cancelledSessionId", "cardAmount", "cardHolderName", "cardName", "cardNo", "cashAmount", "cessAmount", "cgstAmount", "childRefNo", "companyCode", "couponAmount", "couponName", "createdAt", "creditAmount", "deliveryDate", "igstAmount", "invoicePrefix", "isCalamityCessApplicable", "can_manually_fulfill", "isOfferApplied", "locationName", "orderTypeId", "packingCharge", "paymentAmount", "modifiers", "refNumber", "modifierTaxes", "registerId", "sgstAmount", "shippingCharge", "shippingId", "shippingMethod", "shippingPincode", "syncTS", "totalVolume", "voucherNo", "configDetails", "isDeliveryBill", "deliveryType", "pendingAmount", "adjustment", "orderNoWithPrefix", "invoices");
                jsonResolver.IgnoreProperty(typeof(SalesOrderCommonProduct), "itemDiscountMode", "abatementAmount", "additionalOutAttributeDetails", "billDiscountWithTax", "cessAmount", "cessPercentage", "cgstAmount", "cgstPercentage", "companyCode", "configDetails", "gstCode", "igstAmount", "igstPercentage", "itemDiscountWithoutTax", "itemGross", "itemTaxPercentage", "iu", "matrixCombinationId", "offlineRegisterName", "orderNo", "pack", "pDiscAmtPerLitre", "retailerStock", "saleAbatementPercentage", "salesmanCommission", "fulfilledQuantity", "cancelledQuantity", "packedQuantity", "shippedQuantity", "returnedQuantity", "backOrderedQuantity", "dropShippedQuantity", "salesmanCommission", "salesmanId", "sgstAmount", "sgstPercentage", "skuId", "subTotal", "variantId", "variantName", "verticalType", "orderItemId", "warehouseId", "exemptedItemRemark");
                // Customer shipping fields and billingId are dropped in this branch only; the
                // third-party branch keeps most of them.
                jsonResolver.IgnoreProperty(typeof(SalesOrderCommonCustomer), "areaCode", "beatCode", "categoryId", "dlNo1", "dlNo2", "id", "locationTypeCode", "marketCode", "mobile1", "mobile2", "mobile3", "repCode", "shippingAddress", "shippingAddress1", "shippingDoorNo", "shippingEmail", "shippingId", "shippingLandMark", "isCustomerUpdate", "isShippingEdit", "shippingMobile", "shippingName", "shippingPinCode", "shippingPlace", "shippingStreet", "customerContactPerson", "customerCode", "countryCode", "shippingStateCode", "shippingCountryCode", "billingId");
                jsonResolver.IgnoreProperty(typeof(SaleProductTax), "billId");
                jsonResolver.IgnoreProperty(typeof(SaleTax), "billId");
            }

            // This runs after all the branch lists, so its removal of the "id" ignore comes after
            // any branch ignored "id". The edited order's id is then serialized in either case.
            if (isEditMode)
            {
                // we need to remove ignore id only for sales order common, we Need to update transaction prefix 
                jsonResolver.RemoveIgnoreProperty(typeof(SalesOrderCommon), "id");
            }

            var serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = jsonResolver;
            // Indented formatting changes only whitespace in the body; the property set comes
            // entirely from the resolver.
            var output = JsonConvert.SerializeObject(wrapper, Formatting.Indented, serializerSettings);
            string host = string.Empty;
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // The URL is built by plain concatenation, so WebReporterAPILink must already end
                // with a separator. Third-party posts have no query string, so in edit mode only
                // the verb differs.
                host = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterAPILink, "orders");
            }
            else
            {
                // For example, a base of "<base>/" gives "<base>/orders?isResponseRequired=true"
                // for a new order and "<base>/orders?isResponseRequired=true&tranType=edit" for an
                // edit.
                host = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AppSettings.WebReporter.WebReporterAPILink, "orders", isEditMode ? "?isResponseRequired=true&tranType=edit" : "?isResponseRequired=true");
            }
            // The company data context is applied last, to the complete URL including its query
            // string.
            host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);
            var headersResult = await AuthHeaders.GetAuthHeaders();
            // If the auth headers cannot be obtained, the method returns before any request is
            // sent. Result stays null, and the header error becomes the InternalException.
            if (headersResult.HasError || headersResult.Result == null)
            {
                result.InternalException = headersResult.InternalException;
                return result;
            }
            var headers = headersResult.Result;
            var client = new APIClient(host, AuthenticationType.None, (isEditMode ? System.Net.Http.HttpMethod.Put : System.Net.Http.HttpMethod.Post), headers, output);
            var json = await client.GetAPIResultAsync(token, 2, false, false, true);
            // The third-party reply is read as ResultSORoot, while other apps use ResultRoot
            // below. The two branches are separated by the app type, not by the reply contents.
            if (json.IsSuccess && !json.HasError && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                var rootResult = JsonConvert.DeserializeObject<ResultSORoot>(json.JSONString);
                // This is only a first value for Result. The inner ThirdPartyLoginAccess check
                // below repeats the outer condition, so Result ends up as EntityNO, which may be
                // null.
                result.Result = rootResult?.Result?.Ids.ToString();

                if (!string.IsNullOrEmpty(rootResult?.Result?.EntityNO))
                {
                    // Runs only when EntityNO is non-empty. The local prefix is then set from the
                    // string form of Ids, not from EntityNO.
                    salesOrder.TransactionPrefix = rootResult.Result.Ids.ToString();
                }

                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    result.Result = rootResult?.Result?.EntityNO;
                }
            }
            else if (json.IsSuccess && !json.HasError)
            {
                var rootResult = JsonConvert.DeserializeObject<ResultRoot>(json.JSONString);
                // Only the first returned id is used. If Ids is missing or empty, Result is null
                // with no InternalException, so the call looks successful but carries no id.
                result.Result = rootResult?.Result?.Ids?.FirstOrDefault()?.IdValue.ToString();
                // The prefix is overwritten only when the server returns a non-empty one, so a
                // blank reply, or an id sent without data, keeps the local prefix.
                if (rootResult?.Result?.Ids?.FirstOrDefault() != null && !string.IsNullOrEmpty(rootResult?.Result?.Ids.FirstOrDefault().Data?.TransactionPrefix))
                {
                    salesOrder.TransactionPrefix = rootResult.Result.Ids.FirstOrDefault().Data.TransactionPrefix;
                }
            }
            else
            {
                // On a failed call, both the exception and the server description are returned,
                // and the description takes the place of an id in Result.
                result.InternalException = json.InternalException;
                result.Result = json.Description;
            }
            // For third-party login, the error code and message are written to shared AppSettings
            // after every post, successful or not. Any later reader of SalePostErrorCode sees the
            // outcome of this post.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                if (json.JSONString != null)
                {
                    var saleResultData = JsonConvert.DeserializeObject<ResultType>(json.JSONString);
                    AppSettings.WebReporter.SalePostErrorCode = saleResultData?.TransactionError?.Code;
                    AppSettings.WebReporter.SaleOrderPostErrorMsg = saleResultData?.TransactionError?.Message;
                    // When the reply has no TransactionError code, result.sessionStatus from the
                    // raw JSON is read dynamically and used as the code instead.
                    if (AppSettings.WebReporter.SalePostErrorCode == null)
                    {
                        dynamic message = JsonConvert.DeserializeObject(json.JSONString);
                        AppSettings.WebReporter.SalePostErrorCode = message.result.sessionStatus;
                    }
                }
                else
                {
                    // When there is no reply body, the transport error code and the message of the
                    // call's InternalException are used instead.
                    AppSettings.WebReporter.SalePostErrorCode = json.ErrorCode;
                    AppSettings.WebReporter.SaleOrderPostErrorMsg = json.InternalException.Message;
                }
            }
            return result;
        }
        catch (Exception ex)
        {
            // Any exception is converted here, including a cancellation from the token. It is
            // logged as a server-access error with SystemThreadCrashed and returned in the result
            // instead of propagating.
            var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SystemThreadCrashed);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            result.InternalException = internalException;
        }
        return result;
    }

    /// <summary>
    /// Posts the bill save with the default resolver, so every serializable property is sent.
    /// Unlike the order post, the request uses a fixed X-Auth-Token header from AppSettings rather
    /// than AuthHeaders. After a successful reply, it moves the stored invoice counters forward.
    /// </summary>
    public virtual async Task<OperationResult<String>> SaveSalesOrderAsync(OrderBillSave orderBillSave, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
    {
        var result = new OperationResult<String>();
        try
        {
            var wrapper = new CollectionWrapper<List<OrderBillSave>>(new List<OrderBillSave> { orderBillSave });
            var jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();

            var serializerSettings = new JsonSerializerSettings();
            serializerSettings.ContractResolver = jsonResolver;
            var output = JsonConvert.SerializeObject(wrapper, Formatting.Indented, serializerSettings);
            string host = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AppSettings.WebReporter.WebReporterAPILink, "orderToBills", "?isResponseRequired=true");
            host = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(host, true);
            // The header value is read from AppSettings at call time, so it must already be set
            // before this method runs.
            var headers = new Dictionary<string, string>() { { "X-Auth-Token", AppSettings.WebReporter.AthuenticationKey } };
            var client = new APIClient(host, AuthenticationType.None, System.Net.Http.HttpMethod.Post, headers, output);
            var json = await client.GetAPIResultAsync(token, 2, false, false, true);
            if (json.IsSuccess && !json.HasError)
            {
                var rootResult = JsonConvert.DeserializeObject<SingleIdResultRoot>(json.JSONString);
                // The server's single id is returned as is; no prefix or order fields are updated
                // here.
                result.Result = rootResult.Result.IdValue;
                var invoiceDetailRepositry = new DBAccess.DataAccess.InvoiceDetailRepositry();
                // The local invoice counters are read only after the server has accepted the bill,
                // so a failed post leaves them unchanged.
                var readResult = await invoiceDetailRepositry.ReadInvoiceDetailsAsync(syncEngine, token);
                var invoiceBuilder = new InvoiceDetailBuilder();
                // Each counter is advanced by one. For example, NextInvoiceNumber 41 and
                // NextSaleActAsOrderNumber 7 build details with 42 and 8. Building and committing
                // use CancellationToken.None, so cancelling the caller's token after the read does
                // not stop the counters from being written.
                var builderResult = await invoiceBuilder.GetInvoiceDetailBuilderAsync(readResult.Result.NextInvoiceNumber + 1, readResult.Result.NextSaleActAsOrderNumber + 1, CancellationToken.None);
                var writeInvoiceDetail = builderResult.Result;
                await invoiceDetailRepositry.CommitInvoiceDetailsAsync(syncEngine, writeInvoiceDetail, CancellationToken.None);
            }
            else
            {
                result.InternalException = json.InternalException;
                result.Result = json.Description;
            }
            return result;
        }
        catch (Exception ex)
        {
            // Failures in the post, the invoice read or the counter commit all end here and are
            // logged, and only the exception is returned. A commit failure after a successful post
            // therefore hides the id already received.
            var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.SystemThreadCrashed);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            result.InternalException = internalException;
            return result;
        }
    }

}
