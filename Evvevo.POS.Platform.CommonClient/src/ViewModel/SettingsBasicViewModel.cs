/*
 * Backs the settings and menu flyouts of the main window. It holds the open and close flags for
 * two flyouts, the signed-in user's customer id, email and picture, the active session's start
 * time, and the exit and sign-out commands. The constructor reads user details from
 * AppSettings.WebReporter and the register view model, and creates the MenuViewModel that the
 * session and sign-out paths call into. Opening either flyout also moves the sales view's
 * FlyOutZIndex. Exit runs validations, clears screens, asks for confirmation according to session
 * settings and runs a backup through ExecuteAsync; it ends in PerformExit, which either shows the
 * feedback dialog or calls Model.Exit.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.SyncHelpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DbMasters = Evvevo.POS.CoreHelper.DataBase.Models;
using Path = System.IO.Path;
using Resources = Evvevo.POS.Core.Properties.Resources;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SettingsBasicViewModel : ViewModelBase<MainViewModel>
    {
        private ICommand settingsClickCommand;

        public bool DontCheckInternet { get; set; } = false;

        private ICommand menusettingsClickCommand;

        private ICommand signoutClickCommand;

        private bool flyoutSettingOpen;
        private bool flyoutSettingClose;
        private bool flyoutMenuSettingOpen;
        private bool flyoutMenuSettingClose;
        private bool isFlyoutsOpen;
        private Visibility isAvailableSessionStartTime = Visibility.Collapsed;
        private Visibility logoutVisibility = Visibility.Collapsed;
        private Visibility emailIdVisibility = Visibility.Collapsed;
        private string sessiontime;
        private ICommand exitCommand;
        private ImageSource userImage;
        private string customerId;
        private string userEmailId;

        /// <summary>
        /// Builds MenuViewModel first, then copies the customer id and email from
        /// AppSettings.WebReporter. The logout button follows HasLogoutButtonOption, and the email
        /// row is shown only when the email is neither null nor empty. AssignUserImage runs last
        /// and reads Model.RegisterViewModel, so that must already be set on the model passed in.
        /// </summary>
        public SettingsBasicViewModel(MainViewModel model) : base(model)
        {
            Log.Info("Inside SettingsBasicViewModel");
            FlyoutSettingOpen = false;
            FlyoutMenuSettingOpen = false;
            MenuViewModel = new MenuViewModel(this);
            sessiontime = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            GetAuthTokenResult = false;
            CustomerId = AppSettings.WebReporter.AppType.CustomerIdUi;
            UserEmailId = AppSettings.WebReporter.EmailId;
            LogoutVisibility = AppSettings.WebReporter.AppType.HasLogoutButtonOption ? Visibility.Visible : Visibility.Collapsed;
            EmailIdVisibility = (!string.IsNullOrEmpty(UserEmailId)) ? Visibility.Visible : Visibility.Collapsed;
            AssignUserImage();
        }

        #region Command
        /// <summary>
        /// Created on first read and cached in the field, so every binding gets the same command
        /// instance; the other three commands below follow the same pattern.
        /// </summary>
        public ICommand ExitCommand => exitCommand ?? (exitCommand = new RelayCommand(() => Exit()));

        /// <summary>
        /// Reading this getter has a side effect: with an open session it switches
        /// IsAvailableSessionStartTime to Visible, and nothing in this class switches it back. If
        /// SessionLibrary is null, the null-conditional yields null, null == false is false, and
        /// the result is an empty string.
        /// </summary>
        public string SessionStartTime
        {
            get
            {
                if (Model.SessionLibrary?.IsCreateSession == false && Model.SessionLibrary.ActiveSession != null)
                {
                    IsAvailableSessionStartTime = Visibility.Visible;
                    // If ActiveSession is not a DbMasters.Session, the cast gives null and the
                    // text is just "Started @ ".
                    return $"Started @ {(Model.SessionLibrary.ActiveSession as DbMasters.Session)?.StartTime}";
                }
                else
                    return string.Empty;
            }
        }

        public MenuViewModel MenuViewModel { get; set; }

        public Visibility IsAvailableSessionStartTime
        {
            get
            {
                return isAvailableSessionStartTime;
            }
            set
            {
                isAvailableSessionStartTime = value;
                OnPropertyChanged(nameof(IsAvailableSessionStartTime));
            }
        }
        public Visibility LogoutVisibility
        {
            get
            {
                return logoutVisibility;
            }
            set
            {
                logoutVisibility = value;
                OnPropertyChanged(nameof(LogoutVisibility));
            }
        }
        public Visibility EmailIdVisibility
        {
            get
            {
                return emailIdVisibility;
            }
            set
            {
                emailIdVisibility = value;
                OnPropertyChanged(nameof(EmailIdVisibility));
            }
        }
        public ImageSource UserImage
        {
            get
            {
                return userImage;
            }
            set
            {
                userImage = value;
                OnPropertyChanged(nameof(UserImage));
            }
        }
        /// <summary>
        /// Opening sets the sales view's FlyOutZIndex to 1 and closing sets it to 0.
        /// FlyoutMenuSettingOpen writes the same index, so whichever setter ran last decides it.
        /// Opening also clears FlyoutSettingClose, but closing does not set it, which is why
        /// FlyoutSetting sets both flags.
        /// </summary>
        public bool FlyoutSettingOpen
        {
            get
            {
                return flyoutSettingOpen;
            }
            set
            {
                flyoutSettingOpen = value;
                if (Model?.SalesViewModel != null)
                {
                    Model.SalesViewModel.FlyOutZIndex = value ? 1 : 0;
                }
                if (value)
                {
                    FlyoutSettingClose = false;
                }
                OnPropertyChanged(nameof(FlyoutSettingOpen));
            }
        }

        public bool FlyoutSettingClose
        {
            get
            {
                return flyoutSettingClose;
            }
            set
            {
                flyoutSettingClose = value;
                OnPropertyChanged(nameof(FlyoutSettingClose));
            }
        }
        /// <summary>
        /// Mirrors FlyoutSettingOpen for the menu flyout, including the shared FlyOutZIndex and the
        /// clearing of its Close flag on open.
        /// </summary>
        public bool FlyoutMenuSettingOpen
        {
            get
            {
                return flyoutMenuSettingOpen;
            }
            set
            {
                flyoutMenuSettingOpen = value;
                if (Model?.SalesViewModel != null)
                {
                    Model.SalesViewModel.FlyOutZIndex = value ? 1 : 0;
                }
                if (value)
                {
                    FlyoutMenuSettingClose = false;
                }
                OnPropertyChanged(nameof(FlyoutMenuSettingOpen));
            }
        }

        public bool FlyoutMenuSettingClose
        {
            get
            {
                return flyoutMenuSettingClose;
            }
            set
            {
                flyoutMenuSettingClose = value;
                OnPropertyChanged(nameof(FlyoutMenuSettingClose));
            }
        }
        public bool IsFlyoutsOpen
        {
            get
            {
                return isFlyoutsOpen;
            }
            set
            {
                isFlyoutsOpen = value;
                OnPropertyChanged(nameof(IsFlyoutsOpen));
            }
        }
        /// <summary>
        /// Set once in the constructor; the setter raises no change notification, so later
        /// assignments are not announced to the view. UserEmailId below behaves the same, and
        /// EmailIdVisibility is not recomputed when it changes.
        /// </summary>
        public string CustomerId
        {
            get
            {
                return customerId;
            }
            set
            {
                customerId = value;
            }
        }
        public string UserEmailId
        {
            get
            {
                return userEmailId;
            }
            set
            {
                userEmailId = value;
            }
        }
        public ICommand SettingsClickCommand => settingsClickCommand ?? (settingsClickCommand = new RelayCommand(() => FlyoutSettingOpenAction()));

        public ICommand MenusettingsClickCommand => menusettingsClickCommand ?? (menusettingsClickCommand = new RelayCommand(() => FlyoutMenuSettingOpenAction()));

        public ICommand SignoutClickCommand => signoutClickCommand ?? (signoutClickCommand = new RelayCommand(() => SignoutClick()));

        private bool GetAuthTokenResult { get; set; }
        /// <summary>
        /// Sets each Close flag to true and each Open flag to false for both flyouts. Every Exit
        /// branch calls it, so the flyouts are collapsed before any dialog appears.
        /// </summary>
        public void FlyoutSetting()
        {
            // Close flyout by default 
            FlyoutSettingClose = true;
            FlyoutSettingOpen = false;
            FlyoutMenuSettingClose = true;
            FlyoutMenuSettingOpen = false;
        }
        /// <summary>
        /// Converts the raw LoginDetails.UserImage into an ImageSource with ImageSourceConverter. A
        /// null image clears UserImage, while null LoginDetails leaves the current image as it is.
        /// A conversion failure is wrapped with Settings_UserImage_Failed, logged and not rethrown,
        /// so the constructor still completes.
        /// </summary>
        public void AssignUserImage()
        {
            try
            {
                if (Model.RegisterViewModel.RegisterLibraryAccess.LoginDetails != null)
                {
                    if (Model.RegisterViewModel.RegisterLibraryAccess.LoginDetails.UserImage != null)
                    {
                        UserImage = (ImageSource)new ImageSourceConverter().ConvertFrom(Model.RegisterViewModel.RegisterLibraryAccess.LoginDetails.UserImage);
                    }
                    else
                    {
                        UserImage = null;
                    }
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, ex.Message, exceptionHandlerType: InternalExceptionType.Data, exceptionErrorCode: ErrorCode.Settings_UserImage_Failed, exceptionType: ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
        /// <summary>
        /// Resets the sync grid splitter width before triggering the Logout menu entry through
        /// MenuViewModel.
        /// </summary>
        private void SignoutClick()
        {

            Model.SyncProcessViewModel.SetGridSplitterWidth();
            MenuViewModel.TriggerClientMenus(AppSettings.MenuList.Logout);
        }
        /// <summary>
        /// Prepares the menu view model's session fields before opening the flyout, so they are
        /// filled by the time it becomes visible.
        /// </summary>
        public void FlyoutSettingOpenAction()
        {
            // With session tracking on, exactly one of the create and close session buttons is
            // visible, chosen by the menu library's IsCreateSession flag.
            if (AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled)
            {
                if (MenuViewModel.MenusLibraryInstance.MenusLibraryAccess.SessionLibrary.IsCreateSession)
                {
                    MenuViewModel.MenuLibViewModel.ShowCreateSession = Visibility.Visible;
                    MenuViewModel.MenuLibViewModel.ShowCloseSession = Visibility.Collapsed;
                }
                else
                {
                    MenuViewModel.MenuLibViewModel.ShowCreateSession = Visibility.Collapsed;
                    MenuViewModel.MenuLibViewModel.ShowCloseSession = Visibility.Visible;
                }
            }

            if (Model.SessionLibrary.ActiveSession is DbMasters.Session activeSession)
            {
                // Third-party login shows the session's SessionNo; otherwise the numeric Id is
                // converted to text.
                MenuViewModel.MenuLibViewModel.SessionId = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                                            ? activeSession.SessionNo
                                                            : activeSession.Id.ToString();

                // With no DateFormat configured, the stored StartTime string is shown as is.
                // Otherwise StartTime is parsed by DateHelper.ToDate twice: the date part is
                // formatted with DateFormat and the time with "hh:mm tt", joined by a comma, so a
                // time of 14:30 appears as "02:30 PM".
                MenuViewModel.MenuLibViewModel.StartTime = string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.DateFormat) ?
                                                                activeSession.StartTime :
                                                                $"{DateHelper.ToDate(activeSession.StartTime).Date.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture)}, {DateHelper.ToDate(activeSession.StartTime).ToString("hh:mm tt", CultureInfo.InvariantCulture)}";
            }
            FlyoutSettingOpen = true;
        }
        public void FlyoutMenuSettingOpenAction()
        {
            FlyoutMenuSettingOpen = true;
        }


        /// <summary>
        /// Builds the pack URI Themes/{directoryName}/{themeName}.xaml (format argument 1 is the
        /// directory and 0 the theme). It returns that dictionary's position in the application's
        /// merged dictionaries, or -1 when no merged dictionary has that source.
        /// </summary>
        private int GetResourceIndex(string themeName, string directoryName)
        {
            string uri = string.Format(CultureInfo.InvariantCulture, "pack://application:,,,/Evvevo.POS.WPF.Shared;component/Themes/{1}/{0}.xaml", themeName, directoryName);
            ResourceDictionary theTheme = Application.Current.Resources.MergedDictionaries.FirstOrDefault(x => x.Source.Equals(uri));
            return theTheme != null ? Application.Current.Resources.MergedDictionaries.IndexOf(theTheme) : -1;
        }
        /// <summary>
        /// Shows the evaluation promo dialog at a fixed 550 by 490 size without resizing. A Save
        /// result keeps the application running; any other result, including closing the dialog,
        /// calls Model.Exit.
        /// </summary>
        private void FeedBack()
        {
            EvaluationPromoViewModel evalPromoViewModel = new EvaluationPromoViewModel(Model);
            EvaluationPromo evalPromoView = new EvaluationPromo(evalPromoViewModel);
            var result = ShowWindowHelper.ShowDialog(Resources.Thank_you, evalPromoView, 550d, 490d, 550d, 490d, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, false, false);

            if (result == DialogResult.Save)
            {
            }
            else
            {
                Model.Exit();
            }
        }
        /// <summary>
        /// Runs the exit sequence. The backup is handed to ExecuteAsync without being awaited here,
        /// and the exit itself happens in PerformExit or FeedBack.
        /// </summary>
        public async void Exit()
        {
            // ExitValidations receives whether screens can be cleared; if it fails, the flyouts
            // are collapsed and nothing is cleared or closed.
            var isClearApplicable = MenuViewModel.IsClearScreensApplicable();
            if (!Model.ExitValidations(isClearApplicable))
            {
                FlyoutSetting();
                return;
            }
            // Screens are cleared before any confirmation, so cancelling a later dialog does not
            // bring them back.
            MenuViewModel.ClearScreens();
            // Evaluation users skip confirmation and backup and go straight to the feedback
            // dialog, which decides whether to exit.
            if (Model.RegistrationData.IsEvaluationUser)
            {
                FlyoutSetting();
                FeedBack();
            }
            else
            {
                FlyoutSetting();
                // The session prompts apply only when session tracking is enabled, the current
                // vertical requires a session and SalesViewModel.IsSessionAvialble is false;
                // otherwise a plain exit confirmation is asked.
                if (AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled && AppSettings.WebReporter.CurrentVertical.HasSessionRequired && !Model.SalesViewModel.IsSessionAvialble)
                {
                    // In mandatory mode, Yes only opens the close-session screen and does not
                    // exit; the user has to exit again after that.
                    if (AppSettings.WebReporter.ConfigurationFactory.MandateSessionCloseWhileExit)
                    {
                        var dialogResult = AlertHelper.ExitAppSessionCloseMandate();
                        if (dialogResult == DialogResult.Yes)
                        {
                            MenuViewModel.MenusLibraryInstance.MenusLibraryAccess.MenuDirectTriggerFromOtherViews(AppSettings.MenuList.Session);
                        }
                        else
                        {
                            Model?.SalesViewModel?.SearchViewModel?.Focus();
                        }
                    }
                    else
                    {
                        var dialogResult = AlertHelper.ExitAppSessionCloseMessage();
                        // No closes the session here; Yes backs up and exits; any other result
                        // cancels and returns focus to sales search.
                        if (dialogResult == DialogResult.No)
                        {
                            MenuViewModel.MenuLibViewModel.CloseSession();
                        }
                        else if (dialogResult == DialogResult.Yes)
                        {
                            // IsBusy is cleared first. ExecuteAsync then receives the backup, run
                            // on a thread-pool task with its cancellation token, along with
                            // PerformExit to take the resulting OperationResult, an error callback
                            // that shows the exception, and a wait indicator with
                            // Exit_BackupInProgress.
                            IsBusy = false;
                            ExecuteAsync(async (token) => await Task.Run(() => MasterTableOperations.PerformBackUpOperation(Model.SyncHelper.SyncEngine, token)),
                               PerformExit,
                               ex => WPF.Shared.Helpers.ShowWindowHelper.ShowError(ex), waitIndicatorRequired: true, message: Resources.Exit_BackupInProgress);
                        }
                        else
                        {
                            Model?.SalesViewModel?.SearchViewModel?.Focus();
                        }
                    }
                }
                else
                {
                    if (AlertHelper.ExitConfirmation() == DialogResult.Yes)
                    {
                        IsBusy = false;
                        // Same backup-then-exit call as in the session branch, reached after a Yes
                        // to the plain exit confirmation.
                        ExecuteAsync(async (token) => await Task.Run(() => MasterTableOperations.PerformBackUpOperation(Model.SyncHelper.SyncEngine, token)),
                              PerformExit,
                              ex => WPF.Shared.Helpers.ShowWindowHelper.ShowError(ex), waitIndicatorRequired: true, message: Resources.Exit_BackupInProgress);
                    }
                    else
                    {
                        Model?.SalesViewModel?.SearchViewModel?.Focus();
                    }
                }

            }
        }
        /// <summary>
        /// A failed backup does not stop the exit. If the result carries an InternalException, it
        /// is saved through ClientException, waiting synchronously on the result, and the exit
        /// continues. Evaluation users go through FeedBack, which exits unless they choose Save.
        /// </summary>
        private void PerformExit(Core.Common.OperationResult<bool> backupResult)
        {
            if (backupResult.HasError && backupResult.InternalException != null)
                _ = ClientException.SaveException(backupResult.InternalException, System.Threading.CancellationToken.None).Result;

            if (Model.RegistrationData.IsEvaluationUser)
            {
                FeedBack();
            }
            else
            {
                Model.Exit();
            }
        }
    }
    #endregion
}
