/*
 * Reads offers from the local SQLite store through the sync engine's connection. Two methods load
 * every offer with its children and filter in memory on OfferStatus. The other two read a single
 * offer row by OfferId without children and without any status check. Every method catches
 * exceptions, turns them into an InternalException with the offer-repository error code, logs it
 * and returns it in the OperationResult. None of them awaits anything or reads the cancellation
 * token, so they complete synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class OfferRepositry {
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<System.Collections.Generic.IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.Offer>>> GetAllOffersAsync(Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token) {
            OperationResult<IEnumerable<Offer>> operationResult = new OperationResult<IEnumerable<Offer>>();
            try
            {
                // Only offers whose OfferStatus is true are kept. If the load returns null, the
                // null-conditional operators make Result null instead of throwing. ToList
                // materialises the filtered sequence once, so callers do not re-run the filter.
                IEnumerable<Offer> offers = syncEngine.SQLiteConnection.GetAllWithChildren<Offer>(null, false)?.Where(i => i.OfferStatus)?.ToList();
                operationResult.Result = offers;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OfferRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Offer>> GetAllOffersByIfAsync(int offerId, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token) {
            OperationResult<Offer> operationResult = new OperationResult<Offer>();
            try
            {
                // Loads all offers with children and picks the first active one with the given
                // OfferId. A missing id and an inactive offer both give a null Result with no
                // InternalException, so callers cannot tell the two apart.
                Offer offer = syncEngine.SQLiteConnection.GetAllWithChildren<Offer>(null, false)?.FirstOrDefault(i => i.OfferId == offerId && i.OfferStatus);
                operationResult.Result = offer;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OfferRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.Offer>> GetOnlyOfferById(int offerId, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token) {
            OperationResult<Offer> operationResult = new OperationResult<Offer>();
            try
            {
                // sqlite-net's Get with a predicate throws when no row matches, so an unknown id
                // arrives as an InternalException rather than a null Result. Children are not
                // loaded, and inactive offers are returned as well.
                Offer offer = syncEngine.SQLiteConnection.Get<Offer>(i => i.OfferId == offerId);
                operationResult.Result = offer;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OfferRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
        public virtual async System.Threading.Tasks.Task<Evvevo.POS.Core.Common.OperationResult<string>> GetOfferNameByOfferId(int offerId, Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine syncEngine, System.Threading.CancellationToken token) {
            OperationResult<string> operationResult = new OperationResult<string>();
            try
            {
                // Only the name is taken from the fetched row. An unknown id fails inside Get and
                // is reported through the catch block with Result unset.
                string offerName = syncEngine.SQLiteConnection.Get<Offer>(i => i.OfferId == offerId).OfferName;
                operationResult.Result = offerName;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.DataAccessProcess, ErrorCode.DB_OfferRepoError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
    }
}
