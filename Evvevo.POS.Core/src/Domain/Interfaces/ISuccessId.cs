/*
 * Declares a single settable Id, typed as string rather than as a number.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface ISuccessId
    {
        string Id { get; set; }

    }
}
