/*
 * Four levels numbered 0 to 3 in declaration order, starting at NONE.
 */
namespace Evvevo.POS.Core.Exceptions
{
    public enum ExceptionType
    {
        NONE,
        INFO,
        WARNING,
        ERROR
    }
}
