/*
 * Lists the TargetPrinter values from EnumHelper.GetValues; the property calls it again on every
 * read.
 */
using System.Collections.Generic;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Core.Settings
{
    public static class TargetPrinterSettings
    {
        public static IEnumerable<TargetPrinter> Values => EnumHelper.GetValues<TargetPrinter>();
    }
}
