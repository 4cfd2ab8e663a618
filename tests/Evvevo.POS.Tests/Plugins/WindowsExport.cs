using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Evvevo.POS.Core.Domain.Models;
using Newtonsoft.Json;

namespace Evvevo.POS.Tests.Plugins
{
    /// <summary>
    /// Runs an export on Windows' own WPF: tests/Evvevo.POS.Tests.WindowsExport (a Windows program for this machine's architecture)
    /// under Wine (and so the other test programs built for Windows), on a virtual X display (xvfb-run), in a Wine prefix whose fonts are Debian's
    /// Liberation and DejaVu fonts, standing in under the Windows names the layouts use. Wine,
    /// Xvfb and the fonts are installed by .ci/run.
    /// </summary>
    internal sealed class WindowsExport : IDisposable
    {
        /// <summary>
        /// The Wine prefix the Windows programs of the tests run in.
        /// </summary>
        private static readonly Lazy<string> Prefix = new Lazy<string>(CreatePrefix);

        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "evvevo-export-" + Guid.NewGuid().ToString("N"));

        public WindowsExport()
        {
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// Runs the export (Pdf, Xps or Mail) of the wrapper, with the export folder as the
        /// configured one; gives the program's log, and throws with it when the program fails.
        /// </summary>
        public string Run(string export, ExportWrapper wrapper, string fileName, params string[] cloudApiLink)
        {
            string json = Path.Combine(Folder, "wrapper.json");
            File.WriteAllText(json, JsonConvert.SerializeObject(wrapper, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto }));
            return RunProgram("Evvevo.POS.Tests.WindowsExport", new[] { export, WindowsPath(Folder), WindowsPath(json), fileName }.Concat(cloudApiLink).ToArray());
        }

        /// <summary>
        /// Runs one of the test programs built for Windows (tests/&lt;name&gt;, built before the
        /// tests) under Wine on a virtual X display; gives its output, and throws with it when the
        /// program fails.
        /// </summary>
        public static string RunProgram(string name, params string[] arguments)
        {
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            string program = Path.Combine(output.Parent.Parent.Parent.Parent.FullName, name, "bin", output.Parent.Name, output.Name, RuntimeInformation.OSArchitecture == Architecture.Arm64 ? "win-arm64" : "win-x64", name + ".exe");
            return Wine(Prefix.Value, new[] { "xvfb-run", "-a", "wine", program }.Concat(arguments).ToArray());
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }

        internal static string WindowsPath(string path) => "Z:" + path.Replace('/', '\\');

        private static string CreatePrefix()
        {
            // One prefix for every run: Wine copies its libraries into it (some 700 MB).
            string prefix = Path.Combine(Path.GetTempPath(), "evvevo-wine");
            string fonts = Path.Combine(prefix, "drive_c", "windows", "Fonts");
            if (!Directory.Exists(fonts))
            {
                Wine(prefix, "wineboot", "-i");
            }
            var registry = new System.Text.StringBuilder("REGEDIT4\r\n\r\n[HKEY_LOCAL_MACHINE\\Software\\Microsoft\\Windows NT\\CurrentVersion\\Fonts]\r\n");
            foreach (string font in new[] { "liberation", "dejavu" }.SelectMany(i => Directory.GetFiles("/usr/share/fonts/truetype/" + i, "*.ttf")))
            {
                File.Copy(font, Path.Combine(fonts, Path.GetFileName(font)), true);
                registry.Append($"\"{Path.GetFileNameWithoutExtension(font)} (TrueType)\"=\"{Path.GetFileName(font)}\"\r\n");
            }
            // PDFsharp opens the Windows fonts by their file names.
            File.Copy("/usr/share/fonts/truetype/liberation/LiberationSans-Regular.ttf", Path.Combine(fonts, "arial.ttf"), true);
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", Path.Combine(fonts, "verdana.ttf"), true);
            registry.Append("\r\n[HKEY_CURRENT_USER\\Software\\Wine\\Fonts\\Replacements]\r\n\"Arial\"=\"Liberation Sans\"\r\n\"Segoe UI\"=\"Liberation Sans\"\r\n\"Tahoma\"=\"Liberation Sans\"\r\n\"Verdana\"=\"DejaVu Sans\"\r\n\"Times New Roman\"=\"Liberation Serif\"\r\n\"Courier New\"=\"Liberation Mono\"\r\n");
            File.WriteAllText(Path.Combine(prefix, "fonts.reg"), registry.ToString());
            Wine(prefix, "wine", "regedit", "/S", WindowsPath(Path.Combine(prefix, "fonts.reg")));
            Wine(prefix, "wineserver", "-w");
            return prefix;
        }

        private static string Wine(string prefix, params string[] commandLine)
        {
            var start = new ProcessStartInfo(commandLine[0]) { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string argument in commandLine.Skip(1))
            {
                start.ArgumentList.Add(argument);
            }
            start.Environment["WINEPREFIX"] = prefix;
            start.Environment["WINEDEBUG"] = "-all";
            // Under Wine the runtime's W^X mapping fails in the finalizer of the dynamic methods that
            // the tax formulas compile (Internal CLR error 0x80131506), as the README's start says.
            start.Environment["DOTNET_EnableWriteXorExecute"] = "0";
            using var process = Process.Start(start);
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            if (!process.WaitForExit(TimeSpan.FromMinutes(3)))
            {
                process.Kill(true);
            }
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException(string.Join(" ", commandLine) + " ended with " + process.ExitCode + ":\n" + output.Result + error.Result);
            }
            return output.Result;
        }
    }
}
