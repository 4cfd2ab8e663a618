/*
 * Lets other modules drive the configuration screen through IConfigurationLibrary. Every member
 * works only through the ConfigurationViewModel given to the constructor: it reads or writes that
 * view model's properties or calls its methods, and keeps no state of its own. A change made
 * through this object is therefore seen at once by the screen, and a change made on the screen is
 * seen here. None of the members checks the view model for null.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.Configurations
{
    /// <summary>
    /// Class to access configuration library
    /// </summary>
    public class ConfigurationLibraryAccess : IConfigurationLibrary
    {
        /// <summary>
        /// Constructor for ConfigurationLibraryAccess
        /// </summary>
        /// <param name="configurationViewModel">Configuration ViewModel</param>
        public ConfigurationLibraryAccess(ConfigurationViewModel configurationViewModel)
        {
            // The instance itself is kept, so later reads and writes reach the live screen state.
            // A null here makes each member throw NullReferenceException when it is used.
            ConfigurationViewModel = configurationViewModel;
        }

        /// <summary>
        /// Like the other properties below, both accessors go straight to the view model's
        /// property, so whatever its setter does also runs when this one is set.
        /// </summary>
        public ViewItem SelectedView
        {
            get { return ConfigurationViewModel.SelectedView; }
            set { ConfigurationViewModel.SelectedView = value; }
        }

        public Language SelectdLanguage
        {
            get { return ConfigurationViewModel.SelectdLanguage; }
            set { ConfigurationViewModel.SelectdLanguage = value; }
        }

        public bool ToDisabelLanguageConfirmation
        {
            get { return ConfigurationViewModel.ToDisabelLanguageConfirmation; }
            set { ConfigurationViewModel.ToDisabelLanguageConfirmation = value; }
        }

        public bool IsToggleButtonEnabled
        {
            get { return ConfigurationViewModel.IsToggleButtonEnabled; }
            set { ConfigurationViewModel.IsToggleButtonEnabled = value; }
        }

        public bool IsToggleButtonChecked
        {
            get { return ConfigurationViewModel.IsToggleButtonChecked; }
            set { ConfigurationViewModel.IsToggleButtonChecked = value; }
        }

        public bool InBuiltKeyBoardRequired
        {
            get { return ConfigurationViewModel.InBuiltKeyBoardRequired; }
            set { ConfigurationViewModel.InBuiltKeyBoardRequired = value; }
        }

        public bool RedirectFromOtherView
        {
            get { return ConfigurationViewModel.RedirectFromOtherView; }
            set { ConfigurationViewModel.RedirectFromOtherView = value; }
        }

        public object OtherView
        {
            get { return ConfigurationViewModel.OtherView; }
            set { ConfigurationViewModel.OtherView = value; }
        }

        /// <summary>
        /// Configuration ViewModel
        /// </summary>
        internal ConfigurationViewModel ConfigurationViewModel { get; set; }

        /// <summary>
        /// Records the view that opened the configuration screen, so leaving it returns there.
        /// </summary>
        public void ConfigurationViewFromVariousView(object view)
        {
            // Both values are written together so the view model holds both the fact of a redirect
            // and the view to return to. A later call replaces the stored view.
            ConfigurationViewModel.RedirectFromOtherView = true;
            ConfigurationViewModel.OtherView = view;
        }

        /// <summary>
        /// The index is passed through unchecked; any range check is left to the view model.
        /// </summary>
        public void SetSelectedCategory(int current) => ConfigurationViewModel.SetSelectedCategory(current);

        public void SetSelectedTheme(Theme theme) => ConfigurationViewModel.SetSelectedTheme(theme);

        public void SetSelectedView(Core.Settings.View view) => ConfigurationViewModel.SetSelectedView(view);

        public bool LiveStockStatus() => ConfigurationViewModel.LiveStockStatus();

        public void AssignPrintConfiguration() => ConfigurationViewModel.AssignPrintConfiguration();

        /// <summary>
        /// The view model's task is handed back without being awaited here, so the caller must
        /// await it to get the result or any exception it carries.
        /// </summary>
        public Task<bool> SwitchToInternet() => ConfigurationViewModel.SwitchToInternet();

        public Task<bool> SwitchToIntranet() => ConfigurationViewModel.SwitchToIntranet();

        /// <summary>
        /// Omitting isDueReprint passes false on to the view model.
        /// </summary>
        public string GetProfileCode(CartType cartType, bool isDueReprint = false) => ConfigurationViewModel.GetProfileCode(cartType, isDueReprint);

        public void AssignDefaultPrintProfiles() => ConfigurationViewModel.AssignDefaultPrintProfiles();

        public void ViewSelection() => ConfigurationViewModel.ViewSelection();

        /// <summary>
        /// Leaves the configuration screen for the sales screen, applying the pending view changes.
        /// </summary>
        public void BacktoSalefromConfigScreen() => ConfigurationViewModel.Exit();
    }
}
