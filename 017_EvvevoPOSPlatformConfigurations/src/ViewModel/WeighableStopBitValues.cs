using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.TrayShared.CommunicationService;
using Evvevo.POS.DataAccess.ConfigAccess;
using Evvevo.POS.DataAccess.WindowsDataAccess;
using Evvevo.POS.TrayShared.DevicesSettings.DataAccess;
using Evvevo.POS.TrayShared.DevicesSettings.Business.Connection;
using Evvevo.POS.WPFShared.ValidationRules;

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    /// <summary>
    /// One selectable stop-bit option for the scale's serial connection, pairing the numeric value
    /// with the text shown to the user.
    /// </summary>
    public class WeighableStopBitValues
    {
        public int StopBitValue { get; set; }
        public string StopBitDisplayName { get; set; }
    }
}
