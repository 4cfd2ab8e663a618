/*
 * Declares a settable menu entry for a long UserId with an int Value and a string Tag.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IUserMenu
    {
        long Id { get; set; }
        string Name { get; set; }
        string Tag { get; set; }
        int Value { get; set; }
        long UserId { get; set; }
    }
}
