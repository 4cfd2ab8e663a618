using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Configurations.View;
using Evvevo.POS.Platform.Menus.View;
using Evvevo.POS.Platform.Menus.ViewModel;
using Evvevo.POS.Platform.Session.View;
using System;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.Menus
{
    /// <summary>
    /// This class provides all the accessing method exposed by this library.
    /// </summary>
    public class MenusLibraryAccess : IMenusLibraryAccess
    {
        internal MainMenusLibViewModel MainMenusLibViewModel { get; set; }

        public MenusLibraryAccess(MainMenusLibViewModel mainRegisterLibViewModel)
        {
            MainMenusLibViewModel = mainRegisterLibViewModel;
            // The bridge is built from the same view model, so both objects see the same
            // SessionViewModel and ConfigurationViewModel.
            MenusToChilderenBridge = new MenusToChilderenBridge(MainMenusLibViewModel);
        }

        /// <summary>
        /// This Property is used to access session library instance
        /// </summary>
        public ISessionLibrary SessionLibrary
        {
            get
            {
                // Unlike the bridge's getter, this one has no null checks and throws if
                // AssignMenuInstances has not run.
                return MainMenusLibViewModel.SessionViewModel.SessionLibrary;
            }
        }

        /// <summary>
        /// This Property is used to access configuration library instance
        /// </summary>
        public IConfigurationLibrary ConfigurationLibrary
        {
            get
            {
                return MainMenusLibViewModel.ConfigurationViewModel.ConfigurationLibrary;
            }
        }

        /// <summary>
        /// This property is used for enabling communication between peer libraries.
        /// </summary>
        public IMenusToChilderenBridge MenusToChilderenBridge { get; set; }

        /// <summary>
        /// This method is used to refresh the session instance.
        /// </summary>
        public void RefreshInstances()
        {
            // Replaces the session view model, and a SessionView built earlier keeps its reference
            // to the old one.
            MainMenusLibViewModel.SessionViewModel = new Session.ViewModel.SessionViewModel(MenusToChilderenBridge);
        }

        /// <summary>
        /// This method is used to perform corresponding operation as per passing parameter.
        /// </summary>
        /// <param name="menuItem">PassMenuItem which needs to be performed.</param>
        public void MenuDirectTriggerFromOtherViews(AppSettings.MenuList menuItem)
        {
            switch (menuItem)
            {
                case AppSettings.MenuList.Session:
                    // The view is set before AssignMenuContent so the client picks up the new
                    // content, and Session() then runs on the same view model the view is bound
                    // to.
                    MainMenusLibViewModel.Content = new SessionView(MainMenusLibViewModel.SessionViewModel);
                    MainMenusLibViewModel.MenusToClientBridge.AssignMenuContent();
                    // The returned task is not awaited, so this method returns before the session
                    // work completes.
                    MainMenusLibViewModel.SessionViewModel.Session();
                    break;
                // Menu items other than Session and About are ignored.
                case AppSettings.MenuList.About:
                    MainMenusLibViewModel.MenuLibViewModel.About();
                    break;
            }
        }

        /// <summary>
        /// This method is used to assigning Menu library instances
        /// </summary>
        public void AssignMenuInstances()
        {
            // Reads the bridge back through MenusLibraryInstance, so MenusLibraryInstance must be
            // assigned on the view model before this call.
            MainMenusLibViewModel.MenuLibViewModel = new MenuLibViewModel(MainMenusLibViewModel, MainMenusLibViewModel.MenusLibraryInstance.MenusLibraryAccess.MenusToChilderenBridge);
            MainMenusLibViewModel.SessionViewModel = new Session.ViewModel.SessionViewModel(MenusToChilderenBridge);
            MainMenusLibViewModel.ConfigurationViewModel = new Configurations.ViewModel.ConfigurationViewModel(MenusToChilderenBridge);
        }

        /// <summary>
        /// This method is used to create a session forcefully
        /// </summary>
        /// <returns></returns>
        public async Task CreateSession()
        {
            // The flag has to be set before Session() runs, so that call takes the creation path.
            MainMenusLibViewModel.SessionViewModel.IsCreateSession = true;
            await MainMenusLibViewModel.SessionViewModel.Session();
        }

        /// <summary>
        /// This method is used to refresh session view
        /// </summary>
        public async void RefreshSessionView()
        {
            // Marked async but has no await, so it runs synchronously and callers cannot observe
            // its completion.
            MainMenusLibViewModel.Content = new SessionView(MainMenusLibViewModel.SessionViewModel);
        }

        /// <summary>
        /// This method is used to close the session
        /// </summary>
        /// <returns></returns>
        public async Task CloseSession()
        {
            // Throws if CashHandViewModel has not been assigned on the current session view model.
            await MainMenusLibViewModel.SessionViewModel.CashHandViewModel.CloseSessionExecution();
        }

        /// <summary>
        /// This method is used to reset session creation screen
        /// </summary>
        /// <returns></returns>
        public async Task<bool> RefreshSessionCreationScreen()
        {
            // If either part of the chain is null, the awaited task is null and awaiting it throws
            // NullReferenceException.
            return await MainMenusLibViewModel?.SessionViewModel?.RefreshSessionCreationScreen();
        }
    }
}
