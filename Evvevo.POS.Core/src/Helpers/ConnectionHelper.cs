/*
 * Reads local network details and builds API links from settings. GetLocalIPAddress resolves this
 * machine's host name through DNS and returns the first IPv4 address. Any failure is logged and
 * the method returns an empty string. AppendApiUrl writes two derived links into the shared
 * AppSettings.WebReporter settings.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using System;
using System.Globalization;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Controls;

namespace Evvevo.POS.Core.Helpers
{
    public static class ConnectionHelper
    {
        /// <summary>
        /// Gets the local IPv4 address.
        /// </summary>
        /// <returns></returns>
        public static string GetLocalIPAddress()
        {
            try
            {
                IPHostEntry host;
                host = Dns.GetHostEntry(Dns.GetHostName());
                // Addresses are taken in the order DNS lists them and IPv6 entries are skipped, so
                // a host with only IPv6 addresses ends at the empty-string return.
                foreach (IPAddress ip in host.AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return ip.ToString();
                    }
                }
            }
            catch (Exception exp)
            {
                InternalException ex = ExceptionHandler.Exception(exp, exp.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.Application, ErrorCode.APP_CheckLocalIPError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }

            return string.Empty;
        }

        /// <summary>
        /// Append api url for webreporter synchronization
        /// </summary>
        public static void AppendApiUrl()
        {
            // The links are stored rather than computed when read, so this must run after
            // WebReporterLink is set and again whenever it changes. The link is joined as is, so a
            // trailing slash on it stays in front of the path.
            AppSettings.WebReporter.WebReporterAPILink = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterLink, "/api/retail/v1/");
            AppSettings.WebReporter.RestaurantWebReporterAPILink = string.Format(CultureInfo.InvariantCulture, "{0}{1}", AppSettings.WebReporter.WebReporterLink, "/api/restaurant/v1/");
        }
    }
}
