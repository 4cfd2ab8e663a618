/*
 * Supplies the splash window's bindable size, image paths, icon and display name. The constructor
 * resolves file paths beside the executing assembly and picks the window size from the third-party
 * login setting. Width and height raise change notifications; the image paths are plain properties
 * set once.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.Core;
using Evvevo.POS.Client.Settings;
using Evvevo.POS.Client.View;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System;
using System.IO;
using System.Windows;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Client.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace Evvevo.POS.Client.ViewModel
{
    public class SplashScreenViewModel : ViewModelBase
    {
        public SplashScreenViewModel()
        {
            Imagepath = GetExecutablePath(@"\Images\splashimage.png", false);
            ImageIconPath = GetExecutablePath(@"\Icon.ico", true);
            // With ThirdPartyLoginAccess off the window is 440 by 200; with it on it is 650 by
            // 400.
            WindowHeight = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? 200 : 400;
            WindowWidth = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? 440 : 650;
        }

        public string TaskManagerDisplayName
        {
            get { return BrandingConstants.SolutionName; }
        }

        public string TaskManagerIconPath
        {
            // Recomputed on every read instead of reusing ImageIconPath.
            get { return GetExecutablePath(@"\Icon.ico", true); }
        }

        double windowHeight;
        public double WindowHeight
        {
            get
            {
                return windowHeight;
            }
            set
            {
                windowHeight = value;
                // The string passed must match the property name exactly for bindings to refresh.
                OnPropertyChanged("WindowHeight");
            }
        }

        double windowWidth;
        public double WindowWidth
        {
            get
            {
                return windowWidth;
            }
            set
            {
                windowWidth = value;
                OnPropertyChanged("WindowWidth");
            }
        }

        public string Imagepath { get; set; }
        public string ImageIconPath { get; set; }

        public string GetExecutablePath(string path = null, bool isIcon = false)
        {
            if (path == null)
            {
                // Defaults use forward slashes, whereas the constructor passes backslash paths;
                // either is appended unchanged.
                path = isIcon ? "/Icon.ico" : "/Images/splashimage.png";
            }
            // The assembly CodeBase URI becomes a local file path, then its directory, and the
            // relative path is joined by plain string concatenation, so it must begin with a
            // separator. Example: an assembly at C:\App\Pos.exe with "\Icon.ico" gives
            // "C:\App\Icon.ico".
            return Path.GetDirectoryName(Path.GetFullPath(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath)) + path;
        }
    }
}
