/*
 * Shows the software-update dialogs through ShowWindowHelper. Each method pairs a title and
 * message from the localized Resources with an icon and a button set. The methods that return
 * DialogResult let the caller act on the user's choice, while the void methods only display the
 * dialog.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.WPF.Shared.Helpers;
using System;
using System.Globalization;
using System.Windows;

namespace Evvevo.POS.Platform.Menus.Alert
{
    public static class AlertHelper
    {
        /// <summary>
        /// Passes the same title, text and flags as VersionUpdateConfirmation but offers only an OK
        /// button and discards the dialog result, so the caller learns nothing from the user's
        /// response.
        /// </summary>
        public static void VersionUpdateBeforeNotification()
        {
            ShowWindowHelper.ShowMessage(Resources.Updated_Successfully, Resources.Updated_Successfully_Msg,
                    MessageBoxImage.Asterisk, MessageBoxButton.OK,
                    Resources.Restart, "", "",
                    false, true, true, false, false);
            return;
        }
        public static DialogResult VersionUpdateConfirmation()
        {
            return ShowWindowHelper.ShowMessage(Resources.Updated_Successfully, Resources.Updated_Successfully_Msg,
                    MessageBoxImage.Asterisk, MessageBoxButton.OKCancel,
                    Resources.Restart, "", "",
                    false, true, true, false, false);
        }

        /// <summary>
        /// Unlike the two methods above, this passes no custom button label, and its last flag
        /// argument is true instead of false.
        /// </summary>
        public static DialogResult AlreadyVersionUpdateConfirmation()
        {
            return ShowWindowHelper.ShowMessage(Resources.Already_Updated, Resources.Already_Updated_Msg,
                    MessageBoxImage.Asterisk, MessageBoxButton.OK,
                    "", "", "",
                    false, true, true, false, true);

        }

        /// <summary>
        /// The version string is formatted into the New_Version_Upgrade template with the invariant
        /// culture, and the OK/Cancel result goes back to the caller.
        /// </summary>
        public static DialogResult NewVersionAvailable(string version)
        {
            return ShowWindowHelper.ShowMessage(Resources.Update_Available, String.Format(CultureInfo.InvariantCulture, Resources.New_Version_Upgrade,
                                        version), MessageBoxImage.Asterisk, MessageBoxButton.OKCancel,
                                        Resources.Update, "", "", false, true, false, false, true);
        }

        /// <summary>
        /// Goes through ShowCustomExcptionMessage instead of ShowMessage, with a warning icon and
        /// an OK button.
        /// </summary>
        public static void DownloadLatestVersionInOfflineMode()
        {
            ShowWindowHelper.ShowCustomExcptionMessage(Resources.Warning, Resources.DownloadLatestVersionInOfflineMode,
              image: MessageBoxImage.Warning, button: MessageBoxButton.OK);
            return;
        }
    }
}
