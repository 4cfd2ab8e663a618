// Stand-in for System.Windows.ResourceDictionary of WPF's PresentationFramework, for test runs on Linux.
using System.Collections.Generic;

namespace System.Windows
{
    public class ResourceDictionary
    {
        private readonly Dictionary<object, object> resources = new Dictionary<object, object>();

        /// <summary>
        /// Null for a key that is not there, as in WPF.
        /// </summary>
        public object this[object key]
        {
            get { return resources.TryGetValue(key, out object value) ? value : null; }
            set { resources[key] = value; }
        }
    }
}
