/*
 * Stores one user's saved grid splitter width, keyed by UserId.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IUserUIConfiguration
    {
        long UserId { get; set; }

        double GridSplitterWidth { get; set; }
    }
}
