using System;
using System.IO;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Tests.Core
{
    /// <summary>
    /// The program's data folder (ConfigCreater.AppDataPath) in a new temp folder, with the Settings
    /// folder and its Copy, where ConfigFileResolver keeps POSConfiguration.xml and its backup. Dispose
    /// forgets the configuration read and removes the folder.
    /// </summary>
    internal sealed class ConfigFolder : IDisposable
    {
        public ConfigFolder()
        {
            Directory.CreateDirectory(Path.Combine(Settings, "Copy"));
            ConfigCreater.AppDataPath = Root;
            ConfigFileResolver.ConfigInfo = null;
        }

        public string Root { get; } = Path.Combine(Path.GetTempPath(), "evvevo-" + Guid.NewGuid().ToString("N"));

        public string Settings => Path.Combine(Root, "Settings");

        public void Dispose()
        {
            ConfigFileResolver.ConfigInfo = null;
            ConfigCreater.AppDataPath = null;
            Directory.Delete(Root, true);
        }
    }
}
