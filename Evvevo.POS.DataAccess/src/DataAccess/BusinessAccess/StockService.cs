/*
 * Reserves, updates, deletes and clears stock reservations for cart lines on a remote server by
 * posting ReserveStock records as JSON to the web reporter's reserveStocks endpoint. Each public
 * method returns an OperationResult<bool>: Result reports the server's success, and
 * InternalException carries any failure. An exception raised inside a method's try block is logged
 * and returned, not thrown. LiveStockRegisterAsync and BulkLiveStockRegisterAsync first ask
 * ShouldCheckStock whether the server should be called, which depends on the live-stock setting
 * and a connection check; LiveStockRegisterDirectClearAsync posts without asking. GetReserveModels
 * and ReserveStockForProduct build the payload, pulling batch fields from the batchSelection UI
 * layout through GetSelectedBatchDetails and matrix categories through GetMatrixDetails.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// Holds no fields; every call reads AppSettings.WebReporter for the API link, register name
    /// and flags, so results follow whatever those settings hold at call time.
    /// </summary>
    public class StockService
    {
        /// <summary>
        /// Asks the server to clear the cart's reservations without calling ShouldCheckStock, so it
        /// posts even when live stock is disabled. Unlike the other two senders, its URL is not
        /// passed through SetCompanyDataContextIfRequired.
        /// </summary>
        public virtual async Task<OperationResult<bool>> LiveStockRegisterDirectClearAsync(CartSegment cart,
            SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                // A null product with quantity 0 and CLEAR gives one ReserveStock carrying only
                // ClientUuid, RegisterName and OrderId, since ReserveStockForProduct fills no
                // product fields for it.
                List<ReserveStock> reserveStocks = GetReserveModels(null, cart, syncEngine, ReserveStockType.CLEAR, 0, token);
                // The list goes out inside a CollectionWrapper, the same shape the other two
                // senders post.
                CollectionWrapper<List<ReserveStock>> collectionWrapper = new CollectionWrapper<List<ReserveStock>>(reserveStocks);
                string jsonResult = JsonConvert.SerializeObject(collectionWrapper);
                string finalHost =
                    String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}",
                        AppSettings.WebReporter.WebReporterAPILink, "reserveStocks");

                // Without headers no request is sent; Result stays false and the header lookup's
                // InternalException is passed on to the caller.
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                Dictionary<string, string> headers = authTokenResult.Result;
                // The type=clear query marks this post as a clear; the same endpoint without a
                // query is what the UPDATE path uses.
                finalHost = finalHost + "?type=clear";

                APIClient client = new APIClient(finalHost, AuthenticationType.Default, HttpMethod.Post, headers,
                        jsonResult);
                APIResult apiResult = await client.GetAPIResultAsync(token, 2, false, false, true);
                // A transport error is reported only through InternalException, leaving Result
                // false; otherwise Result mirrors IsSuccess, and a false there comes back with no
                // InternalException attached.
                if (apiResult.HasError)
                {
                    result.InternalException = apiResult.InternalException;
                }
                else
                {
                    result.Result = apiResult.IsSuccess;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any exception becomes a Data-type InternalException coded
                // StockConfirmationFailed at INFO level, is logged with the current method, and is
                // returned with Result false.
                var internalException = Core.Exceptions.ExceptionHandler.Exception(ex, string.Empty,
                    "", "", "", InternalExceptionType.Data, ErrorCode.StockConfirmationFailed, ExceptionType.INFO, true);
                Log.Error(internalException, System.Reflection.MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Registers one cart line with the server after folding in the unit conversion, the return
        /// sign and any other lines sharing the same cart row. The quantity steps run before the
        /// try block, so an exception there, such as one from a null productSKU, reaches the caller
        /// instead of becoming an InternalException.
        /// </summary>
        public virtual async Task<OperationResult<bool>> LiveStockRegisterAsync(Product productSKU,
            IEnumerable<Product> products, CartSegment cart, SyncEngine syncEngine, ReserveStockType reserveStockType,
            CancellationToken token)
        {
            // The factor is 1 when there is no selected conversion or its Id is 0; otherwise it is
            // ConversionFactor, or Dividend / Divisor when ConversionFactor is 0. For example
            // ConversionFactor 0, Dividend 12 and Divisor 1 give 12.
            double conversionFactor = productSKU.SelectedConversion != null && productSKU.SelectedConversion.Id != 0 ? productSKU.SelectedConversion.ConversionFactor != 0 ? productSKU.SelectedConversion.ConversionFactor : productSKU.SelectedConversion.Dividend / productSKU.SelectedConversion.Divisor : 1;
            // An infinite or zero factor is replaced by 1, so the factor can never zero the
            // quantity or make it infinite.
            conversionFactor = !Double.IsInfinity(conversionFactor) && conversionFactor != 0 ? conversionFactor : 1;
            // With factor 12 and Quantity 3 this gives 36; a return line then sends -36.
            double qty = conversionFactor * productSKU.Quantity;
            if (productSKU.IsReturn)
            {
                qty *= -1;
            }
            if (products != null && products.Any())
            {
                // When more than one non-return product shares this RowSeQ, an UPDATE sends the
                // row's combined quantity: this line's qty plus every other non-return line with
                // the same RowSeQ and a different Key, each scaled by this line's factor. With
                // lines of 2 and 3 on one row and factor 1, updating the 2 sends 5.
                if ((reserveStockType == ReserveStockType.UPDATE) &&
                    products.Count(i => i.RowSeQ == productSKU.RowSeQ && !i.IsReturn) > 1)
                {
                    qty += products.Where(i => i.RowSeQ == productSKU.RowSeQ && i.Key != productSKU.Key && !i.IsReturn).Sum(i => conversionFactor * i.Quantity);
                }
                else if ((reserveStockType == ReserveStockType.DELETE) &&
                         products.Count(i => i.RowSeQ == productSKU.RowSeQ && !i.IsReturn) > 1)
                {
                    // Deleting one of several lines on a shared row keeps a reservation for the
                    // lines left: qty becomes the sum of the remaining non-return lines and the
                    // request goes out as an UPDATE. With lines of 2 and 3, deleting the 2 sends
                    // an UPDATE with 3.
                    qty = products.Where(i => i.RowSeQ == productSKU.RowSeQ && i.Key != productSKU.Key && !i.IsReturn).Sum(i => conversionFactor * i.Quantity);
                    reserveStockType = ReserveStockType.UPDATE;
                }
            }

            OperationResult<bool> result = new OperationResult<bool>();

            try
            {
                // ShouldCheckStock decides whether the server is called at all; only CHECK sends a
                // request, and the other outcomes answer locally.
                switch (await ShouldCheckStock(productSKU.PreparationStatus))
                {
                    case ValidationResult.CHECK:
                        Log.Info("Inside LiveStock check", null, "");

                        // GetReserveModels receives the already adjusted qty and type, so a DELETE
                        // rewritten above goes out as an UPDATE with the remaining quantity.
                        List<ReserveStock> reserveStocks = GetReserveModels(productSKU, cart, syncEngine, reserveStockType, qty, token);
                        CollectionWrapper<List<ReserveStock>> collectionWrapper = new CollectionWrapper<List<ReserveStock>>(reserveStocks);
                        string jsonResult = JsonConvert.SerializeObject(collectionWrapper);
                        string finalHost =
                            String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}",
                                AppSettings.WebReporter.WebReporterAPILink, "reserveStocks");
                        // Lets the current base product adjust the URL for the company data
                        // context before any query string is appended.
                        finalHost = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(finalHost,
                            true, false);

                        OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
                        if (authTokenResult.HasError || authTokenResult.Result == null)
                        {
                            result.InternalException = authTokenResult.InternalException;
                            return result;
                        }
                        Dictionary<string, string> headers = authTokenResult.Result;
                        // UPDATE adds no query, so the plain endpoint stands for an update; only
                        // CLEAR and DELETE are marked.
                        switch (reserveStockType)
                        {
                            case ReserveStockType.CLEAR:
                                finalHost = finalHost + "?type=clear";
                                break;
                            case ReserveStockType.DELETE:
                                finalHost = finalHost + "?type=delete";
                                break;
                        }

                        APIClient client = new APIClient(finalHost, AuthenticationType.Default, HttpMethod.Post, headers,
                            jsonResult);
                        APIResult apiResult = await client.GetAPIResultAsync(token, 2, false, false, true);
                        // Result mirrors IsSuccess, and every unsuccessful result gets an
                        // InternalException from one of the branches below.
                        result.Result = apiResult.IsSuccess;
                        if (!apiResult.IsSuccess)
                        {
                            // The detailed stock message is built only when the API result carries
                            // an inner exception message, its error code is 4501 and a description
                            // is present; every other failure gets the generic batch-stock
                            // exception.
                            if (!string.IsNullOrEmpty(apiResult?.InternalException?.InnerException?.Message))
                            {
                                if (apiResult.ErrorCode.Equals("4501", StringComparison.Ordinal) &&
                                    !string.IsNullOrEmpty(apiResult.Description))
                                {
                                    // The description is itself JSON; the first entry's
                                    // AvailableStock is passed to BatchStockCheckingException, and
                                    // null is passed when the parsed object has no Description
                                    // list.
                                    DescriptionParser descriptionParser =
                                        JsonConvert.DeserializeObject<DescriptionParser>(apiResult.Description);

                                    var exception =
                                        Core.Helpers.ExceptionHelper.BatchStockCheckingException(descriptionParser
                                            .Description?.First().AvailableStock);

                                    result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                                        exception.Message, "", "",
                                        "", InternalExceptionType.ServerAccessProcess, ErrorCode.StockConfirmationFailed);
                                }
                                else
                                {
                                    var exception =
                                        Core.Helpers.ExceptionHelper.BatchStockCheckingException();

                                    result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                                        exception.Message, "", "",
                                        "", InternalExceptionType.ServerAccessProcess, ErrorCode.StockConfirmationFailed);
                                }
                            }
                            else
                            {
                                var exception =
                                    Core.Helpers.ExceptionHelper.BatchStockCheckingException();

                                result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                                    exception.Message, "", "",
                                    "", InternalExceptionType.ServerAccessProcess, ErrorCode.StockConfirmationFailed);
                            }
                        }

                        return result;
                    // Live stock is off, so the line is accepted without contacting the server.
                    case ValidationResult.NO:
                        Log.Info("Inside LiveStock No", null, "");
                        result.Result = true;
                        return result;
                    // Live stock is on but the connection check to the web reporter failed, so the
                    // line is refused with an UnableToAccessServer exception at INFO level and
                    // Result false.
                    case ValidationResult.BLOCK:
                        Log.Info("Inside LiveStock block", null, "");
                        {
                            var exception =
                                Core.Helpers.ExceptionHelper.StockCheckingInternertException();

                            result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                                exception.Message, "", "",
                                "", InternalExceptionType.UnableToAccessServer, ErrorCode.StockConfirmationFailed, ExceptionType.INFO);
                        }
                        result.Result = false;
                        return result;
                    // Refused like BLOCK, but with the intranet-block exception and the
                    // ServerAccessProcess type.
                    case ValidationResult.IntranetBLOCK:
                        Log.Info("Inside LiveStock block", null, "");
                        {
                            var exception =
                                Core.Helpers.ExceptionHelper.StockInteranetBlockException();

                            result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                                exception.Message, "", "",
                                "", InternalExceptionType.ServerAccessProcess, ErrorCode.StockConfirmationFailed, ExceptionType.INFO);
                        }
                        result.Result = false;
                        return result;
                    // Any other outcome is treated as accepted, with no request and no exception.
                    default:
                        result.Result = true;
                        return result;
                }
            }
            catch (Exception ex)
            {
                // Errors inside the try, including a description that is not valid JSON or an
                // empty description list reaching First, become a logged Data InternalException
                // with Result false.
                var internalException = Core.Exceptions.ExceptionHandler.Exception(ex, string.Empty,
                    "", "", "", InternalExceptionType.Data, ErrorCode.StockConfirmationFailed, ExceptionType.INFO, true);
                Log.Error(internalException, System.Reflection.MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Registers a set of products in one request, but only when ShouldCheckStock returns CHECK
        /// for each of them; a single NO, BLOCK or IntranetBLOCK cancels the post. Unlike
        /// LiveStockRegisterAsync, each product goes out with its raw Quantity, with no conversion
        /// factor, return sign or row merging.
        /// </summary>
        public virtual async Task<OperationResult<bool>> BulkLiveStockRegisterAsync(IEnumerable<Product> products,
            CartSegment cart, SyncEngine syncEngine, ReserveStockType reserveStockType, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>();

            try
            {
                List<ReserveStock> reserveStocks = new List<ReserveStock>();
                // Set by any non-CHECK outcome. The loop still visits the remaining products, so
                // Result ends up as set by the last non-CHECK product, and an InternalException
                // once set is not cleared.
                bool stockCompleted = false;
                foreach (Product productSKU in products)
                {
                    // ShouldCheckStock, and with it the connection check, runs once for each
                    // product.
                    switch (await ShouldCheckStock(productSKU.PreparationStatus))
                    {
                        case ValidationResult.CHECK:
                            Log.Info("Inside LiveStock check", null, "");
                            // Each CHECK product adds one ReserveStock built with batch number 0
                            // and its own Quantity.
                            reserveStocks.AddRange(GetReserveModels(productSKU, cart, syncEngine, reserveStockType,
                            productSKU.Quantity, token));
                            break;
                        case ValidationResult.NO:
                            Log.Info("Inside LiveStock No", null, "");
                            result.Result = true;
                            stockCompleted = true;
                            break;
                        case ValidationResult.BLOCK:
                            Log.Info("Inside LiveStock block", null, "");
                            {
                                var exception =
                                    Core.Helpers.ExceptionHelper.StockCheckingInternertException();

                                result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                                    exception.Message, "", "",
                                    "", InternalExceptionType.ServerAccessProcess, ErrorCode.StockConfirmationFailed, ExceptionType.INFO);
                            }

                            result.Result = false;
                            stockCompleted = true;
                            break;
                        case ValidationResult.IntranetBLOCK:
                            Log.Info("Inside LiveStock block", null, "");
                            {
                                var exception =
                                    Core.Helpers.ExceptionHelper.StockInteranetBlockException();

                                result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                                    exception.Message, "", "",
                                    "", InternalExceptionType.ServerAccessProcess, ErrorCode.StockConfirmationFailed, ExceptionType.INFO);
                            }
                            result.Result = false;
                            stockCompleted = true;
                            break;
                    }
                }

                // Any non-CHECK product stops here, before headers are fetched or anything is
                // posted.
                if (stockCompleted)
                    return result;

                // An empty products sequence never sets stockCompleted, so an empty list is
                // posted.
                CollectionWrapper<List<ReserveStock>> collectionWrapper = new CollectionWrapper<List<ReserveStock>>(reserveStocks);
                string jsonResult = JsonConvert.SerializeObject(collectionWrapper);
                string finalHost =
                    String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}",
                        AppSettings.WebReporter.WebReporterAPILink, "reserveStocks");

                finalHost = AppSettings.WebReporter.CurrentBaseProduct.SetCompanyDataContextIfRequired(finalHost,
                    true, false);

                // Without headers nothing is posted; Result keeps its default false and the header
                // lookup's exception is returned.
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders();
                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    result.InternalException = authTokenResult.InternalException;
                    return result;
                }
                Dictionary<string, string> headers = authTokenResult.Result;
                // As in the single-line path, UPDATE uses the plain endpoint and only CLEAR and
                // DELETE add a query.
                switch (reserveStockType)
                {
                    case ReserveStockType.CLEAR:
                        finalHost = finalHost + "?type=clear";
                        break;
                    case ReserveStockType.DELETE:
                        finalHost = finalHost + "?type=delete";
                        break;
                }

                APIClient client = new APIClient(finalHost, AuthenticationType.Default, HttpMethod.Post, headers,
                    jsonResult);
                APIResult apiResult = await client.GetAPIResultAsync(token, 2, false, false, true);
                // Failure handling matches LiveStockRegisterAsync: every unsuccessful result gets
                // an InternalException, and a 4501 description is parsed for the first entry's
                // available stock.
                result.Result = apiResult.IsSuccess;
                if (!apiResult.IsSuccess)
                {
                    if (!string.IsNullOrEmpty(apiResult?.InternalException?.InnerException?.Message))
                    {
                        if (apiResult.ErrorCode.Equals("4501", StringComparison.Ordinal) &&
                            !string.IsNullOrEmpty(apiResult.Description))
                        {
                            DescriptionParser descriptionParser =
                                JsonConvert.DeserializeObject<DescriptionParser>(apiResult.Description);

                            var exception =
                                Core.Helpers.ExceptionHelper.BatchStockCheckingException(descriptionParser
                                    .Description?.First().AvailableStock);

                            result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                                exception.Message, "", "",
                                "", InternalExceptionType.ServerAccessProcess, ErrorCode.StockConfirmationFailed);
                        }
                        else
                        {
                            var exception =
                                Core.Helpers.ExceptionHelper.BatchStockCheckingException();

                            result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                                exception.Message, "", "",
                                "", InternalExceptionType.ServerAccessProcess, ErrorCode.StockConfirmationFailed);
                        }
                    }
                    else
                    {
                        var exception =
                            Core.Helpers.ExceptionHelper.BatchStockCheckingException();

                        result.InternalException = Core.Exceptions.ExceptionHandler.Exception(exception,
                            exception.Message, "", "",
                            "", InternalExceptionType.ServerAccessProcess, ErrorCode.StockConfirmationFailed);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Errors inside the try, including a failed description parse, are logged and
                // returned as a Data InternalException with Result false.
                var internalException = Core.Exceptions.ExceptionHandler.Exception(ex, string.Empty, "", "",
                    "", InternalExceptionType.Data, ErrorCode.StockConfirmationFailed, ExceptionType.INFO, true);
                Log.Error(internalException, System.Reflection.MethodInfo.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Always returns a one-item list built with batch number 0; productSKU may be null, as in
        /// the direct clear.
        /// </summary>
        private List<ReserveStock> GetReserveModels(Product productSKU, CartSegment cart, SyncEngine syncEngine,
            ReserveStockType reserveStockType, double qty,
            CancellationToken token
            )
        {
            List<ReserveStock> reserveStocks = new List<ReserveStock>()
            {
                ReserveStockForProduct(productSKU, cart, syncEngine, 0, reserveStockType,qty,token)

            };
            return reserveStocks;
        }

        /// <summary>
        /// Builds one ReserveStock for the cart. It waits on the repository calls through .Result,
        /// so it runs synchronously, and it loads the batchSelection layout and its sorted fields
        /// on every call, whatever the type.
        /// </summary>
        private ReserveStock ReserveStockForProduct(
            Product productSKU,
            CartSegment cart,
            SyncEngine syncEngine,
            int batchNo,
            ReserveStockType reserveStockType,
            double qty,
            CancellationToken token
            )
        {
            LayoutRepositry layoutRepositry = new LayoutRepositry();
            UiLayout batchSelectionUILayout =
                layoutRepositry.FindUILayountNameAsync(syncEngine, "batchSelection", token).Result.Result;
            List<LayoutField> sortedLayoutFields =
                layoutRepositry.SortedLayoutFieldsAsync(batchSelectionUILayout, token).Result.Result;

            Product parent = null;

            // A Child line is reserved against its parent, looked up by ParentItemCode; if the
            // lookup gives null, the child's own Id is used. This lookup uses
            // CancellationToken.None rather than the caller's token.
            if (productSKU != null && productSKU.PreparationStatus == "Child")
            {
                Product parentSKU = new ProductRepositry().GetProuctByIdAsync(productSKU.ParentItemCode, syncEngine, CancellationToken.None).Result.Result;
                if (parentSKU != null)
                {
                    parent = parentSKU;
                }
            }

            // These fields are set for every type, so a CLEAR or null-product record carries only
            // the cart id, register name and OrderId.
            ReserveStock reserveStock = new ReserveStock()
            {
                ClientUuid = cart.CartId.ToString(),
                RegisterName = Core.Settings.AppSettings.WebReporter.RegisterName
            };
            if (productSKU != null)
            {
                switch (reserveStockType)
                {
                    
                    // DELETE identifies the row only, by product and cart row number, with no
                    // quantity or batch data.
                    case ReserveStockType.DELETE:
                        reserveStock.ProductId = productSKU.PreparationStatus == "Child" && parent != null ? parent.Id : productSKU.Id;
                        reserveStock.CartRowNumber = productSKU.RowSeQ;
                        break;
                    case ReserveStockType.UPDATE:
                        reserveStock.ProductId = productSKU.PreparationStatus == "Child" && parent != null ? parent.Id : productSKU.Id;
                        reserveStock.CartRowNumber = productSKU.RowSeQ;
                        // Child lines are scaled by ChildConversionFactor and every line by
                        // Meters: qty 4 with factor 0.5 and Meters 1 gives 2, and a non-child qty
                        // 3 with Meters 2.5 gives 7.5. A Meters of 0 sends 0.
                        reserveStock.Quantity = (productSKU.PreparationStatus == "Child" ? qty * productSKU.ChildConversionFactor : qty) * productSKU.Meters;
                        // Only products whose type upper-cases to SERIALIZED send the serial
                        // number's AId; all others send 0.
                        reserveStock.SerialAid = productSKU.ProductType?.ConvertUpper() == "SERIALIZED"
                        ? productSKU.SerialNumber.AId
                        : 0;
                        reserveStock.BatchNo = batchNo;
                        reserveStock.SelectedBatchDetails = GetSelectedBatchDetails(productSKU, sortedLayoutFields);
                        reserveStock.MatrixDetails = GetMatrixDetails(productSKU);
                        break;
                    case ReserveStockType.CLEAR:
                        break;
                }
            }

            // OrderId carries SalesOrderCommonPk only while the cart is in the
            // sales-order-to-sales loading process; otherwise it is 0.
            reserveStock.OrderId = cart.IsSoToSalesLoadingProcess ? cart.SalesOrderCommonPk : 0;
            return reserveStock;
        }

        /// <summary>
        /// Turns the batchSelection layout fields into label, column and value entries. Each value
        /// is read by property name through ClassHelper.GetPropValueAsString from the product's
        /// SkuDetail, or from the product itself when it has none. Entries whose value is null are
        /// dropped, and a null product gives an empty list.
        /// </summary>
        private List<SelectedBatchDetails> GetSelectedBatchDetails(Product productSKU,
            List<LayoutField> layoutFields)
        {
            List<SelectedBatchDetails> selectedSortedBatchDetails = new List<SelectedBatchDetails>();

            foreach (LayoutField layoutField in layoutFields)
            {
                SelectedBatchDetails selectedBatchDetails = new SelectedBatchDetails();

                if (productSKU != null)
                {
                    object obj;


                    // Serialized products send only the price field; every other layout field is
                    // skipped for them.
                    if (productSKU.ProductType?.ConvertUpper() == "SERIALIZED")
                    {
                        if (layoutField.Field == "price")
                        {
                            selectedBatchDetails.Label = layoutField.Field;
                            selectedBatchDetails.ColumnName = layoutField.ColumnName;
                            obj = productSKU.SkuDetail != null ? productSKU.SkuDetail : productSKU;
                            selectedBatchDetails.Value = ClassHelper.GetPropValueAsString(obj, layoutField.Field);
                            if (selectedBatchDetails.Value != null)
                            {
                                selectedSortedBatchDetails.Add(selectedBatchDetails);
                            }
                        }
                    }
                    else
                    {
                        selectedBatchDetails.Label = layoutField.Field;
                        selectedBatchDetails.ColumnName = layoutField.ColumnName;

                        // expiresAt is sent as a local DD/MM/YYYY string. It comes from
                        // SkuDetail.ExpiresAt when a SkuDetail exists; otherwise it is parsed from
                        // the product property, falling back to the current time if parsing fails.
                        if (layoutField?.Field == "expiresAt")
                        {
                            var dateTimeOffset = DateTimeOffset.UtcNow;
                            obj = productSKU.SkuDetail != null ? productSKU.SkuDetail : productSKU;
                            if (obj is SkuDetail)
                            {
                                dateTimeOffset = productSKU.SkuDetail.ExpiresAt;
                            }
                            else
                            {
                                selectedBatchDetails.Value = ClassHelper.GetPropValueAsString(obj, layoutField.Field);
                                // TryParse leaves dateTimeOffset at its default on failure, so
                                // without the fallback to Now the first possible date would be
                                // sent.
                                if (!DateTimeOffset.TryParse(selectedBatchDetails.Value, out dateTimeOffset))
                                {
                                    dateTimeOffset = DateTimeOffset.Now;
                                }
                            }

                            selectedBatchDetails.Value = DateHelper.FormatDate(
                                dateTimeOffset.ToLocalTime(), "DD/MM/YYYY");
                        }
                        else
                        {
                            obj = productSKU.SkuDetail != null ? productSKU.SkuDetail : productSKU;
                            selectedBatchDetails.Value = ClassHelper.GetPropValueAsString(obj, layoutField.Field);
                        }

                        if (selectedBatchDetails.Value != null)
                        {
                            selectedSortedBatchDetails.Add(selectedBatchDetails);
                        }
                    }
                }
            }
            // The stock quantity field is never sent, whatever the layout lists.
            selectedSortedBatchDetails =
                selectedSortedBatchDetails.FindAll(i => i.Label != "stockQuantity");

            // skuNo is removed unless DoNotGroupBatches is set.
            if (!Core.Settings.AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches)
            {
                selectedSortedBatchDetails = selectedSortedBatchDetails.FindAll(i => i.Label != "skuNo");
            }

            if (productSKU != null)
            {
                // Expiry is removed for products that do not check it, after being formatted
                // above.
                if (!productSKU.CheckExpiry)
                {
                    selectedSortedBatchDetails = selectedSortedBatchDetails.FindAll(i => i.Label != "expiresAt");
                }

                // A scanned line also sends its barcode under BARCODE_VALUE; this entry is added
                // after the filters, so none of them can remove it.
                if (productSKU.IsFromBarCodeScan)
                {
                    selectedSortedBatchDetails.Add(new SelectedBatchDetails()
                    {
                        Label = "barcode",
                        Value = productSKU.BarCode,
                        ColumnName = "BARCODE_VALUE"
                    });
                }
            }

            return selectedSortedBatchDetails;

        }

        /// <summary>
        /// Returns one entry copying the ten categories when the product has a MatrixDetail and its
        /// type is matrix in any letter case; otherwise it returns an empty list.
        /// </summary>
        private List<ReserveMatrixDetail> GetMatrixDetails(Product productSKU)
        {
            List<ReserveMatrixDetail> matrixDetails = new List<ReserveMatrixDetail>();

            if (productSKU.MatrixDetail != null &&
                productSKU.ProductType.Equals("matrix", StringComparison.OrdinalIgnoreCase))
            {
                ReserveMatrixDetail reserveMatrixDetail = new ReserveMatrixDetail()
                {
                    Category1 = productSKU.MatrixDetail.Category1,
                    Category2 = productSKU.MatrixDetail.Category2,
                    Category3 = productSKU.MatrixDetail.Category3,
                    Category4 = productSKU.MatrixDetail.Category4,
                    Category5 = productSKU.MatrixDetail.Category5,
                    Category6 = productSKU.MatrixDetail.Category6,
                    Category7 = productSKU.MatrixDetail.Category7,
                    Category8 = productSKU.MatrixDetail.Category8,
                    Category9 = productSKU.MatrixDetail.Category9,
                    Category10 = productSKU.MatrixDetail.Category10
                };
                matrixDetails.Add(reserveMatrixDetail);
            }

            return matrixDetails;
        }
        /// <summary>
        /// CHECK means call the server, NO means accept without calling, and BLOCK means refuse.
        /// With live stock enabled, a fresh connection check against WebReporterLink runs on each
        /// call and picks CHECK or BLOCK; with it disabled, the answer is NO.
        /// </summary>
        private async Task<ValidationResult> ShouldCheckStock(string preparationStatus)
        {
            if (IsDynamicAssembly(preparationStatus))
            {
                return ValidationResult.CHECK;
            }
            else if (AppSettings.WebReporter.IsLiveStockEnabled)
            {
                if (await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink, 2))
                {
                    return ValidationResult.CHECK;
                }

                return ValidationResult.BLOCK;
            }
            return ValidationResult.NO;
        }

        /// <summary>
        /// Returns false for every status, so ShouldCheckStock's result rests on the live-stock
        /// setting and the connection check alone.
        /// </summary>
        private bool IsDynamicAssembly(string preparationStatus)
        {
            return false;
        }
    }
}
