using OAuthLib.Evdeza.Accounts.Entity;
using OAuthLib.Evdeza.Accounts.Models;
using System;

namespace OAuthLib.Evdeza.Accounts.Callback
{
    /// <summary>
    /// The host app implements this to receive token results and photo events.
    /// </summary>
    public interface IZTokenCallback : IZPhotoCallback

    {
        /// <summary>
        /// Expecting a Loading Indicator to be shown again for the App.
        /// </summary>
        void LoadingIndicatorAllowed();
        /// <summary>
        /// The native App should be brought in to foreground.
        /// </summary>
        void ActivateApp();
        /// <summary>
        /// Access token being received to the user
        /// </summary>
        /// <param name="AccessToken">The access token being sent.</param>
        /// <param name="userData">The user object from which you can request for the correct auth token.</param>
        void TokenFetchComplete(ZToken AccessToken, UserData userData);
        /// <summary>
        /// Event raised when accesstoken is not received.
        /// </summary>
        /// <param name="errorCode">Error Code that is less user freindly</param>
        /// <param name="ex">Exception that caused the token fetch failure.</param>
        void TokenFetchFailed(ZErrorCodes errorCode, Exception ex);
    }
}
