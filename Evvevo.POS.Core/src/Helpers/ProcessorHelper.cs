/*
 * Queries WMI for hardware and operating system details and wraps each answer in an
 * OperationResult. On success Result holds the data; on any exception an InternalException built
 * by ExceptionHandler is logged and attached while Result keeps its starting value, so callers
 * must check InternalException rather than rely on a throw.
 */
using System;
using System.Management;
using System.Reflection;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Core.Helpers
{
    public static class ProcessorHelper
    {
        public static OperationResult<string> GetMachineId()
        {
            // Starts as empty text so a machine with no usable UUID returns empty rather than
            // null, without an error.
            OperationResult<string> operationResult = new OperationResult<string> { Result = string.Empty, };
            try
            {
                // Win32_ComputerSystemProduct's UUID is the system identifier reported by the
                // firmware.
                System.Management.ManagementObjectSearcher mos = new System.Management.ManagementObjectSearcher("Select UUID From Win32_ComputerSystemProduct");
                System.Management.ManagementObjectCollection mbs = mos.Get();
                foreach (System.Management.ManagementObject mbo in mbs)
                {
                    // Only the first product entry with a non-empty UUID is used; a null UUID
                    // property throws and takes the error path.
                    string machineId = mbo["UUID"].ToString();
                    if (!string.IsNullOrEmpty(machineId))
                    {
                        operationResult.Result = machineId;
                        return operationResult;
                    }
                }
            }
            catch (Exception ex)
            {
                // The help link depends on the app type's ThirdPartyLoginAccess flag, and the WMI
                // exception is replaced by a custom one carrying a repair message, so its own
                // details are not passed on.
                var loginURL = !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? "https://support.example/helpdesk/?code=H00254" : "https://kb.example/portal/en/kb/articles/how-to-repair-wmic";
                string msg = @"Unable to fetch machine details. The WMIC of this machine might be corrupted, this can be resolved by repairing the WMIC. Please follow the Troubleshooting steps to repair it yourself and proceed.";
                ex = ExceptionHelper.CustomException(msg);
                InternalException internalException = ExceptionHandler.Exception(ex,
                ex.Message,
                "",
                loginURL,
                "Troubleshoot yourself",
                InternalExceptionType.Application,
                ErrorCode.APP_GetMachineIdError,
                ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        public static OperationResult<SystemInformation> GetSystemInformation()
        {
            OperationResult<SystemInformation> operationResult = new OperationResult<SystemInformation>();
            try
            {
                System.Management.ManagementObjectSearcher mos = new System.Management.ManagementObjectSearcher("select * from Win32_OperatingSystem");
                System.Management.ManagementObjectCollection mbs = mos.Get();
                string operatingSystem = string.Empty;
                string systemRam = string.Empty;
                foreach (System.Management.ManagementObject mbo in mbs)
                {
                    if (mbo["Caption"] != null)
                    {
                        operatingSystem = mbo["Caption"].ToString();
                        break;
                    }
                }
                // Two older NT version strings in the caption are rewritten as product names.
                operatingSystem = operatingSystem.Replace("NT 5.1.2600", "XP");
                operatingSystem = operatingSystem.Replace("NT 5.2.3790", "Server 2003");
                // The same collection is walked a second time, now for memory size.
                foreach (System.Management.ManagementObject mbo in mbs)
                {
                    if (mbo["TotalVisibleMemorySize"] != null)
                    {
                        // WMI reports this in kilobytes, so dividing by 1024×1024 gives gigabytes,
                        // e.g. 8,277,400 becomes 7.89 and the text 7.89GB; the decimal separator
                        // follows the current culture.
                        double bytes = Convert.ToDouble(mbo["TotalVisibleMemorySize"]);
                        bytes = Math.Round(bytes / (1024 * 1024.0), 2);
                        systemRam = $"{bytes}GB";
                        break;
                    }
                }
                var systemInformation = new SystemInformation
                {
                    OperatingSystem = operatingSystem,
                    SystemArchitecture = Environment.Is64BitOperatingSystem ? "64-Bit" : "32-Bit",
                    SystemRam = systemRam
                };
                operationResult.Result = systemInformation;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex,
                ex.Message,
                "",
                "",
                "",
                InternalExceptionType.Application,
                ErrorCode.APP_GetMachineIdError,
                ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }
    }
}
