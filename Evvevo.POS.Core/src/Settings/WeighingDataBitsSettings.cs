/*
 * Supplies the DataBit values and their description strings from EnumHelper; each read of
 * Description builds a new collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Settings
{
    public static class WeighingDataBitsSettings
    {
        public static IEnumerable<DataBit> Values => EnumHelper.GetValues<DataBit>();

        public static ObservableCollection<string> Description => EnumHelper.GetDescriptionList(Values);
    }
}
