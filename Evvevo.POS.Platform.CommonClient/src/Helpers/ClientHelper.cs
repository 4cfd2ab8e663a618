/*
 * Holds client-wide state in static properties and fills the active offer list from the local
 * store. GetInitialValidOffers reads every offer through the sales model's own sync engine and
 * filters them to the currently valid ones for the cart segment. It stores the result in
 * ClientHelper.ActiveOffers, where other code reads it.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Platform.CommonClient.SyncHelpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Core.Common;
using System.Threading;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;

namespace Evvevo.POS.Platform.CommonClient.Helpers
{
    public static class ClientHelper
    {
        /// <summary>
        /// The sync-layer classes dereference this without a null check, so it must be assigned
        /// before they run.
        /// </summary>
        public static ISyncHelper SyncHelper { get; set; }
        public static List<Offer> ActiveOffers { get; set; }
        public static SnapViewFont SnapViewFont { get; set; }
        public static RegisterViewModel RegisterViewModel { get; set; }
    }

    public static class SalesActiveLoader
    {
        public static async Task GetInitialValidOffers(SalesViewModel salesModel, CancellationToken token)
        {
            OfferRepositry offerRepositry = new OfferAccess();
            var offerResult = await offerRepositry.GetAllOffersAsync(salesModel.Model.SyncHelper.SyncEngine, token);
            // ActiveOffers is replaced only when offers exist and validation returns a result
            // without error. Otherwise the previous list is kept, which is null if it was never
            // set.
            if (offerResult?.Result != null && offerResult.Result.Any())
            {
                OfferManagement offerManagement = new OfferCalculationAccess();
                var vaildOfferResult = await offerManagement.GetActiveValidOffersAsync(offerResult?.Result, salesModel.Model.SyncHelper.SyncEngine, false, false, salesModel.CartSegment, token);
                if (vaildOfferResult != null && vaildOfferResult.Result != null && !vaildOfferResult.HasError)
                {
                    ClientHelper.ActiveOffers = vaildOfferResult.Result;
                }
            }
        }
    }
}
