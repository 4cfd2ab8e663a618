using Evvevo.POS.Core.Common;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    /// <summary>
    /// Product field values the sync engine writes into its stock and EAN validation SQL.
    /// </summary>
    public static class Constants
    {
        public const string ASSEMBLY = POSConstants.AssemblyPrepationStatus;
        public const string CHILD = POSConstants.Child;
        public const string OPEN_ITEM = "Open Item";
        public const string RATE_WITH_EMPTY_VALUE = "Rate with empty value";
        public const string SERVICE = POSConstants.ServiceProductType;
        public const string ACTIVE = POSConstants.ActiveStatus;
        public const string MATRIX = POSConstants.Matrix;
        public const string SYNC_TS_ATTRIBUTE = POSConstants.SyncTS;
    }

    /// <summary>
    /// Configuration TagIds the sync engine reads.
    /// </summary>
    public static class ConfigurationName
    {
        public const string BILL_SEQ = "BILL_SEQ";
        public const string DSZRITM = "DSZRITM";
    }
}
