using Xunit;

// The program keeps its settings (AppSettings, ConfigFileResolver) and database paths in static
// state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
