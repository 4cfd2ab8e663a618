/*
 * Stores and loads invoice numbering records through the SyncEngine's shared SQLite connection.
 * The two commit methods insert or replace a record together with its child objects inside a
 * transaction, while holding a lock on the connection object. The two read methods take the first
 * row of their table. Every method catches any exception, wraps it as a data-access failure, logs
 * it and returns it on the OperationResult instead of throwing, so callers must check
 * InternalException. When the sales order table is empty, its read method supplies a default
 * record.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class InvoiceDetailRepositry
    {
        /// <summary>
        /// Passing true to InsertOrReplaceWithChildren asks SQLiteNetExtensions to write the
        /// related child objects recursively as well. Result becomes true only inside the
        /// transaction lambda, so if the write throws, Result stays false and InternalException is
        /// set.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CommitInvoiceDetailsAsync(SyncEngine syncEngine, InvoiceDetail invoiceDetail, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                // Locking the connection instance makes writers that lock the same object run one
                // at a time. The read methods below do not take this lock.
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() => {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(invoiceDetail, true);
                        operationResult.Result = true;
                    });

                  
                    syncEngine.SQLiteConnection.Commit();
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                // The exception is wrapped as a Data-type error with code SQLDataAccessFailed and
                // severity ERROR, then logged with the current method for context.
                InternalException internalException = ExceptionHandler.Exception(ex,
                string.Empty, "", "", "",
                InternalExceptionType.Data, ErrorCode.SQLDataAccessFailed,
                ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                // The exception goes back on the result rather than being rethrown, so a caller
                // can tell a failed write from a plain false.
                operationResult.InternalException = internalException;

                return operationResult;
            }
        }

        public virtual async Task<OperationResult<InvoiceDetail>> ReadInvoiceDetailsAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<InvoiceDetail> operationResult = new OperationResult<InvoiceDetail>();

            try
            {
                // This returns the first row in table order, or null when the table is empty. A
                // null Result with no InternalException therefore means that no record is stored
                // yet.
                operationResult.Result = syncEngine.SQLiteConnection.Table<InvoiceDetail>()?.FirstOrDefault();

                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex,
                string.Empty, "", "", "",
                InternalExceptionType.Data, ErrorCode.SQLDataAccessFailed,
                ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                operationResult.InternalException = internalException;

                return operationResult;
            }
        }

        public virtual async Task<OperationResult<SalesOrderInvoiceDetail>> ReadSalesOrderInvoiceDetailsAsync(SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<SalesOrderInvoiceDetail> operationResult = new OperationResult<SalesOrderInvoiceDetail>();

            try
            {
                SalesOrderInvoiceDetail salesOrderInvoiceDetail = syncEngine.SQLiteConnection.Table<SalesOrderInvoiceDetail>()?.FirstOrDefault();

                // If the table is empty, this returns a new record with Id 1 and NextInvoiceNumber
                // 1. Invoice numbering then starts at 1, but the record is not written to the
                // database here.
                operationResult.Result = salesOrderInvoiceDetail == null ? new SalesOrderInvoiceDetail() { Id = 1, NextInvoiceNumber = 1 } : salesOrderInvoiceDetail;

                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex,
                string.Empty, "", "", "",
                InternalExceptionType.Data, ErrorCode.SQLDataAccessFailed,
                ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                operationResult.InternalException = internalException;

                return operationResult;
            }
        }

        /// <summary>
        /// This works the same way as CommitInvoiceDetailsAsync but for SalesOrderInvoiceDetail.
        /// Committing the default record built by ReadSalesOrderInvoiceDetailsAsync is how that
        /// record first gets stored.
        /// </summary>
        public virtual async Task<OperationResult<bool>> CommitSalesOrderInvoiceDetailsAsync(SyncEngine syncEngine, SalesOrderInvoiceDetail invoiceDetail, CancellationToken token)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();

            try
            {
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() => {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(invoiceDetail, true);
                        operationResult.Result = true;
                    });


                    syncEngine.SQLiteConnection.Commit();
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex,
                string.Empty, "", "", "",
                InternalExceptionType.Data, ErrorCode.SQLDataAccessFailed,
                ExceptionType.ERROR, true);

                Log.Error(internalException, MethodBase.GetCurrentMethod());

                operationResult.InternalException = internalException;

                return operationResult;
            }
        }
    }
}
