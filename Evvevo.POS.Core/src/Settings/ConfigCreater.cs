/*
 * Works out the folder roots the application writes to. AppDataPath joins the GetAppDataRootPath
 * root with the organization and product names from ConfigFileResolver.ConfigInfo and caches the
 * result on first read. IsRunWithDesktopBridge must be set before that read, or the cached path
 * keeps the other root.
 */
using System;
using System.IO;

namespace Evvevo.POS.Core.Settings
{
    public static class ConfigCreater
    {

        private static string _appDataPath;

        public static bool IsRunWithDesktopBridge { get; set; }

        public static string AppDataPath
        {
            get =>
                _appDataPath ?? (_appDataPath = Path.Combine(GetAppDataRootPath(),
                    ConfigFileResolver.ConfigInfo.Organization, ConfigFileResolver.ConfigInfo.ProductName));
            // Assigning null clears the cache, so the next read rebuilds the path.
            set => _appDataPath = value;
        }

        public static string GetAppDataRootPath()
        {
            return IsRunWithDesktopBridge
                ? Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                : Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }

        public static string GetProgramFilesRootPath()
        {
            // A 64-bit OS, a 64-bit process or a set PROCESSOR_ARCHITEW6432 variable picks
            // ProgramFiles(x86); otherwise ProgramFiles is used.
            return Environment.Is64BitOperatingSystem || Environment.Is64BitProcess
                   || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))
                ? Environment.GetEnvironmentVariable("ProgramFiles(x86)")
                : Environment.GetEnvironmentVariable("ProgramFiles");
        }
    }
}
