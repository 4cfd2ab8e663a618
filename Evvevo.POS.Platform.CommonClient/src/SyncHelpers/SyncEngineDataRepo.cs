/*
 * Implements the sync engine's data operations for the client by delegating each call to a
 * data-access class from the business and data layers. Most methods pass the shared engine from
 * ClientHelper.SyncHelper, so that helper must be assigned before those calls. No state is kept
 * between calls: each method builds a fresh access object and returns its result, mostly wrapped
 * in OperationResult.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.Registration;
using Evvevo.POS.Platform.Registration.BusinessAccess;

namespace Evvevo.POS.Platform.CommonClient.SyncHelpers
{
    public class SyncEngineDataRepo : ISyncEngineDataRepo
    {
        /// <summary>
        /// The flag and ids are forwarded unchanged to the matrix access layer, which computes
        /// combinations against the shared engine.
        /// </summary>
        public async Task ComputeRealCombinations(bool shouldFullSyncResources, List<long> ids, CancellationToken token)
        {
            MatrixRepositry MatrixRepositry = new MatrixRepositryAccess();
            await MatrixRepositry.ComputeRealCombinations(shouldFullSyncResources, ClientHelper.SyncHelper.SyncEngine, ids, token);
        }
        public async Task<OperationResult<IVerticalSpecfications>> CreateVerticalObject(int verticalId, CancellationToken token)
        {
            // Builds the vertical object by id without touching the sync engine.
            return await new VerticalCreator().CreateVerticalObject(verticalId, token);                    
        }
        public async Task<OperationResult<bool>> DeleteCurrentCartID(string id, CancellationToken token)
        {
            CartIdRepositry cartIdRepositry = new CartIDRepositryAccess();
            return await cartIdRepositry.DeleteCurrentCartID(id, ClientHelper.SyncHelper.SyncEngine, token);
        }
        public async Task<IEnumerable> GetCartIdsAsync(CancellationToken token)
        {
            CartIdRepositry cartIdRepositry = new CartIDRepositryAccess();
            var cartIdResult = await cartIdRepositry.GetCartIdsAsync(ClientHelper.SyncHelper.SyncEngine, token);
            // Only the operation's Result is returned, so any error information it carried is
            // dropped.
            return cartIdResult.Result;
        }
        public async Task<OperationResult<bool>> LiveStockRegisterDirectClearAsync(CartSegment cart, CancellationToken token)
        {
            StockService StockService = new StockServiceAccess();
            return await StockService.LiveStockRegisterDirectClearAsync(cart, ClientHelper.SyncHelper.SyncEngine, token);
        }
        /// <summary>
        /// numberOfDays is forwarded as it is, together with the engine, to the sale access layer.
        /// </summary>
        public async Task<OperationResult<bool>> PurgeOldSales(int numberOfDays, CancellationToken token)
        {
            return await new SaleRepositryAccess().PurgeOldSales(ClientHelper.SyncHelper.SyncEngine, numberOfDays, token);
        }
        public async Task<OperationResult<bool>> SaveAuditsAsync(object audit, bool sync, CancellationToken token)
        {
            AuditRepositry auditRepositry = new AuditRepositryAccess();
            // The audit is cast with as, so an object that is not a ClientAudit reaches the access
            // layer as null.
            return await auditRepositry.SaveAuditsAsync(audit as Evvevo.POS.CoreHelper.HelperModels.ClientAudit, ClientHelper.SyncHelper.SyncEngine, sync, token);
        }
        public async Task<OperationResult<bool>> SaveMenuAuditAsync(bool isSync, CancellationToken token)
        {
            AuditRepositry auditRepositry = new AuditRepositryAccess();
            return await auditRepositry.SaveMenuAuditAsync(isSync, ClientHelper.SyncHelper.SyncEngine, token, null);
        }
        public async Task<OperationResult<bool>> SyncUnsyncedSales(CancellationToken token, bool isAutoSync = false)
        {
            return await new SaleRepositryAccess().SyncUnsyncedSales(ClientHelper.SyncHelper.SyncEngine, token, isAutoSync);
        }
        public async Task<bool> FetchRegisterLiveAsync(CancellationToken token, bool isSaveInvoiceSequence = false)
        {
            // Register details are fetched from the server. A null response, a null result or a
            // RegisterId of zero or below yields false.
            var registerResponse = await new RegistrationActivator().GetRegisterDetailsLiveAsync(token, true);
            if (registerResponse?.Result?.RegisterId > 0)
            {
                if (isSaveInvoiceSequence)
                {
                    InvoiceDetailBuilder invoiceDetailBuilder = new InvoiceDetailBuilderAccess();
                    // Missing sequence values default to 1, so a register with no invoice sequence
                    // starts numbering at 1. These steps use CancellationToken.None, so once the
                    // register is found the caller's token cannot cancel them.
                    var invoiceDetailBuilderResult = await invoiceDetailBuilder.GetInvoiceDetailBuilderAsync(registerResponse.Result?.InvoiceSequence ?? 1, registerResponse.Result?.SalesActAsOrderSequence ?? 1, CancellationToken.None);
                    InvoiceDetailRepositry invoiceDetailRepositry = new InvoiceDetailRepositryAccess();
                    await invoiceDetailRepositry.CommitInvoiceDetailsAsync(ClientHelper.SyncHelper.SyncEngine, invoiceDetailBuilderResult.Result, CancellationToken.None);
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
