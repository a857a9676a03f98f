/*
 * Resolves an implementation type for interface T from an assembly named by a string of the form
 * "EntryType, Library" or just "Library". GetAssembly parses that string and either reuses an
 * assembly already loaded in the AppDomain or loads the DLL from the base directory or the
 * relative search path. It caches the result under the original string. LoadType then looks up the
 * entry type by name or, when none is given, scans the assembly for the single type implementing
 * T.
 */
#define CODE_ANALYSIS
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using SimpleInjector;

namespace MIVONEX.Common.Utilities.Injector
{
    public static class InjectionHelper
    {
        /// <summary>
        /// The key is the unparsed implementation string, so differently written strings for the
        /// same library get separate cache entries.
        /// </summary>
        private static readonly ConcurrentDictionary<string, AssemblyInfo> AssemblyMappings = new ConcurrentDictionary<string, AssemblyInfo>();

        /// <summary>
        /// Failures surface as SimpleInjector ActivationException in four cases: no implementing
        /// type, more than one without an entry type, an entry type that does not exist, or an
        /// entry type that is not assignable to T.
        /// </summary>
        internal static Type LoadType<T>(string assemblyName)
        {
            var assemblyInfo = GetAssembly(assemblyName);
            Type result = null;
            if (string.IsNullOrWhiteSpace(assemblyInfo.EntryPoint))
            {
                // Every type whose GetInterfaces list contains T counts, and exactly one must be
                // found. GetTypes throws ReflectionTypeLoadException if some types in the assembly
                // fail to load.
                var impl = assemblyInfo.Assembly.GetTypes().Where(t => t.GetInterfaces().Contains(typeof(T))).ToList();
                if (!impl.Any())
                {
                    throw new ActivationException(string.Format("The specified assembly ({0}) does not implement the {1} interface.", assemblyInfo.LibraryName, typeof(T).Name));
                }

                if (impl.Count > 1)
                {
                    throw new ActivationException(string.Format("The specified assembly ({0}) contains multiple classes that implements the {1} interface but entry class is not specified", assemblyInfo.LibraryName, typeof(T).Name));
                }

                result = impl.First();
            }
            else
            {
                // Looks up the entry type by full name, ignoring case, and returns null instead of
                // throwing when it is absent.
                result = assemblyInfo.Assembly.GetType(assemblyInfo.EntryPoint, false, true);
                if (result == null)
                {
                    throw new ActivationException(string.Format("The specified assembly ({0}) does not contain {1} type.", assemblyInfo.LibraryName, assemblyInfo.EntryPoint));
                }

                if (!typeof(T).IsAssignableFrom(result))
                {
                    throw new ActivationException(string.Format("The type {0} of the specified assembly ({1}) does not implement the {2} interface.", assemblyInfo.EntryPoint, assemblyInfo.LibraryName, typeof(T).Name));
                }
            }

            if (result == null)
            {
                throw new ActivationException(string.Format("Failed to register Storage type. The specified assembly ({0}) does not contain {1} type.", assemblyInfo.LibraryName, assemblyInfo.EntryPoint));
            }

            return result;
        }

        private static AssemblyInfo GetAssembly(string assemblyName)
        {
            AssemblyInfo result;
            if (AssemblyMappings.TryGetValue(assemblyName, out result))
            {
                return result;
            }

            string libraryName = string.Empty;
            string entryPoint = string.Empty;
            // For example, "MyLib.Store, MyLib" gives entry point MyLib.Store and library
            // MyLib.dll, while "MyLib" gives library MyLib.dll with no entry point. Only the first
            // two comma-separated parts are used.
            var array = assemblyName.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (array.Count() > 1)
            {
                libraryName = array[1].Trim();
                entryPoint = array[0].Trim();
            }
            else
            {
                libraryName = assemblyName.Trim();
                entryPoint = string.Empty;
            }

            if (!libraryName.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
            {
                libraryName = string.Format("{0}.dll", libraryName); ;
            }

            // An already loaded assembly is reused when its simple name equals the library name
            // with .dll removed, so it is not loaded a second time from disk.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            string typename = libraryName.Replace(".dll", "");
            var assembly = assemblies.FirstOrDefault(x => x.GetName().Name == typename);
            if (assembly != null)
            {
                var asm = new AssemblyInfo
                {
                    Assembly = assembly,
                    EntryPoint = entryPoint,
                    LibraryName = libraryName
                };
                // If another thread cached the same string in the meantime, TryAdd keeps the first
                // entry; this call still returns its own info.
                AssemblyMappings.TryAdd(assemblyName, asm);

                return asm;
            }

            // The file is looked for in the base directory first, then in RelativeSearchPath when
            // that is set. A missing file throws FileNotFoundException carrying the library name.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, libraryName);
            if (!File.Exists(path))
            {
                if (!string.IsNullOrWhiteSpace(AppDomain.CurrentDomain.RelativeSearchPath))
                {
                    path = Path.Combine(AppDomain.CurrentDomain.RelativeSearchPath, libraryName);
                    if (!File.Exists(path))
                    {
                        throw new FileNotFoundException(string.Format("The requested file was not found at:\n{0}\nin the AppDomains base path {1}{2}", path, AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath), libraryName);
                    }
                }
                else
                {
                    throw new FileNotFoundException(string.Format("The requested file was not found at:\n{0}\nin the AppDomains base path {1}", path, AppDomain.CurrentDomain.BaseDirectory), libraryName);
                }
            }

            var fileAssemblyName = AssemblyName.GetAssemblyName(path);
            assembly = AppDomain.CurrentDomain.Load(fileAssemblyName);

            var assemblyInfo = new AssemblyInfo
            {
                Assembly = assembly,
                EntryPoint = entryPoint,
                LibraryName = libraryName
            };
            AssemblyMappings.TryAdd(assemblyName, assemblyInfo);

            return assemblyInfo;
        }

        /// <summary>
        /// Pairs a loaded assembly with the library file name and entry type name parsed from its
        /// implementation string.
        /// </summary>
        private class AssemblyInfo
        {
            public Assembly Assembly { get; set; }
            public string LibraryName { get; set; }
            public string EntryPoint { get; set; }
        }
    }
}
