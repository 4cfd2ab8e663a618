namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// System Information model
    /// </summary>
    public class SystemInformation
    {
        /// <summary>
        /// Gets or Sets OperatingSystem
        /// </summary>
        public string OperatingSystem { get; set; }

        /// <summary>
        /// Gets or Sets SystemArchitecture 
        /// </summary>
        public string SystemArchitecture { get; set; }

        /// <summary>
        /// Gets or Sets SystemRam
        /// </summary>
        public string SystemRam { get; set; }
    }
}
