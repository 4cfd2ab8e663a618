/*
 * Drives the snapshot window's inner content. It picks a company logo path at construction.
 * SnopshotHelp stores the main view model, names the task-manager entry, creates and shows the
 * window and installs a fresh bill view. ContenChange rebuilds only the bill view, and Exit closes
 * the window.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SnapViewModel : ViewModelBase<SnapWindowViewModel>
    {

        #region Property
        public String CompanyLogo { get; set; }
        private ICommand exitCommand;
        /// <summary>
        /// The command is created on first access and then reused.
        /// </summary>
        public ICommand ExitCommand => exitCommand ?? (exitCommand = new RelayCommand(Exit));
        #endregion
        public SnapViewModel(SnapWindowViewModel model) : base(model)
        {
            // Third-party login access always uses the dark about logo. Otherwise the product's
            // header logo name is used, with the default logo taking over when there is no product
            // or no name.
            string imageName = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? @"\Images\AboutLogoDark.png" : AppSettings.WebReporter.CurrentBaseProduct?.HeaderComapanyLogoName ?? @"\Images\RetailEasyGobillLogo.png";
            CompanyLogo = GetExecutablePath(imageName);
        }

        public MainViewModel MainViewModel { get; set; }
        public SnapWindow SnapWindow { get; set; }
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged(nameof(Content));
                }
            }
        }
        #region Methods
        /// <summary>
        /// MainViewModel is assigned first because the SnapBillViewModel constructor reads it.
        /// </summary>
        public void SnopshotHelp(MainViewModel mainViewModel)
        {
            MainViewModel = mainViewModel;
            Model.TaskManagerDisplayName = MainViewModel.CommonClientBridge.GetBrandingConstants("AppName");
            SnapWindow = new SnapWindow();
            SnapView snapView = new SnapView(this);
            MainViewModel.SnapWindowViewModel.Content = snapView;
            SnapBillViewModel snapBillViewModel = new SnapBillViewModel(this);
            Content = new SnapBillView(snapBillViewModel);            
            SnapWindow.Show();
        }
        /// <summary>
        /// Reuses the existing window and only replaces Content with a bill view built from the
        /// given main view model.
        /// </summary>
        public void ContenChange(MainViewModel mainViewModel)
        {
            MainViewModel = mainViewModel;
            SnapBillViewModel snapBillViewModel = new SnapBillViewModel(this);
            Content = new SnapBillView(snapBillViewModel);
        }
        /// <summary>
        /// SnapWindow is created only in SnopshotHelp, so this throws if SnopshotHelp has not run.
        /// </summary>
        public void Exit()
        {
            SnapWindow.Close();
        }
        #endregion
        /// <summary>
        /// Concatenates rather than combining paths, so the argument must start with a separator.
        /// For example, "\Images\X.png" yields "&lt;assembly dir&gt;\Images\X.png".
        /// </summary>
        public string GetExecutablePath(string path = null)
        {
            if (path == null)
            {
                path = @"/Images";
            }
            string codeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return Path.GetDirectoryName(Path.GetFullPath(new Uri(codeBase).LocalPath)) + path;
        }
    }
}
