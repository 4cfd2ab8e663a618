namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Help model
    /// </summary>
    public class HelpInfo
    {
        /// <summary>
        /// Gets or Sets Key
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Gets or Sets HyperLink
        /// </summary>
        public string HyperLink { get; set; }

        /// <summary>
        /// Gets or Sets HelpLinkCaption 
        /// </summary>
        public string HelpLinkCaption { get; set; }
    }
}
