using System;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.DomainHelper.DataEngine.DataAccess
{
    /// <summary>
    /// The name callers use for DeliveryAddressRepository; every member comes from the base unchanged.
    /// </summary>
    public class DeliveryAddressRepositoryAccess : Evvevo.POS.DataAccess.DBAccess.DataAccess.DeliveryAddressRepository
    {
        /// <summary>
        /// The base takes the sync engine through this function on each read.
        /// </summary>
        public DeliveryAddressRepositoryAccess(Func<SyncEngine> syncEngineFunction) : base(syncEngineFunction)
        {
        }
    }
}
