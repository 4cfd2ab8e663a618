/*
 * Shows the configuration screens' localized message boxes. Each method makes a single call to
 * ShowWindowHelper.ShowMessage, passing a title and message from Resources, an icon, a button set,
 * three label strings and two fixed flags. The methods share no state and can be called in any
 * order. Methods that ask the user something return the DialogResult so the caller can branch on
 * the choice, while notification methods discard it. Wording lives in Resources, and the formatted
 * messages insert caller arguments into resource format strings.
 */
using Evvevo.POS.Core.Properties;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Globalization;
using System.Windows;

namespace Evvevo.POS.Platform.Configurations
{
    static class AlertHelper
    {
        public static DialogResult LanguageChangeWarning(string language)
        {
            // The language name fills the placeholder in Resources.LanguageChangeWarning using the
            // current culture. The Yes/No buttons let the caller cancel the change by checking the
            // returned result.
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format(Resources.LanguageChangeWarning, language), MessageBoxImage.Asterisk, MessageBoxButton.YesNo, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void RecallBillWarningToClear()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.RecallBillWarningToClear, MessageBoxImage.Exclamation, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void InfoMessageToClearCartAndProceed()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.InfoMessageToClearCartAndProceed, MessageBoxImage.Exclamation, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }
        public static DialogResult ConfigurePrinterSettings()
        {
            // Resources.Configure_Now goes in the first label slot, next to the OKCancel buttons,
            // so the caller can tell from the result whether the user chose to configure.
            return ShowWindowHelper.ShowMessage(Resources.Warning, Resources.Configure_Printer_Settings, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.Configure_Now, string.Empty, string.Empty, false, true);
        }

        public static void PostPoleDisplayConfigurationSuccess()
        {
            // The title reuses Resources.WeighingScaleSuccess, and only the body text is specific
            // to the pole display.
            ShowWindowHelper.ShowMessage(Resources.WeighingScaleSuccess, Resources.PoleDisplaySuccessMessage, MessageBoxImage.Asterisk, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void PostConfigurationFailed()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.Config_Post_Error, MessageBoxImage.Hand, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static DialogResult PheripheralErrorNotification(string peripheralsApplicationName, string startupPath, string peripheralsInstallationPath)
        {
            // The three arguments fill the format string in the order name, startup path,
            // installation path, formatted with the invariant culture. The only button offered is
            // OK.
            return ShowWindowHelper.ShowMessage(Resources.Information, string.Format (CultureInfo.InvariantCulture, Resources.PeripheralsErrorMessage, peripheralsApplicationName, startupPath, peripheralsInstallationPath), MessageBoxImage.Question, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void UnAssignedPort()
        {
            // This method and the other UnAssigned methods share the WeighingScaleMandatoryMessage
            // title, and each reports one setting that has no value.
            ShowWindowHelper.ShowMessage(Resources.WeighingScaleMandatoryMessage, Resources.UnAssignedPort, MessageBoxImage.Exclamation, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void UnAssignedBaud()
        {
            ShowWindowHelper.ShowMessage(Resources.WeighingScaleMandatoryMessage, Resources.UnAssignedBaud, MessageBoxImage.Exclamation, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void NoReprintItem()
        {
            ShowWindowHelper.ShowMessage(Resources.NoTransactionFound, Resources.NoReprintItem, MessageBoxImage.Exclamation, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static DialogResult PrintPreviewConfigEnableWarning(bool isConfigured = false, string content = "")
        {
            // The text is built by concatenation rather than formatting. For example, content
            // "sales" gives the Print_Preview_Transaction text followed by "sales receipts". The
            // default empty content gives that text followed by " receipts". When isConfigured is
            // true, the user gets OK/Cancel with a Set_Profile label. Otherwise only OK appears,
            // with no label.
            return ShowWindowHelper.ShowMessage(Resources.Select_Print_Profile_Header, Resources.Print_Preview_Transaction + content + " receipts", MessageBoxImage.Asterisk, isConfigured ? MessageBoxButton.OKCancel : MessageBoxButton.OK, isConfigured ? Resources.Set_Profile : string.Empty, string.Empty, string.Empty, false, true);
        }

        public static DialogResult ExportConfigEnableWarning(bool isConfigured = false)
        {
            // This follows the same isConfigured switch as the print preview warning, but uses
            // Configure_Now as the extra label.
            return ShowWindowHelper.ShowMessage(Resources.Configure_Printer, Resources.ExportConfigEnableWarning, MessageBoxImage.Asterisk, isConfigured ? MessageBoxButton.OKCancel : MessageBoxButton.OK, isConfigured ? Resources.Configure_Now : string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void UnAssignedStart()
        {
            ShowWindowHelper.ShowMessage(Resources.WeighingScaleMandatoryMessage, Resources.UnAssignedStart, MessageBoxImage.Exclamation, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void UnAssignedLength()
        {
            ShowWindowHelper.ShowMessage(Resources.WeighingScaleMandatoryMessage, Resources.UnAssignedLength, MessageBoxImage.Exclamation, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void PostConfigurationSuccess()
        {
            ShowWindowHelper.ShowMessage(Resources.WeighingScaleSuccess, Resources.WeighingScaleSuccessMessage, MessageBoxImage.Asterisk, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }

        public static DialogResult PrinterConfigEnableWarning(bool isConfigured = false)
        {
            // When isConfigured is false, only OK is shown and the label slot stays empty, so the
            // result cannot signal a request to configure.
            return ShowWindowHelper.ShowMessage(Resources.Configure_Printer, Resources.PrinterConfigEnableWarning, MessageBoxImage.Asterisk, isConfigured ? MessageBoxButton.OKCancel : MessageBoxButton.OK, isConfigured ? Resources.Configure_Now : string.Empty, string.Empty, string.Empty, false, true);
        }

        public static void CashDrawerConfigurationSuccess()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.CashDrawerConfigurationSuccess, MessageBoxImage.Asterisk, MessageBoxButton.OK, string.Empty, string.Empty, string.Empty, false, true);
        }
    }
}
