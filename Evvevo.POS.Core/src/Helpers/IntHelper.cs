using System;

namespace Evvevo.POS.Core.Helpers
{
    /// <summary>
    /// this class will help in conversion operations for int
    /// </summary>
    public static class IntHelper
    {
        /// <summary>
        /// This function will be convert input to int
        /// </summary>
        /// <param name="value">input to be convert with</param>
        /// <returns>return 0 if invalid input otherwise original converted value</returns>
        public static int ConvertInt(string value)
        {
            // Empty, null, non-numeric or overflowing input all give 0, so 0 cannot be told apart
            // from a failed parse.
            int result = 0;
            _ = Int32.TryParse(value, out result);
            return result;
        }

        /// <summary>
        /// This function will be convert input to long
        /// </summary>
        /// <param name="value">input to be convert with</param>
        /// <returns>return 0 if invalid input otherwise original converted value</returns>
        public static long ConvertLong(this String value)
        {
            long result = 0;
            _ = Int64.TryParse(value, out result);
            return result;
        }
    }
}
