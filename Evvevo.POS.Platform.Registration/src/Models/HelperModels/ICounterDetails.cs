using Evvevo.POS.Core.Domain.Interfaces;
using System.Collections.Generic;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
    /// <summary>
    /// One page of registers with paging counters, as ILocationDetails is for locations.
    /// </summary>
    public interface ICounterDetails<T> where T : IRegister
    {
        List<T> Registers { get; set; }
        int Count { get; set; }
        int TotalRecords { get; set; }
        int CurrentPage { get; set; }
        int PerPage { get; set; }
        int TotalPages { get; set; }
        bool HasMorePage { get; set; }
    }
}
