/*
 * Subclasses SettingsProcessor with overrides that use a SyncEngine to await base reads and writes
 * of print profile settings, application properties and user UI configuration, returning each
 * result unchanged. One member hides its base method with new instead of overriding it, so which
 * method runs depends on the reference type used.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess.Settings;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class SettingsProcessorAccess : SettingsProcessor
    {
        /// <summary>
        /// This overload reads print profile settings from a supplied list of PrintProfileDetail
        /// items; the overload further down without that list leaves the source to the base.
        /// </summary>
        public override async Task<OperationResult<PrintProfileSettings>> ReadPrintProfileSettingsAsync(List<PrintProfileDetail> printProfileItems, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.ReadPrintProfileSettingsAsync(printProfileItems, syncEngine, token);
        }

        public override async Task<OperationResult<bool>> WritePrintProfileSettingsAsync(PrintProfileSettings printProfileSettings, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.WritePrintProfileSettingsAsync(printProfileSettings, syncEngine, token);
        }

        public override async Task<OperationResult<ApplicationProperties>> ReadApplicationPropertiesAsync(SyncEngine syncEngine, CancellationToken token)
        {
            return await base.ReadApplicationPropertiesAsync(syncEngine, token);
        }

        public override async Task<OperationResult<bool>> WriteApplicationPropertiesAsync(ApplicationProperties applicationProperties, SyncEngine syncEngine, CancellationToken token)
        {
            return await base.WriteApplicationPropertiesAsync(applicationProperties, syncEngine, token);
        }

        public override async Task<OperationResult<UserUIConfiguration>> ReadUserUIConfigurationAsync(SyncEngine syncEngine, CancellationToken token)
        {
            return await base.ReadUserUIConfigurationAsync(syncEngine, token);
        }

        /// <summary>
        /// Unlike the other two writers, it takes no configuration object, so the base alone
        /// decides what gets written.
        /// </summary>
        public override async Task<OperationResult<bool>> WriteUserUIConfigurationAsync(SyncEngine syncEngine, CancellationToken token)
        {
            return await base.WriteUserUIConfigurationAsync(syncEngine, token);
        }

        /// <summary>
        /// Declared new rather than override. A call through a SettingsProcessor reference runs the
        /// base method directly and skips this one. A call through a SettingsProcessorAccess
        /// reference runs this one, which then calls the base anyway.
        /// </summary>
        public new async Task<OperationResult<bool>> DeleteUserUIConfigurationsTable(SyncEngine syncEngine, CancellationToken token)
        {
            return await base.DeleteUserUIConfigurationsTable(syncEngine, token);
        }

        public override async Task<OperationResult<PrintProfileSettings>> ReadPrintProfileSettingsAsync(SyncEngine syncEngine, CancellationToken token)
        {
            return await base.ReadPrintProfileSettingsAsync(syncEngine, token);
        }
    }
}
