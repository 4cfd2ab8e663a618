/*
 * Makes Newtonsoft.Json serialize and deserialize every member the default resolver picks up, by
 * clearing each property's Ignored flag so that [JsonIgnore] attributes have no effect.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    public class JsonIgnoreAttributeIgnorerContractResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Ignored = false;
            return property;
        }
    }
}
