namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// ManualExit is 5, which is apart from Error and AuthenticationFailure.
    /// </summary>
    public enum PasswordAuthenticationResult
    {
        AuthenticationSuccess = 0,

        AuthenticationFailure = 1,

        ConfigurationDisabled = 2,

        ConfigurationUnAvailable = 3,

        Error = 4,

        ManualExit = 5,
        AuthenticationFailed = 6,
        Authorized = 7,
        Cancelled = 8,
        ConfigurationNotFound = 9,
        EmptyPassword = 10,
        InvalidCredentials = 11,
        NoPasswordFound = 12,
        NoPasswordInUsersTable = 13,
        NotRequired = 14,
        Over_Ridden = 15,
        Overridden = 16,
        PasswordHasValue = 17,
        PasswordSkipped = 18,
        Skipped = 19,
        Success = 20
    }
}
