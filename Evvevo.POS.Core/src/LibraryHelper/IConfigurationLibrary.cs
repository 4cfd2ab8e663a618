/*
 * Configuration-screen state and actions, covering the selected view and language, toggle and
 * keyboard flags, redirect state carrying an untyped OtherView, and setters for category, theme
 * and view. Network switching returns Task<bool> to await, and GetProfileCode returns a code per
 * CartType with isDueReprint defaulting to false.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using System.Threading.Tasks;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface IConfigurationLibrary
    {
        ViewItem SelectedView { get; set; }
        Language SelectdLanguage { get; set; }
        bool ToDisabelLanguageConfirmation { get; set; }
        bool IsToggleButtonEnabled { get; set; }
        bool IsToggleButtonChecked { get; set; }
        bool InBuiltKeyBoardRequired { get; set; }
        bool RedirectFromOtherView { get; set; }
        object OtherView { get; set; }
        void ConfigurationViewFromVariousView(object view);
        void SetSelectedCategory(int current);
        void SetSelectedTheme(Theme theme);
        void SetSelectedView(View view);
        bool LiveStockStatus();
        void AssignPrintConfiguration();
        Task<bool> SwitchToInternet();
        Task<bool> SwitchToIntranet();
        string GetProfileCode(CartType cartType, bool isDueReprint = false);
        void AssignDefaultPrintProfiles();
        void ViewSelection();
        void BacktoSalefromConfigScreen();
    }
}
