using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.Menus.ViewModel;

namespace Evvevo.POS.Platform.Menus
{
    /// <summary>
    /// This class holds the instances of library.
    /// </summary>
    public class MenusLibraryInstance
    {
        public MenusLibraryInstance()
        {
            // Every MenusLibraryInstance shares the single MainMenusLibViewModel.Instance, and
            // creating another one overwrites its back-reference.
            MenusLibInstanceViewModel = MainMenusLibViewModel.Instance;
            // This must be assigned before MenusLibraryAccess is created, because
            // AssignMenuInstances later reads the bridge through this reference.
            MenusLibInstanceViewModel.MenusLibraryInstance = this;
            MenusLibraryAccess = new MenusLibraryAccess(MenusLibInstanceViewModel);
        }

        /// <summary>
        /// This Property is used to access all the provided methods by this library.
        /// </summary>
        public IMenusLibraryAccess MenusLibraryAccess { get; set; }

        /// <summary>
        /// This Property is used to access methods which provided by container to access all the libraries.
        /// </summary>
        public IMenusToClientBridge MenusToClientBridge { get; set; }

        /// <summary>
        /// This Property is used to access MainMenusLibViewModel instance.
        /// </summary>
        public MainMenusLibViewModel MenusLibInstanceViewModel { get; set; }
    }
}
