/*
 * Declares a login registration request: mobile, email, product code, region, mobile OS, and a
 * flag asking for an OTP.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILoginRegistration
    {
        string MobileNumber { get; set; }
        string EmailId { get; set; }
        string ProductCode { get; set; }
        bool GenerateOtp { get; set; }
        string Country { get; set; }
        string StateName { get; set; }
        string MobileOs { get; set; }
    }
}
