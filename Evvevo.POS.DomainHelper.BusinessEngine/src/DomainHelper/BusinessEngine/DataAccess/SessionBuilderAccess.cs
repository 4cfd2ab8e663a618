/*
 * Subclasses SessionBuilder with two CreateSessionAsync overloads: one builds from registration
 * data and hand cash, the other from an existing Session with optional remarks. Each awaits the
 * matching base overload and returns its Session result unchanged.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class SessionBuilderAccess : SessionBuilder
    {
        public override async Task<OperationResult<Session>> CreateSessionAsync(RegistrationData registration, double handCash, CancellationToken token)
        {
            return await base.CreateSessionAsync(registration, handCash, token);
        }

        /// <summary>
        /// The remarks default written here applies only to calls made through a
        /// SessionBuilderAccess reference.
        /// </summary>
        public override async Task<OperationResult<Session>> CreateSessionAsync(Session session, CancellationToken token,string remarks = "")
        {
            return await base.CreateSessionAsync(session, token, remarks);
        }
    }
}
