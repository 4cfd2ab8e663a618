/*
 * Describes the EVDEZA integration as an extension in the "Integrations" category, with a fixed
 * name, author and empty description, and creates fresh EVDEZAIntegration instances when asked.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Inter.EVDEZA.Model;
using System;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography.X509Certificates;

namespace Evvevo.POS.Inter.EVDEZA
{
    public class EVDEZAExtension : IntegrationExtensionBase
    {
        public override string CategoryName => "Integrations";

        /// <summary>
        /// The extension identity comes from EVDEZAIntegration, so both types share one Guid.
        /// </summary>
        public override Guid UID => EVDEZAIntegration.EVDEZAExtensionUID;

        public override string Name
        {
            get
            {
                return "EVDEZA";
            }
        }

        public override string UniqueName => "EVDEZA";

        public override string Author => "EVVEVO";

        public override string Description => string.Empty;

        public override object DataProvider => null;

        public override IntegrationBase BuildNew()
        {
            // Each call yields a separate integration whose identifier is a new Guid in "N"
            // format, 32 hex digits without hyphens, passed along with the extension name
            // "EVDEZA".
            return new EVDEZAIntegration(Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }   
    }
}
