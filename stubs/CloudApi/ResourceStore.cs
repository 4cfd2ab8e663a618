// Stand-in for the cloud API's data: an in-memory store keyed by resource name (the last path
// segment the client calls, e.g. "sales", "apiResources", "organizations"). It keeps what is posted
// and serves it back; nothing is made up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace CloudApi
{
    public sealed class ResourceStore
    {
        private readonly Dictionary<string, List<JsonObject>> resources = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly object sync = new object();
        private long lastId;

        /// <summary>
        /// Copies of the records kept under the resource, in the order they were first posted.
        /// </summary>
        public List<JsonObject> Get(string resource)
        {
            lock (sync)
            {
                return resources.TryGetValue(resource, out var items) ? items.Select(i => (JsonObject)i.DeepClone()).ToList() : new List<JsonObject>();
            }
        }

        /// <summary>
        /// A copy of the record whose "id" is the given id, or null.
        /// </summary>
        public JsonObject Find(string resource, string id)
        {
            lock (sync)
            {
                return resources.TryGetValue(resource, out var items) ? (JsonObject)items.FirstOrDefault(i => IdOf(i) == id)?.DeepClone() : null;
            }
        }

        /// <summary>
        /// Keeps the records: one with an id already kept replaces it, one without an id (or id 0)
        /// gets the next free id. Returns the ids in the order given.
        /// </summary>
        public List<string> Put(string resource, IEnumerable<JsonObject> records)
        {
            var ids = new List<string>();
            lock (sync)
            {
                if (!resources.TryGetValue(resource, out var items))
                {
                    items = new List<JsonObject>();
                    resources[resource] = items;
                }
                foreach (var record in records)
                {
                    var id = IdOf(record);
                    if (string.IsNullOrEmpty(id) || id == "0")
                    {
                        record["id"] = ++lastId;
                        id = IdOf(record);
                    }
                    else if (long.TryParse(id, out long numericId) && numericId > lastId)
                    {
                        lastId = numericId;
                    }
                    var index = items.FindIndex(i => IdOf(i) == id);
                    if (index >= 0)
                    {
                        items[index] = record;
                    }
                    else
                    {
                        items.Add(record);
                    }
                    ids.Add(id);
                }
            }
            return ids;
        }

        /// <summary>
        /// Updates the kept records with the fields given (a PUT): the other fields stay as they
        /// were; a record not kept yet is kept as given. Returns the ids in the order given.
        /// </summary>
        public List<string> Update(string resource, IEnumerable<JsonObject> records)
        {
            lock (sync)
            {
                var merged = new List<JsonObject>();
                foreach (var record in records)
                {
                    var id = IdOf(record);
                    var kept = id == null || !resources.TryGetValue(resource, out var items) ? null : items.FirstOrDefault(i => IdOf(i) == id);
                    if (kept != null)
                    {
                        var update = (JsonObject)kept.DeepClone();
                        foreach (var field in record.ToList())
                        {
                            update[field.Key] = field.Value?.DeepClone();
                        }
                        merged.Add(update);
                    }
                    else
                    {
                        merged.Add(record);
                    }
                }
                return Put(resource, merged);
            }
        }

        private static string IdOf(JsonObject record)
        {
            return record.TryGetPropertyValue("id", out var id) && id != null ? id.ToString() : null;
        }
    }
}
