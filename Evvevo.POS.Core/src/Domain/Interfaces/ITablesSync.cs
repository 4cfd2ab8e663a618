/*
 * Declares a settable per-table sync entry: order, table and class names, endpoint, full and
 * incremental query text with their replacement-variable strings, and a primary key.
 * ShouldFetchData is a nullable bool, so callers must handle null as a third state.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ITablesSync
    {
        int OrderId { get; set; }
        string TableName { get; set; }
        string ClassName { get; set; }
        string ApiEndpoint { get; set; }
        string FullSyncQuery { get; set; }
        string FullSyncReplacementVariables { get; set; }
        string IncrementalSyncQuery { get; set; }
        string IncrementalSyncReplacementVariables { get; set; }
        string PrimaryKey { get; set; }
        bool? ShouldFetchData { get; set; }

    }
}
