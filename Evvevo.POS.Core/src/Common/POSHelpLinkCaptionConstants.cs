namespace Evvevo.POS.Core.Common
{
    /// <summary>
    /// POSHelpLinkCaptionConstants
    /// </summary>
    public static class POSHelpLinkCaptionConstants
    {
        /// <summary>
        /// POSHelpLinkCaption To Troubleshoot Yourself
        /// </summary>
        public const string ToTroubleshootYourself = "To troubleshoot yourself";

        /// <summary>
        /// POSHelpLinkCaption For More Info
        /// </summary>
        public const string ForMoreInfo = "For more info";

        /// <summary>
        /// POSHelpLinkCaption How To Do
        /// </summary>
        public const string HowToDo = "How to do that?";

        /// <summary>
        /// POSHelpLinkCaption To Proceed Further
        /// </summary>
        public const string ToProceedFurther = "To proceed further";
    }
}
