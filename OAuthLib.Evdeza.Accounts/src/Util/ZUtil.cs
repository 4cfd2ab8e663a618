/*
 * Reads the assembly's GUID, normalizes scope lists, builds URLs with query strings and decodes
 * photo bytes into a WPF bitmap. A scope list is lowercased, has two default scopes added, and is
 * deduplicated and sorted, so equal sets of scopes give the same string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;

namespace OAuthLib.Evdeza.Accounts.Util
{
    public static class ZUtil
    {
        internal static Guid AssemblyGuid
        {
            get
            {
                var assembly = System.Reflection.Assembly.GetExecutingAssembly();
                // Index 0 throws when the assembly has no GuidAttribute.
                var attr = (System.Runtime.InteropServices.GuidAttribute)assembly.GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), true)[0];
                return new Guid(attr.Value);
            }
        }
        internal const string IamDefaultScopes = "AaaServer.profile.READ";
        internal const string ContactsPhotoScope = "EvdezaContacts.userphoto.READ";

        internal static string CleanScopesString(string currentScopes)
        {
            if (currentScopes != null)
            {
                string adminScopes = "AaaServer.profile.READ,EvdezaContacts.userphoto.READ";
                // Example: "x.read,C.READ" becomes
                // "aaaserver.profile.read,c.read,evdezacontacts.userphoto.read,x.read". A scope
                // repeated in any letter case appears once.
                return GetOrderedScopes(currentScopes.ToLower() + "," + adminScopes.ToLower());
            }
            return null;
        }

        private static string GetOrderedScopes(string InScopes)
        {
            StringBuilder sb = new StringBuilder();
            var scopesList = new List<string>();
            // The input needs at least one comma, because without one the list stays empty and
            // Substring(1) throws. CleanScopesString always supplies a comma.
            if (InScopes != null && InScopes.Contains(','))
            {
                scopesList.AddRange(InScopes.Split(',').ToArray());
            }
            // SortedSet drops duplicates and orders the scopes with the default string comparer.
            var orderedScopesList = new SortedSet<string>(scopesList);
            foreach (var scope in orderedScopesList)
            {
                sb.Append(',').Append(scope);
            }
            return sb.ToString().Substring(1);
        }

        internal static string FormUrl(URLInfo urlInfo)
        {
            string basicStr = urlInfo.UrlString;
            string paramStr = "";
            foreach (KeyValuePair<string, string> entry in urlInfo.Parameters)
            {
                // Keys and values are percent-encoded and joined with '&', so {a: "x y"} gives
                // "base?a=x%20y". With no parameters, the base URL is returned unchanged.
                paramStr = paramStr + Uri.EscapeDataString(entry.Key) + '=' + Uri.EscapeDataString(entry.Value) + '&';
            }
            if (paramStr.Length > 0)
            {
                basicStr = basicStr + '?' + paramStr.Substring(0, paramStr.Length - 1);
            }
            return basicStr;
        }
        internal static BitmapImage GetBitmapAsync(byte[] img)
        {
            if (img == null)
            {
                return null;
            }
            try
            {
                var stream = new System.IO.MemoryStream(img);
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                // Only the width is set, so the image decodes 200 pixels wide and the height
                // scales to keep the aspect ratio. Bytes that fail to decode are logged and give
                // null.
                bitmapImage.DecodePixelWidth = 200;
                bitmapImage.EndInit();
                return bitmapImage;
            }
            catch (Exception ex)
            {
                LoggerUtil.GetInstance().LogExceptionToFile(ex);
                return null;
            }
        }
    }
}
