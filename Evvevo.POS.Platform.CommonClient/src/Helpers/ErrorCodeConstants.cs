using Evvevo.POS.Core.Exceptions;

namespace Evvevo.POS.Platform.CommonClient
{
    /// <summary>
    /// Error codes the client's sync and start-up steps log their failures under.
    /// </summary>
    public static class ErrorCodeConstants
    {
        /// <summary>
        /// Help link given with failures of reading or parsing the client's data.
        /// </summary>
        public const string Parser = "Parser";

        public const ErrorCode SyncProcessError = ErrorCode.CL_SyncProcessError;
        public const ErrorCode InitializerFullSyncError = ErrorCode.CL_InitializeProcessError;
        public const ErrorCode IssueInLoadingSalesView = ErrorCode.CL_LoadSalesViewProcessError;
        public const ErrorCode LoadBillSeriesInNetworkOfflineFalied = ErrorCode.CL_InternetConnectivityProcessError;
        public const ErrorCode MissingFileInAssets = ErrorCode.CL_LoadSyncMetaError;
        public const ErrorCode ShortcutDataLoadFailed = ErrorCode.CL_ShortcutProcessError;
        public const ErrorCode UnableToFetchPrinters = ErrorCode.CL_GetPrintersError;
        public const ErrorCode VersionCheckFailed = ErrorCode.CL_CheckVersionError;
        public const ErrorCode VersionUpdateFailed = ErrorCode.CL_VersionUpdateProcessError;
    }

    /// <summary>
    /// Texts the client adds to the exceptions it logs.
    /// </summary>
    public static class CommonClientExceptionConstants
    {
        public const string AdditionalDetail = "Evvevo.POS.Platform.CommonClient";
    }
}
