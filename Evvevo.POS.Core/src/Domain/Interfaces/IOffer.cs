/*
 * Declares an offer with its conditions, issues, validity windows and customer targeting. Ten
 * generic parameters let implementations pick the concrete classes for each list. Each Is-Active
 * flag sits beside the list or count it governs.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Every type parameter is bound to its own interface, so each list keeps the members that its
    /// offer evaluation code reads.
    /// </summary>
    public interface IOffer<U, V, P, D, H, S, I, C, T, A>
        where U : IOfferCondition
        where V : IOfferIssue
        where P : IPeriod
        where D : IHappyDays
        where H : IHappyHours
        where S : ISubCondition
        where I : ISubIssue
        where C : IOfferCustomers
        where T : IOfferCustomerType
        where A : IOfferCustomerAttributes
    {
        string OfferName { get; set; }
        int OfferId { get; set; }
        string OfferFamily { get; set; }
        string FamilyId { get; set; }
        bool GetNotification { get; set; }
        bool AllowMultipleOption { get; set; }
        bool OfferStatus { get; set; }

        List<U> Conditions { get; set; }
        List<V> Issues { get; set; }

        /// <summary>
        /// PeriodIsActive, HappyDaysIsActive and HappyHoursIsActive pair with the Period, HappyDays
        /// and HappyHours lists below.
        /// </summary>
        bool PeriodIsActive { get; set; }
        bool HappyDaysIsActive { get; set; }
        bool HappyHoursIsActive { get; set; }
        /// <summary>
        /// The Nth-customer counts are ints, each with its own active flag.
        /// </summary>
        bool FirstNthCustomerIsActive { get; set; }
        int FirstNthCustomer { get; set; }
        bool EveryNthCustomerIsActive { get; set; }
        int EveryNthCustomer { get; set; }

        List<P> Period { get; set; }
        List<D> HappyDays { get; set; }
        List<H> HappyHours { get; set; }
        List<S> SubConditions { get; set; }
        List<I> SubIssues { get; set; }

        long SyncTS { get; set; }
        bool IsBillOffer { get; set; }
        bool CheckStatus { get; set; }
        /// <summary>
        /// IsOfferOnCustomer, IsOfferGlobal and IsCustomerCategoryOffer sit beside the
        /// OfferCustomers, OfferCustomerType and CustomerAttributes lists.
        /// </summary>
        bool IsOfferOnCustomer { get; set; }

        List<C> OfferCustomers { get; set; }
        List<T> OfferCustomerType { get; set; }
        bool IsOfferGlobal { get; set; }
        /// <summary>
        /// UIOfferType has only a getter, so implementations supply the text.
        /// </summary>
        string UIOfferType { get; }

        bool IsCustomerCategoryOffer { get; set; }
        List<A> CustomerAttributes { get; set; }
    }
}
