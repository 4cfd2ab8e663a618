/*
 * Shows the sync engine's dialogs through ShowWindowHelper, pairing localized titles and texts
 * from Resources with an icon and a button set. The failure dialogs return the user's
 * DialogResult, and the help-linked warnings fetch a link and caption by key through GetHelpInfo.
 * UnableToConnectServer uses the live-stock setting to pick between the LAN warning and the
 * general server warning.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.Platform.SyncEngine
{
    internal static class AlertHelper
    {
        public static void FullSyncException()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.FullSyncException, MessageBoxImage.Hand, MessageBoxButton.OK);
        }

        /// <summary>
        /// Returns the DialogResult of an OK-only information dialog, and the trailing flags go to
        /// ShowMessage unchanged.
        /// </summary>
        public static DialogResult IncrementalSyncSuccess()
        {
            return ShowWindowHelper.ShowMessage(Resources.Incremental_Sync, Resources.IncrementalSyncSuccess, MessageBoxImage.Asterisk, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true, true);
        }

        public static DialogResult IncrementalSyncFailure()
        {
            // The YesNo buttons get the Retry and Cancel captions, and callers compare the result
            // with DialogResult.Yes.
            return ShowWindowHelper.ShowMessage(Resources.Sync_Failed_Header, Resources.Sync_Failed_Content, MessageBoxImage.Hand, MessageBoxButton.YesNo, Resources.Retry, Resources.Cancel);
        }

        /// <summary>
        /// This is the same Retry/Cancel dialog as IncrementalSyncFailure, except that the body
        /// text comes from the caller.
        /// </summary>
        public static DialogResult IncrementalSyncFailureCustomMessage(string message)
        {
            return ShowWindowHelper.ShowMessage(Resources.Sync_Failed_Header, message, MessageBoxImage.Hand, MessageBoxButton.YesNo, Resources.Retry, Resources.Cancel);
        }
        public static void InternetError()
        {
            ShowWindowHelper.ShowMessage(Resources.NoInternet, Resources.Network_Error, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        public static void ExpiryAlert(string message)
        {
            // The help link and caption fall back to empty strings when no HelpInfo has the
            // LicenceExpireHelp key, and the lookup runs once for each of them.
            ShowWindowHelper.ShowCustomExcptionMessage(Resources.Warning, message, MessageBoxImage.Exclamation, MessageBoxButton.OK, GetHelpInfo("LicenceExpireHelp")?.HyperLink ?? string.Empty, GetHelpInfo("LicenceExpireHelp")?.HelpLinkCaption ?? string.Empty, default(Evvevo.POS.Core.Exceptions.ErrorCode), false);
        }

        /// <summary>
        /// Uses the LAN wording when live stock is enabled and the general server warning
        /// otherwise, with processName as the title in both cases.
        /// </summary>
        public static void UnableToConnectServer(string processName)
        {
            if (AppSettings.WebReporter.IsLiveStockEnabled)
            {
                UnableToConnectServerViaLAN(processName);
            }
            else
            {
                UnableToConnectServerWarning(processName);
            }
        }

        public static void UnableToConnectServerViaLAN(string processName = null)
        {
            // A null processName becomes the Initialization title.
            processName = processName ?? Resources.Initialization;

            ShowWindowHelper.ShowCustomExcptionMessage(processName, Resources.UnableToConnectSERVERViaLAN, MessageBoxImage.Hand, MessageBoxButton.OK, GetHelpInfo("UnableToConnectServerWarning")?.HyperLink ?? string.Empty, GetHelpInfo("UnableToConnectServerWarning")?.HelpLinkCaption ?? string.Empty, default(Evvevo.POS.Core.Exceptions.ErrorCode), false);
        }

        public static void UnableToConnectServerWarning(string processName = null)
        {
            processName = processName ?? Resources.Initialization;

            ShowWindowHelper.ShowCustomExcptionMessage(processName, Resources.UnableToConnectServerWarning, MessageBoxImage.Hand, MessageBoxButton.OK, GetHelpInfo("UnableToConnectServerWarning")?.HyperLink ?? string.Empty, GetHelpInfo("UnableToConnectServerWarning")?.HelpLinkCaption ?? string.Empty, default(Evvevo.POS.Core.Exceptions.ErrorCode), false);
        }

        public static HelpInfo GetHelpInfo(string key)
        {
            // Returns the first HelpInfo whose Key matches exactly, or null when none matches or
            // the app type has no help list; with duplicate keys the first one wins.
            return AppSettings.WebReporter.AppType.HelpInfos()?.Where(i => i.Key == key)?.FirstOrDefault();
        }
    }
}
