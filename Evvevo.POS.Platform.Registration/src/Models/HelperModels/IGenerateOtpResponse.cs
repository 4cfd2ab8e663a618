namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
    /// <summary>
    /// Reply to a one-time password request.
    /// </summary>
    public interface IGenerateOtpResponse
    {
        string OtpMedium { get; set; }
        string Message { get; set; }
        bool Status { get; set; }
    }
}
