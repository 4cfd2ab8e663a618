/*
 * Declares a settable state with a string Code and Name.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IState
    {
        string Code { get; set; }
        string Name { get; set; }
    }
}
