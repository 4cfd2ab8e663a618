/*
 * Lets enum members carry text looked up from a resource type; EnumHelper's description helpers
 * read it through the base DescriptionAttribute.
 */
using System;

namespace Evvevo.POS.Core.Helpers
{
    public sealed class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
    {
        private readonly string resourceKey;

        private readonly System.Resources.ResourceManager resource;
        private readonly string description;

        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType, string description)
        {
            this.resource = new System.Resources.ResourceManager(resourceType);
            this.resourceKey = resourceKey;
            this.description = description;
        }

        public override string Description
        {
            get
            {
                // Looked up on every read with the current UI culture; a missing or empty entry
                // falls back to the given description, then to the key itself.
                string displayName = this.resource.GetString(this.resourceKey);

                if (string.IsNullOrEmpty(displayName))
                    return (!string.IsNullOrEmpty(this.description) ? this.description : string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}", this.resourceKey));

                return displayName;
            }
        }
    }
}
