using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.Configurations.View;
using Evvevo.POS.Platform.Menus.ViewModel;
using System.Linq;

namespace Evvevo.POS.Platform.Menus
{
    /// <summary>
    /// This class is used to retrieve, send, execute commands from other libraries.
    /// </summary>
    public class MenusToChilderenBridge : IMenusToChilderenBridge
    {
        /// <summary>
        /// Shared view model this bridge reads from; it is set once by the constructor and every
        /// property below goes through it.
        /// </summary>
        internal MainMenusLibViewModel MainMenusLibViewModel { get; set; }

        public MenusToChilderenBridge(MainMenusLibViewModel mainRegisterLibViewModel)
        {
            MainMenusLibViewModel = mainRegisterLibViewModel;
        }

        /// <summary>
        /// This Property is used to access client bridge.
        /// </summary>
        public IMenusToClientBridge MenusToClientBridge
        {
            get
            {
                // Throws if MainMenusLibViewModel is null, because unlike the library getters
                // below this one has no null check.
                return MainMenusLibViewModel.MenusToClientBridge;
            }
        }

        /// <summary>
        /// This Property is used to access Main Container(This container contains all instances of libraries which has been loaded by main container app).
        /// </summary>
        public POSContainer POSContainer
        {
            get
            {
                // Depends on MenusToClientBridge being non-null; there is no null check on this
                // path.
                return MenusToClientBridge.POSContainer;
            }
        }

        /// <summary>
        /// This Property is used to access session library instance
        /// </summary>
        public ISessionLibrary SessionLibrary
        {
            get
            {
                // Returns null instead of throwing when the view model or its session view model
                // has not been assigned yet.
                return MainMenusLibViewModel?.SessionViewModel?.SessionLibrary;
            }
        }

        /// <summary>
        /// This Property is used to access configuration library instance
        /// </summary>
        public IConfigurationLibrary ConfigurationLibrary
        {
            get
            {
                // Returns null while the configuration view model is unassigned, for example
                // before AssignMenuInstances runs.
                return MainMenusLibViewModel?.ConfigurationViewModel?.ConfigurationLibrary;
            }
        }

        public object Content
        {
            get;
        }

        public void AssignConfigContent()
        {
            // Creates a new ConfigView on every call, so the view gets whatever
            // ConfigurationViewModel is current at that moment.
            MainMenusLibViewModel.Content = new ConfigView(MainMenusLibViewModel.ConfigurationViewModel);
        }

    }
}
