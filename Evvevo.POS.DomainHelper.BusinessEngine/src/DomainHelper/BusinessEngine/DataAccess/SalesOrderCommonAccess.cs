/*
 * Holds two thin subclasses for building sales orders: SalesOrderCommonBuilderAccess over
 * SalesOrderCommonBuilder and SalesOrderBuilderAccess over SalesOrderBuilder. Each override awaits
 * the base method with the same arguments in the same order and returns its result unchanged. The
 * token type is written in full as System.Threading.CancellationToken because System.Threading is
 * not imported here.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class SalesOrderCommonBuilderAccess : SalesOrderCommonBuilder
    {
        public override async Task<OperationResult<SalesOrderCommon>> GetSaleOrderBuilderAsync(CartSegment cart, IEnumerable<Product> products, PaymentMadeEvent paymentEvent, RegistrationData registrationData, Session session, GstStateMaster stateMaster, long invoiceNo, System.Threading.CancellationToken token)
        {
            return await base.GetSaleOrderBuilderAsync(cart, products, paymentEvent, registrationData, session, stateMaster, invoiceNo, token);
        }
        
        /// <summary>
        /// The SalesOrderCommon it takes is the type that GetSaleOrderBuilderAsync above produces,
        /// so a caller can chain the two, though neither calls the other here.
        /// </summary>
        public override async Task<OperationResult<OrderBillSave>> GetOrdersBilSaveBuildAsync(long orderId, long sessionId, SalesOrderCommon salesOrderCommon, RegistrationData registrationData, SyncEngine syncEngine, System.Threading.CancellationToken token)
        {
            return await base.GetOrdersBilSaveBuildAsync(orderId, sessionId, salesOrderCommon, registrationData, syncEngine, token);
        }
    }

    public class SalesOrderBuilderAccess : SalesOrderBuilder
    {
        /// <summary>
        /// Unlike the common builder's method, it takes no state master or invoice number and
        /// returns a SalesOrder rather than a SalesOrderCommon.
        /// </summary>
        public override async Task<OperationResult<SalesOrder>> GetSaleOrderBuilderAsync(CartSegment cart, IEnumerable<Product> products, PaymentMadeEvent paymentEvent, RegistrationData registrationData, Session session, System.Threading.CancellationToken token)
        {
            return await base.GetSaleOrderBuilderAsync(cart, products, paymentEvent, registrationData, session, token);
        }
    }
}
