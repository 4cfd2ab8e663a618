/*
 * Turns a callback-driven browser login into one call that returns its outcome.
 * FatchTokenFromThirdParty opens the login screen, then blocks on the AutoResetEvent until a
 * callback signals it or the wait times out. The token and photo callbacks fill the shared Result,
 * which is then returned. A successful token fetch does not release the wait. The photo callbacks,
 * a token failure or AutoResetEventClose do.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using OAuthLib.Evdeza.Accounts.Callback;
using OAuthLib.Evdeza.Accounts.Entity;
using OAuthLib.Evdeza.Accounts.Models;

namespace Evvevo.POS.Inter.EVDEZA.Model
{
   public sealed class ThirdPartyAccessHelper:IZTokenCallback,IZPhotoCallback,IDisposable
   {
       private Action? CallBack { get; set; }
       private AutoResetEvent stopWaitHandle = new AutoResetEvent(false);
       public ThirdPartyAccessHelper()
       {
           Result=new OperationResult<ThirdPartyUserData>();
       }

       private OperationResult<ThirdPartyUserData>? Result { get; set; }
       public async Task<OperationResult<ThirdPartyUserData>?> FatchTokenFromThirdParty(ZOAuthKit kit, Action callBack)
       {
           CallBack=callBack;
           kit.PresentLoginScreenInBrowser(this, null);
           // The timeout is in milliseconds, about 16.7 minutes. If it expires, Result is returned
           // as it stands, possibly with no user data.
           stopWaitHandle.WaitOne(1000000);
           return Result;
       }

       public void ActivateApp()
       {
           // Needs FatchTokenFromThirdParty to have stored the callback first. Otherwise the null
           // delegate throws.
           CallBack!();
       }

       public void LoadingIndicatorAllowed()
       {
       }

       public void PhotoDownloadFailed(ZErrorCodes errorCode, string message)
       {
           stopWaitHandle.Set();
       }

       public void PhotoDownloadSuccess(UserData userData)
       {
           // The image is kept only if TokenFetchComplete already created the user data. Otherwise
           // it is dropped, but the wait is still released.
           if (Result?.Result != null) Result.Result.UserImage = userData.UserImage;
           stopWaitHandle.Set();
       }

       public void TokenFetchComplete(ZToken AccessToken, UserData? userData)
       {
           // This clears any earlier failure. When userData is null, the profile fields stay null.
           Result!.InternalException=null;
           Result.Result=new ThirdPartyUserData();
           Result.Result!.AuthToken=AccessToken.Token;
           Result.Result!.Email=userData?.Email;
           Result.Result!.DisplayName=userData?.DisplayName;
           Result.Result!.Location=userData?.Location;
           Result.Result!.UserId=userData?.Zuid;
       }

       public void TokenFetchFailed(ZErrorCodes errorCode, Exception ex)
       {
           var internalException= ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty , InternalExceptionType.UIException , ErrorCode.GenericFailure);
           Log.Error(internalException,System.Reflection.MethodBase.GetCurrentMethod()!);
           // Any user data set earlier stays in place, so callers must check InternalException.
           Result!.InternalException=internalException;
           stopWaitHandle.Set();
       }

       public void AutoResetEventClose()
       {
           try
           {
               stopWaitHandle.Set();
           }
           catch (Exception ex)
           {
               var internalException= ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty , InternalExceptionType.UIException , ErrorCode.GenericFailure);
               Log.Error(internalException,System.Reflection.MethodBase.GetCurrentMethod()!);
           }
           
       }
       public void Dispose()
       {
           // After this, signalling the handle throws NullReferenceException. AutoResetEventClose
           // catches and logs that exception, and the other callbacks do not.
           stopWaitHandle=null!;
       }
   }

}
