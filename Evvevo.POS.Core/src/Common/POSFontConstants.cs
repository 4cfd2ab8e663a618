namespace Evvevo.POS.Core.Common
{
    /// <summary>
    /// POSFontConstants
    /// </summary>
    public static class POSFontConstants
    {
        #region Fonts

        /// <summary>
        /// HeaderFontSize
        /// </summary>
        public const string HeaderFontSize = "HeaderFontSize";

        /// <summary>
        /// SubHeaderFontSize
        /// </summary>
        public const string SubHeaderFontSize = "SubHeaderFontSize";

        /// <summary>
        /// LargeHeaderFontSize
        /// </summary>
        public const string LargeHeaderFontSize = "LargeHeaderFontSize";

        /// <summary>
        /// SecondaryHeaderFontSize
        /// </summary>
        public const string SecondaryHeaderFontSize = "SecondaryHeaderFontSize";

        /// <summary>
        /// NameFontSize
        /// </summary>
        public const string NameFontSize = "NameFontSize";

        /// <summary>
        /// InlineFontSize
        /// </summary>
        public const string InlineFontSize = "InlineFontSize";

        #endregion
    }
}
