/*
 * Forwards each payment step (collection entry, receipts, split, sales order, posting sales) to
 * _paymentLibModel through Task.Run, so the model work runs on a thread-pool thread and the caller
 * only awaits its OperationResult. Each wrapper passes its CancellationToken to the model call
 * alone, so Task.Run still starts the work when the token is already cancelled.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
		private async Task<OperationResult<bool>> PerformCollectionEntryTask(PaymentMadeEvent paymentMadeEvent, CancellationToken tempToken) 
		{
			return await Task.Run(() => _paymentLibModel.PerformCollectionEntryTask(paymentMadeEvent, tempToken));
		}

		private async Task<OperationResult<bool>> PerformReceiptsTask(PaymentMadeEvent paymentMadeEvent, CancellationToken tempToken) 
		{
			return await Task.Run(() => _paymentLibModel.PerformReceiptsTask(paymentMadeEvent, tempToken));
		}

		private async Task<OperationResult<List<Sale>>> PerformSplitOperation(PaymentMadeEvent paymentMadeEvent, CancellationToken tempToken) 
		{
			// The lambda reads the stateMaster field when it runs on the pool thread, not when
			// this method is called, so a change made before the task starts is seen.
			return await Task.Run(() => _paymentLibModel.PerformSplitOperation(paymentMadeEvent, stateMaster, tempToken));
		}

		private async Task<OperationResult<bool>> PerformSalesOrderTask(PaymentMadeEvent paymentMadeEvent, CancellationToken tempToken) 
		{
			return await Task.Run(() => _paymentLibModel.PerformSalesOrderTask(paymentMadeEvent, tempToken));
		}
        private async Task<OperationResult<bool>> PostSalesToServer_PerformSalesOrderTask(CancellationToken tempToken)
        {
            // Task.Run unwraps the task returned by the async lambda, so awaiting yields
            // OperationResult<bool> rather than a nested task.
            return await Task.Run(async () =>
            {
                return await _paymentLibModel.PostServiceSalesAsync(tempToken);
            });
        }

        private async Task<OperationResult<bool>> PerformSalesOrderCommonTask(long invoiceNo, CancellationToken tempToken)
        {
            return await Task.Run(async () =>
            {
                return await _paymentLibModel.PerformSalesOrderCommonTask(invoiceNo, tempToken);
            });
        }
    }
}
