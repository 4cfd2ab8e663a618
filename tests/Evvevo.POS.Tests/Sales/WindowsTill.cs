using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evvevo.POS.Tests.Client;
using Evvevo.POS.Tests.Plugins;
using Newtonsoft.Json;
using Xunit;

namespace Evvevo.POS.Tests.Sales
{
    /// <summary>
    /// A till on Windows' own WPF: tests/Evvevo.POS.Tests.WindowsSales (a Windows program for this machine's architecture) run
    /// under Wine as WindowsExport runs the export program, with the Extensions folder of the
    /// client's own build output. The program builds the sales screen as the client does, on a till
    /// stocked by Shop, does the cashier's actions (see its Program) and reports what the screen
    /// shows.
    /// </summary>
    internal static class WindowsTill
    {
        public static Report Sell(params string[] actions)
        {
            string reportFile = Path.Combine(Path.GetTempPath(), "evvevo-till-" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                WindowsExport.RunProgram("Evvevo.POS.Tests.WindowsSales", new[] { WindowsExport.WindowsPath(Path.Combine(ClientStartTests.ClientOutput, "Extensions")), WindowsExport.WindowsPath(reportFile) }.Concat(actions).ToArray());
                return JsonConvert.DeserializeObject<Report>(File.ReadAllText(reportFile));
            }
            finally
            {
                File.Delete(reportFile);
            }
        }

        public static string Scan(string barcode) => "scan:" + barcode;

        /// <summary>
        /// A bill-grid button on the selected line; each answer (PROPERTY=VALUE[,PROPERTY=VALUE])
        /// is typed into its dialog before OK, the next one only when OK is refused.
        /// </summary>
        public static string Press(string button, params string[] answers) => "press:" + button + (answers.Length > 0 ? ":" + string.Join("|", answers) : string.Empty);

        /// <summary>
        /// A setting of the signed-in user.
        /// </summary>
        public static string User(string tagId, string value) => "user:" + tagId + "=" + value;

        public sealed class Report
        {
            public List<Line> Lines { get; set; }

            public double SubTotal { get; set; }

            public double TaxAmount { get; set; }

            public double RoundOff { get; set; }

            public double Total { get; set; }

            /// <summary>The message boxes shown, in order.</summary>
            public List<string> Messages { get; set; }

            /// <summary>The validation messages of dialogs whose OK was refused.</summary>
            public List<string> Refusals { get; set; }

            /// <summary>Errors handed to the client, unhandled exceptions and unanswered windows.</summary>
            public List<Error> Errors { get; set; }

            public Cart SaleCart { get; set; }

            public Line Line(string name) => Assert.Single(Lines, i => i.Name == name);
        }

        public sealed class Line
        {
            public string Name { get; set; }

            public double Quantity { get; set; }

            public double ItemDiscountPercentage { get; set; }

            public double Tax { get; set; }

            public double Total { get; set; }
        }

        public sealed class Error
        {
            public string Code { get; set; }

            public string Message { get; set; }

            public string Detail { get; set; }

            public override string ToString() => Code + ": " + Message + " " + Detail;
        }

        public sealed class Cart
        {
            public string Name { get; set; }

            public List<Line> Lines { get; set; }

            /// <summary>The cart's lines are the very collection the grid shows.</summary>
            public bool HoldsTheGridsLines { get; set; }

            public string Selected { get; set; }
        }
    }
}
