/*
 * Connects the point of sale to an external OAuth sign-in kit through the IntegrationBase
 * overrides: it sets the kit up for live or QA, runs the browser login, reads and transforms
 * tokens, checks the signed-in e-mail and logs out. InitializeThirdPartyFunctions must run before
 * the other calls, because they all reach the kit through the shared instance that
 * ZOAuthKit.GetInstance returns. The interactive login is handed to a ThirdPartyAccessHelper owned
 * by each integration object, and FatchCancel can release that login early. The token, link,
 * logout-check and e-mail methods do not throw. They log each failure and return it in
 * OperationResult.InternalException, so callers inspect that field instead of catching.
 */
using System;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using System.Reflection;
using Evvevo.POS.Core.Settings;
using OAuthLib.Evdeza.Accounts.Models;
using OAuthLib.Evdeza.Accounts.Entity;




namespace Evvevo.POS.Inter.EVDEZA.Model
{
    public class EVDEZAIntegration : IntegrationBase
    {
        /// <summary>
        /// ClientId_QA is passed to Init when isLive returns false, and ClientId when it returns
        /// true.
        /// </summary>
        internal static string ClientId_QA = "YOUR_QA_CLIENT_ID";
        internal static string RedirectUri_QA = "zoawpf://";
        internal static string DefaultScopes_QA = "EvdezaPOS.fullaccess.ALL,EvdezaPOS.settings.all,EvdezaPOSAPI.fullaccess.all,EvdezaPOSAPI.settings.all";
        internal static string ClientId = "YOUR_CLIENT_ID";
        internal static string RedirectUri = "zoawpf://";
        internal static string DefaultScopes = "EvdezaPOS.fullaccess.ALL,EvdezaPOS.settings.all,EvdezaPOSAPI.fullaccess.all,EvdezaPOSAPI.settings.all";
        /// <summary>
        /// Read once from application settings when the type is initialized, and passed to the base
        /// constructor as the extension identifier for every instance.
        /// </summary>
        public static readonly Guid EVDEZAExtensionUID =Properties.Settings.Default.ExtensionUID;
        private ThirdPartyAccessHelper thirdPartyAccessHelper { get; set; }
        public EVDEZAIntegration(string id, string name) : base(EVDEZAExtensionUID,id, name)
        {
            // Each integration gets its own helper, so one login result object and one wait handle
            // belong to one integration object and are reused across its logins.
            thirdPartyAccessHelper = new ThirdPartyAccessHelper();
        }

        public override IItem Clone(bool newId = false)
        {
            // Cloning is refused for every argument, including newId true.
            throw new NotSupportedException();
        }

        public override void InitializeThirdPartyFunctions()
        {
            // The live or QA client id and build type are chosen from the configured environment;
            // only "cp_live" selects production.
            if (isLive())
            {
                // Live mode pairs ClientId with the Live_SSO build type. Both branches pass the
                // same application data path and the same key string, so only the client id and
                // build type differ.
                ZOAuthKit.Init(ClientId, null, ZBuildType.Live_SSO, true, true, Core.Settings.ConfigCreater.AppDataPath,"YOUR_16CHAR_KEY_");
            }
            else
            {
                // Every environment other than "cp_live" uses the QA client id with the
                // LocalDev_IAMDevelopment build type.
                ZOAuthKit.Init(ClientId_QA, null, ZBuildType.LocalDev_IAMDevelopment, true, true, Core.Settings.ConfigCreater.AppDataPath,"YOUR_16CHAR_KEY_");
            }
        }

        public override async Task<OperationResult<ThirdPartyUserData>?> FatchTokenFromThirdParty(Action callBack)
        {
            // Uses the kit set up by InitializeThirdPartyFunctions, so that must run first.
            var kit = ZOAuthKit.GetInstance();
            // The helper blocks until a callback or a cancel signals it, or until its wait times
            // out. The returned result may hold the token and profile, a failure, or no user data
            // at all.
            return await thirdPartyAccessHelper.FatchTokenFromThirdParty(kit, callBack);
        }

        public override async Task<OperationResult<string>> FatchSequenceToken()
        {
            // The result starts empty. A token whose status is not ok and that carries no
            // exception is returned with neither a token nor an error set.
            OperationResult<string> result = new OperationResult<string>();
          
                try
                {
                    // CurrentUserData is dereferenced without a check. If it is null the access
                    // throws, and the catch below reports a generic failure.
                    var kit=ZOAuthKit.GetInstance();
                    // A token only counts as usable when its status is ok.
                    ZToken token = await kit.CurrentUserData!.GetTokenAsync();
                    if (token!=null&&token.Status == ZErrorCodes.ok)
                    {
                        result.Result = token.Token;
                    }
                    else if((token!=null)&&(token.Status==ZErrorCodes.noTokens||token.Status==ZErrorCodes.noUser)&&token.Exception!=null)
                    {
                        // A missing token or missing user that comes with an exception maps to
                        // TokenNotFound rather than GenericFailure.
                        var internalException= ExceptionHandler.Exception(token.Exception, token.Exception.Message, string.Empty, string.Empty, string.Empty , InternalExceptionType.UIException , ErrorCode.TokenNotFound);
                        Log.Error(internalException,System.Reflection.MethodBase.GetCurrentMethod()!);
                        result.InternalException=internalException;
                    }
                    else if (token!.Exception!=null)
                    {
                        // Any other status that comes with an exception is reported as
                        // GenericFailure, using the exception's own message.
                        var internalException= ExceptionHandler.Exception(token.Exception, token.Exception.Message, string.Empty, string.Empty, string.Empty , InternalExceptionType.UIException , ErrorCode.GenericFailure);
                        Log.Error(internalException,System.Reflection.MethodBase.GetCurrentMethod()!);
                        result.InternalException=internalException;
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    // This path passes an empty message instead of ex.Message, unlike the token
                    // branches above.
                    var internalException= ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty , InternalExceptionType.UIException , ErrorCode.GenericFailure);
                    Log.Error(internalException,System.Reflection.MethodBase.GetCurrentMethod()!);
                    result.InternalException=internalException;
                    return result;
                }
        }

        public override void FatchCancel()
        {
            // Sets the wait handle so a login still blocked in the helper returns at once with
            // whatever it has collected.
            thirdPartyAccessHelper.AutoResetEventClose();
        }

        public override async Task<bool> Logout()
        {
            try
            {
                // The null-conditional check lets a missing kit instance or a missing user both
                // fall through to a true result.
                var kit = ZOAuthKit.GetInstance();
                // With no signed-in user there is nothing to remove, and this still counts as a
                // successful logout.
                if (kit?.CurrentUserData != null)
                    await kit.CurrentUserData.LogoutAndRemoveAsync();
                return true;
            }
            catch
            {
                // Any exception from GetInstance or from the removal is swallowed without logging,
                // and the caller sees only false.
                return false;
            }
        }

        public override async Task<OperationResult<string>> GetTranformLink(string link)
        {
            OperationResult<string> result = new OperationResult<string>();
            try
            {
                var kit=ZOAuthKit.GetInstance();
                // The link can only be transformed for a signed-in user. A null CurrentUserData
                // throws here, and the method falls into the catch.
                string transformedLink=kit.CurrentUserData!.TransformURL(link);
                result.Result=transformedLink;
                return result;
            }
            catch (Exception ex)
            {
                var internalException= ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty , InternalExceptionType.UIException , ErrorCode.GenericFailure);
                Log.Error(internalException,System.Reflection.MethodBase.GetCurrentMethod()!);
                // On failure the original link is returned unchanged, so callers always get a
                // usable URL.
                result.Result=link;
                return result;
            }
        }
        public override async Task<OperationResult<bool>> CheckAndLogoutAsync()
        {
            // The result starts at false, so every error path, and a kit answer of false or null,
            // reports false.
            OperationResult<bool> result = new OperationResult<bool> { Result=false };
            try
            {
                var kit=ZOAuthKit.GetInstance();
                if (kit?.CurrentUserData != null)
                {
                    // A null answer from the kit is read as false.
                    result.Result=(await kit.CurrentUserData.CheckAndLogoutAsync())!.GetValueOrDefault();
                }
                else
                {
                    // With no signed-in user the result stays false and carries an error, so
                    // callers can tell this apart from a plain "no".
                    var internalException= ExceptionHandler.Exception(new Exception("User data is null"), string.Empty, string.Empty, string.Empty, string.Empty , InternalExceptionType.UIException , ErrorCode.GenericFailure);
                    // This error is logged and attached even though nothing was thrown, so a
                    // missing user is reported the same way as a caught exception.
                    Log.Error(internalException,System.Reflection.MethodBase.GetCurrentMethod()!);
                    result.InternalException=internalException;
                }
                return result;
            }
            catch (Exception ex)
            {
                var internalException= ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty , InternalExceptionType.UIException , ErrorCode.GenericFailure);
                Log.Error(internalException,System.Reflection.MethodBase.GetCurrentMethod()!);
                result.InternalException=internalException;
                return result;
            }
        }
        public override OperationResult<bool> CustomValidation(string emailId)
        {
            // The result starts at false, so only a matching e-mail of a signed-in user turns it
            // true.
            var result = new OperationResult<bool> { Result = false };
            try
            {
                var kit = ZOAuthKit.GetInstance();
                if (kit?.CurrentUserData != null)
                {
                    // The e-mail comparison ignores case. An e-mail that does not match leaves the
                    // result false without setting an error.
                    if (kit.CurrentUserData.Email.Equals(emailId,StringComparison.OrdinalIgnoreCase))
                    {
                        result.Result = true;
                    }
                }
                else
                {
                    var internalException = ExceptionHandler.Exception(new Exception("User data is null"), string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.GenericFailure);
                    Log.Error(internalException, MethodBase.GetCurrentMethod()!);
                    result.InternalException = internalException;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Exceptions raised while reading the user's e-mail are reported here as
                // GenericFailure, with the result still false.
                var internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.GenericFailure);
                Log.Error(internalException, MethodBase.GetCurrentMethod()!);
                result.InternalException = internalException;
                return result;
            }
        }
        /// <summary>
        /// True only for the exact, case-sensitive environment name "cp_live"; every other value,
        /// including null, selects QA.
        /// </summary>
        private  bool isLive()
        {
            bool isLivemode = false;
            // The environment is read on each call, so the value it holds when
            // InitializeThirdPartyFunctions runs decides which client is set up.
            if (ConfigFileResolver.Environment == "cp_live")
            {
                isLivemode=true;
            }
            return isLivemode;
        }
    }

}
