// Stand-in for the DesktopBridge.Helpers library (not served): only the member its caller (App)
// uses. A process runs packaged (through the desktop bridge) when Windows gives it a package name.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace DesktopBridge
{
    public class Helpers
    {
        private const int APPMODEL_ERROR_NO_PACKAGE = 15700;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetCurrentPackageFullName(ref int packageFullNameLength, StringBuilder packageFullName);

        public bool IsRunningAsUwp()
        {
            // Packages exist from Windows 8 (6.2); older systems have no such function.
            if (!OperatingSystem.IsWindowsVersionAtLeast(6, 2))
            {
                return false;
            }
            int length = 0;
            return GetCurrentPackageFullName(ref length, new StringBuilder(0)) != APPMODEL_ERROR_NO_PACKAGE;
        }
    }
}
