/*
 * Holds the baud rates and data-bit counts as long constants in nested static classes, read as
 * Constants.PeripheralsCommandConstants.Baud.B9600 and so on.
 */
namespace Evvevo.POS.Platform.Configurations.Helpers
{
    /// <summary>
    /// Serial line values offered for the peripherals (pole display and weighing scale).
    /// </summary>
    public static class Constants
    {
        public static class PeripheralsCommandConstants
        {
            public static class Baud
            {
                /// <summary>
                /// Each value equals the number in its name, and the rates double at each step from
                /// 2400 up to 38400.
                /// </summary>
                public const long B2400 = 2400;
                public const long B4800 = 4800;
                public const long B9600 = 9600;
                public const long B19200 = 19200;
                public const long B38400 = 38400;
            }

            public static class Databits
            {
                /// <summary>
                /// Data bits per character, from 5 to 8.
                /// </summary>
                public const long Db5 = 5;
                public const long Db6 = 6;
                public const long Db7 = 7;
                public const long Db8 = 8;
            }
        }
    }
}
