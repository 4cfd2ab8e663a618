/*
 * Drives the personalization steps of registration: language, theme and view. Each selection is
 * passed at once to Model.RegisterToClientBridge from the property setters. The constructor builds
 * the three option lists, then selects English, the first theme and the view named in
 * ConfigInfo.View. Continue and Back read a page number from the command parameter and replace
 * Model.Content with the LanguageSelection, ThemeSelection or ViewSelection page. The final step
 * and SkipAll either load the sales view for demo installs or run the location counter process.
 * Preview image paths join the executing assembly's folder with paths taken from Settings.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Registration.Properties;
using Evvevo.POS.Platform.Registration.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Registration.ViewModel
{
    class PersonalizeViewModel : ViewModelBase<MainRegisterLibViewModel>
    {
        #region Default Path

        /// <summary>
        /// Each path is appended directly to a directory name that has no trailing separator, so
        /// the stored value must begin with one.
        /// </summary>
        readonly string standardDarkImagePath = Settings.Default.StandardDarkImage;
        readonly string standardLightImagePath = Settings.Default.StandardLightImage;
        readonly string touchDarkImagePath = Settings.Default.TouchDark;
        readonly string touchLightImagePath = Settings.Default.TouchLight;

        #endregion Default Path

        #region Constructors

        /// <summary>
        /// The lists must be built before the selections below, because each selection is looked up
        /// in them. Each selection setter also calls the client bridge straight away.
        /// </summary>
        public PersonalizeViewModel(MainRegisterLibViewModel model) : base(model)
        {
            ToSetLanguage();
            ToSetTheme();
            ToSetView();
            SelectdLanguage = Languages?.FirstOrDefault(i => i.Name == Evvevo.POS.Core.Settings.Language.English);
            SelectedTheme = ThemePathSettings?.FirstOrDefault();
            // If no view matches ConfigInfo.View, SelectedView is null and the setter does not
            // call the bridge.
            SelectedView = ViewPathSettings?.FirstOrDefault(i => i.Name == ConfigFileResolver.ConfigInfo.View);
            // The app name from the config is inserted into the localized "select your language"
            // text.
            SelectLanguageContent = string.Format(Resources.Select_Your_Language, ConfigFileResolver.ConfigInfo.AppName);
        }

        #endregion Constructors

        private ICommand skipAllClickCommand;

        public ICommand SkipAllClickCommand =>
              skipAllClickCommand ?? (skipAllClickCommand = new RelayCommand(SkipAll));

        private ICommand continueClickCommand;

        /// <summary>
        /// Continue and Back receive the page number as their command parameter; SkipAll takes
        /// none.
        /// </summary>
        public ICommand ContinueClickCommand =>
              continueClickCommand ?? (continueClickCommand = new RelayCommand<object>(Continue));
        private ICommand backCommand;

        public ICommand BackCommand =>
              backCommand ?? (backCommand = new RelayCommand<object>(Back));

        private IEnumerable<LanguagePathSettings> languages;

        /// <summary>
        /// These list properties raise no change notification. Continue rebuilds the view list
        /// before it constructs the ViewSelection page that reads it.
        /// </summary>
        public IEnumerable<LanguagePathSettings> Languages
        {
            get
            {
                return languages;
            }

            set
            {
                languages = value;
            }
        }

        public string SelectLanguageContent { get; set; }

        private IEnumerable<ThemePathSettings> themePathSettings;

        public IEnumerable<ThemePathSettings> ThemePathSettings
        {
            get
            {
                return themePathSettings;
            }

            set
            {
                themePathSettings = value;
            }
        }

        private IEnumerable<ViewPathSettings> viewPathSettings;

        public IEnumerable<ViewPathSettings> ViewPathSettings
        {
            get
            {
                return viewPathSettings;
            }

            set
            {
                viewPathSettings = value;
            }
        }

        private LanguagePathSettings selectedLanguage;

        /// <summary>
        /// Every assignment, including the constructor's default, passes the language enum to
        /// SettingLanguage.
        /// </summary>
        public LanguagePathSettings SelectdLanguage
        {
            get
            {
                return selectedLanguage;
            }

            set
            {
                selectedLanguage = value;
                Model.RegisterToClientBridge.SettingLanguage(this.selectedLanguage.Name);
            }
        }

        private ThemePathSettings selectedTheme;

        public ThemePathSettings SelectedTheme
        {
            get
            {
                return selectedTheme;
            }

            set
            {
                selectedTheme = value;

                // A null theme is stored but not passed to the bridge; SelectedView below follows
                // the same rule.
                if (selectedTheme != null)
                {
                    Model.RegisterToClientBridge.SettingTheme(this.selectedTheme.Name);
                }
            }
        }

        private ViewPathSettings selectedView;

        public ViewPathSettings SelectedView
        {
            get
            {
                return selectedView;
            }

            set
            {
                selectedView = value;

                if (selectedView != null)
                {
                    Model.RegisterToClientBridge.SettingView(this.selectedView.Name);
                }
            }
        }

        private void ToSetTheme()
        {
            // Only Dark and Light produce entries; any other value in ThemeSettings.Values is
            // skipped.
            var themes = ThemeSettings.Values;
            List<ThemePathSettings> themepathsetting = new List<ThemePathSettings>();
            foreach (var theme in themes)
            {
                switch (theme)
                {
                    case Evvevo.POS.Core.Settings.Theme.Dark:
                        var themeItem = new ThemePathSettings { Name = Evvevo.POS.Core.Settings.Theme.Dark, ImagePath = GetExecutableStandardDark(standardDarkImagePath) };
                        themepathsetting.Add(themeItem);
                        break;

                    case Evvevo.POS.Core.Settings.Theme.Light:
                        var themeitem = new ThemePathSettings { Name = Evvevo.POS.Core.Settings.Theme.Light, ImagePath = GetExecutableStandardLight(standardLightImagePath) };
                        themepathsetting.Add(themeitem);
                        break;
                }
            }

            ThemePathSettings = themepathsetting;
        }

        private void ToSetLanguage()
        {
            List<LanguagePathSettings> languagepathsetting = new List<LanguagePathSettings>();
            var languages = LanguageSettings.Values;
            foreach (var language in languages)
            {
                var language_item = new LanguagePathSettings { Name = language, Description = EnumHelper.GetDescription(language) };
                languagepathsetting.Add(language_item);
            }
            // Sorted by enum member name, not by Description. The result is a deferred query over
            // the fixed list, so it is sorted again on each enumeration.
            Languages = languagepathsetting.OrderBy(i => i.Name.ToString());
        }

        private void ToSetView()
        {
            // The current vertical's views are used when available; otherwise all
            // ViewSettings.Values are used. Only Standard and Touch become entries.
            var views = AppSettings.WebReporter.CurrentVertical?.GetViews() ?? ViewSettings.Values;
            List<ViewPathSettings> viewpathsetting = new List<ViewPathSettings>();
            foreach (var view in views)
            {
                switch (view)
                {
                    case Evvevo.POS.Core.Settings.View.Standard:
                        // Preview images follow ConfigInfo.Theme as it is at build time: Dark
                        // picks the dark images, and any other theme picks the light ones.
                        var viewItem = new ViewPathSettings { Name = Evvevo.POS.Core.Settings.View.Standard, ImagePath = ConfigFileResolver.ConfigInfo.Theme == Evvevo.POS.Core.Settings.Theme.Dark ? GetExecutableStandardDark(standardDarkImagePath) : GetExecutableStandardLight(standardLightImagePath) };
                        viewpathsetting.Add(viewItem);
                        break;

                    case Evvevo.POS.Core.Settings.View.Touch:
                        var viewitem = new ViewPathSettings { Name = Evvevo.POS.Core.Settings.View.Touch, ImagePath = ConfigFileResolver.ConfigInfo.Theme == Evvevo.POS.Core.Settings.Theme.Dark ? GetExecutableTouchDark(touchDarkImagePath) : GetExecutableTouchLight(touchLightImagePath) };
                        viewpathsetting.Add(viewitem);
                        break;
                }
            }
            ViewPathSettings = viewpathsetting;
        }

        /// <summary>
        /// Continue Cilent Registration
        /// </summary>
        /// <param name="page"></param>
        private async void Continue(object page)
        {
            // The page number is the page being left: 1 (language) goes to theme, 2 (theme) goes
            // to view, and 3 (view) finishes. Other numbers do nothing.
            int currentPage = int.Parse(page?.ToString());
            switch (currentPage)
            {
                case 1://theme
                    ThemeSelection themeSelection = new ThemeSelection(this);
                    Model.Content = themeSelection;
                    break;
                case 2://view
                    // The view list is rebuilt so the previews match ConfigInfo.Theme at this
                    // point. The first view is then selected, replacing the constructor's choice
                    // and notifying the bridge.
                    ToSetView();
                    SelectedView = ViewPathSettings?.FirstOrDefault();
                    ViewSelection viemeSelection = new ViewSelection(this);
                    Model.Content = viemeSelection;
                    break;
                case 3://Location
                    SkipAll();
                    break;
            }
        }
        /// <summary>
        /// Back Cilent Registration
        /// </summary>
        /// <param name="page"></param>
        private async void Back(object page)
        {
            // Back goes from page 3 to theme and from page 2 to language. Page 1 and any other
            // number leave the content unchanged.
            int currentPage = int.Parse(page?.ToString());
            switch (currentPage)
            {
                case 3://theme selection
                    ThemeSelection themeSelection = new ThemeSelection(this);
                    Model.Content = themeSelection;
                    break;
                case 2://Language Selection
                    LanguageSelection languageSelection = new LanguageSelection(this);
                    Model.Content = languageSelection;
                    break;
            }
        }

        /// <summary>
        /// Counter Process
        /// </summary>
        public async void SkipAll()
        {
            // The comparison ignores case, so "Demo" or "DEMO" also loads the sales view directly.
            if (AppSettings.WebReporter.InstallationType.Equals("demo", StringComparison.OrdinalIgnoreCase))
            {
                await Model.RegisterToClientBridge.LoadSalesView();
            }
            else
            {
                await Model.LoginViewModel.LocationViewModel.PerformCounterProcess();
            }
        }

        /// <summary>
        /// Form Executable path for Standard Dark Image
        /// </summary>
        /// <param name="path"></param>
        public string GetExecutableStandardDark(string path = null)
        {
            // A null argument falls back to the field; the callers in this class always pass that
            // field.
            if (path == null)
            {
                path = standardDarkImagePath;
            }
            // CodeBase is a file URI. LocalPath turns it into a disk path, GetFullPath normalizes
            // it, and GetDirectoryName drops the file name. For example, C:\App\Pos.dll with
            // "\Img\d.png" gives C:\App\Img\d.png.
            string pathtoexecutableAsLocalPath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return Path.GetDirectoryName(Path.GetFullPath(new Uri(pathtoexecutableAsLocalPath).LocalPath)) + path;
        }

        /// <summary>
        /// Form Executable path for standard Light image
        /// </summary>
        /// <param name="path"></param>
        public string GetExecutableStandardLight(string path = null)
        {
            // This works the same way as GetExecutableStandardDark, using the standard light image
            // setting.
            if (path == null)
            {
                path = standardLightImagePath;
            }
            string pathtoexecutableAsLocalPath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return Path.GetDirectoryName(Path.GetFullPath(new Uri(pathtoexecutableAsLocalPath).LocalPath)) + path;
        }

        /// <summary>
        /// Form Executable path for Touch Dark image
        /// </summary>
        /// <param name="path"></param>
        public string GetExecutableTouchDark(string path = null)
        {
            // This works the same way as GetExecutableStandardDark, using the touch dark image
            // setting.
            if (path == null)
            {
                path = touchDarkImagePath;
            }
            string pathtoexecutableAsLocalPath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return Path.GetDirectoryName(Path.GetFullPath(new Uri(pathtoexecutableAsLocalPath).LocalPath)) + path;
        }

        /// <summary>
        /// Form Executable path for Touch Light Image
        /// </summary>
        /// <param name="path"></param>
        public string GetExecutableTouchLight(string path = null)
        {
            // This works the same way as GetExecutableStandardDark, using the touch light image
            // setting.
            if (path == null)
            {
                path = touchLightImagePath;
            }
            string pathtoexecutableAsLocalPath = Assembly.GetExecutingAssembly().GetName().CodeBase;
            return Path.GetDirectoryName(Path.GetFullPath(new Uri(pathtoexecutableAsLocalPath).LocalPath)) + path;
        }
    }

    #region Supporters

    /// <summary>
    /// Pairs a theme with the full path of its preview image for the theme list.
    /// </summary>
    public class ThemePathSettings
    {
        public POS.Core.Settings.Theme Name { get; set; }
        public string ImagePath { get; set; }
    }

    /// <summary>
    /// Pairs a view with a preview image path whose dark or light variant depends on the configured
    /// theme.
    /// </summary>
    public class ViewPathSettings
    {
        public POS.Core.Settings.View Name { get; set; }
        public string ImagePath { get; set; }
    }

    /// <summary>
    /// Pairs a language with the display text that EnumHelper.GetDescription returns for it.
    /// </summary>
    public class LanguagePathSettings
    {
        public Core.Settings.Language Name { get; set; }
        public string Description { get; set; }
    }

    #endregion Supporters
}
