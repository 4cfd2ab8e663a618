/*
 * Declares settable sync configuration that is generic over an API resource type T and a table
 * type U, each constrained to its sync interface. It holds one T, a list of U, and int
 * TimeDifference and FetchLimit values.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISyncMeta<T,U>
        where T : IApiResourceSync
        where U : ITablesSync
    {    
        string DatabaseName { get; set; }
        string BaseUrlExtension { get; set; }
        int TimeDifference { get; set; }
        bool IsUTCDateToPost { get; set; }
        int FetchLimit { get; set; }
        string SyncTSAttribute { get; set; }
        string ApiEndpointAttribute { get; set; }
        T ApiResourceSync { get; set; }
        List<U> TablesSync { get; set; }
    }
}
