/*
 * Declares stored login details: user id and name, password and auth token strings, a mail id, and
 * the user image as raw bytes.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ILoginDetails
    {
        int Id { get; set; }
        long UserId { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        string AuthToken { get; set; }
        string MailId { get; set; }
        byte[] UserImage { get; set; }
    }
}
