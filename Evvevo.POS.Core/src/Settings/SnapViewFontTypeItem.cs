/*
 * Pairs a SnapViewFontType value with a description and any content shown for it.
 */
namespace Evvevo.POS.Core.Settings
{
    public class SnapViewFontTypeItem
    {
        public SnapViewFontType Name { get; set; }
        public string Description { get; set; }
        public object Content { get; set; }
    }
}
