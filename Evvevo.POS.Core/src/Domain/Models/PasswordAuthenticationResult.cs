/*
 * Password authentication outcomes: success, failure, disabled or unavailable configuration, error
 * or manual exit, valued 0 to 5.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum PasswordAuthenticationResult
    {
        AuthenticationSuccess = 0,

        AuthenticationFailure = 1,

        ConfigurationDisabled = 2,

        ConfigurationUnAvailable = 3,

        Error = 4,

        ManualExit = 5
    }
}
