using OAuthLib.Evdeza.Accounts.Models;
using System;

namespace OAuthLib.Evdeza.Accounts.Callback
{
    /// <summary>
    /// Exactly one of these reports the result of a logout.
    /// </summary>
    public interface IZLogoutCallback
    {
        /// <summary>
        /// Event raised when logout succeeds.
        /// </summary>
        void LogoutSuccess();
        /// <summary>
        /// Event raised when logout fails.
        /// </summary>
        /// <param name="errorCode">Error Code that is less user freindly</param>
        /// <param name="ex">Exception that caused the logout failure.</param>
        void LogoutFailed(ZErrorCodes errorCode, Exception ex);
    }
}
