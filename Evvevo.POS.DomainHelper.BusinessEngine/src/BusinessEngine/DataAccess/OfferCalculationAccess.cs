/*
 * Subclasses OfferManagement with three overrides that hand the offers, cart segment and
 * SyncEngine straight to the matching base methods and return what those methods return. Two of
 * them are awaited and one is synchronous. No fields are kept, so the overrides add no ordering
 * rules of their own.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class OfferCalculationAccess : OfferManagement
    {
        public override async Task<OperationResult<List<Offer>>> GetActiveValidOffersAsync(IEnumerable<Offer> offers, SyncEngine syncEngine, bool checkShortTimeOffer, bool checkDateAndDays, CartSegment cartSegment, CancellationToken token)
        {
            return await base.GetActiveValidOffersAsync(offers, syncEngine, checkShortTimeOffer, checkDateAndDays, cartSegment, token);
        }

        /// <summary>
        /// multipleOfferList and nextProductListResults are passed on as the same list instances,
        /// so any entries the base adds or removes are visible to the caller after the await.
        /// </summary>
        public override async Task<OperationResult<OfferResult>> PerformOfferCalculation(IEnumerable<Offer> offers, IEnumerable<Product> products, Product product, SyncEngine syncEngine, bool isAllOffers, double totalAmount, CartSegment cartSegment, List<MultipleOffersResult> multipleOfferList, List<NextProductListResult> nextProductListResults,bool iSConfirmationAccepted, CancellationToken token)
        {
            return await base.PerformOfferCalculation(offers, products, product, syncEngine, isAllOffers, totalAmount, cartSegment, multipleOfferList, nextProductListResults, iSConfirmationAccepted, token);
        }

        /// <summary>
        /// Returns the base sequence itself; if that sequence is built lazily, its work runs only
        /// when the caller enumerates it.
        /// </summary>
        public override IEnumerable<Offer> GetOntimeOfferList(IEnumerable<Offer> offers, CartSegment cartSegment, SyncEngine syncEngine)
        {
            return base.GetOntimeOfferList(offers, cartSegment, syncEngine);
        }
    }
}
