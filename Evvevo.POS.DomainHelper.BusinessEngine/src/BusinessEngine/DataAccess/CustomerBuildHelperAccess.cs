/*
 * Subclasses CustomerBuildHelper and overrides its customer lookups, each of which awaits the base
 * implementation with the same arguments in the same order and returns its OperationResult
 * unchanged. No state is held here, so results and failures come from CustomerBuildHelper, along
 * with any state it keeps.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class CustomerBuildHelperAccess : CustomerBuildHelper
    {
        //Override if required
        public override async Task<OperationResult<Customer>> GetCustomerBuilderAsync(List<CustomerMasterAttribute> customerMasters, CartSegment cartSegment, CancellationToken token)
        {
            // Awaiting the base task means an exception thrown by the base surfaces from this call
            // just as it would from the base. Without ConfigureAwait, the continuation resumes on
            // the caller's captured context.
            return await base.GetCustomerBuilderAsync(customerMasters, cartSegment, token);
        }

        public override async Task<OperationResult<Customer>> GetLiveCustomerAsync(Customer customer, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.GetLiveCustomerAsync(customer, syncEngine, token);
        }

        /// <summary>
        /// The defaults here apply only when the call is made through a reference typed as this
        /// class. A call through a CustomerBuildHelper reference takes the defaults declared on the
        /// base, since C# binds optional arguments at compile time.
        /// </summary>
        public override async Task<OperationResult<Customer>> GetLiveCustomerByIdAsync(long id, SyncEngine syncEngine, CancellationToken token,bool considerInactiveCustomer = false,
            bool isQueryParam = false)
        {
            return await base.GetLiveCustomerByIdAsync(id, syncEngine, token, considerInactiveCustomer, isQueryParam);
        }

        public override async Task<OperationResult<CoreHelper.HelperModels.CreditInfo>> GetLiveCustomerCreditInfosAsync(Customer customer, SyncEngine syncEngine, CancellationToken token)
        {
           return await base.GetLiveCustomerCreditInfosAsync(customer, syncEngine, token);
        }

        public override async Task<OperationResult<List<CoreHelper.HelperModels.LoyaltyPoint>>> GetLiveCustomerLoyaltyPointsInfosAsync(Customer customer, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.GetLiveCustomerLoyaltyPointsInfosAsync(customer, syncEngine, token);
        }


        public override async Task<OperationResult<Customer>> GetCustomerByRefNoAsync(string refNo, CancellationToken token)
        {
            return await base.GetCustomerByRefNoAsync(refNo, token);
        }

        public override async Task<OperationResult<CoreHelper.HelperModels.CustomerOutstanding>> GetCustomerOutstandingDetails(long customerId, CancellationToken token)
        {
            return await base.GetCustomerOutstandingDetails(customerId, token);
        }

        public override async Task<OperationResult<List<Customer>>> GetLiveCustomerBySearch(string attributes, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.GetLiveCustomerBySearch(attributes, syncEngine, token);
        }
    }
}
