/*
 * Starts, stops and talks to a separate peripherals program, whose socket messages address a
 * weighing scale, a pole display and a cash drawer. InvokePeripherals and
 * RestartPeripheralsService launch the executable when no process of that name is running. They
 * then create the shared PeripheralsAccessHelper.PeripheralsWebSocketProcessor on a fixed local
 * host and port, and every send method serializes a small JSON request and passes it through that
 * shared processor. Device paths are gated on the three ConfigFileResolver flags, and
 * AssignPeripheralsValues loads the static CashDrawerSequence and DisplayCurrencyInPoleDisplay
 * from stored settings. Failures are wrapped by ExceptionHandler, logged and returned in
 * OperationResult.InternalException rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public static class PeripheralsHelper
    {
        /// <summary>
        /// Default content sent when OpenCashDrawer gets no sequence. AssignPeripheralsValues sets
        /// it to the stored setting, or to an empty string when the setting is missing, empty or
        /// fails to load; it stays null until that method runs with the cash drawer flag on.
        /// </summary>
        public static string CashDrawerSequence { get; set; }

        /// <summary>
        /// Set to true at the start of each AssignPeripheralsValues call, then overwritten by the
        /// stored pole display setting only when that setting loads without error.
        /// </summary>
        public static bool DisplayCurrencyInPoleDisplay { get; set; }

        /// <summary>
        /// When any of the three peripheral flags is on and isNotManual is true, starts the
        /// external program and creates the socket only if none exists yet, so repeated calls reuse
        /// the first connection. The welcome message is sent in every case, even when no socket was
        /// set up. Being async void, it cannot be awaited by callers.
        /// </summary>
        public async static void InvokePeripherals(string peripheralsApplicationName, string peripheralsInstallationPathRef, bool isNotManual = true)
        {
            if (((ConfigFileResolver.ConfigInfo.WeighingScale || ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption) || ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable) && isNotManual)
            {
                // The socket is created whatever StartPeripheralsService returns.
                StartPeripheralsService(peripheralsApplicationName, peripheralsInstallationPathRef);
                if (PeripheralsAccessHelper.PeripheralsWebSocketProcessor == null)
                {
                    await CreateWebSocket(CancellationToken.None);
                }
            }

            PoleDisplayHelper.WelcomePoleDisplay();
        }

        /// <summary>
        /// Stores a new processor for a fixed local host and port in the shared
        /// PeripheralsAccessHelper field, overwriting any existing instance without closing it,
        /// which is why InvokePeripherals checks for null first. Result stays true even when all
        /// flags are off and nothing is created; only a thrown exception shows up, as
        /// InternalException.
        /// </summary>
        public async static Task<OperationResult<bool>> CreateWebSocket(CancellationToken cancellationToken)
        {
            var tResult = new OperationResult<bool>() { Result = true };
            try
            {
                if ((ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption || ConfigFileResolver.ConfigInfo.WeighingScale) || ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
                {
                    Log.Info("Creating Websocket", MethodBase.GetCurrentMethod(), "");
                    PeripheralsAccessHelper.PeripheralsWebSocketProcessor = new PeripheralsWebSocketProcessor("localhost", "54749");
                }
            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.Others, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }

            return tResult;
        }

        /// <summary>
        /// Closes and then disposes the connection, and clears the shared reference, so a later
        /// InvokePeripherals creates a new one.
        /// </summary>
        public static void CloseWebSocket()
        {
            try
            {
                // With all three flags off, nothing is closed and the shared reference is kept,
                // even if a processor exists.
                if ((ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption || ConfigFileResolver.ConfigInfo.WeighingScale || ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable) && PeripheralsAccessHelper.PeripheralsWebSocketProcessor != null)
                {
                    if (ConfigFileResolver.ConfigInfo.Registration)
                    {
                        Log.Info("Creating Websocket", MethodBase.GetCurrentMethod(), "");
                    }
                    // If Close or Dispose throws, the field keeps its old instance, because the
                    // catch below only logs.
                    PeripheralsAccessHelper.PeripheralsWebSocketProcessor.Close();
                    PeripheralsAccessHelper.PeripheralsWebSocketProcessor.Dispose();
                    PeripheralsAccessHelper.PeripheralsWebSocketProcessor = null;
                }
            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.Others, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Builds the executable path by plain concatenation, so peripheralsInstallationPathRef
        /// must carry its own separators. For example, start-up folder C:\App, ref \Peripherals\
        /// and name Dev give C:\App\Peripherals\Dev.exe. Result is true whenever the file exists,
        /// whether the program was started now or was already running. It is false when the file is
        /// missing.
        /// </summary>
        public static OperationResult<bool> StartPeripheralsService(string peripheralsApplicationName, string peripheralsInstallationPathRef)
        {
            var tResult = new OperationResult<bool> { Result = false };

            try
            {
                Log.Info("Inside start peripherals service", MethodBase.GetCurrentMethod(), "");
                var path = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}", System.Windows.Forms.Application.StartupPath, peripheralsInstallationPathRef, peripheralsApplicationName, ".exe");
                Log.Debug("Path :::: " + path, MethodBase.GetCurrentMethod(), "");
                if (File.Exists(path))
                {
                    // Running is detected by process name only, so any process with that name
                    // counts as already running.
                    if (Process.GetProcessesByName(peripheralsApplicationName).Length == 0)
                    {
                        Log.Debug("Peripherals not running.. Starting application from path ::: " + path, MethodBase.GetCurrentMethod(), "");
                        var p = new ProcessStartInfo();
                        // Starts the program by its file name with the working directory set to
                        // its folder, so it finds its own files relative to that folder. The shell
                        // looks the file name up in that folder (.NET Framework's default; .NET's
                        // own start looks beside the client instead).
                        p.FileName = Path.GetFileName(path);
                        p.WorkingDirectory = Path.GetDirectoryName(path);
                        p.UseShellExecute = true;
                        Process.Start(p);
                    }
                    else
                    {
                        Log.Debug("Peripherals already running... ", MethodBase.GetCurrentMethod(), "");
                    }

                    tResult.Result = true;
                }
            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.Others, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }

            return tResult;
        }

        /// <summary>
        /// Kills every process named peripheralsApplicationName, but only when forceStop is set or
        /// all three peripheral flags are off; otherwise it does nothing and returns false. Result
        /// is true once the loop finishes, including when no process was found.
        /// </summary>
        public static OperationResult<bool> StopPeripheralsService(string peripheralsApplicationName, bool forceStop = false)
        {
            var tResult = new OperationResult<bool> { Result = false };

            try
            {
                if (ConfigFileResolver.ConfigInfo.Registration)
                {
                    Log.Info("Inside Stop peripherals service", MethodBase.GetCurrentMethod(), "");
                }
                if (forceStop || (!ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption && !ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable && !ConfigFileResolver.ConfigInfo.WeighingScale))
                {
                    int count = 0;
                    foreach (Process p in Process.GetProcessesByName(peripheralsApplicationName))
                    {
                        count++;
                        if (ConfigFileResolver.ConfigInfo.Registration)
                        {
                            Log.Debug(string.Format("Killing process ::: Name : {0}, Id : {1}, Count : {2} ", p.ProcessName, p.Id, count), null, "");
                        }
                        // An exception from one Kill ends the loop, leaving later processes
                        // running, and is returned as InternalException.
                        p.Kill();
                    }

                    tResult.Result = true;
                }
            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.Others, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }

            return tResult;
        }

        /// <summary>
        /// Force-stops the program, starts it again and, only when the start found the executable,
        /// creates a new socket processor. The stop result is replaced by the start result, so the
        /// returned value reflects the start and then the socket creation. Any existing shared
        /// processor is overwritten by CreateWebSocket, not closed here.
        /// </summary>
        public async static Task<OperationResult<bool>> RestartPeripheralsService(string peripheralsApplicationName, string peripheralsInstallationPathRef, CancellationToken cancellationToken)
        {
            var tResult = new OperationResult<bool> { Result = false };

            try
            {
                Log.Info("Inside restart peripherals service", MethodBase.GetCurrentMethod(), "");
                tResult = StopPeripheralsService(peripheralsApplicationName, true);
                tResult = StartPeripheralsService(peripheralsApplicationName, peripheralsInstallationPathRef);
                if (tResult.Result)
                {
                    tResult = await CreateWebSocket(cancellationToken);
                }
            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty,  "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.Others, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }

            return tResult;
        }

        /// <summary>
        /// Sends a READ request for the weighing scale and parses the reply into a
        /// WeighingScaleResponse. There are three outcomes: a parsed reading; the processor's own
        /// InternalException; or a new WS_RESPONSE error when the reply carried an error flag
        /// without an exception, or was empty. A malformed JSON body throws during parsing and
        /// reaches the catch, also as WS_RESPONSE.
        /// </summary>
        public async static Task<OperationResult<WeighingScaleResponse>> GetWeighingScaleResponse(CancellationToken cancellationToken)
        {
            var tResult = new OperationResult<WeighingScaleResponse>();
            try
            {
                var request = new WeighingScaleRequest { ActionCode = "READ", DeviceType = "WeighingScale" };
                var input = JsonConvert.SerializeObject(request, Formatting.Indented);
                var peripheralsResult = await PeripheralsAccessHelper.PeripheralsWebSocketProcessor?.SendMessage(PeripheralType.WeighingScale, input);

                // A result is only parsed as a reading when it has no error and a non-empty
                // body.
                if(!peripheralsResult.HasError && !string.IsNullOrEmpty(peripheralsResult.Result))
                {
                    var response = JsonConvert.DeserializeObject<WeighingScaleResponse>(peripheralsResult.Result);
                    tResult.Result = response;
                }
                else if(peripheralsResult.InternalException != null)
                {
                    tResult.InternalException = peripheralsResult.InternalException;
                }
                else
                {
                    var exception = ExceptionHandler.Exception(ExceptionHelper.CustomException("Error occurred while fetching input from weighing scale."), string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.WS_RESPONSE, ExceptionType.ERROR, true, false, false, false, false);
                    Log.Error(exception, MethodBase.GetCurrentMethod());
                    tResult.InternalException = exception;
                }
            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty,"", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.WS_RESPONSE, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }
            return tResult;
        }

        /// <summary>
        /// Sends a WRITE request with the given text to the pole display and returns the reply
        /// text. Unlike the scale read, any reply without an error counts as success, including an
        /// empty or null one. Otherwise the processor's exception is passed through, or a
        /// CL_POLEDisplayPostError error is created.
        /// </summary>
        public async static Task<OperationResult<string>> SendPoleDisplayMessage(string content, CancellationToken cancellationToken)
        {
            var tResult = new OperationResult<string>();
            try
            {
                var request = new PoleDislay
                {
                    DeviceType = "PoleDisplay",
                    ActionCode = "WRITE",
                    Content = content
                };
                var input = JsonConvert.SerializeObject(request, Formatting.Indented);
                var peripheralsResult = await PeripheralsAccessHelper.PeripheralsWebSocketProcessor?.SendMessage(PeripheralType.PoleDisplay, input);
                if (!peripheralsResult.HasError)
                {
                    tResult.Result = peripheralsResult.Result;
                }
                else if (peripheralsResult.InternalException != null)
                {
                    tResult.InternalException = peripheralsResult.InternalException;
                }
                else
                {
                    var exception = ExceptionHandler.Exception(ExceptionHelper.CustomException("Error occurred while opening cash drawer"), string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.CL_POLEDisplayPostError, ExceptionType.ERROR, true, false, false, false, false);
                    Log.Error(exception, MethodBase.GetCurrentMethod());
                    tResult.InternalException = exception;
                }

            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.CL_POLEDisplayPostError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }

            return tResult;
        }

        /// <summary>
        /// Acts only when the cash drawer flag is set; otherwise it returns an empty result with no
        /// error. The request names the configured printer as the device and sends the given
        /// sequence, or CashDrawerSequence when sequence is null or empty. A missing shared
        /// processor gives a null reply, which falls through to the CL_CashDrawerProcess error
        /// below.
        /// </summary>
        public async static Task<OperationResult<string>> OpenCashDrawer(CancellationToken cancellationToken, string sequence = null)
        {
            var tResult = new OperationResult<string>();
            try
            {
                if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
                {
                    var request = new CashDrawerRequest
                    {
                        ActionCode = "WRITE",
                        DeviceName = ConfigFileResolver.ConfigInfo.Printer,
                        DeviceType = "CashDrawer",
                        Content = !string.IsNullOrEmpty(sequence) ? sequence : CashDrawerSequence
                    };
                    var input = JsonConvert.SerializeObject(request, Formatting.Indented);
                    var peripheralsResult = PeripheralsAccessHelper.PeripheralsWebSocketProcessor != null ? await PeripheralsAccessHelper.PeripheralsWebSocketProcessor.SendMessage(PeripheralType.CashDrawer, input) : null;
                    if (peripheralsResult != null && !peripheralsResult.HasError)
                    {
                        tResult.Result = peripheralsResult.Result;
                    }
                    else if (peripheralsResult != null && peripheralsResult.InternalException != null)
                    {
                        tResult.InternalException = peripheralsResult.InternalException;
                    }
                    else
                    {
                        var exception = ExceptionHandler.Exception(ExceptionHelper.CustomException("Error occurred while opening cash drawer"), string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.CL_CashDrawerProcess, ExceptionType.ERROR, true, false, false, false, false);
                        Log.Error(exception, MethodBase.GetCurrentMethod());
                        tResult.InternalException = exception;
                    }
                }
            }
            catch (Exception exception)
            {
                var pexception = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.CL_CashDrawerProcess, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(pexception, MethodBase.GetCurrentMethod());
                tResult.InternalException = pexception;
            }

            return tResult;
        }

        /// <summary>
        /// Loads device settings into the static fields, so it must run before OpenCashDrawer is
        /// called without a sequence. Settings are read only for enabled devices. With the cash
        /// drawer flag off, CashDrawerSequence keeps its earlier value; with the pole display off
        /// or its lookup failing, DisplayCurrencyInPoleDisplay stays true. Exceptions from the
        /// repository calls are not caught here and reach the caller.
        /// </summary>
        public async static Task AssignPeripheralsValues(SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            var configurationRepositryAccess = new ConfigurationRepositry();
            DisplayCurrencyInPoleDisplay = true;
            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                var tempCashDrawerSettings = await configurationRepositryAccess.GetCashDrawerSetting(syncEngine, cancellationToken);
                if (!tempCashDrawerSettings.HasError && tempCashDrawerSettings.Result != null)
                {
                     CashDrawerSequence = !string.IsNullOrEmpty(tempCashDrawerSettings.Result.Sequence) ? tempCashDrawerSettings.Result.Sequence : string.Empty;
                }
                else
                {
                    CashDrawerSequence = string.Empty;
                }
            }
            if (ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption)
            {
                var tempDisplaySettings = await configurationRepositryAccess.GetPoleDisplaySettings(syncEngine, cancellationToken);
                if(!tempDisplaySettings.HasError && tempDisplaySettings.Result != null)
                {
                    DisplayCurrencyInPoleDisplay = tempDisplaySettings.Result.DisplayCurrencySymbol;
                }
            }
        }
    }
}
