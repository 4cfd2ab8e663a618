using System;
namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Groups shortcuts for display by the ShortcutDisplayGroup enum, not by free text, so a new
    /// group needs a new enum value.
    /// </summary>
    public class ShortcutDisplayHelp
    {
        /// <summary>
        /// Gets or Sets Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or Sets Id
        /// </summary>
        public Int64 Id { get; set; }

        /// <summary>
        /// Gets or Sets Help ShortcutGroupName
        /// </summary>
        public ShortcutDisplayGroup ShortcutGroupName { get; set; }

        /// <summary>
        /// Gets or Sets ShortcutGroupDescription 
        /// </summary>
        public string ShortcutGroupDescription { get; set; }

        /// <summary>
        /// Gets or Sets IconName
        /// </summary>
        public string IconName { get; set; }
    }
}
