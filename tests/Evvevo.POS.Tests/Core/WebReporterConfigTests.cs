using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Xunit;

namespace Evvevo.POS.Tests.Core
{
    /// <summary>
    /// The organisation and user settings that every part reads through AppSettings.WebReporter.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class WebReporterConfigTests
    {
        private sealed class Setting : IConfiguration
        {
            public long Id { get; set; }
            public string TagId { get; set; }
            public string ConfigValue { get; set; }
            public string Lov { get; set; }
        }

        private sealed class UserSetting : IUserConfiguration
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public string TagId { get; set; }
            public int GroupId { get; set; }
            public string GroupName { get; set; }
            public long SyncTS { get; set; }
            public string Type { get; set; }
            public string ConfigValue { get; set; }
            public string Lov { get; set; }
            public long UserId { get; set; }
            public bool PasswordRequired { get; set; }
        }

        [Fact]
        public void SettingsAreReadByTagWithDefaultsForMissingOrBadValues()
        {
            ConfigurationFactory saved = AppSettings.WebReporter.ConfigurationFactory;
            try
            {
                AppSettings.WebReporter.ConfigurationFactory = new ConfigurationFactory
                {
                    Configuration = new List<IConfiguration>
                    {
                        new Setting { Id = 1502, TagId = " BILLSM ", ConfigValue = "1" },
                        new Setting { Id = 2, TagId = "MAXBD", ConfigValue = "12.5" },
                        new Setting { Id = 3, TagId = "AUTSYIN", ConfigValue = "x" }
                    },
                    UserConfiguration = new List<IUserConfiguration>
                    {
                        new UserSetting { TagId = "FREESELECTION", ConfigValue = "2" }
                    }
                };

                Assert.True(AppSettings.WebReporter.GetConfigBoolValues("billsm"));
                Assert.False(AppSettings.WebReporter.GetConfigBoolValues("MAXBD"));
                Assert.True(AppSettings.WebReporter.GetConfigBoolValues(true, "NOSUCHTAG"));
                Assert.Equal(12.5, AppSettings.WebReporter.GetConfigDoubleValues(100, "MAXBD"));
                Assert.Equal(30, AppSettings.WebReporter.GetConfigIntValues(30, "AUTSYIN"));
                Assert.Equal(1, AppSettings.WebReporter.GetConfigIntValuesFromId(2, 1502));
                Assert.Equal((FreeSelectionMode)2, AppSettings.WebReporter.GetUserConfigEnumValue(FreeSelectionMode.None, "FREESELECTION"));
                Assert.False(AppSettings.WebReporter.IsUserConfigExistsBasedOnTagId("REDTT"));
            }
            finally
            {
                AppSettings.WebReporter.ConfigurationFactory = saved;
            }
        }
    }
}
