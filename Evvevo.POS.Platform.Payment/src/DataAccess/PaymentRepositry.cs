/*
 * Reads payment-related rows from the sync engine's SQLite connection and returns each set wrapped
 * in an OperationResult. Each method loads every row of a table with its children through
 * GetAllWithChildren and then filters in memory. The methods differ in how they decide what counts
 * as active. The queries run synchronously inside async methods, and the results are wrapped with
 * Task.FromResult or returned directly. On an exception, each method sends it through
 * ExceptionHandler.Exception, logs it and sets InternalException, leaving Result unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase;
using SQLiteNetExtensions.Extensions;
using Evvevo.POS.DataAccess;

namespace Evvevo.POS.Platform.Payment.DataAccess
{
    public class PaymentRepositry
    {
        /// <summary>
        /// Despite its name, this method matches on the numeric Id, not on a name. If no row has
        /// that id, Result is null and no exception is set.
        /// </summary>
        public virtual async Task<OperationResult<CoreHelper.DataBase.Models.Payment>> GetPaymentByNameAsync(long id, SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<CoreHelper.DataBase.Models.Payment> returnResult = new OperationResult<CoreHelper.DataBase.Models.Payment>();
            try
            {
                {
                    // The whole Payment table is loaded with its children before the first match
                    // is taken. The `?.` makes a null table result give a null Result instead of
                    // an exception.
                    returnResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<CoreHelper.DataBase.Models.Payment>()?.FirstOrDefault(p => p.Id == id);
                    return await Task.FromResult(returnResult).ConfigureAwait(false);
                }
            }
            catch (Exception exc)
            {
                // The exception is turned into an InternalException, logged with the current
                // method, and returned in place of a result.
                InternalException internalException = new InternalException();
                internalException = ExceptionHandler.Exception(exc, string.Empty);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                returnResult.InternalException = internalException;
                return await Task.FromResult(returnResult).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns active payments mapped through ToModel. The set can also be narrowed to those
        /// supporting the configured product code. If GetAllWithChildren returns null, Result is an
        /// empty list rather than null.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<CoreHelper.DataBase.Models.Payment>>> GetActivePayment(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<IEnumerable<CoreHelper.DataBase.Models.Payment>> returnResult = new OperationResult<IEnumerable<CoreHelper.DataBase.Models.Payment>>();
            List<CoreHelper.DataBase.Models.Payment> payments = new List<CoreHelper.DataBase.Models.Payment>();
            try
            {
                {
                    IEnumerable<CoreHelper.DataBase.Models.Payment> relamPayments = null;
                    // When product-code validation is on, a payment must also list the product
                    // code among its SupportedAddons.
                    if (AppSettings.WebReporter.AppType.ProductCodeValidation)
                    {
                        // A configured code that is missing or empty falls back to 539. A code
                        // that is not numeric makes Convert.ToInt32 throw, and that ends in the
                        // catch block with no Result.
                        int productCode = !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.ProductCode) ?
                           Convert.ToInt32(ConfigFileResolver.ConfigInfo.ProductCode, System.Globalization.CultureInfo.InvariantCulture) : 539;
                        // Status is upper-cased before the check, so "Active", "active" and
                        // "ACTIVE" all match. A row with a null Status or null SupportedAddons
                        // would throw and fail the whole call.
                        relamPayments = syncEngine.SQLiteConnection.GetAllWithChildren<CoreHelper.DataBase.Models.Payment>()?.Where(i => i.Status.ToUpperInvariant() == "ACTIVE").AsEnumerable().Where(i => i.SupportedAddons.Any(j => j.ProductCode == productCode)).ToList();
                    }
                    else
                    {
                        relamPayments = syncEngine.SQLiteConnection.GetAllWithChildren<CoreHelper.DataBase.Models.Payment>()?.Where(i => i.Status.ToUpperInvariant() == "ACTIVE").ToList();
                    }
                    // The mapped models are added to the list created before the try, so Result is
                    // never null on success.
                    if (relamPayments != null)
                        payments.AddRange(relamPayments.Select(i => i.ToModel()));
                    returnResult.Result = payments;
                    return await Task.FromResult(returnResult).ConfigureAwait(false);
                }
            }
            catch (Exception exc)
            {
                InternalException internalException = new InternalException();
                internalException = ExceptionHandler.Exception(exc, string.Empty);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                returnResult.InternalException = internalException;
                return await Task.FromResult(returnResult).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// GetActiveAccountPayment
        /// </summary>
        /// <param name="syncEngine">syncEngine</param>
        /// <param name="token">CancellationToken</param>
        /// <returns>IEnumerable of AccountPayments</returns>
        public virtual async Task<OperationResult<IEnumerable<AccountPayments>>> GetActiveAccountPayment(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<IEnumerable<AccountPayments>> returnResult = new OperationResult<IEnumerable<AccountPayments>>();
            try
            {
                {
                    // The status check is case-insensitive here too. If GetAllWithChildren returns
                    // null, Result is null rather than an empty list.
                    var accountPayments = syncEngine.SQLiteConnection.GetAllWithChildren<AccountPayments>()?.Where(p => p.Status.ToUpperInvariant() == "ACTIVE")?.ToList();
                    returnResult.Result = accountPayments;
                    return await Task.FromResult(returnResult).ConfigureAwait(false);
                }
            }
            catch (Exception exc)
            {
                InternalException internalException = new InternalException();
                internalException = ExceptionHandler.Exception(exc, string.Empty);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                returnResult.InternalException = internalException;
                return await Task.FromResult(returnResult).ConfigureAwait(false);
            }
        }

        public virtual async Task<OperationResult<IEnumerable<CouponMaster>>> GetActiveCouponMasters(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token = default)
        {
            OperationResult<IEnumerable<CouponMaster>> returnResult = new OperationResult<IEnumerable<CouponMaster>>();
            try
            {
                {
                    // Unlike the payment queries, this comparison is case-sensitive and exact. For
                    // example, a coupon with Status "Active" is kept, but one with "ACTIVE" or
                    // "active" is dropped.
                    var relamPayments = syncEngine.SQLiteConnection.GetAllWithChildren<CouponMaster>()?.Where(i => i.Status == "Active")?.ToList();
                    returnResult.Result = relamPayments;
                    return await Task.FromResult(returnResult).ConfigureAwait(false);
                }
            }
            catch (Exception exc)
            {
                InternalException internalException = new InternalException();
                internalException = ExceptionHandler.Exception(exc, string.Empty);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                returnResult.InternalException = internalException;
                return await Task.FromResult(returnResult).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// GetCurrencyMasters
        /// </summary>
        /// <param name="syncEngine">syncEngine</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>List of CurrencyMaster</returns>
        public virtual async Task<OperationResult<List<CurrencyMaster>>> GetCurrencyMasters(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken cancellationToken = default)
        {
            OperationResult<List<CurrencyMaster>> returnResult = new OperationResult<List<CurrencyMaster>>();
            try
            {
                // Currencies count as active only when IsActive is exactly "A".
                List<CurrencyMaster> currencyMasters = syncEngine.SQLiteConnection.GetAllWithChildren<CurrencyMaster>()?.Where(i => i.IsActive == "A")?.ToList();

                if (currencyMasters != null && currencyMasters.Count > 0)
                {
                    // Each currency's ExchangeRateMasters is replaced with rates matching both its
                    // Id and its CompanyId. For example, a currency with Id 3 and CompanyId 7 gets
                    // only rates with CurrencyId 3 and CompanyId 7. The full ExchangeRateMaster
                    // table is read again for every currency, so the number of reads grows with
                    // the number of active currencies.
                    foreach (CurrencyMaster item in currencyMasters)
                    {
                        item.ExchangeRateMasters = syncEngine.SQLiteConnection.GetAllWithChildren<ExchangeRateMaster>()?.Where(i => i.CurrencyId == item.Id && i.CompanyId == item.CompanyId)?.ToList();
                    }
                }

                // When no active currencies exist, Result is an empty list, or null if the table
                // query returned null.
                returnResult.Result = currencyMasters;
            }
            catch (Exception exc)
            {
                InternalException internalException = new InternalException();
                internalException = ExceptionHandler.Exception(exc, string.Empty);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                returnResult.InternalException = internalException;
            }
            return returnResult;
        }

        /// <summary>
        /// GetAllAddonSaaSConfig
        /// </summary>
        /// <param name="syncEngine">syncEngine</param>
        /// <param name="cancellationToken">CancellationToken</param>
        /// <returns>List of AddonSaaSConfig</returns>
        public virtual async Task<OperationResult<List<AddonSaasConfig>>> GetAllAddonSaaSConfig(SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken cancellationToken = default)
        {
            OperationResult<List<AddonSaasConfig>> returnResult = new OperationResult<List<AddonSaasConfig>>();
            try
            {
                // Every AddonSaasConfig row is returned unfiltered, including children.
                returnResult.Result = syncEngine.SQLiteConnection.GetAllWithChildren<AddonSaasConfig>();
            }
            catch (Exception exc)
            {
                InternalException internalException = ExceptionHandler.Exception(exc, string.Empty);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                returnResult.InternalException = internalException;
            }
            // Result is set only if the read succeeded. Otherwise InternalException holds the
            // logged failure.
            return returnResult;
        }
    }
}
