/*
 * A Json.NET contract resolver that switches named JSON properties off or back on per model type.
 * IgnoreProperty and RemoveIgnoreProperty fill two maps from type to a set of JSON names, and
 * CreateProperties reads both whenever Json.NET builds a type's contract. DefaultContractResolver
 * caches contracts, so names must be registered before a type is first serialized with this
 * instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    /// <summary>
    /// Leaves out (IgnoreProperty) or brings back (RemoveIgnoreProperty) named JSON properties of
    /// a model type, by their JSON names; a type registered here also covers its subclasses.
    /// </summary>
    public class PropertyRenameAndIgnoreSerializerContractResolver : DefaultContractResolver
    {
        private readonly Dictionary<Type, HashSet<string>> ignores = new Dictionary<Type, HashSet<string>>();
        private readonly Dictionary<Type, HashSet<string>> removedIgnores = new Dictionary<Type, HashSet<string>>();

        public void IgnoreProperty(Type type, params string[] jsonPropertyNames)
        {
            Add(ignores, type, jsonPropertyNames);
        }

        public void RemoveIgnoreProperty(Type type, params string[] jsonPropertyNames)
        {
            Add(removedIgnores, type, jsonPropertyNames);
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);
            foreach (JsonProperty property in properties)
            {
                // A name found in both maps is ignored, because the ignore check runs first. A
                // name found in neither keeps the Ignored value Json.NET gave it.
                if (Contains(ignores, type, property.PropertyName))
                {
                    property.Ignored = true;
                }
                else if (Contains(removedIgnores, type, property.PropertyName))
                {
                    property.Ignored = false;
                }
            }
            return properties;
        }

        /// <summary>
        /// Registering the same name again is harmless, since the set keeps one copy; calls for one
        /// type add to its existing set.
        /// </summary>
        private static void Add(Dictionary<Type, HashSet<string>> map, Type type, string[] jsonPropertyNames)
        {
            if (!map.ContainsKey(type))
            {
                map[type] = new HashSet<string>();
            }
            foreach (string name in jsonPropertyNames)
            {
                map[type].Add(name);
            }
        }

        private static bool Contains(Dictionary<Type, HashSet<string>> map, Type type, string jsonPropertyName)
        {
            // Scans every entry. A key matches when it is the type itself or any base class or
            // interface of it, so registering a base type affects each derived type.
            return map.Any(i => i.Key.IsAssignableFrom(type) && i.Value.Contains(jsonPropertyName));
        }
    }
}
