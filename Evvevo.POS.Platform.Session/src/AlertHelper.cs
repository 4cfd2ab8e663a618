using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Helpers;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace Evvevo.POS.Platform.Session
{

    /// <summary>
    /// This class should have all platform alerts
    /// </summary>
    internal static class AlertHelper
    {

        /// <summary>
        /// Alerts for cashout less than the cash zero value
        /// </summary>
        /// <returns></returns>
        public static DialogResult ToCheckCashHandZeroValidationCreation()
        {
            // The configured currency is formatted into the resource text with the invariant
            // culture; the caller acts on Yes or No.
            return ShowWindowHelper.ShowMessage(Resources.Information, String.Format(CultureInfo.InvariantCulture, Resources.ToCheckCashHandZeroValidationCreation, ConfigFileResolver.ConfigInfo.Currency), MessageBoxImage.Warning, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// Session Close Error Message
        /// </summary>
        public static void SessionCloseErrorMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.SessionCloseErrorMessage, MessageBoxImage.Error);
        }

        /// <summary>
        /// Session Create Success Message
        /// </summary>
        /// <param name="settlement">true to show the settlement date message</param>
        public static void SessionCreateSuccessMessage(bool settlement, DateTime settlementDate)
        {
            // The settlement date is always printed as day/month/two-digit year, so 5 March 2024
            // shows as "05/03/24.", whatever the machine culture.
            ShowWindowHelper.ShowMessage(Resources.Success, settlement ? Resources.Session_Creation_Message_Settlement + settlementDate.ToString("dd/MM/yy", CultureInfo.InvariantCulture) + "."
                : Resources.SessionCreateSuccessMessage, MessageBoxImage.Information);
        }

        /// <summary>
        /// Invalid User Input
        /// </summary>
        public static void InvalidUserInput()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.InvalidUserInput, MessageBoxImage.Error);
        }

        /// <summary>
        /// Remove Customer Message
        /// </summary>
        public static void RemoveCustomerMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.RemoveCustomerMessage, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Warning for pending offline bills
        /// </summary>
        /// <returns></returns>
        public static DialogResult SessionWarningPendingOfflineBills()
        {
            // The OK button is relabelled with the save-transactions text; Cancel keeps its
            // default label.
            return ShowWindowHelper.ShowMessage(Resources.Save_offline_transactions_Header, Resources.SessionWarningPendingOfflineBills, MessageBoxImage.Information, MessageBoxButton.OKCancel, Resources.SaveTransactions);
        }

        /// <summary>
        /// Unsaved offline bills message
        /// </summary>
        /// <returns></returns>
        public static DialogResult UnsavedOfflineBills()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.Unsaved_Bill, MessageBoxImage.Information);
        }

        /// <summary>
        /// Alerts for cashout less than the cash zero value
        /// </summary>
        /// <returns></returns>
        public static DialogResult ToCheckCashHandZeroValidationClose()
        {
            // Same check as at session creation, but with the close-session wording; Yes or No
            // decides whether the close goes on.
            return ShowWindowHelper.ShowMessage(Resources.Information, String.Format(CultureInfo.InvariantCulture, Resources.ToCheckCashHandZeroValidationClose, ConfigFileResolver.ConfigInfo.Currency), MessageBoxImage.Warning, MessageBoxButton.YesNo);
        }

        /// <summary>
        /// Session Close Success Message
        /// </summary>
        public static void SessionCloseSuccessMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Success, Resources.SessionCloseSuccessMessage, MessageBoxImage.Information);
        }

        /// <summary>
        /// Printer configuration warning for export
        /// </summary>
        public static DialogResult ExportConfigEnableWarning(bool isConfigured = false)
        {
            // Only when isConfigured is true does the dialog offer Yes/No with a configure-now
            // button; otherwise it is a plain OK with no custom label.
            return ShowWindowHelper.ShowMessage(Resources.Configure_Printer, Resources.ExportConfigEnableWarning, MessageBoxImage.Information, isConfigured ? MessageBoxButton.YesNo : MessageBoxButton.OK, isConfigured ? Resources.Configure_Now : string.Empty);
        }

        /// <summary>
        /// Invalid Amount
        /// </summary>
        public static void InvalidAmount()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.InvalidAmount, MessageBoxImage.Information);
        }

        public static void RecallBillWarningToClear()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.RecallBillWarningToClear, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Warning once the session is already created and denominations are modified
        /// </summary>
        /// <returns></returns>
        public static DialogResult DenominationIsNotEmpty()
        {
            // OKCancel lets the caller abandon the change to denominations on an existing session.
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.DenominationIsNotEmpty, MessageBoxImage.Warning, MessageBoxButton.OKCancel);
        }

        /// <summary>
        /// No currency denominations been configured. Session create not allowed.
        /// </summary>
        internal static void NoDenominationMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Session_NoDenominations, MessageBoxImage.Information);
        }

        public static void NetworkError()
        {
            ShowWindowHelper.ShowMessage(Resources.NetworkError, Resources.UnableToConnectServerWarning, MessageBoxImage.Warning);
        }


        /// <summary>
        /// Alert shown when the user has no access permission,
        /// offering to try again or log out
        /// </summary>
        /// <returns>Dialog Result</returns>
        public static DialogResult AppPermissionRestrictionAlert()
        {
            // Yes is relabelled to try again and No to log out, so callers must read Yes as retry
            // and No as logout.
            return ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.POSAccess_RestrictionMsg, MessageBoxImage.Warning, MessageBoxButton.YesNo, primaryButtonLabelCustomText: Resources.Try_Again, secondaryButtonLabelCustomText: Resources.Logout);
        }
    }
}
