/*
 * Reads tax data from the SQLite connection held by a SyncEngine, and runs simple per-line stock
 * and return checks that answer with a status string. Each read method builds an OperationResult
 * and fills Result from the connection. On any exception it fills InternalException through
 * ExceptionHandler and logs it, so callers get errors back as data rather than as thrown
 * exceptions. Tax and slab reads load child rows with GetAllWithChildren or GetWithChildren, while
 * GetTaxSlabById queries its table without children. GetTaxBaseAsync works only on a Tax passed in
 * with its TaxGroups list set. The check methods touch no database and return STATUS_SUCCESS or
 * STATUS_ERROR.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class TaxesRepository 
    {
        /// <summary>
        /// Return Tax by given id
        /// </summary>
        /// <param name="taxId"></param>
        /// <param name="syncEngine"></param>
        /// <returns>OperationResult with result of Tax</returns>
        public virtual async Task<OperationResult<Tax>> GetTaxByIdAsync(long taxId, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<Tax> operationResult = new OperationResult<Tax>();
            try
            {
                // Loads every Tax with its children and filters in memory; when no Id matches,
                // Result is null and InternalException stays unset, so an unknown id is not
                // reported as an error.
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<Tax>(null, false).Where(i => i.Id == taxId)?.FirstOrDefault();
                return operationResult;
            }
            catch (Exception exception)
            {
                // The exception is wrapped as a Data error with code SQLiteException whatever its
                // actual type, logged against this method and handed back in InternalException.
                // Result keeps its default, so callers must check InternalException before using
                // Result.
                InternalException internalException;
                internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.SQLiteException, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Return Tax list
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <returns>OperationResult with result of Tax</returns>
        public virtual async Task<OperationResult<List<Tax>>> GetTaxList(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<Tax>> operationResult = new OperationResult<List<Tax>>();
            try
            {
                // Returns every stored tax, exempt and non-GST ones included; an empty table gives
                // an empty list.
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<Tax>(null, false).ToList();
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException;
                internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.SQLiteException, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Return Tax slab list
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <returns>OperationResult with result of TaxSlabDetails</returns>
        public virtual async Task<OperationResult<List<TaxSlabDetails>>> GetTaxSlabList(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<TaxSlabDetails>> operationResult = new OperationResult<List<TaxSlabDetails>>();
            try
            {
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<TaxSlabDetails>(null, false)?.ToList();
            }
            catch (Exception exception)
            {
                InternalException internalException;
                internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.SQLiteException, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            // A single return after the try/catch gives the same outcome as the separate returns
            // in the other methods.
            return operationResult;
        }

        /// <summary>
        /// Return Zero Tax
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <returns>OperationResult with result of Tax</returns>
        public virtual async Task<OperationResult<Tax>> GetZeroTaxAsync(Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<Tax> operationResult = new OperationResult<Tax>();
            try
            {
                // Picks the first stored tax with Percentage 0 that is not exempt and whose
                // TaxType is null or exactly "GST" (case-sensitive). For example, a 0% tax with
                // TaxType "VAT", or with IsExemptedTax set, is skipped; if none qualifies, Result
                // is null.
                operationResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<Tax>(null, false).Where(i => i.Percentage == 0 && !i.IsExemptedTax && (i.TaxType == null || i.TaxType == "GST"))?.FirstOrDefault();
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException;
                internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.SQLiteException, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Return TaxSlab list by given id
        /// </summary>
        /// <param name="taxSlabId"></param>
        /// <param name="syncEngine"></param>
        /// <returns>OperationResult with result of TaxSlab</returns>
         public virtual async Task<OperationResult<List<TaxSlabDetails>>> GetTaxSlabById(long taxSlabId, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<TaxSlabDetails>> operationResult = new OperationResult<List<TaxSlabDetails>>();
            try
            {
                // Queries the TaxSlabDetails table directly, so the details come back without
                // their child objects; an unknown slab id gives an empty list, not null.
                operationResult.Result = syncEngine.SQLiteConnection.Table<TaxSlabDetails>().Where(i => i.TaxSlabId == taxSlabId)?.ToList();
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException;
                internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.SQLiteException, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }


        /// <summary>
        /// Get Tax by TaxSlabId
        /// </summary>
        /// <param name="taxSlabId"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns>OperationResult with result of Tax objects</returns>
        public virtual async Task<OperationResult<List<Tax>>> GetTaxByTaxSlabId(long taxSlabId, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<Tax>> operationResult = new OperationResult<List<Tax>>();
            try
            {
                // Loads one slab with its detail rows, then each tax by its TaxId in detail order.
                var taxSlab = syncEngine.SQLiteConnection.GetWithChildren<TaxSlabs>(taxSlabId);
                List<long> taxIds = taxSlab?.TaxSlabDetails?.Select(j => j.TaxId).ToList();
                List<Tax> taxes = new List<Tax>();
                // When the slab has no detail list the result is an empty list; duplicate TaxIds
                // among the details add the same tax more than once.
                if (taxIds != null)
                {
                    foreach (var taxId in taxIds)
                    {
                        // Each tax is fetched by primary key with its children one at a time, so a
                        // slab with n details costs n further reads.
                        taxes.Add(syncEngine.SQLiteConnection.GetWithChildren<Tax>(taxId));
                    }
                }
                operationResult.Result = taxes;
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException;
                internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.SQLiteException, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Get Tax base for the tax by checking if the tax groups are present
        /// </summary>
        /// <param name="tax"></param>
        /// <param name="token"></param>
        /// <returns>OperationResult with result of Tax base</returns>
        public virtual async Task<OperationResult<List<ITaxBase>>> GetTaxBaseAsync(CoreHelper.DataBase.Models.Tax tax, CancellationToken token)
        {
            OperationResult<List<ITaxBase>> operationResult = new OperationResult<List<ITaxBase>>();
            try
            {
                List<ITaxBase> taxBases = new List<ITaxBase>();
                // A null tax or a null TaxGroups throws here and comes back through
                // InternalException, labelled as a SQLite data error like the database reads.
                var taxGroups = tax.TaxGroups;
                // A tax with groups is replaced by its groups: a tax with two groups yields those
                // two entries and not the tax itself, while one with no groups yields a list
                // holding just the tax.
                if (taxGroups.Count > 0)
                {
                    taxBases.AddRange(taxGroups);
                }
                else
                {
                    taxBases.Add(tax);
                }
                operationResult.Result = taxBases;
                return operationResult;
            }
            catch (Exception exception)
            {
                InternalException internalException;
                internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Data, ErrorCode.SQLiteException, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// Status the stock checks below return.
        /// </summary>
        public const string STATUS_SUCCESS = "SUCCESS";
        public const string STATUS_ERROR = "ERROR";

        /// <summary>
        /// ERROR when the quantity already billed for the item, this line included, is more than
        /// its stock; items that may be sold below zero always pass.
        /// </summary>
        public virtual string CheckProductStock(Product product, double runningQty, CartType cartType = default)
        {
            // runningQty is compared inclusively. With Stock 5, a running quantity of 5 passes and
            // 6 fails, unless AllowNegativeStock is set, in which case any quantity passes.
            return product.AllowNegativeStock || runningQty <= product.Stock ? STATUS_SUCCESS : STATUS_ERROR;
        }

        /// <summary>
        /// The same check against the stock of the selected batch, or of the item when no batch is
        /// selected.
        /// </summary>
        public virtual string CheckProductStockForBatch(Product product, double runningQty, CartType cartType = default)
        {
            // The selected batch's StockQuantity is used when SkuDetail is set, with no SkuDetail
            // it falls back to the item's Stock. For example, batch stock 3, item stock 10 and
            // running quantity 4 give ERROR.
            double stock = product.SkuDetail?.StockQuantity ?? product.Stock;
            return product.AllowNegativeStock || runningQty <= stock ? STATUS_SUCCESS : STATUS_ERROR;
        }

        /// <summary>
        /// ERROR when returns need a bill number and the returned line carries none.
        /// </summary>
        public virtual string CheckReturnProductWithOutSales(Product product, double runningQty)
        {
            // The setting is read from the global AppSettings on every call, so a change applies
            // at the next check. With the setting off, every return passes; a BillNo of 0 counts
            // as no bill number.
            return AppSettings.WebReporter.ConfigurationFactory.AllowReturnOnlyWithBillNumber && product.BillNo == 0 ? STATUS_ERROR : STATUS_SUCCESS;
        }

        /// <summary>
        /// ERROR when the returned item is not stocked at this location.
        /// </summary>
        public virtual string CheckReturnProductStock(Product product, double runningQty, CartType cartType = default)
        {
            // Only the location flag decides; runningQty is not compared against any stock.
            return product.IsStockAvailableInLocation ? STATUS_SUCCESS : STATUS_ERROR;
        }
    }
}
