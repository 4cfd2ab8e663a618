/*
 * Declares one page of location results with its paging counters. T must implement ILocation, so
 * every entry in Locations exposes the ILocation members.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILocationDetails<T> where T : ILocation
    {
        List<T> Locations { get; set; }
        int Count { get; set; }
        int TotalRecords { get; set; }
        int CurrentPage { get; set; }
        int PerPage { get; set; }
        int TotalPages { get; set; }
        bool HasMorePage { get; set; }
    }
}
