/*
 * Declares an offer's validity period from FromDate to ToDate as DateTimeOffset values.
 */
using System;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IPeriod
    {
        int OfferId { get; set; }
        DateTimeOffset FromDate { get; set; }
        DateTimeOffset ToDate { get; set; }
        int Id { get; set; }
    }
}
