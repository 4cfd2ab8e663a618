/*
 * How an offer condition compares: EqualTo, GreaterThanOrEqualTo or Range, valued 0 to 2.
 */
using System;

namespace Evvevo.POS.Core.Domain.Models
{
    public enum OfferCondition
    {
        EqualTo = 0,
        GreaterThanOrEqualTo = 1,
        Range = 2
    }
}
