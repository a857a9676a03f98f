/*
 * Serves ISTGRuntimeStorages, ISTGDesigntimeStorages and ISTGSystemStorages from a SimpleInjector
 * container built lazily from the "Storage" configuration section. Each resolution first checks
 * test overrides added through MockOverride, then reads the Container property. Under a lock, that
 * property rebuilds the container whenever it is missing or lacks any of the three registrations.
 * Building resolves each implementation type by reflection from the configured assembly string,
 * loading the assembly from disk when it is not already in the AppDomain. When an ancestor folder
 * contains a Common directory, the library is first copied from a build folder under it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using SimpleInjector;
using MIVONEX.Common.Interfaces;
using MIVONEX.Common.Utilities.Configuration;
using MIVONEX.Common.Utilities.Logging;

namespace MIVONEX.Common.Utilities.Injector
{
    public static class StorageInjector
    {
        /// <summary>
        /// Maps an interface type to the instance GetInstance returns for it instead of asking the
        /// container. The dictionary is created on the first MockOverride call.
        /// </summary>
        private static Dictionary<Type, object> _mockOverrides;
        
        /// <summary>
        /// Serializes the checks and rebuilds of _container, so concurrent first calls build only
        /// one container.
        /// </summary>
        private static readonly object Lock = new object();
        private static Container _container;

        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();

        private static Container Container
        {
            get
            {
                lock (Lock)
                {
                    if (_container == null || !validateRegistrations())
                    {
                        try
                        {
                            initContainer();
                        }
                        catch (ReflectionTypeLoadException ex)
                        {
                            // GetTypes failures hide their causes in LoaderExceptions. Each inner
                            // message, plus the fusion log of any missing-file exception, is
                            // gathered into one logged text, and then the original exception is
                            // rethrown.
                            StringBuilder sb = new StringBuilder();
                            foreach (Exception exSub in ex.LoaderExceptions)
                            {
                                sb.AppendLine(exSub.Message);
                                FileNotFoundException exFileNotFound = exSub as FileNotFoundException;
                                if (exFileNotFound != null && !String.IsNullOrEmpty(exFileNotFound.FusionLog))
                                {
                                    sb.AppendLine("Fusion Log:");
                                    sb.AppendLine(exFileNotFound.FusionLog);
                                }
                                sb.AppendLine();
                            }

                            string errorString = sb.ToString();
                            Logger.ErrorException(
                                "Exception while creating the StorageInjector.Container:" + errorString, ex);
                            throw;
                        }
                        catch (Exception ex)
                        {
                            Logger.ErrorException("Exception while creating the StorageInjector.Container.", ex);
                            throw;
                        }
                    }

                    return _container;
                }
            }
        }

        /// <summary>
        /// Overrides take priority over the container and bypass the Container property entirely,
        /// so a test can substitute an instance without any storage configuration present.
        /// </summary>
        public static T GetInstance<T>() where T : class 
        {
            if (_mockOverrides != null && _mockOverrides.ContainsKey(typeof(T)))
            {
                return (T) _mockOverrides[typeof (T)];
            }
            return Container.GetInstance<T>();
        }

        internal static void MockOverride<T>(T instance) where T : class
        {
            if (_mockOverrides == null)
            {
                _mockOverrides = new Dictionary<Type, object>();
            }
            // Dictionary.Add throws ArgumentException if the type already has an override, so
            // ClearMockOverrides has to run before replacing it.
            _mockOverrides.Add(typeof(T), instance);
        }

        internal static void ClearMockOverrides()
        {
            if (_mockOverrides != null)
            {
                _mockOverrides.Clear();
            }
        }

        /// <summary>
        /// Returns true only when the container has registrations for all three storage interfaces;
        /// an empty container yields false.
        /// </summary>
        private static bool validateRegistrations()
        {
            bool storageRegistered = false;
            var registrations = _container.GetCurrentRegistrations();
            if (registrations.Count() > 0)
            {
                storageRegistered = registrations.Any(x => x.ServiceType == typeof(ISTGRuntimeStorages))
                            && registrations.Any(x => x.ServiceType == typeof(ISTGDesigntimeStorages))
                            && registrations.Any(x => x.ServiceType == typeof(ISTGSystemStorages));
            }
            return storageRegistered;
        }

        /// <summary>
        /// Register(Type, Type) uses SimpleInjector's default transient lifestyle on a new
        /// Container, so each GetInstance builds a new storage object. Verify then tries to
        /// construct every registration and throws if any of them cannot be built.
        /// </summary>
        private static void initContainer()
        {
            _container = new Container();
            // The same configured string feeds all three lookups, so one assembly has to provide
            // all three implementations. If an entry type is named, that single type is registered
            // for all three interfaces and must implement each of them.
            _container.Register(typeof(ISTGRuntimeStorages), reflectionStorageType<ISTGRuntimeStorages>());
            _container.Register(typeof(ISTGDesigntimeStorages), reflectionStorageType<ISTGDesigntimeStorages>());
            _container.Register(typeof(ISTGSystemStorages), reflectionStorageType<ISTGSystemStorages>());
            _container.Verify();
        }

        /// <summary>
        /// Reads the StorageType string, which uses the same "EntryType, Library" or "Library" form
        /// that InjectionHelper parses. It picks the type for T in the same way: the single type
        /// whose interfaces include T when no entry type is given, otherwise the named type, looked
        /// up ignoring case and checked for assignability. A missing section or an empty
        /// StorageType throws ConfigurationErrorsException.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Used only on dev system")]
        private static Type reflectionStorageType<T>()
        {
            var storageInjectorConfiguration = ConfigurationManager.GetSection("Storage") as StorageInjectorConfiguration;
            if (storageInjectorConfiguration == null)
            {
                throw new ConfigurationErrorsException("The Storage implementation is not configured.");
            }

            var assemblyName = storageInjectorConfiguration.StorageType;

            if (string.IsNullOrWhiteSpace(assemblyName))
            {
                throw new ConfigurationErrorsException("The Storage implementation is not configured.");
            }

            string libraryName;
            string entryPoint;
            Assembly assembly = GetAssembly(assemblyName, out libraryName, out entryPoint);

            //get type of the first class in the assembly that implements interface T
            Type result = null;
            if (string.IsNullOrWhiteSpace(entryPoint))
            {
                // GetTypes runs once, but impl is a deferred query, so each Count and First call
                // runs the interface filter over the type array again.
                var impl = assembly.GetTypes().Where(t => t.GetInterfaces().Contains(typeof(T)));
                if (impl.Count() == 0)
                {
                    throw new ActivationException(string.Format("The specified assembly ({0}) does not implement the {1} interface.", libraryName, typeof(T)));
                }

                if (impl.Count() > 1)
                {
                    throw new ActivationException(string.Format("The specified assembly ({0}) contains multiple classes that implement the {1} interface but entry class is not specified", libraryName, typeof(T)));
                }

                result = impl.First();
            }
            else
            {
                result = assembly.GetType(entryPoint, false, true);
                if (result == null)
                {
                    throw new ActivationException(string.Format("The specified assembly ({0}) does not contain {1} type.", libraryName, entryPoint));
                }

                if (!typeof(T).IsAssignableFrom(result))
                {
                    throw new ActivationException(string.Format("The type {0} of the specified assembly ({1}) does not implement the {2} interface.", entryPoint, libraryName, typeof(T)));
                }
            }

            if (result == null)
            {
                throw new ActivationException(string.Format("Failed to register Storage type. The specified assembly ({0}) does not contain {1} type.", libraryName, entryPoint));
            }

            return result;
        }

        /// <summary>
        /// Parses the configured string into a library file name and an entry type, for example
        /// "MyLib.Store, MyLib" into MyLib.dll and MyLib.Store. Before touching the disk, it
        /// returns an already loaded assembly whose simple name equals the whole configured string.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Apparently it's just DEV stuff exception handling. I don't agree, but it was like this before (AB).")]
        private static Assembly GetAssembly(string assemblyName, out string libraryName, out string entryPoint)
        {
            Assembly assembly = null;
            assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(x => x.GetName().Name == assemblyName);
            libraryName = string.Empty;
            entryPoint = string.Empty;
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

            if (assembly != null)
            {
                return assembly;
            }

            // The copy step runs before the file lookup, so a freshly copied library is the one
            // that gets found. Any exception from the copy is ignored.
            try
            {
                copyImplementationIfOnDevSystem(libraryName);
            }
            catch (Exception)
            {
                //Skip if dev system
                ;
            }

            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, libraryName);
            if (!File.Exists(path))
            {
                // Unlike InjectionHelper, a file missing from the base directory when
                // RelativeSearchPath is null throws DirectoryNotFoundException rather than
                // FileNotFoundException.
                if (AppDomain.CurrentDomain.RelativeSearchPath == null)
                {
                    throw new DirectoryNotFoundException("Storage injector cannot adapt search path with CurrentDomain.RelativeSearchPath because it is null.");
                }
                
                path = Path.Combine(AppDomain.CurrentDomain.RelativeSearchPath, libraryName);
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException(string.Format("The requested file was not found in:\n{0}\n{1}", AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath), libraryName);
                }
            }

            var fileAssemblyName = AssemblyName.GetAssemblyName(path);
            assembly = AppDomain.CurrentDomain.Load(fileAssemblyName);

            return assembly;
        }

        /// <summary>
        /// Starting at this assembly's folder, walks up to the first directory that has a subfolder
        /// named Common, ignoring case. From there it copies the library from the storage project's
        /// bin folder under Common over the local file. For example, running from X/Svc/bin with
        /// X/Common present copies X/Common/&lt;storage project&gt;/bin/MyLib.dll to
        /// X/Svc/bin/MyLib.dll. Nothing is copied when no ancestor has Common or the source file is
        /// absent.
        /// </summary>
        private static void copyImplementationIfOnDevSystem(string libraryName)
        {
            var currentAssemblyPath = new FileInfo(Assembly.GetExecutingAssembly().Location);
            
            var parentDir = currentAssemblyPath.Directory;
            while (!parentDir.GetDirectories().Any(x => x.Name.Equals("Common", StringComparison.CurrentCultureIgnoreCase)))
            {
                if (parentDir.Parent == null)
                {
                    parentDir = null;
                    break;
                }
                parentDir = parentDir.Parent;
            }

            if (parentDir != null)
            {
                string sourcefile = Path.Combine(parentDir.FullName, "Common", "MIVONEX.Common.EFStorage", "bin", libraryName);
                string destfile = Path.Combine(currentAssemblyPath.Directory.FullName, libraryName);

                if (File.Exists(sourcefile))
                {
                    // overwrite true replaces an existing local copy. Any IOException raised here,
                    // such as for a locked destination, is swallowed by GetAssembly.
                    File.Copy(sourcefile, destfile, true);
                }
            }
        }
    }
}
