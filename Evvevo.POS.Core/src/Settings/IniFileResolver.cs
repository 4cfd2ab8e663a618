/*
 * Reads and writes single INI keys through the Win32 GetPrivateProfileString and
 * WritePrivateProfileString functions, called by P/Invoke with Unicode strings; each call takes
 * the file path and nothing is stored.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Evvevo.POS.Core.Settings
{
    public static class IniFileResolver
    {
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public static string ReadIniValue(string path, string section, string key)
        {
            // Values over 1023 characters come back truncated, a missing file, section or key
            // yields the empty default, and the returned length is not checked.
            StringBuilder retVal = new StringBuilder(1024);
            GetPrivateProfileString(section, key, string.Empty, retVal, 1024, path);
            return retVal.ToString();
        }

        public static void WriteIniValue(string path, string section, string key, string value)
        {
            WritePrivateProfileString(section, key, value, path);
        }
    }
}
