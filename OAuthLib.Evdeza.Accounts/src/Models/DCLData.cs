/*
 * Turns one location entry, a JSON object, into a record of its base domain, server URL, location
 * and prefix flag. It also builds two regex alternations from its comma-separated equivalent base
 * domains, and both regexes keep "$d" when none are given.
 */
using Newtonsoft.Json.Linq;

namespace OAuthLib.Evdeza.Accounts.Models
{
    internal class DCLData
    {
        public string BaseDomain { get; private set; }
        public string ServerURL { get; private set; }
        public string Location { get; private set; }
        public string EquivalentBasedomains { get; private set; } = "$d";
        public bool IsPrefixed { get; private set; }
        public string DomainRegex { get; private set; } = "$d";
        public JArray DCCustomDomains { get; private set; }

        public DCLData(JObject location)
        {
            // A missing key makes the indexer yield null, so ToString throws; every key read this
            // way is required.
            BaseDomain = location["basedomain"].ToString();
            ServerURL = location["server_url"].ToString();
            IsPrefixed = bool.Parse(location["is_prefixed"].ToString());
            Location = location["location"].ToString();
            string equivalentDomains = location["equivalent_basedomains"].ToString();

            if (!string.IsNullOrEmpty(equivalentDomains))
            {
                string regex = "";
                var equivalentDomainList = equivalentDomains.Split(',');

                foreach (var equivalentDomain in equivalentDomainList)
                {
                    // Dots are escaped to match literally, so "a.com,b.com" yields
                    // "([^.]*a\.com$)|([^.]*b\.com$)|" and the trailing bar is cut below. Parts
                    // are not trimmed, so spaces after commas stay in the pattern.
                    regex += "([^.]*" + equivalentDomain.Replace(".", "\\.") + "$)|";
                }

                EquivalentBasedomains = regex.Substring(0, regex.Length - 1);
                // The loose form lets the prefix contain dots, so the example becomes
                // "(.*a\.com$)|(.*b\.com$)".
                DomainRegex = EquivalentBasedomains.Replace("[^.]", ".");
            }

            if (location.TryGetValue("dCCustomDomains", out JToken dcCustomDomains))
            {
                DCCustomDomains = dcCustomDomains as JArray;
            }
        }
    }
}
