namespace Evvevo.POS.Core.Exceptions
{
    /// <summary>
    /// Values for the description, help link and help link caption of ExceptionHandler.Exception
    /// when an error has no guide to show.
    /// </summary>
    public static class ErrorGuideText
    {
        public const string None = "";
    }

    public static class ErrorGuideLink
    {
        public const string None = "";
    }

    public static class ErrorMailToLink
    {
        public const string None = "";
    }
}
