/*
 * Declares an OTP check request: the confirm code, contact, product code, device, source, and
 * whether to return an auth token.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOtpValidation
    {
        long ConfirmCode { get; set; }
        string MobileNumber { get; set; }
        string EmailId { get; set; }
        long ProductCode { get; set; }
        string DeviceId { get; set; }
        bool RequiredAuthToken { get; set; }
        string VerifyFrom { get; set; }
    }
}
