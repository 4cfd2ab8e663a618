/*
 * Plain mutable holder pairing name, link and image strings with an AboutMenu; it has no logic.
 */
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Platform.Menus.ViewModel
{
    public class AboutUI
    {
        /// <summary>
        /// These strings have no initializers, so each stays null until assigned.
        /// </summary>
        public string Name { get; set; }

        public string HyperLink { get; set; }

        public string UpdateLink { get; set; }

        public string ImageName { get; set; }

        public AboutMenu AboutMenu { get; set; }
    }
}
