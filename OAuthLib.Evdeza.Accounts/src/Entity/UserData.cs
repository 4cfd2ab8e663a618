/*
 * Represents one signed-in account: its profile fields, cached photo bytes and decoded image, plus
 * operations that reach the accounts server through the inherited AccountsHandler helpers. Token
 * errors are logged and folded into a returned ZToken rather than thrown. Logout revokes the
 * refresh token, then removes the account from the local database held by the ZOAuthKit singleton,
 * and clears the current user if it was this account. UserDataTable is the SQLite row form;
 * GetUserDataTable and GetUserData convert between the two, carrying the photo bytes both ways.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using OAuthLib.Evdeza.Accounts.Callback;
using OAuthLib.Evdeza.Accounts.Models;
using OAuthLib.Evdeza.Accounts.Util;
using SQLite;

namespace OAuthLib.Evdeza.Accounts.Entity
{
    public class UserData : AccountsHandler
    {
        #region Member Variables
        public String Email { get; private set; }
        public String Location { get; private set; }
        public String DisplayName { get; private set; }
        public String Scopes { get; private set; }
        public String AccountsBaseURL { get; private set; }
        public BitmapImage UserImage { get; private set; }
        public byte[] PhotoArray { get; internal set; }
        internal String IsSelected { get; set; } = "Collapsed";
        #endregion

        #region Constructor
        /// <summary>
        /// Zuid is not declared in this class, so it is set on AccountsHandler; photo and selection
        /// take their defaults when an account is rebuilt from a database row.
        /// </summary>
        internal UserData(String zuid, String email, String displayName, String location, String currScopes, String accountsBaseURL, byte[] photo = null, String isSelected = "Collapsed")
        {
            Email = email;
            DisplayName = displayName;
            Location = location;
            Scopes = currScopes;
            AccountsBaseURL = accountsBaseURL;
            PhotoArray = photo;
            IsSelected = isSelected;
            Zuid = zuid;
        }
        #endregion

        #region Token Management 

        public async Task<ZToken> GetTokenAsync()
        {
            try
            {
                // GetZToken recomputes ExpiresIn from the current clock before returning; on
                // failure the message is mapped to an error code and returned inside a ZToken, so
                // callers check Status rather than catching.
                return (await GetOAuthTokenAsync(this).ConfigureAwait(false)).GetZToken();
            }
            catch (Exception ex)
            {
                LoggerUtil.LogException(ex, Zuid);
                LoggerUtil.GetInstance().LogExceptionToFile(ex, Zuid);
                return new ZToken(ZErrorUtil.GetErrorCode(ex.Message), ex);
            }
        }

        #endregion
        #region User Mgmt
        public async Task GetProfilePicAsync(IZPhotoCallback photoCallback, String accessToken = null)
        {
            try
            {
                // Cached bytes skip the network: the bitmap is decoded at most once and the
                // success callback fires straight away.
                if (PhotoArray != null)
                {
                    //if this is already available just callback.
                    SetUserImageAsync();
                    photoCallback.PhotoDownloadSuccess(this);
                    return;
                }
                //if no photo try downloading it.
                if (accessToken == null)
                    accessToken = (await GetOAuthTokenAsync(this)).Token;
                // When no token was passed, one is fetched first; ImageClass then does the
                // download and receives the callback.
                await new ImageClass().DownloadPhotoAsync(photoCallback, this, accessToken);
            }
            catch (Exception ex)
            {
                // Any failure here, including the token fetch, clears the photo bytes so the next
                // call takes the download path again, and it is reported through
                // PhotoDownloadFailed instead of thrown.
                PhotoArray = null;
                LoggerUtil.LogException(ex, Zuid);
                LoggerUtil.GetInstance().LogExceptionToFile(ex, Zuid);
                photoCallback.PhotoDownloadFailed(ZErrorUtil.GetErrorCode(ex.Message), ex.Message);
            }
        }

        public String TransformURL(String urlToTransform)
        {
            ImageClass imageClass = new ImageClass();
            // Combines the kit-wide location metadata with this account's Location to rewrite the
            // URL.
            return imageClass.TransformURL(ZOAuthKit.GetInstance().LocationMeta, Location, urlToTransform, Zuid);
        }

        public async Task<Boolean> LogoutAndRemoveAsync()
        {
            ZOAuthKit oauthKit = ZOAuthKit.GetInstance();
            try
            {
                // The server-side revoke must finish before the local row is removed; if it
                // throws, the account stays stored unless the message is exactly "Bad Request".
                await RevokeUser().ConfigureAwait(false);
                oauthKit.RemoveUserFromDB(Zuid);
                // Zuid is cleared only after the database removal, which looks the row up by it.
                Zuid = null;
                OAuthTokenCache = null;
                return true;
            }
            catch (Exception ex)
            {
                LoggerUtil.LogException(ex, Zuid);
                LoggerUtil.GetInstance().LogExceptionToFile(ex, Zuid);
                if (ex.Message == "Bad Request") //if token is invalid, then there is no point in retrying. Remove the account
                    oauthKit.RemoveUserFromDB(Zuid);
                // False means logout did not complete and may be tried again.
                return false;
            }
        }

        /// <summary>
        /// Returns true when the server reports the account gone (invalidMobileCode) and it was
        /// removed locally, false when the refresh succeeded or failed with another known code, and
        /// null when no token came back or an unexpected error occurred.
        /// </summary>
        public async Task<Boolean?> CheckAndLogoutAsync()
        {
            try
            {
                ZOAuthToken zToken = null;
                // The refresh runs under the shared semaphore, released in finally, so it cannot
                // overlap other work that takes the same lock.
                await semaphore.WaitAsync().ConfigureAwait(false);
                try
                {
                    zToken = await RefreshAccessTokenAsync(this).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    ZErrorCodes status = ZErrorUtil.GetErrorCode(ex.Message);
                    // Known codes become a status-carrying token; generalError is rethrown,
                    // reaches the outer catch and yields null.
                    if (status == ZErrorCodes.generalError)
                        throw;
                    zToken = new ZOAuthToken(status, ex);
                }
                finally
                {
                    semaphore.Release();
                }
                if (zToken == null)
                {
                    Exception ex = new Exception(ZErrorUtil.GetErrorDescription(ZErrorCodes.noTokens));
                    LoggerUtil.LogException(ex, this.Zuid);
                    LoggerUtil.GetInstance().LogExceptionToFile(ex, this.Zuid);
                    return null;
                }
                //Confirming User deletion from the WMS Server or IAM             
                if (zToken.Status == ZErrorCodes.invalidMobileCode)
                {
                    ZOAuthKit.GetInstance().RemoveUserFromDB(Zuid);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                LoggerUtil.LogException(ex, this.Zuid);
                LoggerUtil.GetInstance().LogExceptionToFile(ex, this.Zuid);
                return null;
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Decodes PhotoArray only when no image exists yet; later calls keep the existing image
        /// even if the bytes change.
        /// </summary>
        internal void SetUserImageAsync()
        {
            if (UserImage == null)
                UserImage = ZUtil.GetBitmapAsync(PhotoArray);
        }

        /// <summary>
        /// Copies every stored field; the selection flag and decoded image are not persisted.
        /// </summary>
        internal UserDataTable GetUserDataTable()
        {
            return new UserDataTable
            {
                AccountsBaseURL = AccountsBaseURL,
                Scopes = Scopes,
                DisplayName = DisplayName,
                Email = Email,
                Location = Location,
                PhotoArray = PhotoArray,
                Zuid = Zuid
            };
        }

        internal async Task<Boolean> RevokeUser(String refreshToken = null)
        {
            LoggerUtil.LogEvent("user:" + this.Zuid + " Revoke Intiated");
            LoggerUtil.GetInstance().LogEventToFile("Revoke Intiated", null, this.Zuid);
            ZOAuthKit oauthKit = ZOAuthKit.GetInstance();
            if (refreshToken == null)
                refreshToken = oauthKit.GetZOAuthToken(Zuid, ZOAuthToken.TYPE_REFRESH_TOKEN)?.Token;
            await NetworkUtil.ConnectAsync(UrlUtil.GetRevokeUrl(AccountsBaseURL, refreshToken, Zuid)).ConfigureAwait(false);
            //Cleanup if removing current user.            
            if (Zuid == oauthKit.CurrentUserData?.Zuid)
            {
                oauthKit.SetCurrentUser(null);
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// SQLite row for one account; Zuid is the primary key, so each account has a single row.
    /// </summary>
    [Table("UserDataTable")]
    internal class UserDataTable
    {
        #region Member Variables
        [NotNull, MaxLength(128)]
        public String Email { get; set; }
        [MaxLength(8)]
        public String Location { get; set; }
        [PrimaryKey, MaxLength(16)]
        public String Zuid { get; set; }
        [NotNull, MaxLength(128)]
        public String DisplayName { get; set; }
        [MaxLength(256)]
        public String Scopes { get; set; }
        [MaxLength(32)]
        public String AccountsBaseURL { get; set; }
        [MaxLength(2048)]
        public byte[] PhotoArray { get; set; }
        #endregion
        internal UserData GetUserData()
        {
            // Selection is not stored, so every rebuilt account starts as "Collapsed".
            return new UserData(Zuid, Email, DisplayName, Location, Scopes, AccountsBaseURL, PhotoArray);
        }

    }
}
