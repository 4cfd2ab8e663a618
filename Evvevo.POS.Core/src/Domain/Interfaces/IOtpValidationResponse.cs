/*
 * Declares the OTP response: medium, OTP, status and user auth token, all strings.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOtpValidationResponse
    {
        string OtpMedium { get; set; }
        string Otp { get; set; }
        string Status { get; set; }
        string Userauthtoken { get; set; }
    }
}
