using OAuthLib.Evdeza.Accounts.Entity;
using OAuthLib.Evdeza.Accounts.Models;

namespace OAuthLib.Evdeza.Accounts.Callback
{
    /// <summary>
    /// ProfilePicasync can raise and the only interface that is needed for the users photo.
    /// </summary>
    public interface IZPhotoCallback
    {
        /// <summary>
        /// raised upon profile picture download success.
        /// </summary>
        /// <param name="userData">The user data. whose photo is being downloaded.</param>
        void PhotoDownloadSuccess(UserData userData);
        /// <summary>
        /// Event raised when profile pic download fails
        /// </summary>
        void PhotoDownloadFailed(ZErrorCodes errorCode, string message);
    }
}
