using Newtonsoft.Json.Linq;
using OAuthLib.Properties;
using OAuthLib.Evdeza.Accounts.Callback;
using OAuthLib.Evdeza.Accounts.Entity;
using OAuthLib.Evdeza.Accounts.Util;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace OAuthLib.Evdeza.Accounts.Models
{
    public class ZOAuthKit
    {
        /// <summary>
        /// Fixed Scopes of the Library, can't be overwritten
        /// </summary>
        internal string InitialScopes = "";

        /// <summary>
        /// Returns the current UserData in the Library
        /// </summary>
        public UserData CurrentUserData { get; internal set; }

        internal string CurrentZuid = "";

        internal JArray LocationMeta;

        private static IZTokenCallback TokenCallback = null;
        private static volatile ZOAuthKit thisInstance = new ZOAuthKit();

        /// <summary>
        /// Variable to check if library is initialised or not
        /// </summary>
        public static bool IsInitialised = false;

        private static readonly object InstanceLock = new object();

        private CryptographyUtil Crypt;
        private HttpListener httpListener = null;
        private Process LoginPageProcess;

        private ZOAuthKit()
        {
            // Cover from reflection breaches
            if (thisInstance != null)
            {
                throw new Exception("Instance already Created, please call GetInstance() again");
            }
        }

        /// <summary>
        /// Init Method to Initialise the Client ID and Scopes
        /// 
        /// <para></para>
        /// <para>ClientId - valid client id from the API console</para>
        /// <para>Scopes - initial Scope, each product can use different scopes.</para>
        /// <para>BuildType - environment whose accounts server is used</para>
        /// 
        /// <para></para>
        /// <para>sharedSecret - Token network call is encrypted and    </para>             
        /// <para>              decrypted using this key on server </para>            
        /// <para>              side.</para>
        /// <para>             Default is set to 1234567890123456.         </para>            
        /// </summary>
        public static void Init(string clientID, string scopes, ZBuildType buildType, bool developerMode,
            bool showLogs, string storageFolderPath, string sharedSecret = "1234567890123456")
        {
            try
            {
                if (showLogs)
                {
                    LoggerUtil.ShowLogs = true;
                }

                string oauthFolderPath = storageFolderPath + "\\zouthLib";
                if (!Directory.Exists(oauthFolderPath))
                {
                    Directory.CreateDirectory(oauthFolderPath);
                }
                LoggerUtil.StorageFolderPath = oauthFolderPath;
                SQLiteUtil.DbPath = Path.Combine(oauthFolderPath, "zoauth.lib.sqlite");
                IsInitialised = true;

                GetInstance();

                // Throws Error when Library failed to load
                if (thisInstance == null)
                {
                    throw new Exception(ZErrorCodes.libraryInitFailed.GetErrorDescription());
                }

                thisInstance.CurrentZuid = Settings.Default.CurrentZuid;
                thisInstance.InitialScopes = ZUtil.CleanScopesString(scopes);

                UrlUtil.BaseUrl = new ZBuildTypeMode(buildType).BaseUrl;
                UrlUtil.ClientId = clientID;
                UrlUtil.SharedSecret = sharedSecret;
                UrlUtil.Scopes = thisInstance.InitialScopes;
            }
            catch
            {
                IsInitialised = false;
                throw;
            }
        }

        // Gets an Instance of the Evdeza Authenticator.
        public static ZOAuthKit GetInstance()
        {
            try
            {
                if (!IsInitialised)
                {
                    throw new Exception("Library not inititialised. Please Call the InitAsync().");
                }

                if (thisInstance == null)
                {
                    lock (InstanceLock)
                    {
                        if (thisInstance == null)
                        {
                            thisInstance = new ZOAuthKit();
                        }
                    }
                }

                // Loads the stored current user when there is no current user
                if (thisInstance.CurrentUserData == null && thisInstance.CurrentZuid != "-1" && thisInstance.CurrentZuid != null)
                {
                    thisInstance._GetUserData(thisInstance.CurrentZuid);
                    var locationMeta = Settings.Default.XLocationMeta;
                    if (!string.IsNullOrEmpty(locationMeta))
                    {
                        thisInstance.LocationMeta = JArray.Parse(locationMeta);
                    }
                }

                return thisInstance;
            }
            catch (Exception exp)
            {
                LoggerUtil.LogException(exp);
                return null;
            }
        }

        /// <summary>
        /// This function starts login in the browser with the oauth screen
        ///
        /// <para> </para>
        /// <para>tokenCallBack - callback for the outcome we need to fetch</para>
        /// <para>webViewPanel - not used</para>
        /// 
        /// <para>ExtraParam - can pass extra parameters to the URL</para>
        /// <para>           - prompt is an Authorization Server parameter that lets an </para>
        /// <para>             application request the type of user interaction that </para>
        /// <para>             is required. Currently, evdeza supports only value for this </para>
        /// <para>             param which is select_account.; prompts the user to select </para>
        /// <para>             a user account. </para>
        /// </summary>
        public async void PresentLoginScreenInBrowser(IZTokenCallback tokenCallBack
            , Panel webViewPanel, Dictionary<string, string> ExtraParam = null)
        {
            try
            {
                TokenCallback = tokenCallBack;

                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    throw new Exception(ZErrorCodes.networkError.GetErrorDescription());
                }

                // Key pair used to decrypt the client secret in the redirection
                Crypt = new CryptographyUtil().GenerateKeys();

                URLInfo urlInfo = UrlUtil.GetZOAuthUrl(InitialScopes, ExtraParam, Crypt.GetPublicKey());
                LoggerUtil.LogNetworkCall(urlInfo);

                if (httpListener == null) // prevent trying to create a new httpListener when one already exists
                {
                    httpListener = new HttpListener();
                    httpListener.Prefixes.Add(UrlUtil.RedirectUri);
                    httpListener.Start();
                    LoggerUtil.GetInstance().LogEventToFile("Http Listener Opened!");
                }


                LoginPageProcess = Process.Start(new ProcessStartInfo(ZUtil.FormUrl(urlInfo)) { UseShellExecute = true });

                // Wait for Redirection
                HttpListenerContext context = await httpListener.GetContextAsync();

                // Bring current app to front
                TokenCallback.ActivateApp();

                HttpListenerResponse response = context.Response;

                // Redirect the browser tab away by script
                string responseString = string.Format("<html><head><script>window.location.href='https://home.example'</script></head><body>Please return to the app.</body></html>");
                byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
                response.ContentLength64 = buffer.Length;
                response.OutputStream.WriteAsync(buffer, 0, buffer.Length).ContinueWith((task) =>
                {
                    CloseProcess();
                });

                // Starts the login process with the token got in the redirection
                CommenceLogin(context.Request.QueryString);
            }
            catch (Exception exp)
            {
                LoggerUtil.GetInstance().LogExceptionToFile(exp);
                TokenCallback.TokenFetchFailed(ZErrorUtil.GetErrorCode(exp.Message), exp);
            }
        }

        /// <summary>
        /// Let's application know whether Any Evdeza user is logged in or Not
        /// </summary>
        public bool IsUserLoggedIn()
        {
            return thisInstance.GetUserCount() > 0;
        }

        /// <summary> User can switch #the user with zuID
        ///
        ///  <para>input - zuid of the user stored in db</para>
        /// </summary>
        public UserData GetUserData(string zuid, bool updateCurrentUser = true)
        {
            try
            {
                return _GetUserData(zuid, updateCurrentUser);
            }
            catch (Exception exp)
            {
                LoggerUtil.GetInstance().LogSpecificExceptions(exp, zuid, "UserData_Null");
                LoggerUtil.LogException(exp);
                return null;
            }
        }

        /// <summary>
        /// Returns the List of All the Users Present in the Lib
        /// </summary>
        /// <returns></returns>
        public List<UserData> GetAllUsers()
        {
            try
            {
                return _GetAllUsers();
            }
            catch (Exception exp)
            {
                LoggerUtil.LogException(exp);
                return null;
            }
        }

        ////////////// NON - PUBLIC ////////////// 
        internal void CloseProcess()
        {
            if (httpListener != null)
            {
                httpListener.Close();
            }

            if (LoginPageProcess != null)
            {
                LoginPageProcess.Close();
                LoginPageProcess.Dispose();
            }

            httpListener = null;
            LoginPageProcess = null;
            LoggerUtil.GetInstance().LogEventToFile("Http Listener Closed!");
        }

        // Starts the Login Process. Requests Token URl After geting Tokens from Browser
        internal async void CommenceLogin(NameValueCollection result)
        {
            List<ZOAuthToken> tokenList = null;
            ZOAuthToken accessToken = null;
            try
            {
                // Preprocessing the redirected response
                var redirectionResponse = HandleRedirection(result);

                if (redirectionResponse != null)
                {
                    tokenList = await FetchOAuthTokenAsync(redirectionResponse);
                }
                else
                {
                    return;
                }

                // Error occured
                if (tokenList.Count == 1)
                {
                    TokenCallback.TokenFetchFailed(tokenList[0].Status, tokenList[0].Exception);
                    return;
                }
                for (int i = 0; i < tokenList.Count; i++)
                {
                    if (tokenList[i].IsAccessToken())
                    {
                        accessToken = tokenList[i];
                        break;
                    }
                }
                var userData = await FetchProfileInfoAsync(accessToken.Token, redirectionResponse["location"],
                    redirectionResponse["accounts-server"]);
                await AddNewUser(userData, tokenList);

                new ImageClass().DownloadPhotoAsync(TokenCallback, userData, accessToken.Token);
                TokenCallback.TokenFetchComplete(accessToken.GetZToken(), userData);
            }
            catch (Exception exp)
            {
                LoggerUtil.LogException(exp);
                LoggerUtil.GetInstance().LogExceptionToFile(exp);
                TokenCallback.TokenFetchFailed(ZErrorUtil.GetErrorCode(exp.Message), exp);
            }
        }

        internal async Task<List<ZOAuthToken>> FetchOAuthTokenAsync(Dictionary<string, string> result)
        {
            List<ZOAuthToken> response = null;
            string accessToken = null;
            string refreshToken = null;

            var tokenUrl = UrlUtil.GetZOAuthTokenUrl(result["accounts-server"], true, result["gt_sec"], result["code"], result["gt_hash"]);
            var tokenResponse = await NetworkUtil.ConnectAsync(tokenUrl).ConfigureAwait(false);
            var locationMetaValues = tokenResponse.Header.GetValues("X-Location-Meta");

            // Since it'll always contain just one value
            string locationString = string.Empty;
            foreach (string name in locationMetaValues)
            {
                locationString = name;
            }

            if (tokenResponse.JsonResponse.TryGetValue("access_token", out JToken accessToken_jtken) && tokenResponse.JsonResponse.TryGetValue("refresh_token", out JToken refreshToken_jtoken))
            {
                byte[] data = Convert.FromBase64String(locationString);
                var locationMeta = JArray.Parse(System.Text.Encoding.UTF8.GetString(data));
                SetLocationMeta(locationMeta);

                accessToken = accessToken_jtken.ToString();
                refreshToken = refreshToken_jtoken.ToString();

                long expiresIn = long.Parse(tokenResponse.JsonResponse["expires_in"].ToString()) + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                response = new List<ZOAuthToken>
                    {
                        new ZOAuthToken(accessToken, expiresIn,InitialScopes,"AT"
                            ),
                        new ZOAuthToken(refreshToken, expiresIn,InitialScopes,"RT"),
                        new ZOAuthToken(result["gt_sec"], expiresIn, InitialScopes, "CS")
                    };
            }
            else if (tokenResponse.JsonResponse.TryGetValue("error", out JToken errorMessage_jtoken))
            {
                response = new List<ZOAuthToken>
                    {
                        new ZOAuthToken(ZErrorUtil.GetErrorCode(errorMessage_jtoken.ToString()), new Exception(errorMessage_jtoken.ToString()))
                    };
            }
            else
            {
                response = new List<ZOAuthToken>
                    {
                        new ZOAuthToken(ZErrorCodes.generalError, new Exception("Failed To fetch tokens"))
                    };
            }
            return response;
        }

        internal void SetCurrentUser(UserData userData)
        {
            CurrentUserData = userData;
            if (userData != null)
            {
                CurrentZuid = userData.Zuid;
                userData.IsSelected = "Visible";
            }
            else
            {
                CurrentZuid = "-1";
            }
            Settings.Default.CurrentZuid = CurrentZuid;
            Settings.Default.Save();
        }

        internal void SetLocationMeta(JArray locationMeta)
        {
            LocationMeta = locationMeta;
            Settings.Default.XLocationMeta = locationMeta.ToString();
            Settings.Default.Save();
        }

        // Handling Redirection. Called after Redirection URl result got from Browser
        private Dictionary<string, string> HandleRedirection(NameValueCollection result)
        {
            string expectedState = UrlUtil.State; // the state this sign-in sent
            string code = null;
            string location = null;
            string server_url = null;
            string gt_hash = null;
            string gt_sec = null;

            if (result.Get("state") != expectedState)
            {
                var exception = new Exception("Call intercepted");
                LoggerUtil.LogException(exception);
                LoggerUtil.GetInstance().LogExceptionToFile(exception);
                TokenCallback.TokenFetchFailed(ZErrorCodes.generalError, new Exception("Call Distrubed"));
                return null;
            }

            if (result.GetKey(1) == "error")
            {
                TokenCallback.TokenFetchFailed(ZErrorUtil.GetErrorCode(result[1]), new Exception(result[1]));
                return null;
            }

            code = result.Get("code"); // Grant Token
            location = result.Get("location"); //location of the user [IN,US,EU,CA,AU,CHINA]
            server_url = result.Get("accounts-server");
            gt_hash = result.Get("gt_hash"); // gt_hash required to fetch the token
            gt_sec = result.Get("gt_sec"); // Client secret given for the application in the Evdeza API Console

            gt_sec = Crypt.DecryptData(gt_sec);

            Crypt.ClearKeys();
            Crypt = null;
            return new Dictionary<string, string> { { "code", code }, { "location", location }, { "accounts-server", server_url }, { "gt_hash", gt_hash }, { "gt_sec", gt_sec } };
        }

        // Fetches Profile info from the given accessToken
        private async Task<UserData> FetchProfileInfoAsync(string accessToken, string location, string baseUrl)
        {
            var headers = new Dictionary<string, string>
                {
                    {"Authorization", "Evdeza-oauthToken " + accessToken }
                };

            var profileResponse = await NetworkUtil.ConnectAsync(UrlUtil.GetZOAuthProfileInfoUrl(baseUrl, headers));

            string zuid = profileResponse.JsonResponse["ZUID"].ToString();
            string email = profileResponse.JsonResponse["Email"].ToString();
            string display_name = profileResponse.JsonResponse["Display_Name"].ToString();

            // Creating the user entity
            return new UserData(zuid, email, display_name, location, InitialScopes, baseUrl, null, "Collapsed");
        }

        /// <summary>
        /// Gets the local IP Adress used as the redirect uri      
        /// 
        /// <para>Returns Local IP Address</para>
        /// </summary>
        public static string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            throw new Exception("No network adapters with an IPv4 address in the system!");
        }

        // Adds the New User (or) overwrites if the User is present
        internal async Task AddNewUser(UserData userData, List<ZOAuthToken> tokenList)
        {
            var sqliteUtil = SQLiteUtil.GetInstance();
            var currentUser = sqliteUtil.GetFromUserDataTable(userData.Zuid);

            // Overwrite if user already present
            if (currentUser != null)
            {
                // current user's refresh token
                string refreshToken = sqliteUtil.GetFromTokenTable(currentUser.Zuid, "RT").Token;
                await currentUser.RevokeUser(refreshToken).ConfigureAwait(false); // revoke current user

                // Delete from DB
                sqliteUtil.DeleteUser(currentUser.Zuid);
            }

            // Add new user
            sqliteUtil.AddNewUser(userData, tokenList);
            SetCurrentUser(userData);
        }

        internal UserData _GetUserData(string zuid, bool updateCurrentUser = true)
        {
            UserData userData = null;

            if (zuid == CurrentUserData?.Zuid)
            {
                return CurrentUserData;
            }

            //Get UserData using zuid from DB if not using CUrrent User
            userData = SQLiteUtil.GetInstance().GetFromUserDataTable(zuid);

            // Set If Current USer when user found
            if (userData != null & updateCurrentUser)
            {
                SetCurrentUser(userData);
            }

            return userData;
        }

        internal List<UserData> _GetAllUsers()
        {
            return SQLiteUtil.GetInstance().GetAllUsers();
        }

        internal ZOAuthToken GetZOAuthToken(string zuid, string type)
        {
            return SQLiteUtil.GetInstance().GetFromTokenTable(zuid, type);
        }

        internal List<ZOAuthToken> GetAllTokens(string zuid)
        {
            return SQLiteUtil.GetInstance().GetAllTokensOf(zuid);
        }

        internal int GetUserCount()
        {
            return SQLiteUtil.GetInstance().GetUserCount();
        }

        internal void UpdateUser(UserDataTable user)
        {
            SQLiteUtil.GetInstance().UpdateUser(user);
        }

        internal void UpdateToken(TokenTable token)
        {
            SQLiteUtil.GetInstance().UpdateToken(token);
        }

        internal void UpdateUserScope(UserData userData, string newScopes)
        {
            SQLiteUtil.GetInstance().UpdateAllTokensScope(userData, newScopes);
        }

        // Removes the User from DataBase
        internal void RemoveUserFromDB(string zuid)
        {
            SQLiteUtil.GetInstance().DeleteUser(zuid);
        }
    }
}
