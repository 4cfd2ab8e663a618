/*
 * Plain holder for a version, url and force-patch flag, with no JSON key mapping.
 */
using System;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public class LatestVersionDetails
    {
        public string Version { get; set; }

        public string Url { get; set; }

        public bool ForcePatch { get; set; }

      
    }
}
