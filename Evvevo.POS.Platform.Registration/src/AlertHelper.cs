/*
 * Shows the login, registration and session dialogs through ShowWindowHelper, mostly pairing a
 * title and message from the Resources strings with an icon and a button set. Methods that return
 * DialogResult let the caller branch on the user's choice; the void ones only inform. A few attach
 * an optional help link by looking up an entry by key through GetHelpInfo, which reads the help
 * entries for the current app type from AppSettings. When no entry matches, the link and caption
 * fall back to empty strings. The class holds no state, so its methods can be called in any order.
 */
using System;
using System.Globalization;
using System.Linq;

using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Models;


using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Helpers;

using System.Windows;

namespace Evvevo.POS.Platform.Registration
{
    internal static class AlertHelper
    {
        #region Login Alert messages

        /// <summary>
        /// Warning title and icon with a single OK button; nothing is returned, so callers cannot
        /// tell how the dialog was closed.
        /// </summary>
        public static void ShowCountryMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.Country_Message, MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void ShowStateMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.State_Message, MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// Input errors use the Input_Error title and the error icon, while the country and state
        /// prompts above use the warning title and icon.
        /// </summary>
        public static void ValidEmailWarningMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Input_Error, Resources.ValidEmailWarningMessage, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void ValidmobileWarningMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Input_Error, Resources.ValidmobileWarningMessage, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void OTPVerifitionError()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.OTPVerifitionError, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// Same dialog as OTPVerifitionError, but the caller's text replaces the resource message
        /// and is passed through unchanged.
        /// </summary>
        public static void OTPVerifitionCustomError(string message)
        {
            ShowWindowHelper.ShowMessage(Resources.Error, message, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// Uses the generic Error title and the error icon with a fixed resource message, as does
        /// DemoModeRedirectError below.
        /// </summary>
        public static void AuthTokenFetchingError()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.AuthTokenFetchingError, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void DemoModeRedirectError()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.DemoModeRedirectError, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// The caller's text is appended directly after Local_Reg_Error with no separator, so any
        /// spacing between them must come from the resource string or the argument.
        /// </summary>
        public static void LocalRegisterationError(string messge)
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.Local_Reg_Error + messge, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true);
        }

        #endregion Login Alert messages

        #region Active Register Alert messages

        /// <summary>
        /// Goes through ShowCustomExcptionMessage instead of ShowMessage so that a help link can be
        /// attached. The link and caption come from the 'ActiveReigsterNotAvailWarning' help entry,
        /// or are empty strings when there is none, and ErrorCode.None is passed.
        /// </summary>
        public static void ActiveReigsterNotAvailWarning()
        {
            var helpInfo = GetHelpInfo("ActiveReigsterNotAvailWarning");

            ShowWindowHelper.ShowCustomExcptionMessage(Resources.Information, Resources.ActiveReigsterNotAvailWarning, MessageBoxImage.Warning, MessageBoxButton.OK,
                helpInfo?.HyperLink ?? string.Empty, helpInfo?.HelpLinkCaption ?? string.Empty, ErrorCode.None, false);
        }

        #endregion Active Register Alert messages

        #region Active session messages
        
        /// <summary>
        /// Yes/No dialog paired with the Select_Branch and Logout texts, in that order; the caller
        /// branches on the returned DialogResult.
        /// </summary>
        public static DialogResult BranchDeletedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Branch_Deleted_Header, Resources.Branch_Deleted_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Branch, Resources.Logout, "", false, true);
        }

        public static DialogResult BranchInactivatedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Branch_Inactivated_Header, Resources.Branch_Inactivated_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        /// <summary>
        /// UserInactivatedAlert and UserDeletedAlert share the Access_Denied title and message. The
        /// inactivated case pairs Yes/No with Try_Again and Logout, while the deleted case offers
        /// only OK, with the Logout text.
        /// </summary>
        public static DialogResult UserInactivatedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Access_Denied, Resources.Access_Denied_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        public static DialogResult UserDeletedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Access_Denied, Resources.Access_Denied_Msg, MessageBoxImage.Warning, MessageBoxButton.OK, Resources.Logout, "", "", false, true);
        }

        /// <summary>
        /// Pairs Initiate_Sync with Logout; BranchMappingChangedAlert below uses the same pair of
        /// texts.
        /// </summary>
        public static DialogResult PrimaryStockLocationChangedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Primaryloc_Changed_Header, Resources.Primaryloc_Changed_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Initiate_Sync, Resources.Logout, "", false, true);
        }

        /// <summary>
        /// The warehouse and branch-unavailable alerts follow the same pattern as the branch alert
        /// above: a warning icon and Yes/No with Try_Again and Logout.
        /// </summary>
        public static DialogResult WarehouseInactivatedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Warehouse_Inactivated_Header, Resources.Warehouse_Inactivated_Msg,
                MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        public static DialogResult BranchUnavailableAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Branch_Unavailable, Resources.Branch_Unavailable_Msg,
                MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        public static DialogResult AppPermissionRestrictionAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.POSAccess_RestrictionMsg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        /// <summary>
        /// Shows the same title, message, icon and texts as AppPermissionRestrictionAlert, so the
        /// user sees no difference between the two dialogs.
        /// </summary>
        public static DialogResult NativePOSAcessRestrictionAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.POSAccess_RestrictionMsg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        public static DialogResult BranchMappingChangedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Branch_Changed_Header, Resources.Branch_Changed_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Initiate_Sync, Resources.Logout, "", false, true);
        }

        public static DialogResult ActiveReigsterNotAvailWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Active_Register_is_unavailable, Resources.RegisterActiveDescription, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }


        /// <summary>
        /// registerName fills the format placeholder of RegisterAlreadyActiveWarningForThirdParty
        /// under the invariant culture; a null name formats as an empty string.
        /// </summary>
        public static DialogResult RegisterAlreadyActiveWarningForThirdParty(string registerName)
        {
            return ShowWindowHelper.ShowMessage(Resources.RegisterActiveHeader, string.Format(CultureInfo.InvariantCulture, Resources.RegisterAlreadyActiveWarningForThirdParty, registerName), MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        public static DialogResult RegisterUnavailableWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Register_Unavailable, Resources.Register_Unavailable_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Register_CTA, Resources.Logout, "", false, true);
        }

        public static DialogResult RegisterMappingRemovedForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Mapping_Removed, Resources.Mapping_Removed_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Register_CTA, Resources.Logout, "", false, true);
        }

        public static DialogResult RegisterInactivatedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Register_Inactivated_Header, Resources.Register_Inactivated_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Register, Resources.Logout, "", false, true);
        }

        public static DialogResult RegisterDeletedLoginWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Register_Deleted, Resources.Register_Deleted_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Register_CTA, Resources.Logout, "", false, true);
        }

        public static DialogResult CloseActiveSessionWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Close_Active_Session, Resources.Close_Active_Session_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        public static DialogResult CloseActiveRegisterWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Close_Active_Register_Header, Resources.Close_Active_Register_Msg, MessageBoxImage.Warning,  MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        /// <summary>
        /// Open_Register_CTA comes first here; ThirdPartyLicenseValidationFailure reuses it with a
        /// different title and body.
        /// </summary>
        public static DialogResult RegisterClosedWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Register_Closed, Resources.Register_Closed_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Open_Register_CTA, Resources.Logout, "", false, true);
        }

        /// <summary>
        /// Shows the same dialog as RegisterDeletedLoginWarningForThirdParty, with the same title,
        /// message and Select_Register_CTA and Logout texts.
        /// </summary>
        public static DialogResult RegisterDeletedWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Register_Deleted, Resources.Register_Deleted_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Select_Register_CTA, Resources.Logout, "", false, true);
        }

        /// <summary>
        /// Uses Retry rather than Try_Again as the first text beside Logout.
        /// </summary>
        public static DialogResult TrialExpiredWarningForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Trial_Expired, Resources.Trial_Expired_Msg, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Retry, Resources.Logout, "", false, true);
        }

        #endregion Active session messages

        #region Server connectivity messages

        /// <summary>
        /// Returns a DialogResult even though only OK is offered; the title is the generic
        /// Information text and the icon is a warning.
        /// </summary>
        public static DialogResult UnableToFindRegistartion()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.Register_Again, MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// A null processName falls back to the Initialization text as the dialog title; any other
        /// value, including an empty string, is used as given. Uses the
        /// 'UnableToConnectServerWarning' help entry, the same one as the method below, so both
        /// dialogs show the same link.
        /// </summary>
        public static void UnableToConnectServerViaLAN(string processName = null)
        {
            string name = processName == null ? Resources.Initialization : processName;
            var helpInfo = GetHelpInfo("UnableToConnectServerWarning");

            ShowWindowHelper.ShowCustomExcptionMessage(name, Resources.UnableToConnectSERVERViaLAN, MessageBoxImage.Error, MessageBoxButton.OK,
                helpInfo?.HyperLink ?? string.Empty, helpInfo?.HelpLinkCaption ?? string.Empty, ErrorCode.None, false);
        }

        /// <summary>
        /// Differs from UnableToConnectServerViaLAN only in its message resource; the title
        /// fallback and the help lookup work the same way.
        /// </summary>
        public static void UnableToConnectServerWarning(string processName = null)
        {
            string name = processName == null ? Resources.Initialization : processName;
            var helpInfo = GetHelpInfo("UnableToConnectServerWarning");

            ShowWindowHelper.ShowCustomExcptionMessage(name, Resources.UnableToConnectServerWarning, MessageBoxImage.Error, MessageBoxButton.OK,
                helpInfo?.HyperLink ?? string.Empty, helpInfo?.HelpLinkCaption ?? string.Empty, ErrorCode.None, false);
        }

        public static DialogResult WebReporterCompatibiltyAlert(string version)
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.GoBill_Min_Version, MessageBoxImage.Question, MessageBoxButton.OK, "", "", "", false, true);
        }

        #endregion Server connectivity messages

        #region Authentication messages

        /// <summary>
        /// userName and counterName are the first and second format arguments, formatted with the
        /// invariant culture. The dialog carries the link from the 'UserHasActiveSession' help
        /// entry when that entry is present.
        /// </summary>
        public static void UserActiveInAnotherSession(string userName, string counterName)
        {
            var helpInfo = GetHelpInfo("UserHasActiveSession");
            ShowWindowHelper.ShowCustomExcptionMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.UserActiveInAnotherSession, userName, counterName), MessageBoxImage.Information, MessageBoxButton.OK,
                helpInfo?.HyperLink ?? string.Empty, helpInfo?.HelpLinkCaption ?? string.Empty, ErrorCode.None, false);
        }

        /// <summary>
        /// The welcome text is formatted with the application name read from
        /// ConfigFileResolver.ConfigInfo at the moment of the call.
        /// </summary>
        public static void FirstLoginBeforeServerError()
        {
            ShowWindowHelper.ShowMessage(Resources.Welcome, string.Format(CultureInfo.InvariantCulture, Resources.First_login_before_server, ConfigFileResolver.ConfigInfo.AppName), MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void UserNameEmptyMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.UserNameEmptyMessage, MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void PasswordEmptyMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.PasswordEmptyMessage, MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// Pairs the Error title with the information icon.
        /// </summary>
        public static void EmptyLocationError()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.EmptyLocationError, MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void UnableToGetTokenMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Token_Key_Message, MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// Returns the OK/Cancel result, with Try_Again paired with the buttons. The overload that
        /// takes appType shows an OK-only message and returns nothing.
        /// </summary>
        public static DialogResult UnableToLoginMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Login_Failed, Resources.Unable_To_Login_Message, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Try_Again, "", "", false, true);
        }

        /// <summary>
        /// productName fills the message's format placeholder; only OK is offered, so the returned
        /// value does not reflect a choice between options.
        /// </summary>
        public static DialogResult RegistrationAutoShutDownMessage(string productName)
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.RegistrationAutoShutDownMessage, productName), MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// Uses Register_Closed_Msg as the title and Register_Inactive_Info as the body, with the
        /// Open_Register_CTA and Logout texts.
        /// </summary>
        public static DialogResult ThirdPartyLicenseValidationFailure()
        {
            return ShowWindowHelper.ShowMessage(Resources.Register_Closed_Msg, Resources.Register_Inactive_Info, MessageBoxImage.Information, MessageBoxButton.YesNo, Resources.Open_Register_CTA, Resources.Logout, "", false, true);
        }

        /// <summary>
        /// Builds the message by concatenation: a space goes between Unable_Login and appType, but
        /// none between appType and Login_Try_Again, so that resource must supply its own leading
        /// space.
        /// </summary>
        public static void UnableToLoginMessage(string appType)
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Unable_Login + " " + appType + Resources.Login_Try_Again, MessageBoxImage.Warning, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void UserCredentialsMismatch()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Login_User_Info, MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// uname is the only format argument, applied under the invariant culture; Yes/No is paired
        /// with Try_Again and Logout.
        /// </summary>
        public static DialogResult SessionAlreayExist(string uname)
        {
            return ShowWindowHelper.ShowMessage(Resources.Session_Exists, string.Format(CultureInfo.InvariantCulture, Resources.Session_Exists_Msg, uname), MessageBoxImage.Information, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }

        public static void UnauthorisedAccessMessage()
        {
            // Only OK is offered, with the Logout text, and nothing is returned to the caller.
            ShowWindowHelper.ShowMessage(Resources.Unauthorized_Header, Resources.Unauthorized_Content, MessageBoxImage.Warning, MessageBoxButton.OK, Resources.Logout, "", "", false, true);
        }

        #endregion Authentication messages
        
        /// <summary>
        /// Finds the help entry for the current app type by an exact, case-sensitive key match;
        /// with duplicate keys the first entry in order wins. Returns null when HelpInfos() yields
        /// null or no key matches, so every caller here guards the result with ?. and ??
        /// string.Empty.
        /// </summary>
        public static HelpInfo GetHelpInfo(string key)
        {
            return AppSettings.WebReporter.AppType.HelpInfos()?.Where(i => i.Key == key)?.FirstOrDefault();
        }

        public static void RegisterLocationNotMapped()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.UserLocationNotMappedWithRegister, MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// Writes the date as a two-digit day, a two-digit month and a four-digit year joined by
        /// hyphens under the invariant culture, so the format does not follow the machine's locale;
        /// the time of day is dropped.
        /// </summary>
        public static void ServerDateValidation(DateTime dateTime)
        {
            ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.ServerDate_Validation, dateTime.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture)), MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void MinimumVersionRequiredMessage()
        {
            // Starts empty, so a failed version read leads to the default message below.
            string displayVersion = string.Empty;
            try
            {
                displayVersion = AppSettings.WebReporter.CurrentBaseProduct.GetDisplayVersion();
            }
            catch (Exception systemException)
            {
                // The exception is wrapped with ErrorCode.DisplayVersionNotPresent, logged and not
                // rethrown, so a failed version read still ends in a dialog.
                var error = ExceptionHandler.Exception(systemException, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.DisplayVersionNotPresent);
                Log.Error(error, System.Reflection.MethodBase.GetCurrentMethod());
            }
            // A null or empty version, whether returned by the read or left over after an
            // exception, selects the default message without a version.
            if (!string.IsNullOrEmpty(displayVersion))
            {
                ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.MinimumVersionValidationMessage, displayVersion), MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
            }
            else
            {
                ShowWindowHelper.ShowMessage(Resources.Information, Resources.MinimumVersionValidationDefaultMessage, MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
            }
        }

        public static void SessionDetailsNotAvailable()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SessionDetailsNotAvailable, MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void ErrorWhileGettingDeviceId()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.ErrorInGettingDeviceId, MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// The text is written inline rather than taken from Resources, so it does not follow
        /// resource localization; the five-character limit it states is not checked here.
        /// </summary>
        public static void EnterValidCounterName()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, "Please enter a valid counter name. " + Environment.NewLine + " Note: Counter name should be less than or equal to 5 characters", MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        public static void UnableToCreateRegister()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Create_Register_Error, MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }
        public static void PracticeDataCleanUpMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.PracticeDataCleanUpMessage, MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, true);
        }

        /// <summary>
        /// Returns the OK/Cancel result, with Logout paired with the buttons under the
        /// Logout_Header title.
        /// </summary>
        public static DialogResult LogoutConfirmation()
        {
            return ShowWindowHelper.ShowMessage(Resources.Logout_Header, Resources.Logout_Confirmation, MessageBoxImage.Warning, MessageBoxButton.OKCancel, Resources.Logout, "", "", false, true);
        }

        /// <summary>
        /// Reuses the UnableToConnectServerWarning message under the server-date title and returns
        /// the OK/Cancel result to the caller.
        /// </summary>
        public static DialogResult ServerDateValidation_UnableToConnect()
        {
            return ShowWindowHelper.ShowMessage(Resources.Server_Date_Validation_title, Resources.UnableToConnectServerWarning, MessageBoxImage.Information, MessageBoxButton.OKCancel, "", "", "", false, true);
        }
        /// <summary>
        /// configDays is formatted with the current culture, because no format provider is given.
        /// The last argument is false, whereas every other ShowMessage call here passes true.
        /// </summary>
        public static void PendingOfflinePurchaseTransactions(long configDays)
        {
                ShowWindowHelper.ShowMessage(Resources.Pending_offline_transactions, string.Format(Resources.Pending_offline_transactions_message, configDays), MessageBoxImage.Information, MessageBoxButton.OK, "", "", "", false, false);
        }
        /// <summary>
        /// Shares the UnauthorizedAccess title and the Try_Again and Logout texts with the access
        /// restriction alerts, but uses its own message.
        /// </summary>
        public static DialogResult RegisterMappingRestrictionAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.RegisterMappingRestrictionAlert, MessageBoxImage.Warning, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Logout, "", false, true);
        }



    }
}
