/*
 * Builds fixed welcome and thank-you texts for the customer pole display and passes them to
 * PeripheralsHelper, but only when the configuration enables the pole display option; otherwise
 * nothing is sent.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Common;
using System.Threading;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public static class PoleDisplayHelper
    {
        #region PoleDisplayConfigFunctions
        //Currently it sends only welcome and thank you scripts.
        public static void WelcomePoleDisplay()
        {
            PoleDisplayContentConfig poleDisplayContent = new PoleDisplayContentConfig();
            poleDisplayContent.Message = "Welcome!";
            // The content type is set here, but PostPoleDisplay forwards only the Message text.
            poleDisplayContent.DisplayContentType = DisplayContentType.Welcome;
            PostPoleDisplay(poleDisplayContent);
        }

        public static void ThankyouPoleDisplay()
        {
            PoleDisplayContentConfig poleDisplayContent = new PoleDisplayContentConfig();
            poleDisplayContent.Message = "Thank you!";
            poleDisplayContent.DisplayContentType = DisplayContentType.Thankyou;
            PostPoleDisplay(poleDisplayContent);
        }

        public static void PostPoleDisplay(PoleDisplayContentConfig poleDisplayContent)
        {
            if (ConfigFileResolver.ConfigInfo.AvailablePoleDisplyOption)
            {
                // A null content object sends an empty string instead of skipping the send.
                string data = poleDisplayContent != null ? poleDisplayContent.Message : string.Empty;
                PeripheralsHelper.SendPoleDisplayMessage(data, CancellationToken.None);
            }
        }
        #endregion
    }
}
