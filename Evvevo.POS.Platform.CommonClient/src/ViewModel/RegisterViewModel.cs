/*
 * Implements IRegisterToClientBridge for the registration library on top of MainViewModel. The
 * constructor creates a RegisterLibraryInstance, sets itself as that instance's client bridge, has
 * the library access assign its elements, and publishes itself through
 * ClientHelper.RegisterViewModel. Each bridge method then forwards to the main model: window
 * activation and branding through CommonClientBridge, theme, view, language and toggle settings
 * through the configuration view model, exit through the model, and sync and peripherals through
 * the sync engine.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Registration;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class RegisterViewModel : ViewModelBase<MainViewModel>, IRegisterToClientBridge
    {
        public RegisterViewModel(MainViewModel model) : base(model)
        {
            RegisterLibraryInstance = new RegisterLibraryInstance();
            // The bridge is set before the next line, so the library already has it when its
            // elements are assigned.
            RegisterLibraryInstance.RegisterToClientBridge = this;
            RegisterLibraryAccess.AssignRegisterElements();
            // This is one static slot, so a second RegisterViewModel replaces the one other code
            // reaches through ClientHelper.
            ClientHelper.RegisterViewModel = this;
        }
        public RegisterLibraryInstance RegisterLibraryInstance { get; set; }
        public IRegisterLibraryAccess RegisterLibraryAccess { get { return RegisterLibraryInstance.RegisterLibraryAccess; } }

        public void AssignRegisterViewContent()
        {
            Model.AssignNewContent(new RegisterView(this));
        }
        /// <summary>
        /// Returned as object; AssignPeripheralsValues casts it back with as, so any other object
        /// type reaches the helper as null.
        /// </summary>
        public object GetSyncEngine()
        {
            return Model.SyncHelper.SyncEngine;
        }
        public void PostClientException(Evvevo.POS.Core.Exceptions.InternalException internalException)
        {
            ClientException.ShowError(internalException, null);
        }
        public void Exit()
        {
            Model.Exit();
        }
        public bool ExitValidations()
        {
            // All six flags are passed as false for this check.
            return Model.ExitValidations(false, false, false, false, false, false);
        }
        public void SetToggleButtonSwitch(bool value)
        {
            Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.IsToggleButtonEnabled = value;
        }
        public void SetMainToggleButtonStatus(bool value)
        {
            Model.ToggleButtonStatus = value;
        }
        public void ActivateAppForLogin()
        {
            Model.CommonClientBridge.ActivateAppForLogin();
        }

        public void ActivateAppFromBrowser()
        {
            Model.CommonClientBridge.ActivateAppFromBrowser();
        }

        public void ShowOnlyMainWindow()
        {
            Model.CommonClientBridge.ShowOnlyMainWindow();
        }

        public void ActivateOnlyMainWindow()
        {
            Model.CommonClientBridge.ActivateOnlyMainWindow();
        }
        public async Task LoadSalesView()
        {
            // The login-sync flag is set before the sales view loads and is not reset here after
            // the await finishes.
            AppSettings.WebReporter.IsLoginSync = true;
            await Model.SyncProcessViewModel.LoadSalesView();
        }
        public string GetBrandingConstants(string value)
        {
            return Model.CommonClientBridge.GetBrandingConstants(value);
        }
        public void SettingTheme(Theme theme)
        {
            Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedTheme(theme);
        }
        public void SettingView(Evvevo.POS.Core.Settings.View view)
        {
            Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedView(view);
        }
        public void SettingLanguage(Language language)
        {
            // The flag is set before the language is assigned, so it is already true when the
            // language setter runs.
            Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.ToDisabelLanguageConfirmation = true;
            Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SelectdLanguage = language;
        }

        public async Task AssignPeripheralsValues(object syncEngine, CancellationToken token)
        {
            // A sync engine of another type becomes null through the as-cast; the token is passed
            // through unchanged.
            await PeripheralsHelper.AssignPeripheralsValues(syncEngine as Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine, token);
        }

        public bool GetLiveStockStatus()
        {
            // Reads the live-stock status from the configuration view model each time it is
            // called.
            return Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.LiveStockStatus();
        }
    }
}
