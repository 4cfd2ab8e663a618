using System.Windows.Media.Imaging;

namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Third Party User Data model
    /// </summary>
    public class ThirdPartyUserData
    {
        /// <summary>
        /// Gets or Sets Email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Gets or Sets Location 
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or Sets DisplayName 
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or Sets AuthToken 
        /// </summary>
        public string AuthToken { get; set; }

        /// <summary>
        /// Gets or Sets UserImage 
        /// </summary>
        public BitmapImage UserImage { get; set; }

        /// <summary>
        /// Gets or Sets UserId 
        /// </summary>
        public string UserId { get; set; }

    }
}
