/*
 * Looks up HKEY_LOCAL_MACHINE keys and searches a key's subkeys by display name.
 */
using Microsoft.Win32;
using System.Linq;

namespace Evvevo.POS.Core.Helpers
{
    public static class RegistryHelper
    {
        public static RegistryKey GetRegistryKey(string path)
        {
            // Opened read-only; a missing path returns null.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(path);
            return key;
        }

        public static bool IsSubkeyPresemt(this RegistryKey key, string subkeyName)
        {
            bool foundKey = false;
            foreach (RegistryKey subkey in key.GetSubKeyNames()
                    .Select(keyName => key.OpenSubKey(keyName)))
            {
                string displayName = subkey.GetValue("DisplayName") as string;
                // Matching is a case-sensitive substring test on each subkey's DisplayName, and
                // the parent key is closed on both exits, so it can't be reused.
                if (!string.IsNullOrEmpty(displayName) && displayName.Contains(subkeyName))
                {
                    key.Close();
                    return true;
                }
            }

            key.Close();
            return foundKey;
        }
    }
}
