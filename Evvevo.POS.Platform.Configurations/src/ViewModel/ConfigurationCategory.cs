/*
 * Pairs an integer category value with the text shown for it.
 */
namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    public class ConfigurationCategory
    {
        public int Category { get; set; }

        public string DisplayName { get; set; }
    }
}
