/*
 * Reads and writes customer delivery addresses in the local SQLite store reached through a
 * SyncEngine connection. The read methods get the engine from the factory passed to the
 * constructor. Each write method takes the engine as a parameter, locks its connection and runs
 * the write inside RunInTransaction, using the SQLiteNetExtensions calls that also write child
 * relations. Each method catches exceptions, wraps them with ExceptionHandler, logs them and
 * attaches them to the OperationResult. The two list reads then rethrow, while the other methods
 * return the result with InternalException set. None of the methods awaits anything, so each one
 * finishes synchronously before its task is returned.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLite;
using SQLiteNetExtensions.Extensions;

using System;

using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class DeliveryAddressRepository
    {
        /// <summary>
        /// Called again on each read, so every read uses whatever engine the factory returns at
        /// that moment, not one captured at construction.
        /// </summary>
        private readonly Func<SyncEngine> getSyncEngine;

        public DeliveryAddressRepository(Func<SyncEngine> syncEngineFunction)
        {
            this.getSyncEngine = syncEngineFunction;
        }

        /// <summary>
        /// Returns every address whose CustomerId matches, highest SyncTs first, or an empty list
        /// when there is no match.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<DeliveryAddress>>> GetDeliveryAddressesForCustomerId(long customerId, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<DeliveryAddress>>();

            try
            {
                result.Result = getSyncEngine().SQLiteConnection.Table<DeliveryAddress>().Where(address => address.CustomerId == customerId).OrderByDescending(address => address.SyncTs).ToList();
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception,
                                                                   string.Empty,
                                                                   nameof(DeliveryAddressRepository),
                                                                   nameof(GetDeliveryAddressesForCustomerId),
                                                                   nameof(InternalExceptionType.ClientLogic),
                                                                   InternalExceptionType.ClientLogic,
                                                                   ErrorCode.DB_DeliveryRepoError,
                                                                   ExceptionType.ERROR);

                // The error is logged and recorded on the result before the rethrow, but the
                // caller only sees the exception, because the result is never returned on this
                // path.
                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;

                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns null in Result when no row has the id. Unlike the list reads, a failure here
        /// does not rethrow; the caller must check InternalException.
        /// </summary>
        public virtual async Task<OperationResult<DeliveryAddress>> GetDeliveryAddressesById(long deliveryAddressId, CancellationToken token)
        {
            var result = new OperationResult<DeliveryAddress>();

            try
            {
                result.Result = getSyncEngine().SQLiteConnection.Table<DeliveryAddress>().FirstOrDefault(address => address.Id == deliveryAddressId);
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception,
                                                                   string.Empty,
                                                                   nameof(DeliveryAddressRepository),
                                                                   nameof(GetDeliveryAddressesById),
                                                                   nameof(InternalExceptionType.ClientLogic),
                                                                   InternalExceptionType.ClientLogic,
                                                                   ErrorCode.DB_DeliveryRepoError,
                                                                   ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Returns all addresses, highest SyncTs first. On failure it logs and rethrows in the same
        /// way as GetDeliveryAddressesForCustomerId.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<DeliveryAddress>>> GetDeliveryAddresses(CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<DeliveryAddress>>();

            try
            {
                result.Result = getSyncEngine().SQLiteConnection.Table<DeliveryAddress>().OrderByDescending(address => address.SyncTs).ToList();
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception,
                                                                   string.Empty,
                                                                   nameof(DeliveryAddressRepository),
                                                                   nameof(GetDeliveryAddresses),
                                                                   nameof(InternalExceptionType.ClientLogic),
                                                                   InternalExceptionType.ClientLogic,
                                                                   ErrorCode.DB_DeliveryRepoError,
                                                                   ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;

                throw;
            }

            return result;
        }

        /// <summary>
        /// Inserts or replaces one address. A new address, or any address when newCustomer is true,
        /// first gets a fresh negative Id and a Type before it is converted with ToModel and
        /// written.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveDeliveryAddressLocalAsync(DeliveryAddress deliveryAddress, SyncEngine syncEngine, CancellationToken token, bool newCustomer = false)
        {
            var result = new OperationResult<bool>();

            try
            {
                var isAdded = deliveryAddress.IsAdded;
                var isEdited = deliveryAddress.IsEdited;

                // Because && binds tighter than ||, this reads as (IsAdded and Id is 0) or
                // newCustomer. So with newCustomer true, an address that already has an Id still
                // gets a new negative one.
                if (deliveryAddress.IsAdded && deliveryAddress.Id == 0 || newCustomer)
                {
                    long Id = -1;

                    // The first address saved for a new customer is typed "billing"; other new
                    // addresses are typed "shipping".
                    deliveryAddress.Type = newCustomer ? "billing" : "shipping";
                    // The flags are cleared while the model is built and saved, then set back to
                    // the values captured above once the write succeeds.
                    deliveryAddress.IsEdited = false;
                    deliveryAddress.IsAdded = false;

                    // Negative ids are handed out counting down from -1. With ids 5 and -3
                    // present, the smallest is -3, so the new Id is -4. If the smallest id is 0 or
                    // positive, the new Id stays -1.
                    if (syncEngine.SQLiteConnection.Table<DeliveryAddress>().Count() > 0)
                    {
                        var id = syncEngine.SQLiteConnection.Table<DeliveryAddress>()?.ToList()?.OrderBy(i => i.Id).First()?.Id;
                        var deliveryAddressCustomerIdMinimum = id ?? 0;

                        if (deliveryAddressCustomerIdMinimum < 0)
                        {
                            Id = deliveryAddressCustomerIdMinimum - 1;
                        }
                    }

                    deliveryAddress.Id = Id;
                }

                var dbDeliveryAddress = deliveryAddress.ToModel();

                // The lock serializes this write with any other code that locks the same
                // connection object.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        // The second argument makes the write recursive, so related child objects
                        // are inserted or replaced as well.
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(dbDeliveryAddress, true);
                    });

                    syncEngine.SQLiteConnection.Commit();

                }

                // On failure these lines are skipped, so the caller's object keeps the cleared
                // flags and the new Id.
                deliveryAddress.IsAdded = isAdded;
                deliveryAddress.IsEdited = isEdited;
                result.Result = true;

                return result;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception,
                                                                   string.Empty,
                                                                   nameof(DeliveryAddressRepository),
                                                                   nameof(SaveDeliveryAddressLocalAsync),
                                                                   nameof(InternalExceptionType.ClientLogic),
                                                                   InternalExceptionType.ClientLogic,
                                                                   ErrorCode.DB_DeliveryRepoError,
                                                                   ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;

                return result;
            }
        }

        /// <summary>
        /// Writes the given address as it stands. Unlike SaveDeliveryAddressLocalAsync, it assigns
        /// no Id, changes no flags and skips ToModel.
        /// </summary>
        public virtual async Task<OperationResult<bool>> DeliveryAddressUpdate(DeliveryAddress deliveryAddresses, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>();

            try
            {
                // The address is wrapped in a one-item list so the list form of the recursive
                // insert-or-replace can be used.
                var deliveries = new List<DeliveryAddress> { deliveryAddresses };

                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceAllWithChildren(deliveries, true);
                    });

                    syncEngine.SQLiteConnection.Commit();

                }



                result.Result = true;

                return result;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception,
                                                                   string.Empty,
                                                                   nameof(DeliveryAddressRepository),
                                                                   nameof(DeliveryAddressUpdate),
                                                                   nameof(InternalExceptionType.ClientLogic),
                                                                   InternalExceptionType.ClientLogic,
                                                                   ErrorCode.DB_DeliveryRepoError,
                                                                   ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }
           
        }

        /// <summary>
        /// Attaches every address whose CustomerId is 0 to the customer id given.
        /// </summary>
        public virtual async Task<OperationResult<bool>> DeliveryAddressUpdateId(DeliveryAddress deliveryAddress, long id, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>();

            try
            {
                OperationResult<List<DeliveryAddress>> deliveryAddressUpdate = new OperationResult<List<DeliveryAddress>>();

                // This read goes through the factory engine, while the updates below go through
                // the syncEngine parameter.
                deliveryAddressUpdate.Result = getSyncEngine().SQLiteConnection.Table<DeliveryAddress>().Where(address => address.CustomerId == 0).ToList();

                if (deliveryAddressUpdate.Result != null)
                {
                    foreach (var delivery in deliveryAddressUpdate.Result)
                    {
                        // Each row is updated in its own transaction, so if one update fails, the
                        // rows updated before it stay changed and the result reports the error.
                        delivery.CustomerId = id;
                        lock (syncEngine.SQLiteConnection)
                        {
                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                            {
                                syncEngine.SQLiteConnection.UpdateWithChildren(delivery);
                            });

                            syncEngine.SQLiteConnection.Commit();
                        }
                    }
                }

                // Also true when no row had CustomerId 0 and nothing was updated.
                result.Result = true;

                return result;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception,
                                                                   string.Empty,
                                                                   nameof(DeliveryAddressRepository),
                                                                   nameof(DeliveryAddressUpdateId),
                                                                   nameof(InternalExceptionType.ClientLogic),
                                                                   InternalExceptionType.ClientLogic,
                                                                   ErrorCode.DB_DeliveryRepoError,
                                                                   ExceptionType.ERROR);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                result.InternalException = internalException;
                return result;
            }
        }
    }
}
