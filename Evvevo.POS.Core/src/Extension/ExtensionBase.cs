using System;
using System.Reflection;

namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    /// Extension Base Class All Goes Two One CategoryA,CategoryB
    /// And also All Extension Take Dependency On EvveVo Plutus Version. 
    /// </summary>
    public abstract class ExtensionBase : IExtension
    {
        /// <summary>
        /// Extension Constructor
        /// </summary>
        protected ExtensionBase()
        {
            // The version is read from the assembly executing this code, which is this base
            // library, not the plug-in that derives from it, so every extension reports the same
            // version.
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Arange the Product Extension .
        /// </summary>
        /// <exclude/>
        public virtual int SortIndex => 0;

        /// <summary>
        ///     Product Extension Plutus Category.
        /// </summary>
        public abstract string CategoryName { get; }

        /// <summary>
        ///     Products unique id which is used for managing the Summary Products across business cycles.
        /// </summary>
        public abstract Guid UID { get; }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name { get; }

        /// <summary>
        ///     Gets the author.
        /// </summary>
        public abstract string Author { get; }

        /// <summary>
        ///     Gets the description.
        /// </summary>
        public abstract string Description { get; }

        /// <summary>
        ///     Provide specific data for each component.
        /// </summary>
        public abstract object DataProvider { get; }

        /// <exclude/>
        public virtual string UniqueName { get; }

        /// <summary>
        ///     Gets the version.
        /// </summary>
        /// <value>Version.</value>
        public string Version { get; protected set; }
    }
}
