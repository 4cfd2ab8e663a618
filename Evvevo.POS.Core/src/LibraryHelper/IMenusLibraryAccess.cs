/*
 * Menu-level access to the session and configuration libraries with a settable children bridge;
 * creating and closing a session are awaitable Tasks, and RefreshSessionCreationScreen reports a
 * bool.
 */
using Evvevo.POS.Core.Settings;
using System.Threading.Tasks;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface IMenusLibraryAccess
    {
        ISessionLibrary SessionLibrary { get; }
        IConfigurationLibrary ConfigurationLibrary { get; }
        IMenusToChilderenBridge MenusToChilderenBridge { get; set; }
        void RefreshInstances();
        void AssignMenuInstances();
        void MenuDirectTriggerFromOtherViews(Evvevo.POS.Core.Settings.AppSettings.MenuList menuItem);
        Task CreateSession();
        Task CloseSession();
        void RefreshSessionView();
        Task<bool> RefreshSessionCreationScreen();
    }
}
