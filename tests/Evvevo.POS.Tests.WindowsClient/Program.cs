using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Evvevo.POS.Client;
using Evvevo.POS.Client.View;
using Evvevo.POS.Client.ViewModel;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.Sales;
using Newtonsoft.Json;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Tests.WindowsClient
{
    /// <summary>
    /// The client itself, as a user starts it: the client's own start (App, its splash and main
    /// window, BaseMainViewModel with its database and registration) in this process, with a fresh
    /// configuration and database. Once the first screen is up, the client's database becomes a
    /// registered till stocked by Shop (Till), whose cloud API is the address given, and the sales
    /// screen is loaded the way sign-in loads it (IRegisterToClientBridge.LoadSalesView, which
    /// Platform.Registration calls after a login, through the login sync). Then the cashier's actions run in order on the
    /// UI thread: each argument NAME:ARGUMENT calls the method NAME(string) of this class (the
    /// actions of a job are in their own file beside this one). Message boxes are read and closed,
    /// other windows are noted. Arguments: the report file, the cloud API's address, the actions.
    /// The report (JSON) holds what the actions put in Report, and the messages, windows, errors,
    /// bill lines and total, and the client log's warnings and errors.
    /// </summary>
    internal static partial class Program
    {
        private static readonly List<string> Messages = new List<string>();

        private static readonly List<string> Windows = new List<string>();

        private static readonly List<string> Errors = new List<string>();

        /// <summary>The client's view model (MainWindow's DataContext).</summary>
        public static BaseMainViewModel Client { get; private set; }

        /// <summary>The sales screen sign-in loaded.</summary>
        public static SalesView Screen { get; private set; }

        /// <summary>The till: the client's own database, registered and stocked.</summary>
        public static Till Till { get; private set; }

        /// <summary>What the actions report.</summary>
        public static Dictionary<string, object> Report { get; } = new Dictionary<string, object>();

        [STAThread]
        private static int Main(string[] args)
        {
            // A fresh start: no configuration, database or log of an earlier run.
            string appData = Path.Combine(ConfigCreater.GetAppDataRootPath(), "Evdeza", "RalnedexPOS");
            if (Directory.Exists(appData))
            {
                Directory.Delete(appData, true);
            }

            var app = new App();
            app.InitializeComponent();
            app.DispatcherUnhandledException += (sender, e) => Errors.Add(e.Exception.ToString());
            var started = new DispatcherTimer(TimeSpan.FromMilliseconds(200), DispatcherPriority.Background, (sender, e) => { }, app.Dispatcher);
            started.Tick += (sender, e) =>
            {
                // The first screen: the main window with the registration's content.
                if (app.MainWindow is MainWindow window && window.DataContext is BaseMainViewModel main && main.Content != null && main.MainViewModel?.SettingsBasicViewModel != null)
                {
                    started.Stop();
                    Client = main;
                    app.Dispatcher.InvokeAsync(() => RunAsync(args[0], args[1], args.Skip(2).ToList()));
                }
            };
            started.Start();
            app.Run();
            return 1;
        }

        private static async Task RunAsync(string reportFile, string cloudUrl, List<string> actions)
        {
            int exitCode = 1;
            try
            {
                var watcher = new DispatcherTimer(TimeSpan.FromMilliseconds(200), DispatcherPriority.Background, (sender, e) => WatchWindows(), Application.Current.Dispatcher);
                watcher.Start();
                // The client's configuration stays; the till's settings are made on it.
                ConfigFileClass config = ConfigFileResolver.ConfigInfo;
                Till = await Till.OpenAsync(cloudUrl, Client.MainViewModel.SyncHelper.SyncEngine);
                ConfigFileResolver.ConfigInfo = config;
                config.FullSync = false;
                config.View = View.Standard;
                config.APIRequestTimeOut = 2;
                await Shop.StockAsync(Till);
                // The registration that sign-in reads back, and the store's address.
                Till.Registration.LocationId = 11;
                Till.Connection.InsertOrReplaceWithChildren(Till.Registration);
                Client.MainViewModel.RegisterViewModel.RegisterLibraryInstance.RegisterLibInstanceViewModel.RegistrationData = Till.Registration;
                AppSettings.WebReporter.WebReporterLink = cloudUrl + "/WebReporter";
                ConnectionHelper.AppendApiUrl();
                // What the sync brings: the settings, the organisation and the location, of which
                // the login sync's end makes the configuration again (SetConfigurationFactory).
                // The settings given as menu:TAG (a menu the user may open), config:TAG=VALUE and
                // user:TAG=VALUE (the organisation's and the user's settings) are among them.
                ConfigurationFactory factory = AppSettings.WebReporter.ConfigurationFactory;
                var settings = actions.Where(i => i.StartsWith("menu:", StringComparison.Ordinal) || i.StartsWith("config:", StringComparison.Ordinal) || i.StartsWith("user:", StringComparison.Ordinal)).ToList();
                actions.RemoveAll(settings.Contains);
                foreach (string[] setting in settings.Select(i => i.Split(':', '=')))
                {
                    if (setting[0] == "config")
                    {
                        TillSettingsConfig(factory, setting[1], setting[2]);
                    }
                    else if (setting[0] == "user")
                    {
                        Till.Connection.Insert(new UserConfiguration { Id = Till.Connection.Table<UserConfiguration>().Count() + 1, TagId = setting[1], ConfigValue = setting[2] });
                    }
                    else
                    {
                        Till.Connection.Insert(new UserMenu { Id = Till.Connection.Table<UserMenu>().Count() + 1, Tag = setting[1], Value = 1 });
                    }
                }
                Till.Connection.Insert(new UserMenu { Id = Till.Connection.Table<UserMenu>().Count() + 1, Tag = "SBILL", Value = 1 });
                Till.Connection.InsertAll(factory.Configuration.Cast<Configuration>().Select((c, i) => { c.Id = i + 1; return c; }));
                Till.Connection.InsertOrReplace(new Organization { Id = 1, StateCode = 29, TaxType = "GST", FinancialYearEnd = DateTime.Today.AddYears(1).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) });
                Till.Connection.InsertOrReplace(new Location { Id = 11, StateCode = 29, GstRegType = RegType.GST, TaxType = "GST" });

                await Client.MainViewModel.RegisterViewModel.LoadSalesView();
                await Idle(TimeSpan.FromSeconds(60), () => Client.Content is SalesView view && view.IsLoaded && !AppSettings.WebReporter.IsLoginSync);
                Screen = Client.Content as SalesView;
                Report["screen"] = Client.Content?.GetType().Name;

                foreach (string action in actions)
                {
                    string[] parts = action.Split(new[] { ':' }, 2);
                    MethodInfo method = typeof(Program).GetMethod(parts[0], BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, new[] { typeof(string) })
                        ?? throw new ArgumentException("No action " + parts[0]);
                    await (Task)method.Invoke(null, new object[] { parts.Length > 1 ? parts[1] : null });
                    await Idle(TimeSpan.FromSeconds(10), () => !Client.MainViewModel.SalesViewModel.BillGridViewModel.IsBindItemRunning);
                }

                var grid = Client.MainViewModel.SalesViewModel.BillGridViewModel;
                Report["lines"] = grid.ModelBillItem?.OrderBy(i => i.RowNo).Select(i => new { i.Name, i.Quantity, i.Tax, i.Total }).ToList();
                Report["total"] = Client.MainViewModel.SalesViewModel.TotalViewModel?.TotalAmount;
                exitCode = 0;
            }
            catch (Exception exception)
            {
                Errors.Add(exception.ToString());
            }

            Report["messages"] = Messages;
            Report["windows"] = Windows;
            Report["errors"] = Errors;
            string log = Path.Combine(ConfigCreater.AppDataPath, "logs", ConfigFileResolver.ConfigInfo.ProductName + ".log");
            using (var reader = new StreamReader(new FileStream(log, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite)))
            {
                Report["log"] = reader.ReadToEnd().Split('\n').Where(i => i.Contains(" ERROR ") || i.Contains(" WARN ")).ToList();
            }
            File.WriteAllText(reportFile, JsonConvert.SerializeObject(Report, Formatting.Indented, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore }));
            if (exitCode != 0)
            {
                Console.Error.WriteLine(string.Join(Environment.NewLine, Errors));
            }
            // Threads the client leaves running would keep the process.
            Environment.Exit(exitCode);
        }

        /// <summary>
        /// The windows open beside the main window: a message is read and closed, any other is
        /// noted once (title and content) and left to the action.
        /// </summary>
        private static void WatchWindows()
        {
            foreach (Window window in Application.Current.Windows.OfType<Window>().Where(i => i.IsVisible && i != Application.Current.MainWindow).ToList())
            {
                if (window.Content is StackPanel panel && panel.Children.OfType<TextBlock>().FirstOrDefault() is TextBlock text)
                {
                    Messages.Add(text.Text);
                    window.Close();
                }
                else if (window.Tag as string != "noted")
                {
                    window.Tag = "noted";
                    Windows.Add(window.Title + ": " + ((window.Content as FrameworkElement)?.DataContext ?? window.Content)?.GetType().Name);
                }
            }
        }

        /// <summary>
        /// A code typed into the sales screen's search box, then Enter.
        /// </summary>
        private static Task type(string code)
        {
            Type((TextBox)Screen.FindName("ItemSearch"), code);
            return Task.CompletedTask;
        }

        private static void TillSettingsConfig(ConfigurationFactory factory, string tagId, string value)
        {
            factory.Configuration.RemoveAll(i => i.TagId == tagId);
            factory.Configuration.Add(new Configuration { TagId = tagId, ConfigValue = value });
        }

        /// <summary>
        /// The screen left as it is for some seconds (to look at it).
        /// </summary>
        private static Task pause(string seconds)
        {
            return Task.Delay(TimeSpan.FromSeconds(double.Parse(seconds)));
        }

        /// <summary>
        /// Text typed into a box as the keyboard types it, then Enter pressed there.
        /// </summary>
        public static void Type(TextBox box, string text)
        {
            box.Focus();
            TextCompositionManager.StartComposition(new TextComposition(InputManager.Current, box, text));
            Press(box, Key.Enter);
        }

        /// <summary>
        /// A key pressed on an element, through WPF's input (its key bindings and handlers).
        /// </summary>
        public static void Press(IInputElement element, Key key)
        {
            element.Focus();
            var source = PresentationSource.FromVisual((System.Windows.Media.Visual)element) ?? PresentationSource.FromVisual(Application.Current.MainWindow);
            foreach (RoutedEvent routedEvent in new[] { Keyboard.PreviewKeyDownEvent, Keyboard.KeyDownEvent, Keyboard.PreviewKeyUpEvent, Keyboard.KeyUpEvent })
            {
                element.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, source, Environment.TickCount, key) { RoutedEvent = routedEvent });
            }
        }

        /// <summary>
        /// A button clicked (its Click and Command), as its automation peer invokes it.
        /// </summary>
        public static void Click(Button button)
        {
            ((IInvokeProvider)new ButtonAutomationPeer(button).GetPattern(PatternInterface.Invoke)).Invoke();
        }

        /// <summary>
        /// Lets the UI thread work until the condition holds or the time is up.
        /// </summary>
        public static async Task Idle(TimeSpan timeout, Func<bool> done)
        {
            for (DateTime end = DateTime.Now + timeout; !done() && DateTime.Now < end;)
            {
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// The first element of a type (and name, if given) under an element.
        /// </summary>
        public static T Find<T>(DependencyObject root, string name = null) where T : FrameworkElement
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(root, i);
                if (child is T found && (name == null || found.Name == name))
                {
                    return found;
                }
                if (Find<T>(child, name) is T deeper)
                {
                    return deeper;
                }
            }
            return null;
        }
    }
}
