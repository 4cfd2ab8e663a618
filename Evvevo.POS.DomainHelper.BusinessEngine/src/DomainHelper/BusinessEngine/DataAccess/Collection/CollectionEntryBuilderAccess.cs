/*
 * Subclasses CollectionEntryBuilder with one override that awaits the base due-bill collection
 * builder. It passes the sales, cart, registration, session, payment event and SyncEngine through
 * in order and returns the CollectionEntry result unchanged.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess.CollectionEntry;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess.Collection
{
    public class CollectionEntryBuilderAccess : CollectionEntryBuilder
    {
        /// <summary>
        /// The full namespace on CollectionEntry and Sale ties them to the
        /// CoreHelper.DataBase.Models types, so no type with the same name from the other imported
        /// namespaces is picked.
        /// </summary>
        public override async Task<OperationResult<Evvevo.POS.CoreHelper.DataBase.Models.CollectionEntry>> GetDueBillCollectionBuilderAsync(IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.Sale> collectionEntrySale, CartSegment cart, RegistrationData registrationData, Session session, PaymentMadeEvent paymentEvent, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.GetDueBillCollectionBuilderAsync(collectionEntrySale, cart, registrationData, session, paymentEvent, syncEngine, token);
        }
    }
}
