namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
    /// <summary>
    /// Request for a one-time password to a mobile number or e-mail.
    /// </summary>
    public interface IGenerateOtp
    {
        string MobileNumber { get; set; }
        string EmailId { get; set; }
        long ProductCode { get; set; }
        string DeviceId { get; set; }
        long RequestFrom { get; set; }
        string MobileOs { get; set; }
    }
}
