/*
 * Pairs a View value with the description text shown for it.
 */
namespace Evvevo.POS.Core.Settings
{
    public class ViewItem
    {
        public View Name { get; set; }

        public string Description { get; set; }
    }
}
