/*
 * Read-only access to the client bridge, POS container, session and configuration libraries, plus
 * one content-assignment call.
 */
using Evvevo.POS.Core.Common;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface IMenusToChilderenBridge
    {
        IMenusToClientBridge MenusToClientBridge { get; }
        POSContainer POSContainer { get; }
        ISessionLibrary SessionLibrary { get; }
        IConfigurationLibrary ConfigurationLibrary { get; }

        void AssignConfigContent();
    }
}
