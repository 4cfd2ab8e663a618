namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Snapview Font model
    /// </summary>
    public class SnapViewFont
    {

        /// <summary>
        /// Gets or Sets HeaderFontSize 
        /// </summary>
        public double HeaderFontSize { get; set; }

        /// <summary>
        /// Gets or Sets InLineFontSize 
        /// </summary>
        public double InLineFontSize { get; set; }

        /// <summary>
        /// Gets or Sets LargeHeaderFontSize 
        /// </summary>
        public double LargeHeaderFontSize { get; set; }


        /// <summary>
        /// Gets or Sets SecondaryHeaderFontSize 
        /// </summary>
        public double SecondaryHeaderFontSize { get; set; }

        /// <summary>
        /// Gets or Sets SubHeaderFontSize
        /// </summary>
        public double SubHeaderFontSize { get; set; }
    }
}
