using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Export.Mail.WPF;
using Evvevo.POS.Export.Pdf.WPF;
using Evvevo.POS.Export.Xps.WPF;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Newtonsoft.Json;

namespace Evvevo.POS.Tests.WindowsExport
{
    /// <summary>
    /// Arguments: the export (Pdf, Xps or Mail), the export folder, the export wrapper as JSON
    /// (types named), the file name the export screen passes and, for mail, the cloud API link.
    /// The export runs as ExportOptionViewModel.PerformExportOperation runs it, on an STA
    /// thread, with the settings the client has set by then; the save dialog is answered with
    /// Save, as the cashier would.
    /// </summary>
    internal static class Program
    {
        private delegate bool WindowProc(IntPtr window, IntPtr parameter);

        [DllImport("user32.dll")]
        private static extern bool EnumThreadWindows(uint threadId, WindowProc callback, IntPtr parameter);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr window);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr window, uint message, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();

        private static int Main(string[] args)
        {
            int exitCode = 1;
            var thread = new Thread(() =>
            {
                // Caught here: an unhandled exception would start Wine's debugger and wait.
                try
                {
                    ConfigFileResolver.ConfigInfo = new ConfigFileClass { ExportFolderPath = args[1], APIRequestTimeOut = 0.5 };
                    // The program's log on the console: an export logs its failures.
                    log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(ConfigFileResolver).Assembly));
                    AppSettings.WebReporter.CountrySpecific = new CommonCountries();
                    AppSettings.WebReporter.AppType = new EVVEVOApp();
                    AppSettings.WebReporter.ConfigurationFactory = new ConfigurationFactory { Location = new Location() };
                    // The cloud API the mail is posted to, with the till's key.
                    AppSettings.WebReporter.WebReporterAPILink = args.Length > 4 ? args[4] : null;
                    AppSettings.WebReporter.AthuenticationKey = "auth-key";
                    AppSettings.WebReporter.CustomerId = "customer-1";
                    var wrapper = JsonConvert.DeserializeObject<ExportWrapper>(File.ReadAllText(args[2]), new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
                    IExportWPFExtension extension = args[0] == "Xps" ? new XpsExportWPF() : args[0] == "Mail" ? new MailExportWPF() : new PdfExportWPF();
                    var export = extension.BuildNew(wrapper);
                    PressSaveOnDialogs(GetCurrentThreadId());
                    exitCode = export.OnPerformExportCustomization(ConfigFileResolver.ConfigInfo.Printer, args[3]).Result == wrapper ? 0 : 2;
                    if (export.SendMail)
                    {
                        // PdfExport sends the mail without waiting for it, as the program stays open.
                        Thread.Sleep(5000);
                    }
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine(exception);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            return exitCode;
        }

        private static void PressSaveOnDialogs(uint uiThread)
        {
            var watcher = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(200);
                    EnumThreadWindows(uiThread, (window, parameter) =>
                    {
                        if (IsWindowVisible(window))
                        {
                            // WM_COMMAND IDOK: the dialog's Save button.
                            PostMessage(window, 0x0111, (IntPtr)1, IntPtr.Zero);
                        }
                        return true;
                    }, IntPtr.Zero);
                }
            }) { IsBackground = true };
            watcher.Start();
        }
    }
}
