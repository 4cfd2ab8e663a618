using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.Tests.Sales;
using Moq;
using Newtonsoft.Json;

namespace Evvevo.POS.Tests.WindowsSales
{
    /// <summary>
    /// A cashier at a till. Arguments: the Extensions folder the client ships, the file the report
    /// is written to, then the cashier's actions in order:
    /// user:TAG=VALUE (a setting of the signed-in user), scan:BARCODE (a scan, as the scanner's
    /// search binds it) and press:BUTTON[:ANSWER|ANSWER...] (a bill-grid button on the selected
    /// line; each ANSWER, PROPERTY=VALUE[,PROPERTY=VALUE], is typed into the dialog the button
    /// opens before its OK is pressed, the next one only when OK is refused).
    /// The till sells what Shop stocks, with the built-in tax formulas, on the retail
    /// vertical; the sales screen is built as the client builds it (SalesScreen with its views), on
    /// the UI thread, with the theme dictionaries the client merges at start. Message boxes are
    /// read and closed as the cashier would. The report holds what the screen shows at the end:
    /// the bill's lines and totals, the messages shown, the refusals of the dialogs, the errors
    /// handed to the client and the sale cart's lines.
    /// </summary>
    internal static class Program
    {
        private static readonly Report report = new Report();

        private static readonly Queue<string> answers = new Queue<string>();

        [STAThread]
        private static int Main(string[] args)
        {
            int exitCode = 1;
            var application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            application.DispatcherUnhandledException += (sender, e) =>
            {
                report.Errors.Add(new Error { Code = "Unhandled", Message = e.Exception.ToString() });
                e.Handled = true;
            };
            application.Dispatcher.InvokeAsync(async () =>
            {
                // Caught here: an unhandled exception would start Wine's debugger and wait.
                try
                {
                    await SellAsync(args[0], args.Skip(2).ToList());
                    File.WriteAllText(args[1], JsonConvert.SerializeObject(report, Formatting.Indented));
                    exitCode = 0;
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine(exception);
                }
                application.Shutdown();
            });
            application.Run();
            // Threads the sales screen leaves running would keep the process.
            Environment.Exit(exitCode);
            return exitCode;
        }

        private static async Task SellAsync(string extensions, List<string> actions)
        {
            // The program's warnings and errors on the console.
            var log = log4net.LogManager.GetRepository(typeof(ConfigFileResolver).Assembly);
            log4net.Config.BasicConfigurator.Configure(log);
            log.Threshold = log4net.Core.Level.Warn;
            using var till = await Till.OpenAsync();
            await Shop.StockAsync(till);
            AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula = false;
            // App.OnStartup: the configured theme, view and scroll bar dictionaries.
            foreach (string dictionary in new[] { "Themes/Brushes/" + ConfigFileResolver.ConfigInfo.Theme, "Themes/View/" + ConfigFileResolver.ConfigInfo.View, "Styles/Controls/ScrollBarAutomatic" })
            {
                Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("pack://application:,,,/Evvevo.POS.WPF.Shared;component/" + dictionary + ".xaml", UriKind.Absolute) });
            }
            foreach (string action in actions.Where(i => i.StartsWith("user:", StringComparison.Ordinal)))
            {
                string[] setting = action.Substring(5).Split('=');
                AppSettings.WebReporter.ConfigurationFactory.UserConfiguration.Add(new UserConfiguration { TagId = setting[0], ConfigValue = setting[1] });
            }

            // The client's main window, which the screens size their dialogs by.
            Application.Current.MainWindow = new Window { Width = 1280, Height = 800 };
            Application.Current.MainWindow.Show();
            using var screen = new SalesScreen(till, CartType.Invoice, extensions, withViews: true);
            Application.Current.MainWindow.Content = screen.Grid.Content;
            screen.Client.Setup(i => i.PostClientException(It.IsAny<InternalException>(), It.IsAny<string>()))
                .Callback<InternalException, string>((e, message) => report.Errors.Add(new Error { Code = e.ExceptionErrorCode.ToString(), Message = message ?? e.Message, Detail = e.InnerException?.ToString() }));
            var watcher = new DispatcherTimer(TimeSpan.FromMilliseconds(200), DispatcherPriority.Background, (sender, e) => AnswerWindows(), Application.Current.Dispatcher);
            watcher.Start();

            foreach (string action in actions)
            {
                string[] parts = action.Split(new[] { ':' }, 3);
                if (parts[0] == "scan")
                {
                    await screen.ScanAsync(parts[1]);
                }
                else if (parts[0] == "press")
                {
                    await PressAsync(screen, parts[1], parts.Length > 2 ? parts[2].Split('|') : new string[0]);
                }
            }
            // Whatever the grid still does after the last action.
            await Task.Delay(500);
            watcher.Stop();

            report.Lines = screen.Grid.ModelBillItem?.OrderBy(i => i.RowNo).Select(i => new Line(i)).ToList() ?? new List<Line>();
            var totals = screen.Sales.TotalViewModel;
            report.SubTotal = totals.SubTotal;
            report.TaxAmount = totals.TotalTaxAmount;
            report.RoundOff = totals.RoundOffAmount;
            report.Total = totals.TotalAmount;
            var cart = screen.Grid.SaleCart;
            if (cart != null)
            {
                var lines = (IEnumerable<Product>)cart.GetType().GetProperty("BillItem").GetValue(cart);
                report.SaleCart = new Cart
                {
                    Name = cart.Name,
                    Lines = lines?.Select(i => new Line(i)).ToList(),
                    HoldsTheGridsLines = ReferenceEquals(lines, screen.Grid.BindModelBillItem),
                    Selected = (cart.GetSelectedProduct().Result as Product)?.Name
                };
            }
        }

        /// <summary>
        /// A bill-grid button pressed on the selected line, as its command runs it; done when the
        /// customization has done.
        /// </summary>
        private static async Task PressAsync(SalesScreen screen, string button, IEnumerable<string> dialogAnswers)
        {
            foreach (string answer in dialogAnswers)
            {
                answers.Enqueue(answer);
            }
            var customizations = screen.Sales.BillGridCustomizationViewModel;
            // The buttons of the selected line, as the client's bridge filters them when a line
            // is selected (SalesViewModel.IsProductSelected).
            await customizations.ToFilterAvailableTypesAsync(screen.Grid.SelectedBillItem);
            customizations.Customization(customizations.FilterAvailableTypes.Single(i => i.UniqueName == button));
            for (int wait = 0; (customizations.isCustomizationRunning || screen.Grid.IsBindItemRunning) && wait < 200; wait++)
            {
                await Task.Delay(50);
            }
            answers.Clear();
        }

        /// <summary>
        /// The windows open now: a message is read and closed; a dialog gets the next answer typed
        /// in and OK pressed, or, with none left, Cancel.
        /// </summary>
        private static void AnswerWindows()
        {
            foreach (Window window in Application.Current.Windows.OfType<Window>().Where(i => i.IsVisible && i != Application.Current.MainWindow).ToList())
            {
                if (window.Content is StackPanel panel && panel.Children.OfType<TextBlock>().FirstOrDefault() is TextBlock text)
                {
                    report.Messages.Add(text.Text);
                    window.Close();
                }
                else if ((window.Content as FrameworkElement)?.DataContext is object dialog && dialog.GetType().GetProperty("OkCommand") != null)
                {
                    object editor = dialog.GetType().GetProperty("Content").GetValue(dialog);
                    if (answers.Count == 0)
                    {
                        ((ICommand)dialog.GetType().GetProperty("CancelCommand").GetValue(dialog)).Execute(window);
                        continue;
                    }
                    foreach (string[] typed in answers.Dequeue().Split(',').Select(i => i.Split('=')))
                    {
                        PropertyInfo property = editor.GetType().GetProperty(typed[0]);
                        property.SetValue(editor, Convert.ChangeType(typed[1], property.PropertyType, CultureInfo.InvariantCulture));
                    }
                    var ok = (ICommand)dialog.GetType().GetProperty("OkCommand").GetValue(dialog);
                    if (ok.CanExecute(window))
                    {
                        ok.Execute(window);
                    }
                    else
                    {
                        report.Refusals.AddRange(editor.GetType().GetProperties()
                            .Where(i => i.Name.EndsWith("ValidationMessage", StringComparison.Ordinal) && i.PropertyType == typeof(string))
                            .Select(i => (string)i.GetValue(editor)).Where(i => !string.IsNullOrEmpty(i)));
                    }
                }
                else
                {
                    report.Errors.Add(new Error { Code = "Window", Message = window.Title, Detail = window.Content?.ToString() });
                    window.Close();
                }
            }
        }

        private sealed class Report
        {
            public List<Line> Lines { get; set; }

            public double SubTotal { get; set; }

            public double TaxAmount { get; set; }

            public double RoundOff { get; set; }

            public double Total { get; set; }

            public List<string> Messages { get; } = new List<string>();

            public List<string> Refusals { get; } = new List<string>();

            public List<Error> Errors { get; } = new List<Error>();

            public Cart SaleCart { get; set; }
        }

        private sealed class Line
        {
            public Line(Product product)
            {
                Name = product.Name;
                Quantity = product.Quantity;
                ItemDiscountPercentage = product.ItemDiscountPercentage;
                Tax = product.Tax;
                Total = product.Total;
            }

            public string Name { get; }

            public double Quantity { get; }

            public double ItemDiscountPercentage { get; }

            public double Tax { get; }

            public double Total { get; }
        }

        /// <summary>
        /// An error handed to the client (the bridge's PostClientException), an exception nothing
        /// handled, or a window the cashier could not answer.
        /// </summary>
        private sealed class Error
        {
            public string Code { get; set; }

            public string Message { get; set; }

            public string Detail { get; set; }
        }

        private sealed class Cart
        {
            public string Name { get; set; }

            public List<Line> Lines { get; set; }

            public bool HoldsTheGridsLines { get; set; }

            public string Selected { get; set; }
        }
    }
}
