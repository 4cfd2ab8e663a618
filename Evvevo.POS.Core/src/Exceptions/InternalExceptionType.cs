/*
 * Thirteen categories with implicit values 0 to 12 in declaration order, so inserting a member
 * mid-list renumbers every later one.
 */
namespace Evvevo.POS.Core.Exceptions
{
    public enum InternalExceptionType
    {
        Common,
        Application,
        AuthenticationTokenProcess,
        Server,
        ServerAccessProcess,
        Data,
        DataAccessProcess,
        BusinessClassBuilder,
        BusinessLogic,
        ClientLogic,
        UIException,
        ExtensionProcess,
        UnableToAccessServer
    }
}
