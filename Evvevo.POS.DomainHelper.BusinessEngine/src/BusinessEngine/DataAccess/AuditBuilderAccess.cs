/*
 * Wraps the audit builders of AuditBuilder in a concrete subclass. Each of the three overrides
 * awaits the base method with the same signature and returns its OperationResult as it is. The
 * class keeps no fields, so the calls need no set order, and exceptions or cancellations from the
 * base reach the caller unchanged.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using ClientAudit = Evvevo.POS.CoreHelper.HelperModels.ClientAudit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class AuditBuilderAccess : AuditBuilder
    {
        public override async Task<OperationResult<ClientAudit>> GetAuditBuilderAsync(CartSegment cart, IEnumerable<Product> products, RegistrationData registrationData, AuditType auditType, CancellationToken token)
        {
            return await base.GetAuditBuilderAsync(cart, products, registrationData, auditType, token);
        }

        public override async Task<OperationResult<MenuAudit>> GetMenuAuditBuilderAsync(CancellationToken token)
        {
            return await base.GetMenuAuditBuilderAsync(token);
        }

        /// <summary>
        /// Callers holding a Hold reach this overload instead of the cart overload; each one calls
        /// the base overload that has the same parameter list.
        /// </summary>
        public override async Task<OperationResult<ClientAudit>> GetAuditBuilderAsync(Hold hold, AuditType auditType, CancellationToken token)
        {
            return await base.GetAuditBuilderAsync(hold, auditType, token);
        }
    }
}
