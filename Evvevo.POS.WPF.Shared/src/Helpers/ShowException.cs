using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using System.Windows;

namespace Evvevo.POS.WPF.Shared.Helpers
{
    /// <summary>
    /// Shows an InternalException to the user: its message (else that of the exception inside),
    /// help link and error code.
    /// </summary>
    public static class ShowException
    {
        /// <summary>
        /// exception.ShowError(): the same as ShowWindowHelper.ShowError(exception).
        /// </summary>
        public static void ShowError(this System.Exception exception)
        {
            ShowWindowHelper.ShowError(exception);
        }

        public static void ShowError(InternalException internalException, string titleMessage = null)
        {
            if (internalException == null)
            {
                return;
            }
            string message = string.IsNullOrEmpty(internalException.Message) ? internalException.InnerException?.Message : internalException.Message;
            ShowWindowHelper.ShowCustomExcptionMessage(string.IsNullOrEmpty(titleMessage) ? Resources.WPF_Shared_MessageBox_Title_Error : titleMessage, message,
                MessageBoxImage.Error, MessageBoxButton.OK, internalException.HelpLink, internalException.HelpLinkCaption, internalException.ExceptionErrorCode);
        }
    }
}
