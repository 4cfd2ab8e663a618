/*
 * Intermediate and result shapes for offer evaluation, none of them mapped to JSON. The
 * product-level groups pair a Product with a quantity, amount, serial number, its Offer and an
 * AllowSpanCount. MultipleOffersResult narrows the offer list of MultipleOffers to one Offer, and
 * NextProductListResult repeats NextProductList, with both results adding a DontApply flag.
 * BillOfferResult holds two bill discounts, a regular one and a scheme one, each with its own
 * DiscountMode and offer code. OfferResult collects products, notifications, automatic products,
 * multiple-offer choices, offers to confirm and the same two discount triples.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Domain.Models;
using System.Collections.Generic;

namespace Evvevo.POS.CoreHelper
{
    public class OfferProductConditionGroup
    {
        public Product Product { get; set; }
        public double Qty { get; set; }
        public double Amount { get; set; }
        public int Slno { get; set; }
        public Offer Offer { get; set; }
        public OfferOn OfferOn { get; set; }
        public double AllowSpanCount { get; set; }
        /// <summary>
        /// TotalVolume exists only on the condition group, not on OfferProductIssueGroup.
        /// </summary>
        public double TotalVolume { get; set; }

    }

    public class OfferSatisfyList
    {
        public Offer Offer { get; set; }
        public double AllowSpanCount { get; set; }
        public OfferOn OfferOn { get; set; }
    }

    public class MultipleOffers
    {
        public Product Product { get; set; }
        public List<Offer> OfferList { get; set; }
        public MultipleOffertype MultipleOffertype { get; set; }

    }

    public class MultipleOffersResult
    {
        public Product Product { get; set; }
        public Offer Offer { get; set; }
        public MultipleOffertype MultipleOffertype { get; set; }
        public bool DontApply { get; set; }
    }

    public class NextProductList
    {
        public long ItemId { get; set; }
        public double Quantity { get; set; }
        public Offer Offer { get; set; }
    }

    public class NextProductListResult
    {
        public long ItemId { get; set; }
        public double Quantity { get; set; }
        public Offer Offer { get; set; }
        public bool DontApply { get; set; }
    }

    public class NotificationOffers
    {
        public Offer Offer { get; set; }
        public NotificationOfferType NotificationOfferType { get; set; }
    }

    public class BillOfferResult
    {
        public double BillDiscountAmount { get; set; }
        public DiscountMode DiscountMode { get; set; }
        public int OfferCode { get; set; }
        /// <summary>
        /// The scheme fields mirror the regular three and are held separately, so one result can
        /// carry both discounts at once.
        /// </summary>
        public double SchemeBillDiscountAmount { get; set; }
        public DiscountMode SchemeDiscountMode { get; set; }
        public int SchemeOfferCode { get; set; }
    }

    public class OfferProductIssueGroup
    {
        public Product Product { get; set; }
        public double Qty { get; set; }
        public double Amount { get; set; }
        public int Slno { get; set; }
        public Offer Offer { get; set; }
        public double AllowSpanCount { get; set; }
    }

    public class OfferResult
    {
        public IEnumerable<Product> ProductList { get; set; }
        public IEnumerable<NotificationOffers> NotificationOffers { get; set; }
        /// <summary>
        /// Typed as NextProductList, so each entry gives an item id, a quantity and the offer it
        /// belongs to.
        /// </summary>
        public IEnumerable<NextProductList> AutoProductCodeList { get; set; }
        public double BillDiscountAmount { get; set; }
        public DiscountMode DiscountMode { get; set; }
        public List<MultipleOffers> MultipleOfferList { get; set; }
        public List<Offer> ConfirmOffersList { get; set; }
        public int OfferCode { get; set; }
        public double SchemeBillDiscountAmount { get; set; }
        public DiscountMode SchemeDiscountMode { get; set; }
        public int SchemeOfferCode { get; set; }
    }
}
