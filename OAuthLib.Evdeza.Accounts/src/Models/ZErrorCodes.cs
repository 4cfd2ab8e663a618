/*
 * Status values carried by ZToken and passed to failure callbacks; ok marks success, and UserData
 * treats generalError and invalidMobileCode specially.
 */
namespace OAuthLib.Evdeza.Accounts.Models
{
    public enum ZErrorCodes
    {
        accessDenied, accessTokenLimitReached, badRequest, generalError, invalidClient, invalidClientSecret,
        invalidCode, invalidFcmToken, invalidGrant, invalidJsonResponse, invalidMobileCode, invalidOAuthScope,
        invalidOAuthToken, invalidRedirectUri, invalidScope, libraryInitFailed, networkError, noData, noSSOAccount,
        noTokens, noUser, ok, refreshTokenLimitReached, remoteTokenError, scopeEnhancementFailed, unauthorizedClient,
        userAlreadyPresent, userCancelled
    }
}
