/*
 * Defines simple menu data shapes and one shared view model that opens the web reporting pages
 * from the menu. Dashboard requests an auth token on a background task through ExecuteAsync and
 * hands the result to InvokeSmartReport, which builds the smart-report link from
 * AppSettings.WebReporter and opens it with Process.Start. Widget instead builds a link from the
 * configured server URL and the dealer code. After opening, both paths call TriggerFlyOutSettings
 * on the client bridge, except when the token request failed. MenusLibraryInstance must be
 * assigned before any member that needs the bridge is used.
 */
#region Packages
using System;
using System.ComponentModel;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.Session.ViewModel;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.Platform.Menus.Properties;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.BusinessAccess.DataAccess;
using System.Diagnostics;
using System.Globalization;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Platform.Configurations.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using Evvevo.POS.Core.Properties;
#endregion

namespace Evvevo.POS.Platform.Menus.ViewModel
{
    public class MenuItem
    {
        #region Public Properties
        public string Name { get; set; }
        public string Description { get; set; }
        #endregion
    }

    public class GeneralMenuItem
    {
        #region Public Properties
        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        #endregion
    }

    public class HelpMenuItem
    {
        #region Public Properties
        public string Name { get; set; }
        public string Description { get; set; }
        public string Values { get; set; }
        #endregion
    }

    /// <summary>
    /// Singleton: the constructor is private and the Lazy holder creates the one shared instance on
    /// the first read of Instance.
    /// </summary>
    public class MainMenusLibViewModel : ViewModelBase
    {
        public static MainMenusLibViewModel Instance { get => InstanceValue.Value; }
        private static readonly Lazy<MainMenusLibViewModel> InstanceValue = new Lazy<MainMenusLibViewModel>(() => new MainMenusLibViewModel());

        private MainMenusLibViewModel()
        {
        }
        #region Public Properties
        public object Content
        {
            get
            {
                return content;
            }

            set
            {
                // This is a reference comparison, so setting the same object again raises no
                // redundant Content change notification.
                if (content == value) return;

                content = value;
                OnPropertyChanged("Content");
            }
        }
        private object content;
        public MenuLibViewModel MenuLibViewModel { get; set; }

        public SessionViewModel SessionViewModel { get; set; }
        public ConfigurationViewModel ConfigurationViewModel { get; set; }

        public MenusLibraryInstance MenusLibraryInstance { get; set; }

        /// <summary>
        /// Reads through MenusLibraryInstance with no null check, so it throws if that property is
        /// still unset.
        /// </summary>
        internal IMenusToClientBridge MenusToClientBridge => MenusLibraryInstance.MenusToClientBridge;
        internal Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine SyncEngine
        {
            get
            {
                // Returns null when there is no bridge, or when the bridge returns an object that
                // is not this SyncEngine type, because of the ?. and as operators.
                return MenusToClientBridge?.GetSyncEngine() as Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine;
            }
        }
        #endregion Public Properties

        #region Public Methods
        internal void ClientException(InternalException internalException)
        {
            MenusToClientBridge.PostClientException(internalException, null);
        }

        internal void Dashboard()
        {
            // Clears the busy state on this view model and on the parent model before the new work
            // starts; the parent model is then passed to ExecuteAsync with disableParentWindow
            // set.
            IsBusy = false;
            ViewModelBase model = MenusToClientBridge.GetParentModel() as ViewModelBase;
            model.IsBusy = false;

            // The token request runs through Task.Run, and ShowWindowHelper.ShowError and
            // InvokeSmartReport are handed in as the callbacks along with the in-progress message.
            base.ExecuteAsync(async (token) =>
            {
                return await Task.Run(() => GetSmartReportToken(token));

            },null, ShowWindowHelper.ShowError, null, InvokeSmartReport, true, true, Resources.WPF_Shared_Task_InProgress, disableParentWindow: true, model: model);
        }
        internal void Widget()
        {
            // When no dealer code is configured, nothing happens: no link is opened and the flyout
            // is not triggered.
            if (!string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Location.DealerCode))
            {
                InvokeWidgetReport(AppSettings.WebReporter.ConfigurationFactory.Location.DealerCode);
            }
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Does not throw; any exception raised while preparing or sending the request is stored on
        /// the returned result as an InternalException with ErrorCode.WebReporterError.
        /// </summary>
        private async Task<OperationResult<string>> GetSmartReportToken(CancellationToken token)
        {
            OperationResult<string> operationResult = new OperationResult<string>();
            try
            {
                Blowfish.BlowFish bf = new Blowfish.BlowFish(AppSettings.WebReporter.BlowFishKey);
                // The password goes into the request as the MD5 hash produced by StringHelper, not
                // as the stored text.
                string passwordHash = StringHelper.ConvertStringtoMD5(AppSettings.WebReporter.Password);

                SmartReportInput smartReportInput = new SmartReportInput
                {
                    CustomerId = AppSettings.WebReporter.CustomerId,
                    UserName = AppSettings.WebReporter.UserName,
                    Password = passwordHash,
                };
                SmartReportRepositry smartReportAccess = new SmartReportAccess();

                operationResult = await smartReportAccess.GetAuthToken(smartReportInput, token);
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, e.Message, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.WebReporterError, ExceptionType.ERROR, true, false, false, false, false);
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        private void InvokeSmartReport(OperationResult<string> operationResult)
        {
            // A failed token request is only logged, and the early return skips
            // TriggerFlyOutSettings.
            if (operationResult.HasError)
            {
                Log.Error(operationResult.InternalException);
                return;
            }
            if (!string.IsNullOrEmpty(operationResult.Result))
            {

                // With link L, token T and user U this yields
                // L/openSmartReport.html?token=tokenT&user=U, so the literal word token comes
                // before the returned value.
                string reportLink = string.Format(CultureInfo.InvariantCulture, "{0}/openSmartReport.html?token=token{1}&user={2}", AppSettings.WebReporter.WebReporterLink, operationResult.Result, AppSettings.WebReporter.UserName);
                if (reportLink != null)
                {
                    Process.Start(reportLink);
                }
            }
            // Also runs when the token is empty, so the flyout is triggered even though no page
            // was opened.
            MenusToClientBridge.TriggerFlyOutSettings();
        }

        private void InvokeWidgetReport(string dealercode)
        {
            // The parts are joined with no separator: with server URL S and dealer code D the link
            // is SdealerCode=D, so the configured URL must already end where the query parameter
            // belongs.
            string reportLink = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", ConfigFileResolver.ConfigInfo.BFLServerURL, "dealerCode=", dealercode);
            if (reportLink != null)
            {
                Process.Start(reportLink);
            }
            MenusToClientBridge.TriggerFlyOutSettings();
        }
        #endregion Private Methods
    }
}
