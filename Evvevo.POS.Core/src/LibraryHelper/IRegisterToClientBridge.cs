/*
 * Client services used by the register flow: register view content, the sync engine, exception
 * posting, window activation and exit, theme, view and language settings, and toggle-button state.
 * Only LoadSalesView and AssignPeripheralsValues are asynchronous; the latter takes an untyped
 * syncEngine, the same type GetSyncEngine returns, and a cancellation token.
 */
using Evvevo.POS.Core.Settings;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface IRegisterToClientBridge
    {
        void AssignRegisterViewContent();
        object GetSyncEngine();
        void PostClientException(Evvevo.POS.Core.Exceptions.InternalException internalException);
        void Exit();
        void SetToggleButtonSwitch(bool value);
        void ActivateAppFromBrowser();
        void ActivateAppForLogin();
        void ActivateOnlyMainWindow();
        void ShowOnlyMainWindow();
        System.Threading.Tasks.Task LoadSalesView();
        string GetBrandingConstants(string value);
        void SettingTheme(Theme theme);
        void SettingView(View view);
        void SettingLanguage(Language language);
        Task AssignPeripheralsValues(object syncEngine, CancellationToken token);
        void SetMainToggleButtonStatus(bool value);
        bool GetLiveStockStatus();
    }
}
