using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    /// <summary>
    /// This class comprises of services for add, update, get, remove and fetch offer data
    /// </summary>
    public partial class OfferManagement
    {
        /// <summary>
        /// This method returns the offers list which are all active and valid
        /// </summary>
        /// <param name="offers">offer details</param>
        /// <param name="checkShortTimeOffer">Flag to indicate short time offers should checked</param>
        /// <param name="checkDateAndDays">Flag to indicate date and day validation should be checked</param>
        /// <param name="cartSegment">Bill details</param>
        /// <returns>Active & valid offers are returned</returns>
        public virtual async Task<OperationResult<List<Offer>>> GetActiveValidOffersAsync
            (IEnumerable<Offer> offers, SyncEngine syncEngine,
            bool checkShortTimeOffer, bool checkDateAndDays, CartSegment cartSegment, CancellationToken token)
        {
            Log.Info(" Inside Offer ", System.Reflection.MethodBase.GetCurrentMethod());
            OperationResult<List<Offer>> operationResult = new OperationResult<List<Offer>>();
            List<Offer> innerOfferList = new List<Offer>();
            try
            {
                // Only offers with OfferStatus true are considered. A null offers sequence is
                // skipped by the null-conditional, so the result is an empty list rather than
                // null.
                offers?
                    .Where(i => i.OfferStatus)
                    .ToList()
                    .ForEach((offer) =>
                    {
                        // GetWhenIsActiveOfferList treats each of its three checks (happy days,
                        // happy hours, period) as matching when its flag is off or the offer
                        // carries no data for it. An offer with no schedule data therefore passes.
                        if (GetWhenIsActiveOfferList(offer, checkShortTimeOffer, checkDateAndDays, cartSegment))
                        {
                            innerOfferList.Add(offer);
                        }
                    });
                operationResult.Result = innerOfferList;
                return operationResult;
            }
            catch (Exception ex)
            {
                // Exceptions thrown inside the date and time checks reach this handler. The caller
                // then gets Result null with InternalException set. PerformOfferCalculation tests
                // Result for null and so keeps its unfiltered offer list in that case.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }

        /// <summary>
        /// This method returns the offers list which are all activey
        /// </summary>
        /// <param name="offers">offer details</param>
        /// <param name="cartSegment">Bill details</param>
        /// <returns></returns>
        public virtual IEnumerable<Offer> GetOntimeOfferList(IEnumerable<Offer> offers, CartSegment cartSegment, SyncEngine syncEngine)
        {
            List<Offer> innerOfferList = new List<Offer>();
            // An offer is kept only when four checks all agree: the happy-hour window against the
            // current clock, customer type, customer identity and customer category. The && chain
            // short-circuits, so the category check, which queries the customer repository, runs
            // only after the cheaper checks pass. Exceptions rethrown by these helpers are not
            // caught here.
            offers?
                    .Where(i => i.OfferStatus)
                    .ToList()
                    .ForEach((offer) =>
                    {
                        if ((GetShortTimeOfferList(offer)) && (GetCustomerTypeOfferList(offer, cartSegment, syncEngine)) && (GetCustomerOfferList(offer, cartSegment, syncEngine))
                        && (GetCustomerCategoryOfferList(offer, cartSegment, syncEngine)))
                        {
                            innerOfferList.Add(offer);
                        }
                    });
            // A null offers argument yields an empty list, not null.
            return innerOfferList;
        }

        /// <summary>
        /// This method returns offer result details
        /// </summary>
        /// <param name="offers">Total offers</param>
        /// <param name="products">Products available in the cart</param>
        /// <param name="product">Product</param>
        /// <param name="isAllOffers">Flag to indicate offers should be applied for all products</param>
        /// <param name="totalAmount">Toatl amount</param>
        /// <param name="cartSegment">Bill details</param>
        /// <param name="nextProductListResults">counter details</param>
        /// <returns>offers details are returned</returns>
        public virtual async Task<OperationResult<OfferResult>> PerformOfferCalculation(IEnumerable<Offer> offers,
            IEnumerable<Product> products, Product product, SyncEngine syncEngine,
            bool isAllOffers, double totalAmount, CartSegment cartSegment,
            List<MultipleOffersResult> multipleOfferResult,
            List<NextProductListResult> nextProductListResults, bool IsConfirmationAccepted, CancellationToken token)
        {
            OperationResult<OfferResult> operationResult = new OperationResult<OfferResult>();

            try
            {
                Log.Info(" Inside Offer ", System.Reflection.MethodBase.GetCurrentMethod());

                // This first pass checks happy days and the offer period against the bill date
                // (checkDateAndDays true). It passes checkShortTimeOffer false because the
                // time-of-day window is checked later by GetOntimeOfferList.
                if (offers != null)
                {
                    //Validate valid offers(Date & Time)
                    OperationResult<List<Offer>> vaildOfferResult = await GetActiveValidOffersAsync(offers, syncEngine, false, true, cartSegment, token);
                    if (vaildOfferResult != null && vaildOfferResult.Result != null && !vaildOfferResult.HasError)
                    {
                        // The filtered list replaces offers only when the call produced a non-null
                        // result without error. Otherwise the unfiltered offers flow on.
                        offers = vaildOfferResult.Result;
                    }
                }
                if (offers != null)
                {
                    // GetOntimeOfferList applies the happy-hour window and the three customer
                    // filters to whatever list survived the date pass.
                    offers = GetOntimeOfferList(offers, cartSegment, syncEngine);
                }

                // When isAllOffers is false, offers flagged IsBillOffer are left out of condition
                // checking, so only item-level offers can apply. The notification step below still
                // looks at the full offers list.
                IEnumerable<Offer> currentOffers = !isAllOffers ? offers?.Where(i => !i.IsBillOffer) : offers;
                // Stays empty unless isAllOffers is true. In that case it lists offers with a
                // condition whose nonzero NotifyAmount has been reached while OfferStartValue has
                // not. Example: NotifyAmount 800, OfferStartValue 1000 and a total of 850 give a
                // NotifyWhenAmountReach entry.
                IEnumerable<NotificationOffers> notificationOffers = new List<NotificationOffers>();
                // Lines that ApplyItemOffers added as free copies in an earlier run carry
                // IsAutoGeneratedItemFromOffer. They are dropped so a rerun does not stack another
                // copy; the same issue may add them again below.
                products = products.Where(i => !i.IsAutoGeneratedItemFromOffer).ToList();
                //Refresh offer product list
                OfferRefresh(products);

                // Flat offers are applied before the null check on offers. A cart with no offer
                // list therefore still gets its per-product flat discounts, special rates and free
                // quantities.
                products = ApplyFlatOffers(products, cartSegment);

                // With no offer list, only the refreshed and flat-priced products are returned: no
                // notifications, clashes or bill discounts.
                if (offers == null)
                {
                    operationResult.Result = new OfferResult() { ProductList = products };
                    return operationResult;
                }

                //Notify next level offers
                if (isAllOffers)
                    notificationOffers = offers.Where(i => i.Conditions.Any(j => j.NotifyAmount <= totalAmount
                    && j.NotifyAmount != 0 && j.OfferStartValue > totalAmount)).Select(k => new NotificationOffers
                    {
                        Offer = k,
                        NotificationOfferType = NotificationOfferType.NotifyWhenAmountReach
                    }).ToList();

                // When ApplyAllOffer is off, products that already carry an offer or a flat scheme
                // type are left out of condition checking, so lines just marked by ApplyFlatOffers
                // do not count toward item conditions. When it is on, every product counts.
                var productsInternal = !AppSettings.WebReporter.ConfigurationFactory.ApplyAllOffer ? products.Where(i => !i.IsOfferApplied && i.SchemeOfferType != SchemeOfferType.Flat) : products;


                //Check Condition offers
                List<OfferSatisfyList> conditionOfferSatisfyLists = OfferPrecheck(currentOffers, productsInternal, totalAmount);
                // With ConfirmOffersOnlyBeforePayment set and no confirmation yet, satisfied
                // offers that have GetNotification are returned in ConfirmOffersList with the
                // products unchanged beyond the refresh and flat offers. Nothing else is applied
                // until a call passes IsConfirmationAccepted true. If no satisfied offer asks for
                // notification, the run continues normally.
                if (!IsConfirmationAccepted && AppSettings.WebReporter.ConfigurationFactory.ConfirmOffersOnlyBeforePayment)
                {
                    List<Offer> confirmOfferList = new List<Offer>();
                    foreach (var offerSatisfyList in conditionOfferSatisfyLists)
                    {
                        if (offerSatisfyList.Offer.GetNotification)
                        {
                            confirmOfferList.Add(offerSatisfyList.Offer);
                        }
                    }
                    if (confirmOfferList.Any())
                    {
                        operationResult.Result = new OfferResult()
                        {
                            ProductList = products,
                            ConfirmOffersList = confirmOfferList
                        };

                        return operationResult;
                    }
                }
                // OfferIssueManagement receives the satisfied offers together with the caller's
                // earlier clash choices (multipleOfferResult) and next-item choices
                // (nextProductListResults).
                operationResult.Result = OfferIssueManagement(conditionOfferSatisfyLists, currentOffers, products, product, syncEngine, isAllOffers, totalAmount, multipleOfferResult, nextProductListResults,token);
                // The amount-reach notifications replace any NearByOffer notifications
                // OfferIssueManagement produced, but only when the amount-reach list is non-empty.
                if (notificationOffers.Any() && operationResult?.Result != null)
                {
                    operationResult.Result.NotificationOffers = notificationOffers;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the steps above ends here. The result carries the wrapped
                // exception and whatever Result had been assigned before the failure, normally
                // none.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }


        /// <summary>
        /// This method calculates offers based on condition and issues
        /// </summary>
        /// <param name="offers">Offer details</param>
        /// <param name="products">Products available in the cart</param>
        /// <param name="totalAmount">Total amount</param>
        /// <returns>OfferSatisfyLists</returns>
        private List<OfferSatisfyList> OfferPrecheck(IEnumerable<Offer> offers, IEnumerable<Product> products, double totalAmount)
        {
            IEnumerable<NotificationOffers> notificationOffers = new List<NotificationOffers>();
            List<OfferSatisfyList> conditionOfferSatisfyLists = new List<OfferSatisfyList>();
            // Each offer's conditions are tested in order, and conditionMeetCheck records the
            // outcomes. An ordinary offer qualifies only if all its conditions hold, and the loop
            // stops at the first failure. An offer with IsOfferOnEachItem qualifies if any
            // condition holds, and its failed conditions are skipped rather than ending the loop.
            foreach (Offer offer in offers)
            {
                List<OfferProductConditionGroup> allOfferProductConditionGroups = new List<OfferProductConditionGroup>();
                List<bool> conditionMeetCheck = new List<bool>();
                bool allowMultipleOption = offer.AllowMultipleOption;
                // Each item condition overwrites this through OfferConditionMeets' out parameter,
                // whether it passes or fails. The span stored for the offer is therefore the one
                // from the last item condition evaluated. Bill conditions leave it unchanged.
                double allowSpanCount = 1;
                foreach (OfferBasedCondition condition in offer.Conditions)
                {
                    bool isOfferCondition = false;
                    // The met flag lives on the Offer object, and ApplyItemOffers reads it later
                    // by SlNo. Clearing it before each test keeps a flag set in an earlier run
                    // from surviving a condition that no longer holds.
                    condition.IsConditioMeet = false;
                    // The stored OfferOn text is parsed ignoring case. A value that matches no
                    // OfferOn member throws, and PerformOfferCalculation's handler catches it.
                    OfferOn offerOn = (OfferOn)Enum.Parse(typeof(OfferOn), condition.OfferOn, true);
                    List<OfferProductConditionGroup> offerProductConditionGroup = new List<OfferProductConditionGroup>();
                    // A bill condition looks only at totalAmount; no cart products are involved.
                    if (offerOn == OfferOn.BILL)
                    {
                        isOfferCondition = BillConditionMeets(condition, totalAmount);
                        // A failed bill condition is recorded as false, then the loop either moves
                        // to the next condition (each-item offers) or stops checking this offer.
                        if (!isOfferCondition)
                        {
                            conditionMeetCheck.Add(isOfferCondition);
                            if (offer.IsOfferOnEachItem)
                            {
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                        offerProductConditionGroup.Add(new OfferProductConditionGroup()
                        {
                            Offer = offer,
                            OfferOn = OfferOn.BILL
                        });
                    }
                    else
                    {
                        // Sub-conditions with the same SlNo as the condition list the item ids
                        // that count toward it.
                        List<SubCondition> subConditions = offer.SubConditions?.Where(i => i.SlNo == condition.SlNo)?.ToList();
                        // Returned lines are excluded. The join produces one group per product and
                        // matching sub-condition, with Amount = EditedPrice × Quantity (3 units at
                        // 40 give 120) and the product's TotalVolume, for OfferConditionMeets to
                        // sum.
                        offerProductConditionGroup = products?.Where(i => !i.IsReturn)
                        .Join(
                        subConditions,
                        p => p.Id,
                        s => s.ItemId,
                        (p, s) => new OfferProductConditionGroup
                        {
                            Product = p,
                            Amount = p.EditedPrice * p.Quantity,
                            Qty = p.Quantity,
                            Slno = s.SlNo,
                            Offer = offer,
                            OfferOn = OfferOn.ITEM,
                            TotalVolume = p.TotalVolume
                        }).Distinct().ToList();

                        // When no cart product matches the sub-condition items, the condition
                        // counts as not met.
                        if (offerProductConditionGroup.Any())
                        {
                            // OfferConditionMeets sums quantity, amount or volume, or counts
                            // distinct products, over the matched groups, depending on the
                            // condition's OfferBasedOn. When AllowMultipleOption is set it also
                            // reports how many whole multiples of the start value are present.
                            isOfferCondition = OfferConditionMeets(offer, condition, offerProductConditionGroup, allowMultipleOption, out allowSpanCount);
                            if (!isOfferCondition)
                            {
                                conditionMeetCheck.Add(isOfferCondition);
                                if (offer.IsOfferOnEachItem)
                                {
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                // On success the span count is copied to every group and onto the
                                // offer's condition with this SlNo. ApplyItemOffers later finds
                                // that condition by SlNo to decide whether the matching issue
                                // applies and how many times.
                                offerProductConditionGroup.ForEach((i) =>
                                {
                                    i.AllowSpanCount = allowSpanCount;
                                    offer.Conditions.FirstOrDefault(j => j.SlNo == condition.SlNo).IsConditioMeet = true;
                                    offer.Conditions.FirstOrDefault(j => j.SlNo == condition.SlNo).AllowSpanCount = allowSpanCount;
                                });
                                allOfferProductConditionGroups.AddRange(offerProductConditionGroup);
                            }
                        }
                        else
                        {
                            conditionMeetCheck.Add(isOfferCondition);
                            if (offer.IsOfferOnEachItem)
                            {
                                continue;
                            }
                            else
                            {
                                conditionMeetCheck.Add(isOfferCondition);
                                break;
                            }
                        }
                    }
                    // Only a met condition reaches this line, because every failing path continues
                    // or breaks first, so the value appended here is true.
                    conditionMeetCheck.Add(isOfferCondition);
                }
                // Example: two conditions, the first met and the second failing, give [true,
                // false]. An ordinary offer is rejected, while an each-item offer qualifies
                // because one entry is true. An ordinary offer with no conditions at all
                // qualifies, since All over an empty list is true.
                if (conditionMeetCheck.All(i => i) && !offer.IsOfferOnEachItem)
                {
                    conditionOfferSatisfyLists.Add(new OfferSatisfyList()
                    {
                        Offer = offer,
                        AllowSpanCount = allowSpanCount
                    });
                }
                else if (offer.IsOfferOnEachItem)
                {
                    if (conditionMeetCheck.Any(i => i))
                    {
                        conditionOfferSatisfyLists.Add(new OfferSatisfyList()
                        {
                            Offer = offer,
                            AllowSpanCount = allowSpanCount
                        });
                    }
                }
            }

            return conditionOfferSatisfyLists;
        }

        /// <summary>
        /// This method returns offer issue details
        /// </summary>
        /// <param name="conditionOfferSatisfyLists">condition satisfied offers</param>
        /// <param name="offers">Select condition satisfied offers</param>
        /// <param name="products">Products available in the cart</param>
        /// <param name="product">Product</param>
        /// <param name="isAllOffers">Flag to indicate should apply offers for all products</param>
        /// <param name="totalAmount">Total amount</param>
        /// <param name="nextProductListResults">counter details</param>
        /// <returns>offer details are returned</returns>
        private OfferResult OfferIssueManagement(List<OfferSatisfyList> conditionOfferSatisfyListsParam,
            IEnumerable<Offer> offers, IEnumerable<Product> products,
           Product product, SyncEngine syncEngine, bool isAllOffers, double totalAmount,
            List<MultipleOffersResult> multipleOfferResult, List<NextProductListResult> nextProductListResults, CancellationToken token)
        {
            // nextProductListCounter gathers sub-issue items that are not in the cart yet.
            // autoProductCodeList is what remains after the caller's earlier next-item choices are
            // applied, and it is returned as AutoProductCodeList.
            List<NextProductList> nextProductListCounter = new List<NextProductList>();
            List<NextProductList> autoProductCodeList = new List<NextProductList>();
            IEnumerable<NotificationOffers> notificationOffers = new List<NotificationOffers>();
            BillOfferResult billOfferResult = new BillOfferResult();

            #region Get all applied offers

            // An offer already named in multipleOfferResult survives only if the first entry for
            // it is not DontApply. Offers the caller never chose on pass straight through.
            List<OfferSatisfyList> applyConditionOfferSatisfyLists = new List<OfferSatisfyList>();

            foreach (var offerSatisfyList in conditionOfferSatisfyListsParam)
            {
                if (multipleOfferResult.Any(j => j.Offer != null && j.Offer.OfferId == offerSatisfyList.Offer?.OfferId))
                {
                    MultipleOffersResult multipleOfferResultInternal = multipleOfferResult.FirstOrDefault(j => j.Offer != null && j.Offer.OfferId == offerSatisfyList.Offer?.OfferId);

                    if (!multipleOfferResultInternal.DontApply)
                    {
                        applyConditionOfferSatisfyLists.Add(offerSatisfyList);
                    }
                }
                else
                {
                    applyConditionOfferSatisfyLists.Add(offerSatisfyList);
                }
            }

            #endregion

            #region Bill Offer

            //Get Multiple Bill Offer
            List<MultipleOffers> allMultipleOffers = CheckMultipleBillOfffer(applyConditionOfferSatisfyLists, multipleOfferResult);
            // When two or more bill-discount offers qualify and none has been settled as a Bill
            // choice, the run returns them as one clash. No item or bill offer is applied in this
            // pass, and notifications are still empty at this point.
            if (allMultipleOffers.Any())
            {
                return new OfferResult
                {
                    NotificationOffers = notificationOffers,
                    ProductList = products,
                    AutoProductCodeList = autoProductCodeList,
                    MultipleOfferList = allMultipleOffers
                };
            }

            #endregion

            #region Item Offer

            // With nothing satisfied, the result carries the products unchanged here and the
            // default bill values: zero discount, Amount mode, code 0.
            if (applyConditionOfferSatisfyLists.Any())
            {
                List<OfferProductIssueGroup> allOfferIusseGroup = new List<OfferProductIssueGroup>();
                List<OfferSatisfyList> issueOfferSatisfyLists = new List<OfferSatisfyList>();

                foreach (OfferSatisfyList offerSatisfyList in applyConditionOfferSatisfyLists)
                {
                    Offer offer = offerSatisfyList.Offer;
                    List<OfferProductIssueGroup> offerProductIssueGroup = new List<OfferProductIssueGroup>();
                    // Bill discount issues are set aside here; ApplyBillOffers handles them after
                    // the item offers.
                    List<OfferIssue> issues = offer.Issues
                        .Where(i => i.OfferType != OfferType.BillDiscountPercentage.ToString() && i.OfferType != OfferType.BillDiscountAmount.ToString()).ToList();
                    foreach (var issue in issues)
                    {
                        // Sub-issues with the issue's SlNo list the item ids that receive this
                        // issue.
                        List<SubIssue> subIssues = offer.SubIssues?.Where(i => i.SlNo == issue.SlNo)?.ToList();
                        // Unlike the condition join, returned lines are included here.
                        // ApplyItemOffers leaves them out when it sums and sorts quantities.
                        List<OfferProductIssueGroup> issueProductGroup = products
                        .Join(
                        subIssues,
                        p => p.Id,
                        s => s.ItemId,
                        (p, s) => new OfferProductIssueGroup
                        {
                            Product = p,
                            Qty = p.Quantity,
                            Slno = s.SlNo,
                            Offer = offer
                        }).ToList();

                        if (issueProductGroup.Any())
                        {
                            offerProductIssueGroup.AddRange(issueProductGroup);
                            // An offer is entered once, however many of its issues find products,
                            // and carries the span count worked out in OfferPrecheck.
                            if (!issueOfferSatisfyLists.Any(i => i.Offer.OfferId == offer.OfferId))
                            {
                                issueOfferSatisfyLists.Add(new OfferSatisfyList()
                                {
                                    Offer = offer,
                                    AllowSpanCount = offerSatisfyList.AllowSpanCount
                                });
                            }
                        }

                        //Next level offer products
                        if (issue.ExtraCondition == 3 && issue.IssueOn == OfferOn.ITEM.ToString())
                        {
                            IEnumerable<SubIssue> nextSubIssues;
                            // For an item issue with ExtraCondition 3, sub-issue items the caller
                            // marked DontApply (entries with a Product) are left out. With no such
                            // entries every sub-issue item is considered.
                            if (multipleOfferResult == null || !multipleOfferResult.Any() || !multipleOfferResult.Any(i => i.DontApply))
                            {
                                nextSubIssues = subIssues;
                            }
                            else
                            {
                                nextSubIssues = subIssues.Where(o => !multipleOfferResult.Where(i => i.DontApply && i.Product != null)
                                    .Select(s => s.Product.Id).Contains(o.ItemId));
                            }
                            // Considered items not already in the cart become next-level
                            // suggestions, each with Quantity taken from the issue's OfferValue.
                            nextProductListCounter.AddRange(nextSubIssues.Where(o => !products.Select(s => s.Id).Contains(o.ItemId))
                                ?.Select(i => new NextProductList { ItemId = i.ItemId, Offer = offer, Quantity = issue.OfferValue })?.ToList());
                        }
                    }

                    if (offerProductIssueGroup.Any())
                    {
                        allOfferIusseGroup.AddRange(offerProductIssueGroup);
                    }
                }

                #region Next Level offer Counter

                // An item suggested earlier is dropped only when the caller's entry for that same
                // item and offer has DontApply. An entry for the item under a different offer
                // finds no match and the suggestion is kept. With no results list at all, every
                // suggestion is kept.
                if (nextProductListResults != null)
                {
                    foreach (var nextProductListCounters in nextProductListCounter)
                    {
                        if (nextProductListResults.Any(j =>
                            (j != null && j.ItemId == nextProductListCounters.ItemId)))
                        {
                            NextProductListResult singleNextProduct =
                                nextProductListResults.FirstOrDefault(j =>
                                    (j != null && j.ItemId == nextProductListCounters.ItemId && j.Offer.OfferId == nextProductListCounters.Offer.OfferId));

                            if (singleNextProduct == null)
                            {
                                autoProductCodeList.Add(nextProductListCounters);
                            }
                            else if (!singleNextProduct.DontApply)
                            {
                                autoProductCodeList.Add(nextProductListCounters);
                            }
                        }
                        else
                        {
                            autoProductCodeList.Add(nextProductListCounters);
                        }
                    }
                }
                else
                {
                    autoProductCodeList.AddRange(nextProductListCounter);
                }

                #endregion

                // Pairs each issue group with its offer's span count from issueOfferSatisfyLists,
                // so the groups passed on carry the span count of the offer that produced them.
                List<OfferProductIssueGroup> allIssueItemOffers = issueOfferSatisfyLists.Join(allOfferIusseGroup, c => c.Offer.OfferId, i => i.Offer.OfferId,
                    (c, i) => new OfferProductIssueGroup
                    {
                        Product = i.Product,
                        Qty = i.Qty,
                        Slno = i.Slno,
                        Offer = i.Offer,
                        AllowSpanCount = c.AllowSpanCount
                    }).Distinct().ToList();

                // Offers whose conditions are met but which have no issue product in the cart
                // become NearByOffer notifications. Offers are compared with List.Contains.
                List<OfferSatisfyList> filteredOffers = applyConditionOfferSatisfyLists.Where(i => !issueOfferSatisfyLists.Select(s => s.Offer).ToList().Contains(i.Offer)).ToList();
                notificationOffers = filteredOffers.Select(i => i.Offer).Distinct().Select(j => new NotificationOffers { Offer = j, NotificationOfferType = NotificationOfferType.NearByOffer }).ToList();

                List<OfferProductIssueGroup> fitlerMultiple;
                // After the user has picked among clashing offers, only the chosen offer is kept
                // for a product that was decided. Groups for other products pass through as well.
                if (multipleOfferResult != null && multipleOfferResult.Any())
                {
                    //Keep the offers chosen for the product
                    fitlerMultiple = allIssueItemOffers
                        .Where(i => multipleOfferResult.Any(x => x.Product?.Id == i.Product?.Id && x.Offer?.OfferId == i.Offer?.OfferId && !x.DontApply)).ToList();
                    //Keep the offers of the other products
                    List<OfferProductIssueGroup> fitlerMultipleReverse = allIssueItemOffers
                        .Where(i => !multipleOfferResult.Any(x => x.Product?.Id == i.Product?.Id)).ToList();

                    fitlerMultiple.AddRange(fitlerMultipleReverse);
                }
                else
                {
                    // Without earlier choices every issue group is eligible.
                    fitlerMultiple = allIssueItemOffers;
                }

                //Get Multiple Item Offer
                allMultipleOffers = CheckMultipleItemOffers(allIssueItemOffers, multipleOfferResult);
                // The clash check runs on allIssueItemOffers, not the filtered list, but skips
                // product and offer pairs the caller already answered. A product left with two or
                // more groups is a clash. Example: product A gets groups from offers X and Y with
                // no earlier choice, so [X, Y] is returned and nothing is applied.
                if (allMultipleOffers.Any())
                {
                    return new OfferResult
                    {
                        NotificationOffers = notificationOffers,
                        ProductList = products,
                        AutoProductCodeList = autoProductCodeList,
                        MultipleOfferList = allMultipleOffers
                    };
                }

                if (fitlerMultiple.Any())
                {
                    // Offers are applied one at a time in issueOfferSatisfyLists order.
                    // ApplyItemOffers may return a new sequence with extra split lines, and the
                    // next offer works on that sequence.
                    foreach (OfferSatisfyList lfitlerresult in issueOfferSatisfyLists)
                    {
                        Offer offer = lfitlerresult.Offer;
                        products = ApplyItemOffers(products, fitlerMultiple, offer);
                    }
                }

                //Apply Bill Offer
                List<OfferSatisfyList> billOffers = applyConditionOfferSatisfyLists;
                // Once any Bill choice exists, only the bill offers the caller chose stay; the
                // others are dropped.
                if (multipleOfferResult.Any(i => i.MultipleOffertype == MultipleOffertype.Bill))
                {
                    billOffers = billOffers
                        .Where(i => multipleOfferResult.Any(j => j.Offer != null && j.Offer.OfferId == i.Offer.OfferId && j.MultipleOffertype == MultipleOffertype.Bill)).ToList();
                }
                // Runs after the item offers, on the satisfied list, so bill values come only from
                // bill-discount issues.
                billOfferResult = ApplyBillOffers(billOffers);
            }

            #endregion

            // AutoProductCodeList is de-duplicated with the default equality of NextProductList.
            return new OfferResult
            {
                NotificationOffers = notificationOffers,
                ProductList = products,
                AutoProductCodeList = autoProductCodeList.Distinct(),
                BillDiscountAmount = billOfferResult.BillDiscountAmount,
                DiscountMode = billOfferResult.DiscountMode,
                OfferCode = billOfferResult.OfferCode,
                SchemeDiscountMode= billOfferResult.SchemeDiscountMode,
                SchemeBillDiscountAmount= billOfferResult.SchemeBillDiscountAmount,
                SchemeOfferCode= billOfferResult.SchemeOfferCode
            };
        }

        /// <summary>
        /// This method returns the multiple items offers details
        /// </summary>
        /// <param name="allOfferIusseGroup">Group of offers</param>
        /// <param name="multipleOfferResult">Multiple offer details</param>
        /// <returns>multiple offers list are returned</returns>
        private List<MultipleOffers> CheckMultipleItemOffers(List<OfferProductIssueGroup> allOfferIusseGroup, List<MultipleOffersResult> multipleOfferResult)
        {
            List<MultipleOffers> allMultipleOffers = new List<MultipleOffers>();
            List<Offer> multipleBillOffers = new List<Offer>();
            // Pairs of product and offer that already appear in the caller's choices are removed,
            // so a settled choice does not raise the same clash again.
            List<OfferProductIssueGroup> allofferProductIssueGroups = allOfferIusseGroup
                .Where(i => !multipleOfferResult.Any(x => x.Product != null && x.Product.Id == i.Product.Id
                && x.Offer != null && x.Offer.OfferId == i.Offer.OfferId)).ToList();
            // Groups are keyed by the Product object. Two groups for the same product, even from
            // two issues of one offer, count toward a clash.
            IEnumerable<IGrouping<Product, OfferProductIssueGroup>> multipleOfferProductList = allofferProductIssueGroups
                .GroupBy(i => i.Product);
            MultipleOffers multipleOffers;
            foreach (IGrouping<Product, OfferProductIssueGroup> multipleOfferProduct in multipleOfferProductList)
            {
                Log.Info(multipleOfferProduct.Key.ToString());
                if (multipleOfferProduct.Count() > 1)
                {
                    multipleOffers = new MultipleOffers();
                    multipleOffers.Product = multipleOfferProduct.Key;
                    multipleOffers.OfferList = new List<Offer>();
                    foreach (var item in multipleOfferProduct)
                    {
                        multipleOffers.OfferList.Add(item.Offer);
                    }
                    allMultipleOffers.Add(multipleOffers);
                }
            }
            multipleBillOffers = multipleBillOffers.Where(i => !multipleOfferResult.Any(j => j.Offer != null && j.Offer.OfferId == i.OfferId && j.MultipleOffertype == MultipleOffertype.Bill)).ToList();
            if (multipleBillOffers.Count > 1)
            {
                multipleOffers = new MultipleOffers();
                multipleOffers.MultipleOffertype = MultipleOffertype.Bill;
                multipleOffers.OfferList = multipleBillOffers;
                allMultipleOffers.Add(multipleOffers);
            }
            return allMultipleOffers;
        }

        /// <summary>
        /// This method returns multiple bill offer list
        /// </summary>
        /// <param name="conditionOfferSatisfyLists">Condition satisfy offer details</param>
        /// <param name="multipleOfferResult">Multiple offer details</param>
        /// <returns>multiple offer list are returned</returns>
        private List<MultipleOffers> CheckMultipleBillOfffer(List<OfferSatisfyList> conditionOfferSatisfyLists, List<MultipleOffersResult> multipleOfferResult)
        {
            List<MultipleOffers> allMultipleOffers = new List<MultipleOffers>();
            // A bill offer is any satisfied offer with at least one BillDiscountPercentage or
            // BillDiscountAmount issue.
            List<Offer> multipleBillOffers = conditionOfferSatisfyLists.Where(i => i.Offer.Issues.Any(j => j.OfferType == OfferType.BillDiscountPercentage.ToString()
                 || j.OfferType == OfferType.BillDiscountAmount.ToString())).Select(k => k.Offer).ToList();
            // Offers already settled as Bill choices are removed, so once the caller has chosen,
            // the clash is not raised again.
            multipleBillOffers = multipleBillOffers.Where(i => !multipleOfferResult.Any(j => j.Offer != null && j.Offer.OfferId == i.OfferId && j.MultipleOffertype == MultipleOffertype.Bill)).ToList();

            // A single qualifying bill offer is not a clash and goes on to ApplyBillOffers.
            if (multipleBillOffers.Count > 1)
            {
                MultipleOffers multipleOffers = new MultipleOffers();
                multipleOffers.MultipleOffertype = MultipleOffertype.Bill;
                multipleOffers.OfferList = multipleBillOffers;
                allMultipleOffers.Add(multipleOffers);
            }

            return allMultipleOffers;
        }

        /// <summary>
        /// This method returns bill offer details
        /// </summary>
        /// <param name="applyConditionOfferSatisfyLists">Offer conditions details</param>
        /// <returns>Bill offer result details</returns>
        private BillOfferResult ApplyBillOffers(List<OfferSatisfyList> applyConditionOfferSatisfyLists)
        {
            double billDisountAmount = 0;
            DiscountMode discountMode = DiscountMode.Amount;
            int offerCode = 0;

            double schemebillDisountAmount = 0;
            DiscountMode schemediscountMode = DiscountMode.Amount;
            int schemeofferCode = 0;


            // Each offer contributes its first bill-discount issue, because both branches break
            // after one issue. Global offers fill the scheme fields and the others fill the
            // special fields, so a later offer of the same kind overwrites an earlier one.
            // Example: P (10% special) then Q (50 off special) give amount 50, Amount mode and Q's
            // id.
            if (applyConditionOfferSatisfyLists.Any())
            {
                foreach (OfferSatisfyList satisfyList in applyConditionOfferSatisfyLists)
                {
                    Offer offer = satisfyList.Offer;
                    foreach (OfferIssue issue in offer.Issues.Where(i => i.OfferType == OfferType.BillDiscountPercentage.ToString() || i.OfferType == OfferType.BillDiscountAmount.ToString()))
                    {
                        if (issue.OfferType == OfferType.BillDiscountPercentage.ToString())
                        {
                          
                            if (offer.IsOfferGlobal)
                            {
                                schemebillDisountAmount = issue.OfferValue;
                                schemediscountMode = DiscountMode.Percentage;
                                schemeofferCode = offer.OfferId;
                            }
                            else
                            {
                                billDisountAmount = issue.OfferValue;
                                discountMode = DiscountMode.Percentage;
                                offerCode = offer.OfferId;
                            }
                            break;
                        }
                        else
                        {
                            if (offer.IsOfferGlobal)
                            {
                                schemebillDisountAmount = issue.OfferValue;
                                schemediscountMode = DiscountMode.Amount;
                                schemeofferCode = offer.OfferId;
                            }
                            else
                            {
                                billDisountAmount = issue.OfferValue;
                                discountMode = DiscountMode.Amount;
                                offerCode = offer.OfferId;
                            }
                            break;
                        }
                    }
                }
            }

            // With no bill issue at all the result holds zero amounts, Amount mode and code 0 for
            // both kinds.
            BillOfferResult billOfferResult = new BillOfferResult { BillDiscountAmount = billDisountAmount, DiscountMode = discountMode, OfferCode = offerCode, 
                SchemeBillDiscountAmount = schemebillDisountAmount,SchemeDiscountMode= schemediscountMode,SchemeOfferCode= schemeofferCode };
            return billOfferResult;
        }

        /// <summary>
        /// This method returns the offer result 
        /// </summary>
        /// <param name="offer">Offer details</param>
        /// <param name="offerBasedCondition">offer condition</param>
        /// <param name="productGroups">products available in cart</param>
        /// <param name="allowSpan">Flag to indicate span against the product</param>
        /// <param name="allowSpanCount">Span count is returned</param>
        /// <returns>truw or false is returned</returns>
        private bool OfferConditionMeets(Offer offer, OfferBasedCondition offerBasedCondition,
           IEnumerable<OfferProductConditionGroup> productGroups, bool allowSpan, out double allowSpanCount)
        {
            // Parsed ignoring case. An OfferBasedOn or OfferCondition string that matches no
            // member throws.
            OfferBasedOn offerBasedOn = (OfferBasedOn)Enum.Parse(typeof(OfferBasedOn), offerBasedCondition.OfferBasedOn, true);
            OfferCondition offerCondition;
            // When IsApplicableSpecialRateOffer is on and the offer's FamilyId is one of those
            // listed, the stored comparison is ignored and the condition is tested as
            // GreaterThanOrEqualTo.
            if(AppSettings.WebReporter.CurrentBaseProduct.IsApplicableSpecialRateOffer && (offer.FamilyId == "10" || offer.FamilyId == "28" || offer.FamilyId == "6" || offer.FamilyId == "5" || offer.FamilyId == "7" || offer.FamilyId == "73"))
            {
                offerCondition = OfferCondition.GreaterThanOrEqualTo;
            }
            else
            {
                offerCondition = (OfferCondition)Enum.Parse(typeof(OfferCondition), offerBasedCondition.OfferCondition, true);
            }
            bool offerCriteriaMeets = false;
            // Stays 1 if OfferBasedOn matches no case of the switch, in which case the condition
            // fails.
            allowSpanCount = 1;

            switch (offerBasedOn)
            {
                #region Quantity

                // Sums Qty over the matched groups. With allowSpan, span = floor(total / start): 7
                // units against a start of 3 give 2. Under EqualTo a total passes when it equals
                // the start or start × span, so 6 passes (span 2) and 7 fails. Range takes start
                // and end inclusively.
                case OfferBasedOn.QUANTITY:
                    {
                        double currentValue = productGroups.Sum(i => i.Qty);
                        allowSpanCount = allowSpan ? Math.Floor(currentValue / offerBasedCondition.OfferStartValue) : 1;
                        if (currentValue == offerBasedCondition.OfferStartValue && offerCondition == OfferCondition.EqualTo ||
                            currentValue >= offerBasedCondition.OfferStartValue && offerCondition == OfferCondition.GreaterThanOrEqualTo ||
                           (currentValue >= offerBasedCondition.OfferStartValue && currentValue <= offerBasedCondition.OfferEndValue && offerCondition == OfferCondition.Range) ||
                            currentValue == (offerBasedCondition.OfferStartValue * allowSpanCount) && offerCondition == OfferCondition.EqualTo)
                        {
                            offerCriteriaMeets = true;
                        }
                        break;
                    }

                #endregion Quantity

                #region Amount

                // Sums Amount, which OfferPrecheck set to EditedPrice × Quantity. The tests match
                // the quantity case: 250 against a GreaterThanOrEqualTo start of 100 passes, with
                // span 2 when allowSpan is set.
                case OfferBasedOn.AMOUNT:
                    {
                        double currentValue = productGroups.Sum(i => i.Amount);
                        allowSpanCount = allowSpan ? Math.Floor(currentValue / offerBasedCondition.OfferStartValue) : 1;
                        if (currentValue == offerBasedCondition.OfferStartValue && offerCondition == OfferCondition.EqualTo ||
                             (currentValue >= offerBasedCondition.OfferStartValue && offerCondition == OfferCondition.GreaterThanOrEqualTo) ||
                            (currentValue >= offerBasedCondition.OfferStartValue && currentValue <= offerBasedCondition.OfferEndValue && offerCondition == OfferCondition.Range) ||
                            currentValue == (offerBasedCondition.OfferStartValue * allowSpanCount) && offerCondition == OfferCondition.EqualTo)
                        {
                            offerCriteriaMeets = true;
                        }
                        break;
                    }

                #endregion Amount

                #region No Of Items

                // Counts distinct product ids, so two lines of the same product count once. Three
                // distinct items against an EqualTo start of 3 pass.
                case OfferBasedOn.COUNT:
                    {
                        double currentValue = productGroups.Select(i => i.Product.Id).Distinct().Count();
                        allowSpanCount = allowSpan ? Math.Floor(currentValue / offerBasedCondition.OfferStartValue) : 1;

                        if (currentValue == offerBasedCondition.OfferStartValue && offerCondition == OfferCondition.EqualTo ||
                             (currentValue >= offerBasedCondition.OfferStartValue && offerCondition == OfferCondition.GreaterThanOrEqualTo) ||
                              (currentValue >= offerBasedCondition.OfferStartValue && currentValue <= offerBasedCondition.OfferEndValue && offerCondition == OfferCondition.Range) ||
                              currentValue == (offerBasedCondition.OfferStartValue * allowSpanCount) && offerCondition == OfferCondition.EqualTo)
                        {
                            offerCriteriaMeets = true;
                        }
                        break;
                    }

                #endregion No Of Items

                #region Volume

                // Sums TotalVolume over the groups. The comparisons follow the other cases.
                case OfferBasedOn.VOLUME:
                    {
                        double currentValue = productGroups.Sum(i => i.TotalVolume);
                        allowSpanCount = allowSpan ? Math.Floor(currentValue / offerBasedCondition.OfferStartValue) : 1;

                        if (currentValue == offerBasedCondition.OfferStartValue && offerCondition == OfferCondition.EqualTo ||
                             (currentValue >= offerBasedCondition.OfferStartValue && offerCondition == OfferCondition.GreaterThanOrEqualTo) ||
                              (currentValue >= offerBasedCondition.OfferStartValue && currentValue <= offerBasedCondition.OfferEndValue && offerCondition == OfferCondition.Range) ||
                              currentValue == (offerBasedCondition.OfferStartValue * allowSpanCount) && offerCondition == OfferCondition.EqualTo)
                        {
                            offerCriteriaMeets = true;
                        }
                        break;
                    }

                    #endregion Volume
            }

            return offerCriteriaMeets;
        }

        /// <summary>
        /// This method returns values for bill condition meets
        /// </summary>
        /// <param name="offerBasedCondition">Offer condition</param>
        /// <param name="totalBillAmount">Total bill amount</param>
        /// <returns>true or false values are retuned</returns>
        private bool BillConditionMeets(OfferBasedCondition offerBasedCondition,
           double totalBillAmount)
        {
            // Parsed ignoring case; an unknown comparison string throws.
            OfferCondition offerCondition = (OfferCondition)Enum.Parse(typeof(OfferCondition), offerBasedCondition.OfferCondition, true);

            // For Range the bill total must lie within OfferStartValue and OfferEndValue
            // inclusive. With start 500 and end 1000, a total of 1000 passes and 1000.01 fails.
            if ((totalBillAmount >= offerBasedCondition.OfferStartValue &&
                offerCondition == OfferCondition.EqualTo) ||
                (totalBillAmount >= offerBasedCondition.OfferStartValue &&
                offerCondition == OfferCondition.GreaterThanOrEqualTo) ||
                 (totalBillAmount >= offerBasedCondition.OfferStartValue &&
                 totalBillAmount <= offerBasedCondition.OfferEndValue &&
                offerCondition == OfferCondition.Range))
            {
                return true;
            }
            // Comparison kinds not listed above report false.
            return false;
        }

        /// <summary>
        /// This method returns item offer details
        /// </summary>
        /// <param name="products">products avaialble in the bill are cart</param>
        /// <param name="productIssueGroups">Group of offers</param>
        /// <param name="offer">offer details</param>
        /// <returns>Item offer details are returned</returns>
        private IEnumerable<Product> ApplyItemOffers(IEnumerable<Product> products, IEnumerable<OfferProductIssueGroup> productIssueGroups, Offer offer)
        {
            //Find all item offer details
            List<OfferIssue> itemOfferIssues = offer.Issues.Where(i => i.OfferType != OfferType.BillDiscountPercentage.ToString() && i.OfferType != OfferType.BillDiscountAmount.ToString())?.ToList();

            // Each item issue of the offer is handled in turn against the products as changed by
            // the issues and offers before it.
            foreach (var issue in itemOfferIssues)
            {
                // For each-item offers an issue applies only if the condition with the same SlNo
                // was met in OfferPrecheck, so issues tied to failed conditions are skipped.
                if (offer.IsOfferOnEachItem && !(offer.Conditions.FirstOrDefault(i => i.SlNo == issue.SlNo)?.IsConditioMeet ?? false))
                {
                    continue;
                }

                // An issue OfferType that matches no OfferType member throws.
                OfferType itemType = (OfferType)Enum.Parse(typeof(OfferType), issue.OfferType, true);
                // Keeps the issue groups for this issue's SlNo and this offer. Groups from other
                // offers in the shared list are ignored.
                List<OfferProductIssueGroup> qualifiedOfferProducts = productIssueGroups?.Where(i => i.Slno == issue.SlNo && i.Offer.OfferId == offer.OfferId).Distinct().ToList();

                List<Product> filterQualifiedProducts = new List<Product>();
                double allowSpanCount = 1;

                if (qualifiedOfferProducts != null)
                {
                    foreach (OfferProductIssueGroup issueProduct in qualifiedOfferProducts)
                    {
                        // The span comes from the offer's condition with the same SlNo, defaulting
                        // to 1 when there is none.
                        allowSpanCount = offer.Conditions.FirstOrDefault(i => i.SlNo == issue.SlNo)?.AllowSpanCount ?? 1;
                        filterQualifiedProducts.Add(issueProduct.Product);
                    }
                }

                // Only non-returned lines count toward the quantity available for the issue.
                double quantity = filterQualifiedProducts.Where(i => !i.IsReturn).Sum(j => j.Quantity);

                double calculatedQuantity;

                // Sets the quantity the issue may cover. Free uses OfferValue × span; other types
                // use ExtraConditionValue × span when ExtraCondition is 2, else the whole quantity
                // × span.
                if (itemType == OfferType.Free)
                {
                    calculatedQuantity = issue.OfferValue * allowSpanCount;
                }
                else
                {
                    if (issue.ExtraCondition == 2)
                    {
                        calculatedQuantity = issue.ExtraConditionValue * allowSpanCount;
                    }
                    else
                    {
                        calculatedQuantity = quantity * allowSpanCount;
                    }
                }

                // The allowance is capped at the cart quantity and rounded to 3 places. Example:
                // Free with OfferValue 1 and span 2 gives 2 when 5 units are present, but 1 when
                // only 1 is.
                calculatedQuantity = quantity <= calculatedQuantity ? quantity.RoundedDouble(3) : calculatedQuantity.RoundedDouble(3);
                double allowedQuantity = calculatedQuantity.RoundedDouble(3);

                // The second OrderBy sets the primary order, so cheapest lines come first. OrderBy
                // is stable, so lines of equal price keep their order by quantity.
                List<Product> sortedProducts = filterQualifiedProducts.Where(i => !i.IsReturn).OrderBy(i => i.Quantity).OrderBy(j => j.EditedPrice).ToList();
                for (int index = 0; index < sortedProducts.Count(); index++)
                {
                    Product issueProduct = sortedProducts[index];
                    double productCount = issueProduct.Quantity.RoundedDouble(3);
                    // A line holding more than the allowance is split. A copy with a new Key and
                    // Quantity equal to the allowance gets the offer, and the parent keeps the
                    // rest: 5 units with an allowance of 2 leave the parent at 3. For a Free issue
                    // with ExtraCondition 1, the parent keeps its full quantity and the copy is an
                    // extra free line.
                    if ((productCount > allowedQuantity && allowedQuantity != 0)
                        || (issue.ExtraCondition == 1 && itemType == OfferType.Free && productCount <= allowedQuantity
                        && allowedQuantity != 0))
                    {
                        Product offerItem = issueProduct.ToModel();
                        // Taking the maximum over the current sequence, which already includes
                        // lines added by earlier issues, keeps each new Key unique. An empty
                        // sequence is not possible here, because the split line comes from it.
                        offerItem.Key = products.Max(j => j.Key) + 1;
                        offerItem.Quantity = allowedQuantity;
                        offerItem.ItemDiscountAmount = 0;
                        offerItem.ItemDiscountPercentage = 0;
                        offerItem = ApplyOffer(offerItem, issue.OfferValue, itemType, offer, allowSpanCount);
                        // Marks the extra free line so PerformOfferCalculation strips it on the
                        // next run, and flags it for the auto-load stock check.
                        offerItem.IsAutoGeneratedItemFromOffer = issue.ExtraCondition == 1 && itemType == OfferType.Free;
                        offerItem.ValidateStockForAutoLoadItem = offerItem.IsAutoGeneratedItemFromOffer;
                        // ParentKey ties the split line to the cart line it came from.
                        offerItem.ParentKey = issueProduct.Key;

                        //Update Parent product count in cart
                        double offerProductRemQty = issue.ExtraCondition == 1 && itemType == OfferType.Free ? productCount : productCount - allowedQuantity;
                        issueProduct.Quantity = offerProductRemQty;


                        // The line is added to a new list and assigned back, so later issues and
                        // the next offer in OfferIssueManagement see it.
                        List<Product> issueProducts = products.ToList();
                        issueProducts.Add(offerItem);
                        products = issueProducts;

                        // Only one split happens per issue. The allowance is used up and the loop
                        // ends.
                        allowedQuantity = 0;
                        break;
                    }
                    else if (productCount == allowedQuantity)
                    {
                        issueProduct = ApplyOffer(issueProduct, issue.OfferValue, itemType, offer, allowSpanCount);
                        allowedQuantity = 0;
                        break;
                    }
                    else if (productCount < allowedQuantity && allowedQuantity != 0)
                    {
                        issueProduct = ApplyOffer(issueProduct, issue.OfferValue, itemType, offer, allowSpanCount);
                        allowedQuantity = (allowedQuantity - productCount).RoundedDouble(3);
                    }
                    else if (allowedQuantity == 0)
                    {
                        break;
                    }

                }

            }

            return products;
        }

        /// <summary>
        /// This method returns apply offer details
        /// </summary>
        /// <param name="offerProduct">Product in cart</param>
        /// <param name="offerValue">Offer value</param>
        /// <param name="offerType">Offer type</param>
        /// <param name="offer">Offer</param>
        /// <param name="allowSpanCount">Span against items</param>
        /// <returns>Product details are returned</returns>
        private Product ApplyOffer(Product offerProduct, double offerValue, OfferType offerType, Offer offer, double allowSpanCount)
        {
            Product product = new Product();
            // Global offers write to the scheme fields and the others to the special fields. This
            // choice is passed to each helper.
            OfferDiscountType offerDiscountType = offer.IsOfferGlobal ? OfferDiscountType.Scheme : OfferDiscountType.Special;

            // Each helper changes and returns the product it was given. An OfferType with no case
            // here yields a blank Product.
            switch (offerType)
            {
                case OfferType.DiscountPercentage:
                    product = ApplyOfferDiscountPercentage(offerProduct, offerValue, offer, offerDiscountType);
                    break;

                case OfferType.DiscountAmount:
                    product = ApplyOfferDiscountAmount(offerProduct, offerValue, offer, offerDiscountType, allowSpanCount);
                    break;

                case OfferType.Free:
                    product = ApplyOfferFree(offerProduct, offer, offerDiscountType);
                    break;

                case OfferType.SpecialRate:
                    product = ApplyOfferSpecialRate(offerProduct, offerValue, offer.IsOfferBasedOnMRP, offer.OfferName, offerDiscountType);
                    break;

                case OfferType.VolumeDiscount:
                    product = ApplyOfferVolumeDiscountAmount(offerProduct, offerValue, offer.IsOfferBasedOnMRP, offerDiscountType, offer.OfferName);
                    break;
                default:
                    product = new Product();
                    break;
            }

            // The offer id goes into SchemeitemOfferCode or OfferCode, matching the fields the
            // helper filled.
            if (offerDiscountType == OfferDiscountType.Scheme)
            {
                product.SchemeitemOfferCode = offer.OfferId;
            }
            else
            {
                product.OfferCode = offer.OfferId;
            }


            return product;
        }

        /// <summary>
        /// This method returns discount amount offer details
        /// </summary>
        /// <param name="product">Product details</param>
        /// <param name="discountAmount">Offer discount amount</param>
        /// <param name="offer">Offer details</param>
        /// <param name="offerDiscountType">Offer discount type</param>
        /// <param name="allowSpanCount">Span against product</param>
        /// <returns>Product details are returned</returns>
        private Product ApplyOfferDiscountAmount(Product product, double discountAmount, Offer offer, OfferDiscountType offerDiscountType, double allowSpanCount)
        {
            // Free and returned lines are left as they are.
            if (product.IsFree || product.IsReturn)
            {
                return product;
            }


            // Keeps the pre-offer price so OfferRefresh can restore it on the next run.
            product.OfferAppliedPrice = product.EditedPrice;
            // MRP-based offers price from Mrp, except for non-MRP items, which keep their edited
            // price.
            if (offer.IsOfferBasedOnMRP)
            {
                product.EditedPrice = product.IsNonMRP ? product.EditedPrice : product.Mrp;
                product.IsPriceEditApplied = true;
            }
            if (offerDiscountType == OfferDiscountType.Scheme)
            {
                // With IsUniuePieseDiscountAmountOffer the amount is per piece: 5 off on 3 units
                // stores 15. Otherwise 5 is stored as the line discount.
                product.SchemeOfferItemDiscountAmount = AppSettings.WebReporter.CurrentVertical.IsUniuePieseDiscountAmountOffer ? discountAmount * product.Quantity : discountAmount;
                product.SchemeOfferType = SchemeOfferType.HQ;
                product.SchemeOfferDiscountMode = DiscountMode.Amount.ToString();
                product.SaleCartSchemeOfferName = offer.OfferName;
            }
            else if (offerDiscountType == OfferDiscountType.Special)
            {
                product.SpecialOfferItemDiscountAmount = AppSettings.WebReporter.CurrentVertical.IsUniuePieseDiscountAmountOffer ? discountAmount * product.Quantity : discountAmount;
                // The special-offer path clears the manual item discount unless
                // OfferStreamDiscountOption is on. The scheme path leaves it alone.
                ItemDiscountReset(product);
                product.SpecialOfferType = SpecialOfferType.System;
                product.SpecialOfferDiscountMode = DiscountMode.Amount.ToString();
                product.SaleCartSpecialOfferName = offer.OfferName;
            }
            product.IsOfferApplied = true;
            product.OfferAppliedType = OfferType.DiscountAmount;
            return product;
        }

        /// <summary>
        /// This method returns flat discount amount offer details
        /// </summary>
        /// <param name="product">Product details</param>
        /// <param name="discountAmount">Offer discount amount</param>
        /// <param name="offerBasedOnMRP">Flag to indicate offer is based on MRP</param>
        /// <returns>Product details are returned</returns>
        private Product ApplyFlatOfferDiscountAmount(Product product, double discountAmount, bool offerBasedOnMRP)
        {
            product.OfferAppliedPrice = product.EditedPrice;
            if (offerBasedOnMRP)
            {
                product.EditedPrice = product.Mrp;
                product.IsPriceEditApplied = true;
            }
            if (AppSettings.WebReporter.ConfigurationFactory.ApplyAllOffer)
            {
                product.FlatOfferItemDiscountAmount = discountAmount;
                product.FlatOfferDiscountMode = DiscountMode.Amount.ToString();
            }
            else
            {
                product.SchemeOfferType = SchemeOfferType.Flat;
                product.SchemeOfferItemDiscountAmount = discountAmount;
                product.SchemeOfferDiscountMode = DiscountMode.Amount.ToString();
            }
            product.IsOfferApplied = true;
            product.OfferAppliedType = OfferType.DiscountAmount;
            return product;
        }

        /// <summary>
        /// This method returns volume based discount amount offer details
        /// </summary>
        /// <param name="product">Product details</param>
        /// <param name="discountAmount">Offer discount amount</param>
        /// <param name="offerBasedOnMRP">Flag to indicate offer is based on MRP</param>
        /// <param name="offerDiscountType">Offer discount type</param>
        /// <param name="offerName">Offer name</param>
        /// <param name="isFlatOffer">Flag to indicate flat offer</param>
        /// <returns>Product details are returned</returns>
        private Product ApplyOfferVolumeDiscountAmount(Product product, double discountAmount, bool offerBasedOnMRP, OfferDiscountType offerDiscountType, string offerName, bool isFlatOffer = false)
        {
            // Only free lines are skipped; returned lines still get the volume discount.
            if (product.IsFree)
            {
                return product;
            }

            // Keeps the pre-offer price for OfferRefresh.
            product.OfferAppliedPrice = product.EditedPrice;
            if (offerBasedOnMRP)
            {
                product.EditedPrice = product.Mrp;
                product.IsPriceEditApplied = true;
            }
            // The amount is per volume unit: 2 per unit on a TotalVolume of 7.5 gives 15. Flat
            // offers with ApplyAllOffer on fill the flat fields; other scheme offers fill the
            // scheme fields, typed Flat or HQ.
            if (offerDiscountType == OfferDiscountType.Scheme)
            {
                if (isFlatOffer && AppSettings.WebReporter.ConfigurationFactory.ApplyAllOffer)
                {
                    product.FlatOfferDiscountAmountPerVolume = discountAmount;
                    product.FlatOfferItemDiscountAmount = discountAmount * product.TotalVolume;
                    product.FlatOfferDiscountMode = DiscountMode.Amount.ToString();
                    product.SaleCartFlatOfferName = offerName;
                }
                else
                {
                    product.SchemeOfferItemDiscountAmountPerVolume = discountAmount;
                    product.SchemeOfferItemDiscountAmount = discountAmount * product.TotalVolume;
                    if (isFlatOffer)
                    {
                        product.SchemeOfferType = SchemeOfferType.Flat;
                        product.SaleCartSchemeOfferName = offerName;
                    }
                    else
                    {
                        product.SchemeOfferType = SchemeOfferType.HQ;
                        product.SaleCartSchemeOfferName = offerName;
                    }
                    product.SchemeOfferDiscountMode = DiscountMode.Amount.ToString();
                }
            }
            else if (offerDiscountType == OfferDiscountType.Special)
            {
                // Special offers store only the total, not the per-volume rate, and clear the
                // manual item discount as ItemDiscountReset allows.
                product.SpecialOfferItemDiscountAmount = discountAmount * product.TotalVolume;
                ItemDiscountReset(product);
                product.SpecialOfferType = SpecialOfferType.System;
                product.SpecialOfferDiscountMode = DiscountMode.Amount.ToString();
                product.SaleCartSpecialOfferName = offerName;
            }
            product.IsOfferApplied = true;
            product.OfferAppliedType = OfferType.VolumeDiscount;
            return product;
        }

        /// <summary>
        /// This method returns product details with offer percentage
        /// </summary>
        /// <param name="product">Product details</param>
        /// <param name="discountPercentage">Discount percentage</param>
        /// <param name="offerBasedOnMRP">Flat or not</param>
        /// <param name="name">offer mode</param>
        /// <param name="customer">Customer details</param>
        /// <returns>product details are returned</returns>
        private Product ApplyFlatOfferDiscountPercentage(Product product, double discountPercentage, bool offerBasedOnMRP, string name, Customer customer)
        {
            // A customer blocked from product discounts leaves the line unchanged.
            if (customer != null && customer.IsProductDiscountBlocked())
            {
                return product;
            }
            // Keeps the pre-offer price for OfferRefresh.
            product.OfferAppliedPrice = product.EditedPrice;
            if (offerBasedOnMRP)
            {
                product.EditedPrice = product.Mrp;
                product.IsPriceEditApplied = true;
            }
            // With ApplyAllOffer the percentage goes into the flat fields, alongside any scheme
            // offer. Otherwise it takes the scheme slot, typed Flat.
            if (AppSettings.WebReporter.ConfigurationFactory.ApplyAllOffer)
            {
                product.SaleCartFlatOfferName = name;
                product.FlatOfferItemDiscountPercentage = discountPercentage;
                product.FlatOfferDiscountMode = DiscountMode.Percentage.ToString();
            }
            else
            {
                product.SaleCartSchemeOfferName = name;
                product.SchemeOfferItemDiscountPercentage = discountPercentage;
                product.SchemeOfferType = SchemeOfferType.Flat;
                product.SchemeOfferDiscountMode = DiscountMode.Percentage.ToString();
            }
            product.IsOfferApplied = true;
            return product;
        }

        /// <summary>
        /// This method returns product details with offer percentage
        /// </summary>
        /// <param name="product">Product details</param>
        /// <param name="discountPercentage">Discount percentage</param>
        /// <param name="offer">Offer details</param>
        /// <param name="offerDiscountType">Offer mode</param>
        /// <returns>product details are returned</returns>
        private Product ApplyOfferDiscountPercentage(Product product, double discountPercentage, Offer offer, OfferDiscountType offerDiscountType)
        {
            // Free and returned lines are left as they are.
            if (product.IsFree || product.IsReturn)
            {
                return product;
            }
            product.OfferAppliedPrice = product.EditedPrice;
            if (offer.IsOfferBasedOnMRP)
            {
                // MRP-based offers use Mrp, except for non-MRP items.
                product.EditedPrice = product.IsNonMRP ? product.EditedPrice : product.Mrp;
                product.IsPriceEditApplied = true;
            }
            // Scheme offers fill the scheme percentage fields. Special offers fill the special
            // fields and may clear the manual item discount.
            if (offerDiscountType == OfferDiscountType.Scheme)
            {
                product.SchemeOfferItemDiscountPercentage = discountPercentage;
                product.SchemeOfferType = SchemeOfferType.HQ;
                product.SchemeOfferDiscountMode = DiscountMode.Percentage.ToString();
                product.SaleCartSchemeOfferName = offer.OfferName;
            }
            else if (offerDiscountType == OfferDiscountType.Special)
            {
                product.SpecialOfferItemDiscountPercentage = discountPercentage;
                ItemDiscountReset(product);
                product.SpecialOfferType = SpecialOfferType.System;
                product.SpecialOfferDiscountMode = DiscountMode.Percentage.ToString();
                product.SaleCartSpecialOfferName = offer.OfferName;
            }
            product.IsOfferApplied = true;
            product.OfferAppliedType = OfferType.DiscountPercentage;
            return product;
        }

        /// <summary>
        /// This method returns speacial rate offers
        /// </summary>
        /// <param name="product">Product details</param>
        /// <param name="specialRate">Offer special rate</param>
        /// <param name="isOfferBasedOnMRP">Flag to indicate offer is based on MRP</param>
        /// <param name="offerName">Offer name</param>
        /// <param name="offerDiscountType">Offer discount mode</param>
        /// <param name="isFlatOffer">Flag to indicate flat offer</param>
        /// <returns>Product details are returned</returns>
        private Product ApplyOfferSpecialRate(Product product, double specialRate, bool isOfferBasedOnMRP, string offerName, OfferDiscountType offerDiscountType, bool isFlatOffer = false)
        {
            // Free and returned lines keep their price.
            if (product.IsFree || product.IsReturn)
            {
                return product;
            }
            // Keeps the pre-offer price so OfferRefresh can put it back.
            product.OfferAppliedPrice = product.EditedPrice;
            if (isOfferBasedOnMRP)
            {
                product.EditedPrice = product.IsNonMRP ? product.EditedPrice : product.Mrp;
                product.IsPriceEditApplied = true;
            }
            if (offerDiscountType == OfferDiscountType.Scheme)
            {
                product.SaleCartSchemeOfferName = offerName;
            }
            else
            {
                product.SaleCartSpecialOfferName = offerName;
            }

            product.EditedPrice = specialRate;
            product.IsPriceEditApplied = true;
            // Clearing the manual-edit flag lets OfferRefresh restore OfferAppliedPrice on the
            // next run instead of keeping the special rate as a user edit.
            product.IsManualPriceEditApplied = false;
            product.IsOfferApplied = true;
            product.OfferAppliedType = OfferType.SpecialRate;
            // The special rate is typed Flat when it comes from ApplyFlatOffers, otherwise HQ.
            product.SchemeOfferType = isFlatOffer ? SchemeOfferType.Flat : SchemeOfferType.HQ;
            product.SpecialOfferType = SpecialOfferType.System;
            return product;
        }

        /// <summary>
        /// This method returns free offers information
        /// </summary>
        /// <param name="product">Product details</param>
        /// <param name="offer">Offers details</param>
        /// <param name="offerDiscountType">Offer discount type</param>
        /// <returns>Product details are returned</returns>
        private Product ApplyOfferFree(Product product, Offer offer, OfferDiscountType offerDiscountType)
        {
            // Keeps the pre-offer price so OfferRefresh can restore it.
            product.OfferAppliedPrice = product.EditedPrice;
            if (offer.IsOfferBasedOnMRP)
            {
                product.EditedPrice = product.Mrp;
                product.IsPriceEditApplied = true;
            }
            if (offerDiscountType == OfferDiscountType.Scheme)
            {
                product.SaleCartSchemeOfferName = offer.OfferName;
            }
            else
            {
                product.SaleCartSpecialOfferName = offer.OfferName;
            }
            // A free line carries no other offer discount. Its price is set to 0 and the price
            // level is cleared, so a price-level price does not apply to it.
            product.FlatOfferItemDiscountAmount = 0;
            product.SpecialOfferItemDiscountAmount = 0;
            product.SchemeOfferItemDiscountAmount = 0;
            product.EditedPrice = 0;
            product.IsPriceEditApplied = true;
            product.IsOfferApplied = true;
            product.PriceLevelId = 0;
            product.PriceLevelName = string.Empty;
            product.OfferAppliedType = OfferType.Free;
            return product;
        }

        /// <summary>
        /// This method is to reset the offer details
        /// </summary>
        /// <param name="products">Products details</param>
        private void OfferRefresh(IEnumerable<Product> products)
        {
            // Only lines showing some trace of an offer are touched. The products are the same
            // objects the cart holds, so they are reset in place.
            products.ToList().Where(i => i.IsOfferApplied || i.SpecialOfferItemDiscountAmount != 0 || i.FlatOfferItemDiscountPercentage != 0 || i.FlatOfferItemDiscountAmount != 0 || i.SpecialOfferItemDiscountPercentage != 0 || i.OfferAppliedQty != 0 || i.SchemeOfferItemDiscountAmount != 0 || i.SchemeOfferItemDiscountPercentage != 0)
                .ToList().ForEach(product =>
                {
                    // The pre-offer price is restored unless the line is free or the user edited
                    // its price by hand. Example: a line at 80 under a special rate, with
                    // OfferAppliedPrice 100, returns to 100.
                    product.EditedPrice = !product.IsFree && !product.IsManualPriceEditApplied ?
                        product.OfferAppliedPrice : product.EditedPrice;
                    product.OfferAppliedType = OfferType.None;
                    // Manual special-offer amounts survive the reset on non-free lines. All other
                    // offer discount fields are zeroed below.
                    product.SpecialOfferItemDiscountAmount = product.IsManualSpecialOfferApplied && !product.IsFree ?
                        product.SpecialOfferItemDiscountAmount : 0;
                    product.SpecialOfferItemDiscountAmountPerVolume = product.IsManualSpecialOfferApplied && !product.IsFree ?
                        product.SpecialOfferItemDiscountAmountPerVolume : 0;
                    product.FlatOfferItemDiscountAmount = 0;
                    product.FlatOfferItemDiscountPercentage = 0;
                    product.SpecialOfferItemDiscountPercentage = 0;
                    product.SchemeOfferItemDiscountAmount = 0;
                    product.SchemeOfferItemDiscountPercentage = 0;
                    product.ItemSchemeBillDiscountAmount = 0;
                    product.ItemSchemeBillDiscountPercentage = 0;
                    product.ItemSpecialBillDiscountAmount = 0;
                    product.ItemSpecialBillDiscountPercentage = 0;
                    product.OfferAppliedQty = 0;
                    // OfferAppliedPrice is kept only for lines with a manual special offer.
                    product.OfferAppliedPrice = product.IsManualSpecialOfferApplied ? product.OfferAppliedPrice : 0;
                    product.IsOfferApplied = false;
                    product.SaleCartSchemeOfferName = string.Empty;
                    product.SaleCartSpecialOfferName = string.Empty;
                    product.SaleCartFlatOfferName = string.Empty;
                });
        }

        /// <summary>
        /// This method is to check status of the offers based on specified time, costomer, date and so on
        /// </summary>
        /// <param name="offer">Offers</param>
        /// <param name="checkShortTimeOffer">Flag to indicate the check short time offer</param>
        /// <param name="checkDateAndDays">Flag to indicate check periodic offer</param>
        /// <param name="cartSegment">Cart</param>
        /// <returns>True or false is returned</returns>
        private bool GetWhenIsActiveOfferList(Offer offer, bool checkShortTimeOffer, bool checkDateAndDays, CartSegment cartSegment)
        {
            try
            {
                // Each check defaults to true, so a disabled or empty check does not reject the
                // offer.
                bool isHappyDayMatching = true;
                bool isHappyHourMatching = true;
                bool isPeriodMatching = true;

                //Happy days filter
                if (checkDateAndDays && offer.HappyDaysIsActive && offer.HappyDays != null)
                {
                    isHappyDayMatching = CheckHappyDays(offer.HappyDays, cartSegment);
                }

                //Happy Hours filter
                if (checkShortTimeOffer && offer.HappyHoursIsActive && offer.HappyHours != null && offer.HappyHours.Any())
                {
                    // The window comes from the first HappyHours entry and is compared with the
                    // current clock by CheckValidTime.
                    isHappyHourMatching = CheckValidTime(offer.HappyHours.FirstOrDefault().FromTime, offer.HappyHours.FirstOrDefault().ToTime);
                }

                //Periodic Offer
                if (checkDateAndDays && offer.PeriodIsActive && offer.Period != null && offer.Period.Any())
                {
                    // The period comes from the first Period entry and is compared with the bill
                    // date, not today's date.
                    isPeriodMatching = CheckValidPeriod(offer.Period.FirstOrDefault().FromDate, offer.Period.FirstOrDefault().ToDate, cartSegment);
                }

                return isHappyDayMatching && isHappyHourMatching && isPeriodMatching;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // Rethrows the InnerException of the wrapper ExceptionHandler built, so the
                // failure propagates to the caller's handler.
                throw internalException.InnerException;
            }
        }

        /// <summary>
        /// This method is to check short time offer
        /// </summary>
        /// <param name="offer">Offers</param>
        /// <returns>True or false is returned</returns>
        private bool GetShortTimeOfferList(Offer offer)
        {
            try
            {
                bool isHappyHourMatching = true;

                //Happy Hours filter
                if (offer.HappyHoursIsActive && offer.HappyHours != null && offer.HappyHours.Any())
                {
                    // Same first-entry window check as in GetWhenIsActiveOfferList, applied
                    // without any flag.
                    isHappyHourMatching = CheckValidTime(offer.HappyHours.FirstOrDefault().FromTime, offer.HappyHours.FirstOrDefault().ToTime);
                }

                return isHappyHourMatching;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // Rethrows the InnerException of the wrapper, as the other filters do.
                throw internalException.InnerException;
            }
        }

        /// <summary>
        /// This method returns flat offer details
        /// </summary>
        /// <param name="products">Products details</param>
        /// <param name="cartSegment">Bill details</param>
        /// <returns>Product details are returned</returns>
        private IEnumerable<Product> ApplyFlatOffers(IEnumerable<Product> products, CartSegment cartSegment)
        {
            List<Product> cartProducts = products.ToList();
            List<Product> newFlatOfferProducts = new List<Product>();
            //Free Quantity & Fix Price offer Item Added
            foreach (var product in cartProducts)
            {
                // Picks one flat offer per product among those whose Quantity threshold the line
                // meets and whose period covers the bill date. A batch match on SkuDetail.Id wins
                // first, then the higher threshold, then the higher Id. Example: 10 units with
                // in-period thresholds of 5 and 8 and no batch match choose 8.
                FlatOffer productFlatOffer = product.FlatOffers?.Where(i => product.Quantity >= i.Quantity && CheckValidPeriod(i.FromDate, i.ToDate, cartSegment))
                    .OrderBy(i => i.BatchId == product.SkuDetail.Id ? -1 : 1).ThenByDescending(i => i.Quantity).ThenByDescending(i => i.Id).FirstOrDefault();

                if (productFlatOffer != null)
                {
                    // A flat offer without a name is shown as "Flat Offer".
                    string flatOfferName = string.IsNullOrEmpty(productFlatOffer.Name) ? "Flat Offer" : productFlatOffer.Name;
                    //Free Qty
                    ApplyFlatOfferFreeQuantity(product, productFlatOffer, cartSegment.Customer as Customer);
                    //Free discount percentage
                    if (AppSettings.WebReporter.ConfigurationFactory.ItemWiseDiscountAllowed)
                    {
                        // Discounts apply only when ItemWiseDiscountAllowed is on, and one flat
                        // offer can set a percentage, a per-volume amount and a rate together.
                        // Free quantity is handled above regardless of that setting.
                        if (productFlatOffer.DiscountPercentage > 0)
                        {
                            ApplyFlatOfferDiscountPercentage(product, productFlatOffer.DiscountPercentage, false, flatOfferName, cartSegment.Customer as Customer);
                        }
                        if (AppSettings.WebReporter.CurrentVertical.IsVolumetric && productFlatOffer.DiscountPerVolume > 0)
                        {
                            ApplyOfferVolumeDiscountAmount(product, productFlatOffer.DiscountPerVolume, false, OfferDiscountType.Scheme, flatOfferName, true);
                        }
                        if (productFlatOffer.Rate > 0)
                        {
                            ApplyOfferSpecialRate(product, productFlatOffer.Rate, false, flatOfferName, OfferDiscountType.Scheme, true);
                        }
                    }
                }
            }
            if (newFlatOfferProducts.Any())
            {
                cartProducts.AddRange(newFlatOfferProducts.AsEnumerable());
            }
            return cartProducts.AsEnumerable();
        }

        /// <summary>
        /// This method returns free quantity against the product
        /// </summary>
        /// <param name="product">Product details</param>
        /// <param name="flatOffer">Offer details</param>
        /// <param name="customer">Customer details</param>
        /// <returns>Free quantity is returned</returns>
        public double ApplyFlatOfferFreeQuantity(Product product, FlatOffer flatOffer, Customer customer)
        {
            // Free quantity is worked out only with inline free quantity on, a non-free line, a
            // FreeQuantity of at least 1 and auto-selection enabled; otherwise 0 is returned and
            // the line is untouched.
            if (!(AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity && !product.IsFree && flatOffer.FreeQuantity >= 1)
                || !AppSettings.WebReporter.ConfigurationFactory.FreeQuantityAutoSelection)
            {
                return 0;
            }
            else if (customer != null && customer.IsFreeQuantityBlocked())
            {
                // A customer blocked from free quantity has any free quantity on the line cleared.
                product.FreeQuantity = 0;
                return 0;
            }
            else if (product.FreeQuantity > 0 && !AppSettings.WebReporter.ConfigurationFactory.FreeValidation)
            {
                return 0;
            }
            else
            {
                // Whole multiples of the threshold earn free units: 7 units with a threshold of 3
                // and 1 free give floor(2.33) = 2. A result of 0 keeps the earlier FreeQuantity,
                // which is returned.
                double currentFreeQuantity = Math.Truncate((product.Quantity / flatOffer.Quantity) * flatOffer.FreeQuantity);
                if (currentFreeQuantity > 0)
                {
                    product.FreeQuantity = currentFreeQuantity;
                }
                return product.FreeQuantity;
            }
        }

        /// <summary>
        /// This method returns customer type offer checking
        /// </summary>
        /// <param name="offer">Offer details</param>
        /// <param name="cartSegment">Customer details</param>
        /// <param name="syncEngine">Configuration details</param>
        /// <returns>True or false is returned</returns>
        private bool GetCustomerTypeOfferList(Offer offer, CartSegment cartSegment, SyncEngine syncEngine)
        {
            try
            {
                bool isMathcing = true;
                long customerCode = 0;
                if (cartSegment.Customer != null)
                {
                    Customer customer = (Customer)cartSegment.Customer;
                    // With DefaultCustomerCategoryCodeValidationForOffer off, a customer with type
                    // code 0 is matched as type 1; otherwise the customer's own type code is used.
                    // With no customer the code stays 0.
                    long defaultCustomerCode = @AppSettings.WebReporter.CurrentBaseProduct.DefaultCustomerCategoryCodeValidationForOffer ? -1 : 1;
                    long customerTypeCode = customer.CustomerTypeCode;
                    customerCode = !AppSettings.WebReporter.CurrentBaseProduct.DefaultCustomerCategoryCodeValidationForOffer && customer.CustomerTypeCode == 0 ?
                       defaultCustomerCode : (cartSegment.Customer as Customer).CustomerTypeCode;
                }

                // Only offers limited to customer types check the code. Other offers match any
                // customer, including none.
                if (offer.IsOfferOnCustomer && offer.OfferCustomerType != null && offer.OfferCustomerType.Any())
                {
                    isMathcing = CheckCustomerTypeOffer(offer.OfferCustomerType, customerCode);
                }

                return isMathcing;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // Rethrows the InnerException of the wrapper to the caller.
                throw internalException.InnerException;
            }
        }

        /// <summary>
        /// This method returns the customer offer checking
        /// </summary>
        /// <param name="offer">Offer details</param>
        /// <param name="cartSegment">Cart details</param>
        /// <param name="syncEngine">Configuration details</param>
        /// <returns>True or false is returned</returns>
        private bool GetCustomerOfferList(Offer offer, CartSegment cartSegment, SyncEngine syncEngine)
        {
            try
            {
                bool isMathcing = true;
                long customerCode = 0;
                if (cartSegment.Customer != null)
                {

                    Customer customer = (Customer)cartSegment.Customer;

                    // With no customer on the cart, id 0 is matched against the offer's customer
                    // list.
                    customerCode = customer.Id;
                }

                // Offers without a customer list match every cart.
                if (offer.IsOfferOnCustomerDiscount && offer.OfferCustomers != null && offer.OfferCustomers.Any())
                {
                    isMathcing = CheckCustomerOffer(offer.OfferCustomers, customerCode);
                }

                return isMathcing;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }
        }

        /// <summary>
        /// This method checking valid customer catetory offer checking
        /// </summary>
        /// <param name="offer">Offer details</param>
        /// <param name="cartSegment">Cart details</param>
        /// <param name="syncEngine">Configuration details</param>
        /// <returns>True or false is returned</returns>
        private bool GetCustomerCategoryOfferList(Offer offer, CartSegment cartSegment, SyncEngine syncEngine)
        {
            try
            {
                bool isMathcing = true;
                long customerCode = 0;
                if (cartSegment.Customer != null)
                {
                    Customer customer = (Customer)cartSegment.Customer;
                    customerCode = customer.Id;
                }

                // Only customer-category offers with attributes query the repository. With no
                // customer, id 0 is looked up.
                if (offer.IsCustomerCategoryOffer && offer.CustomerAttributes != null && offer.CustomerAttributes.Any())
                {
                    isMathcing = CheckCustomerCategoryOffer(offer.CustomerAttributes, customerCode, syncEngine);
                }

                return isMathcing;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                throw internalException.InnerException;
            }
        }

        /// <summary>
        /// This method is to check the bill date is within the offer period
        /// </summary>
        /// <param name="start">Start date</param>
        /// <param name="end">End date</param>
        /// <param name="cartSegment">Cart details</param>
        /// <returns>True or false is returned</returns>
        private bool CheckValidPeriod(DateTimeOffset start, DateTimeOffset end, CartSegment cartSegment)
        {
            // Uses the bill date, so a bill dated on another day is checked against that day
            // rather than today.
            DateTime currentDate = cartSegment.BillDate.Date;

            // The check compares dates only and includes both end days. Both dates are converted
            // with the offset's own conversion.
            return (currentDate.Date >= start.ToLocalTime().Date) && (currentDate.Date <= end.ToLocalTime().Date);
        }

        /// <summary>
        /// This method is to check valid time
        /// </summary>
        /// <param name="startTime">Start Time</param>
        /// <param name="endTime">End time</param>
        /// <returns>True or false is returned</returns>
        private bool CheckValidTime(string startTime, string endTime)
        {
            // Accepts "HH:mm" or "HH:mm:ss"; missing seconds count as 0. A non-numeric part makes
            // Convert.ToInt32 throw, and the caller's handler deals with it.
            string[] startTimeSplit = startTime?.Split(':');
            string[] endTimeSplit = endTime?.Split(':');

            if ((startTimeSplit != null && startTimeSplit.Length == 2 || startTimeSplit != null && startTimeSplit.Length == 3) && ((endTimeSplit != null && endTimeSplit.Length == 3) || endTimeSplit?.Length == 2))
            {
                TimeSpan startTimeSpan = new TimeSpan(Convert.ToInt32(startTimeSplit[0], CultureInfo.InvariantCulture), Convert.ToInt32(startTimeSplit[1], CultureInfo.InvariantCulture), Convert.ToInt32(startTimeSplit != null && startTimeSplit.Length == 2 ? "00" : startTimeSplit[2], CultureInfo.InvariantCulture));
                TimeSpan endTimeSpan = new TimeSpan(Convert.ToInt32(endTimeSplit[0], CultureInfo.InvariantCulture), Convert.ToInt32(endTimeSplit[1], CultureInfo.InvariantCulture), Convert.ToInt32(endTimeSplit != null && endTimeSplit.Length == 2 ? "00" : endTimeSplit[2], CultureInfo.InvariantCulture));
                // The check uses the machine's current local time, not the bill date.
                TimeSpan currentTimeSpan = DateTime.Now.TimeOfDay;
                // Both ends are excluded: a 10:00 to 12:00 window matches 11:30 but not exactly
                // 10:00.
                return (currentTimeSpan > startTimeSpan && currentTimeSpan < endTimeSpan);
            }
            // A null or badly shaped time string fails the check, so the offer is treated as
            // outside its hours.
            return false;
        }

        /// <summary>
        /// This method is to check the bill day is one of the happy days
        /// </summary>
        /// <param name="days">Happy days</param>
        /// <param name="cartSegment">Cart details</param>
        /// <returns>True or false is returned</returns>
        private bool CheckHappyDays(IList<HappyDays> days, CartSegment cartSegment)
        {
            DayOfWeek currentDay = cartSegment.BillDate.DayOfWeek;
            // Day names are parsed into DayOfWeek ignoring case; an unknown name throws. The offer
            // matches if any listed day is the bill date's weekday.
            return days.Any(i => (DayOfWeek)Enum.Parse(typeof(DayOfWeek), i.Day, true) == currentDay);
        }

        /// <summary>
        /// This method checking valid customer offer checking
        /// </summary>
        /// <param name="offerCustomers">Offer Customers</param>
        /// <param name="customerId">Customer Id</param>
        /// <returns>True or false is returned</returns>
        private bool CheckCustomerOffer(List<OfferCustomers> offerCustomers, long customerId)
        {
            // Matches when the customer id appears in the offer's customer list.
            return offerCustomers.Any(i => i.CustomerId == customerId);
        }

        /// <summary>
        /// This method checking valid customer type offer checking
        /// </summary>
        /// <param name="offerCustomerTypes">Offer customer types</param>
        /// <param name="customerTypeCode">Customer type code</param>
        /// <returns>True or false is returned</returns>
        private bool CheckCustomerTypeOffer(List<OfferCustomerType> offerCustomerTypes, long customerTypeCode)
        {
            // Matches when the worked-out type code appears among the offer's customer types.
            return offerCustomerTypes.Any(i => i.CustomerTypeId == customerTypeCode);
        }

        /// <summary>
        /// This method checking valid customer category offer checking
        /// </summary>
        /// <param name="offerCustomerAttributes">Offer customer attributes</param>
        /// <param name="customerId">Customer Id</param>
        /// <param name="syncEngine">Configuration details</param>
        /// <returns>True or false is returned</returns>
        private bool CheckCustomerCategoryOffer(List<OfferCustomerAttributes> offerCustomerAttributes, long customerId, SyncEngine syncEngine)
        {
            CustomerRepositry customerRepositry = new CustomerRepositry();
            // Started without cancellation. Reading Result below waits for the attributes to load.
            var customerAttributes = customerRepositry.GetCustomerAttributesByCustIdAsync(customerId, syncEngine, System.Threading.CancellationToken.None);

            foreach (var item in offerCustomerAttributes)
            {
                // Returns true at the first offer attribute whose category type and category both
                // match one of the customer's attributes; otherwise false.
                if (customerAttributes.Result.Any(i => i.CategoryTypeId == item.CategoryTypeCode && i.CategoryId == item.CategoryId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method is to refresh item discount data
        /// </summary>
        ///<param name="product">Product details</param>
        private void ItemDiscountReset(Product product)
        {
            // With OfferStreamDiscountOption on, a manual item discount stays alongside the
            // special offer. Otherwise it is cleared.
            if (!AppSettings.WebReporter.ConfigurationFactory.OfferStreamDiscountOption)
            {
                product.ItemDiscountAmount = 0;
                product.ItemDiscountPercentage = 0;
            }
        }
    }
}
