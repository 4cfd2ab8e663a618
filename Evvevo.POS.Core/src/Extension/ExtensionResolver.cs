/*
 * Finds, loads and caches the extensions of type T. The first GetExtension or GetExtensions call
 * scans BasePath and its direct subfolders for config files. It takes the lines whose first field
 * is T's type name and loads the assembly named in the second field, along with that assembly's
 * references. It then instantiates each concrete type assignable to T and keys the instances by
 * UID. Any failure is logged and leaves an empty cache, so lookups then return null or an empty
 * list rather than throwing, and nothing is rescanned later.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Core.Extension
{
    public sealed class ExtensionResolver<T> : IExtensionResolver<T>
        where T : class, IExtension
    {
        /// <summary>
        /// Depth 0 is BasePath itself. At depth 0 the check 0 + 1 &lt; 2 passes, so direct
        /// subfolders are searched. At depth 1 the check 1 + 1 &lt; 2 fails, so no deeper folders
        /// are searched.
        /// </summary>
        private const byte FoldersDepth = 2;

        private readonly string mainAppDirectory;

        /// <summary>
        /// This stays null until the first load. After that it is assigned once, either with the
        /// loaded extensions or with an empty dictionary, and it is never rebuilt.
        /// </summary>
        private IDictionary<Guid, T> extensions;

        /// <summary>
        /// The iterator is lazy and runs only when enumerated. It yields the config files in a
        /// folder before descending into that folder's subfolders.
        /// </summary>
        private static IEnumerable<string> GetFiles(string folder, int currentDepth)
        {
           
            foreach (var file in Directory.EnumerateFiles(folder, Properties.Settings.Default.ExtensionConfigFileName, SearchOption.TopDirectoryOnly))
            {
                yield return file;
            }
            if (currentDepth + 1 < FoldersDepth)
            {
                foreach (var directory in Directory.EnumerateDirectories(folder, "*", SearchOption.TopDirectoryOnly))
                {
                    foreach (
                        var file in GetFiles(
                            directory, currentDepth + 1))
                    {
                        yield return file;
                    }
                }
            }
        }

        public ExtensionResolver(string basePath)
        {
            // GetEntryAssembly returns null when no managed entry point exists, so the executing
            // assembly's location is used as a fallback.
            mainAppDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location ?? Assembly.GetExecutingAssembly().Location ?? string.Empty);

            // A relative path is resolved against the application directory. For example,
            // "Extensions\Payments" becomes that path under the folder holding the executable.
            BasePath = Path.IsPathRooted(basePath) ? basePath : Path.Combine(mainAppDirectory, basePath);
        }

        public string BasePath { get; }

        public T GetExtension(Guid uid)
        {
            Log.Info("Before AssertExtensionsLoaded call", System.Reflection.MethodBase.GetCurrentMethod(), "");
            // This call performs the one-time scan on first use. Later calls only check whether
            // the cache is null.
            AssertExtensionsLoaded();
            Log.Info("After AssertExtensionsLoaded call", System.Reflection.MethodBase.GetCurrentMethod(), "");
            // An unknown uid returns null rather than throwing. If loading failed inside the catch
            // in AssertExtensionsLoaded, the dictionary is empty here.
            return extensions.TryGetValue(uid, out var extension) ? extension : default(T);
        }

        public IEnumerable<T> GetExtensions()
        {
            Log.Info("Before AssertExtensionsLoaded call", System.Reflection.MethodBase.GetCurrentMethod(), "");
            AssertExtensionsLoaded();
            Log.Info("Before AssertExtensionsLoaded call", System.Reflection.MethodBase.GetCurrentMethod(), "");
            // List.Sort is not stable, so extensions with equal sort indices may come back in any
            // relative order.
            var values = extensions.Values?.ToList();
            values?.Sort(Compare);

            return values;
        }

        /// <summary>
        /// A SortIndex of 0, or a null item, counts as int.MaxValue, so unset extensions sort last.
        /// For example, indices 3, 0 and 1 sort as 1, 3, 0.
        /// </summary>
        private int Compare(IExtension p1, IExtension p2)
        {
            // Compare the two...
            var firstIndex = (p1?.SortIndex != 0 ? p1?.SortIndex : null) ?? int.MaxValue;
            var secondIndex = (p2?.SortIndex != 0 ? p2?.SortIndex : null) ?? int.MaxValue;
            return firstIndex.CompareTo(secondIndex);
        }

        /// <summary>
        /// Distinct uses this UID comparer and keeps the first instance for each UID. That prevents
        /// ToDictionary from throwing on a duplicate key when two types share a UID.
        /// </summary>
        private sealed class ExtensionEqualityComparer : IEqualityComparer<T>
        {
            private ExtensionEqualityComparer()
            {
            }

            public bool Equals(T x, T y)
            {
                return x.UID.Equals(y.UID);
            }

            public int GetHashCode(T obj)
            {
                return obj.UID.GetHashCode();
            }

            public static readonly IEqualityComparer<T> Instance = new ExtensionEqualityComparer();
        }

        private void AssertExtensionsLoaded()
        {
            try
            {
                if (extensions == null)
                {
                    Log.Info("Inside AssertExtensionsLoaded 7", null, "");
                    if (Directory.Exists(BasePath))
                    {
                        // This is the simple name of T, without a namespace. With the default ";"
                        // separator, a config line is used only if its text before the first ";"
                        // equals that name.
                        var searchedTypeName = typeof(T).Name;

                        // The list is shared by every LoadAssemblyFromName call in this load. Each
                        // referenced assembly name is therefore walked once, which stops reference
                        // cycles.
                        var checkedNames = new List<string>();
                        // ToDictionary runs the whole query inside the try. ElementAtOrDefault
                        // skips short lines without an index error. An exception from GetTypes, or
                        // from Activator.CreateInstance on a type without a public parameterless
                        // constructor, reaches the catch and leaves the cache completely empty.
                        extensions =
                         GetFiles(BasePath, 0)
                             .SelectMany(
                                 configFile =>
                                 File.ReadAllLines(configFile)
                                     .Select(l => l.Split(Properties.Settings.Default.ExtensionConfigFileSeparator))
                                     .Select(metadataLine => new { configFile, metadataLine }))
                             .Where(a => a.metadataLine.ElementAtOrDefault(0) == searchedTypeName)
                             .Select(a => new { a, assemblyFile = a.metadataLine.ElementAtOrDefault(1) })
                             .Where(a => !string.IsNullOrWhiteSpace(a.assemblyFile))
                             .Select(a => new { a, assembly = LoadAssemblyFromName(a.assemblyFile, checkedNames) })
                             .Where(a => a.assembly != null)
                             .SelectMany(a => a.assembly.GetTypes(), (a, extensionType) => new { a, extensionType })
                             .Where(a => typeof(T).IsAssignableFrom(a.extensionType) && !a.extensionType.IsAbstract)
                             .Select(a => new { a, p = Activator.CreateInstance(a.extensionType) as T })
                             .Where(a => a.p != null)
                             .Select(a => a.p)
                             .Distinct(ExtensionEqualityComparer.Instance)
                             .ToDictionary(p => p.UID);

                        Log.Info("After AssertExtensionsLoaded", null, "");
                    }
                    else
                    {
                        // A missing folder is logged, and an empty dictionary is cached so the
                        // check is not repeated on later calls.
                        var ex = new DirectoryNotFoundException(BasePath);
                        InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                          InternalExceptionType.ExtensionProcess, ErrorCode.EXT_ExtensionResolverInitializationError, ExceptionType.ERROR,
                      true, false, false, false, false);
                        Log.Error(ie, System.Reflection.MethodBase.GetCurrentMethod());
                        extensions = new Dictionary<Guid, T>();
                    }
                }
            }
            catch (Exception ex)
            {
                // Whatever failed, the cache is set to empty, so this instance never retries
                // loading.
                InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                InternalExceptionType.ExtensionProcess, ErrorCode.EXT_ExtensionResolverInitializationError, ExceptionType.ERROR,
            true, false, false, false, false);
                Log.Error(ie, System.Reflection.MethodBase.GetCurrentMethod());
                extensions = new Dictionary<Guid, T>();
            }
        }

        /// <summary>
        /// The lookup order is as follows. First, an assembly already loaded whose simple name
        /// matches. Next, name.dll in the application directory. Last, the first name.dll found
        /// anywhere below BasePath. The method returns null when none of these exists or when
        /// loading throws.
        /// </summary>
        private Assembly LoadAssemblyFromName(string name, IList<string> checkedNames)
        {
            try
            {
                Log.Info("Inside load assembly", null, "");
                // When the assembly is already loaded, it is returned as is and its references are
                // not walked.
                var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);

                if (assembly == null)
                {
                    // Try load assembly from root exe directory.
                    var assemblyFullPath = Path.Combine(mainAppDirectory, string.Format(CultureInfo.InvariantCulture, "{0}.dll", name));
                    Log.Info(assemblyFullPath, null, "");

                    if (!File.Exists(assemblyFullPath))
                    {
                        // If no file matches, FirstOrDefault gives null, and File.Exists(null)
                        // returns false, so the assembly remains null.
                        assemblyFullPath =
                           Directory.EnumerateFiles(
                               BasePath,
                               string.Format(CultureInfo.InvariantCulture, "{0}.dll", name),
                               SearchOption.AllDirectories)
                           .FirstOrDefault();
                    }

                    if (File.Exists(assemblyFullPath))
                    {
                        assembly = Assembly.LoadFrom(assemblyFullPath);
                    }
                    if (assembly != null)
                    {
                        Log.Info("Before foreach", null, "");
                        // Each name is recorded before recursing, which ends cycles. The recursive
                        // result is discarded, so the call only preloads referenced assemblies
                        // that can be found on disk.
                        foreach (var referencedAssembly in assembly.GetReferencedAssemblies().Where(a => !checkedNames.Contains(a.Name)))
                        {
                            checkedNames.Add(referencedAssembly.Name);
                            Log.Info(referencedAssembly.Name, null, "");
                            LoadAssemblyFromName(referencedAssembly.Name, checkedNames);
                        }
                    }
                }

                return assembly;
            }
            catch (Exception ex)
            {
                // The error is logged and null is returned, so the query drops this line and keeps
                // processing the rest.
                InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                InternalExceptionType.ExtensionProcess, ErrorCode.EXT_ExtensionResolverInitializationError, ExceptionType.ERROR,
            true, false, false, false, false);
                Log.Error(ie, System.Reflection.MethodBase.GetCurrentMethod());
                return null;
            }
        }
    }
}
