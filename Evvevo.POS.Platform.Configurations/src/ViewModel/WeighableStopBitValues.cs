/*
 * Holds one integer stop-bit setting paired with the text shown for it.
 */
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    public class WeighableStopBitValues
    {
        /// <summary>
        /// No range is enforced here, so any int can be assigned.
        /// </summary>
        public int StopBitValue { get; set; }
        public string StopBitDisplayName { get; set; }
    }
}
