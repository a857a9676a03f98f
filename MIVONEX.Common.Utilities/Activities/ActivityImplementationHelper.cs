/*
 * Loads activity implementations from their deployed assemblies by reflection, and extracts their
 * configuration or event stream definitions. Most static entry points first resolve the activity's
 * deployment folder and start a child AppDomain that probes it. They then create a proxy of this
 * class inside that domain with CreateInstanceAndUnwrap and call an instance method, so the
 * activity assembly is loaded there rather than in the caller's domain. The instance methods share
 * BinPath to find assemblies and go through LoadActivityImplementation, which parses a 'Type,
 * Library' name, loads the library and instantiates the type. Results come back as strings, byte
 * arrays or copied streams before the child domain is unloaded.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

using Newtonsoft.Json;

using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Activities;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Utilities.Exceptions;

namespace MIVONEX.Common.Utilities.Activities
{
    using Cache;

    /// <summary>
    /// Activity implementation helper class
    /// </summary>
    public sealed class ActivityImplementationHelper : MarshalByRefObject
    {
        /// <summary>
        /// Set only by the two-argument constructor. GetActivityHelper passes null, and helpers
        /// created in a child domain use the default constructor, so there it stays null.
        /// </summary>
        private IList<IActivityDefinition> _hostedActivities;
        /// <summary>
        /// default constructor
        /// </summary>
        public ActivityImplementationHelper()
        { }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="hostedActivities"></param>
        /// <param name="privateBinPath"></param>
        public ActivityImplementationHelper(IList<IActivityDefinition> hostedActivities, string privateBinPath = null)
        {
            _hostedActivities = hostedActivities;
            // A null or empty BinPath makes LoadAssembly look directly in the application base
            // directory.
            BinPath = privateBinPath;
        }

        /// <summary>
        /// determines bin path for the activity implementation
        /// </summary>
        public string BinPath { get; set; }

        /// <summary>
        /// returns the built in list of hosted activities.
        /// </summary>
        public IList<IActivityDefinition> HostedActivities
        {
            get { return _hostedActivities; }
        }

        /// <summary>
        /// Gets an activity helper by activityInfo
        /// </summary>
        /// <param name="activityInfo"></param>
        /// <returns></returns>
        public static ActivityImplementationHelper GetActivityHelper(DtoActivityInfo activityInfo)
        {
            if (activityInfo == null) throw new ArgumentNullException("activityInfo");



            // Resolves this activity's deployment folder under the current base directory. The
            // returned helper carries only that bin path and no hosted activities.
            string path = ActivityPackageDeploymentLayoutConventions.GetDeployedActivityFullPath(AppDomain.CurrentDomain.BaseDirectory, activityInfo);
            return new ActivityImplementationHelper(null, path);
        }

        /// <summary>
        /// initializes the activity implementation using a cache if possible
        /// </summary>
        /// <param name="activityImplementationName"></param>
        /// <param name="activityInstance"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public T LoadActivityImplementation<T>(string activityImplementationName, DtoActivityInstanceInfo activityInstance = null) where T : ISTGActivity
        {
            Type actType = typeof(T);
            T activityImplementation = default(T);

            // The cache is keyed by activity instance ID and consulted only when an instance is
            // given. Calls without one, as from getInitializedActivityInstance, always create a
            // fresh object.
            if (activityInstance != null)
            {
                //get from cache if possible
                activityImplementation = (T)CachedData.GetActivityImplementation(activityInstance.ActivityInstanceID);
            }

            // A cache miss, or no instance at all, leaves the default null and falls through to
            // reflection loading.
            if (activityImplementation == null)
            {

                // Throws ActivityInitializationException itself for a missing name, a library that
                // can't be found or loaded, or no matching type.
                var activityType = getActivityType(activityImplementationName, actType);

                // Each listed failure of Activator.CreateInstance is rethrown as
                // ActivityInitializationException with the original as inner exception. Examples
                // are a missing parameterless constructor (a MemberAccessException subtype) or an
                // exception thrown inside the constructor (TargetInvocationException).
                try
                {
                    // Creates an instance of the the implementing type using the default constructor.
                    activityImplementation = (T)Activator.CreateInstance(activityType);
                }
                catch (ArgumentException ex)
                {
                    throw new ActivityInitializationException(ex.Message, ex);
                }
                catch (NotSupportedException ex)
                {
                    throw new ActivityInitializationException(ex.Message, ex);
                }
                catch (TargetInvocationException ex)
                {
                    throw new ActivityInitializationException(ex.Message, ex);
                }
                catch (MemberAccessException ex)
                {
                    throw new ActivityInitializationException(ex.Message, ex);
                }
                catch (TypeLoadException ex)
                {
                    throw new ActivityInitializationException(ex.Message, ex);
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    throw new ActivityInitializationException(ex.Message, ex);
                }
                catch (System.Runtime.InteropServices.InvalidComObjectException ex)
                {
                    throw new ActivityInitializationException(ex.Message, ex);
                }

                // Only a newly created implementation is stored, so later calls with the same
                // instance ID can reuse it instead of loading again.
                if (activityInstance != null)
                {
                    CachedData.SetActivityImplementation(activityInstance.ActivityInstanceID, activityImplementation);
                }
            }

            return activityImplementation;
        }

        private Assembly LoadAssembly(string libraryName)
        {
            // Path.Combine joins base directory, optional BinPath and file name: base 'C:\app\',
            // BinPath 'act\1' and 'MyLib.dll' give 'C:\app\act\1\MyLib.dll', while a rooted
            // BinPath replaces the base directory. GetAssemblyName reads only the file's identity
            // and can throw FileNotFoundException or BadImageFormatException, which
            // getActivityType translates.
            AssemblyName asmName = AssemblyName.GetAssemblyName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                                                             !string.IsNullOrEmpty(BinPath)
                                                                                 ? BinPath
                                                                                 : string.Empty, libraryName));
            // The assembly goes into whichever domain runs this method; when reached through a
            // child-domain proxy it stays there and is released with AppDomain.Unload.
            return AppDomain.CurrentDomain.Load(asmName);
        }

        /// <summary>
        /// Parses the implementation name into entry point and library, loads the library via
        /// LoadAssembly and hands off to loadActivityType. File-level load failures become
        /// ActivityInitializationException with context about where the file was sought.
        /// </summary>
        private Type getActivityType(string activityImplementationName, Type activityType)
        {
            // A null or empty name fails before any file access.
            if (string.IsNullOrEmpty(activityImplementationName))
            {
                throw new ActivityInitializationException("activity library not defined");
            }

            Assembly assembly = null;
            string libraryName = string.Empty;
            string entryPoint = string.Empty;

            try
            {
                // The name has the form 'EntryType, Library': 'My.Ns.Act, MyLib' gives entry point
                // 'My.Ns.Act' and library 'MyLib', and any further comma-separated parts are
                // ignored.
                string[] subLibParts = activityImplementationName.Split(",".ToCharArray(),
                                                                        StringSplitOptions.RemoveEmptyEntries);
                if (subLibParts.Length > 1)
                {
                    entryPoint = subLibParts[0].Trim();
                    libraryName = subLibParts[1].Trim();
                }
                else
                {
                    // Without a comma the whole trimmed name is the library, and loadActivityType
                    // must find the implementing type by scanning.
                    entryPoint = string.Empty;
                    libraryName = activityImplementationName.Trim();
                }

                // Adds the extension only when missing, compared case-insensitively: 'MyLib'
                // becomes 'MyLib.dll', while 'MyLib.DLL' stays as is.
                if (!libraryName.EndsWith(".dll", StringComparison.InvariantCultureIgnoreCase))
                {
                    libraryName = string.Format("{0}.dll", libraryName);
                }

                assembly = LoadAssembly(libraryName);

            }
            catch (FileNotFoundException ex)
            {
                // The message lists the base directory, the domain's relative search path and the
                // BinPath-relative file name, to show where the file was looked for.
                throw new ActivityInitializationException(string.Format("The specified assembly ({0}) was not found;\nBase: {1}\nProbePath: {2}\nAssemblyName: {3} ", activityImplementationName, AppDomain.CurrentDomain.BaseDirectory, AppDomain.CurrentDomain.RelativeSearchPath, Path.Combine(!string.IsNullOrEmpty(BinPath) ? BinPath : string.Empty, libraryName)),
                                                          ex);
            }
            catch (FileLoadException ex)
            {
                throw new ActivityInitializationException(
                    string.Format("The specified assembly ({0}) can not be loaded.", activityImplementationName), ex);
            }
            catch (BadImageFormatException ex)
            {
                throw new ActivityInitializationException(
                    string.Format("The specified assembly ({0}) is not a valid assembly.", activityImplementationName), ex);
            }

            if (assembly == null)
            {
                throw new ActivityInitializationException(
                    string.Format("The specified assembly ({0}) can not be loaded.", activityImplementationName));
            }

            // The library name passed on already carries the .dll extension and is used there only
            // in error messages.
            return loadActivityType(assembly, libraryName, entryPoint, activityType);
        }

        /// <summary>
        /// loads the activity type from an assembly
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="libraryName"></param>
        /// <param name="entryPoint"></param>
        /// <param name="activityType"></param>
        /// <returns></returns>
        private static Type loadActivityType(Assembly assembly, string libraryName, string entryPoint, Type activityType)
        {
            Type implementationType = null;
            // An entry point that trims to nothing also takes the scanning branch; for example '
            // , MyLib' gives an empty entry point.
            if(string.IsNullOrWhiteSpace(entryPoint))
            {
                // Matches only types that list T itself among their interfaces. Exactly one such
                // type must exist; with none or several, the caller has to name the entry type.
                IEnumerable<Type> matchingActivityTypes =
                    assembly.GetTypes().Where(t => t.GetInterfaces().Contains(activityType));

                if (matchingActivityTypes.Count() == 0)
                {
                    throw new ActivityInitializationException(
                        string.Format(
                            "The specified assembly ({0}) does not implement the ISTGUnattendedActivity interface.",
                            libraryName));
                }
                if(matchingActivityTypes.Count() >1)
                {
                    throw new ActivityInitializationException(
                        string.Format("The specified assembly ({0}) contains multiple classes that implements the ISTGUnattendedActivity interface but entry class is not specified",
                                      libraryName));
                }

                implementationType = matchingActivityTypes.First();
            }
            else
            {
                // Looks up the full type name including namespace, ignoring case and returning
                // null instead of throwing; a bare class name won't match.
                implementationType = assembly.GetType(entryPoint, false, true);

                if (implementationType == null)
                {
                    throw new ActivityInitializationException(string.Format("The specified assembly ({0}) does not contain {1} type.",libraryName, entryPoint));
                }

                // Unlike the scan, this accepts any type assignable to T, including ones that get
                // the interface from a base class.
                if (!activityType.IsAssignableFrom(implementationType))
                {
                    throw new ActivityInitializationException(
                        string.Format("The type {0} of the specified assembly ({1}) does not implement the ISTGUnattendedActivity interface.",entryPoint, libraryName));
                }
            }
            return implementationType;
        }
        /// <summary>
        /// Initialize the activity settings
        /// </summary>
        /// <param name="activityImplementation"></param>
        /// <param name="activityInstanceConfig"></param>
        /// <exception cref="ActivityInitializationException">Once done handling this exception, do remember to delete the workflow temp files at a later time </exception>
        [Obsolete("Use the extension method in MIVONEXActivityExtensions. Its internal though, but third party stuff shouldn't be using this method anyhow!!")]
        public static void InitializeActivitySettings(ISTGActivity activityImplementation, DtoActivityInstanceConfiguration activityInstanceConfig)
        {
            if (activityImplementation == null) throw new ArgumentNullException("activityImplementation");

            // The configuration bytes are wrapped in a stream that the finally block closes, so
            // Initialize must finish reading it before it returns.
            MemoryStream configuration = null;
            try
            {
                // Without instance configuration, ActivityInfo is left unchanged and Initialize
                // still runs, receiving a null stream.
                if (activityInstanceConfig != null)
                {
                    activityImplementation.ActivityInfo = activityInstanceConfig.ActivityInstance;
                    activityImplementation.ActivityInfo.Process = activityInstanceConfig.ActivityInstance.Process;
                    if (activityInstanceConfig.Configuration != null)
                        configuration = new MemoryStream(activityInstanceConfig.Configuration);
                }

                //initialize
                activityImplementation.Initialize(configuration);

                if (activityInstanceConfig != null)
                {
                    // Variable overrides are applied after Initialize, so they replace values
                    // loaded from the configuration stream. Activities that are not
                    // ITypedActivityConfiguration<object> get no overrides and no error.
                    if (activityInstanceConfig.VariableValues != null &&
                        activityInstanceConfig.VariableValues.Count > 0)
                    {
                        var typedConfig = activityImplementation as ITypedActivityConfiguration<object>;
                        if (typedConfig != null)
                        {
                            foreach (var variableValue in activityInstanceConfig.VariableValues)
                            {
                                DtoBasePropertySetter.FindPropertyAndSetValue(
                                    typedConfig.ActivityConfiguration as IDtoBase, variableValue.Key,
                                    variableValue.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try, including ones from Initialize, surfaces as
                // ActivityInitializationException with the cause as inner exception. The
                // ArgumentNullException above is thrown before the try and is not wrapped.
                throw new ActivityInitializationException("Failed to initialize the activity", ex);
            }
            finally
            {
                if (configuration != null)
                    configuration.Close();
            }
        }

        /// <summary>
        /// Private implementation to load EDA stream defnition without appdomain stuff
        /// </summary>
        /// <param name="activityInstance"></param>
        /// <returns></returns>
        private Stream LoadEDAStreamDescription(DtoDesignerActivity activityInstance, DtoActivityInstanceConfiguration configItem)
        {
            if (activityInstance == null) throw new ArgumentNullException("activityInstance");

            // Only EventDrivenInitializer and EventDrivenResponder activities have a stream
            // definition; any other execution type is rejected.
            if (activityInstance.ExecutionType != DtoActivityExecutionType.EventDrivenInitializer && activityInstance.ExecutionType != DtoActivityExecutionType.EventDrivenResponder)
            {
                throw new ArgumentException(String.Format("The provided activity instance {0} of type {1} is not Event driven activity", activityInstance.Name, activityInstance.ExecutionType));
            }

            // A null entry point, or one equal to 'PH' in any casing, yields null instead of a
            // stream.
            if (activityInstance.ActivityEntryPoint == null || activityInstance.ActivityEntryPoint.Equals("PH", StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            // The definition is copied into a memory stream so the activity and its own stream can
            // be disposed before returning.
            var memoryStram = new MemoryStream();
            try
            {
                using (var act = getInitializedActivityInstance<ISTGEventDrivenActivity>(activityInstance, configItem))
                {
                    using (var eda = act.GenerateStreamDefinition())
                    {
                        if (eda != null)
                        {
                            // Seekable streams are rewound so the copy starts at the beginning
                            // wherever the activity left the position; non-seekable ones are
                            // copied from their current position. A null stream from the activity
                            // leaves an empty result at position 0.
                            if (eda.CanSeek)
                                eda.Position = 0;
                            eda.CopyTo(memoryStram);
                            memoryStram.Position = 0;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Releases the partial copy before rethrowing; on success the caller owns the
                // returned stream.
                memoryStram?.Dispose();
                throw;
            }
            return memoryStram;
        }

        /// <summary>
        /// Loads the stream description of the event driven activity in separate domain
        /// The loaded assembly from this domain stays in that domain
        /// </summary>
        /// <param name="activityInstance"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static Stream LoadEDAStreamDefinition<T>(DtoDesignerActivity activityInstance, DtoActivityInstanceConfiguration configItem = null) where T : ISTGEventDrivenActivity
        {
            if (activityInstance == null) throw new ArgumentNullException("activityInstance");

            // Created in this domain before the child exists. Stream derives from
            // MarshalByRefObject, so the child's stream arrives as a proxy that would stop working
            // once that domain is unloaded.
            var memoryStram = new MemoryStream();
            try
            {
                var activityBinPath = GetActivityBinPath(activityInstance);
                var newDomain = createNewAppDomain(activityBinPath);

                var assmName = typeof(ActivityImplementationHelper).Assembly.FullName;
                var thisType = typeof(ActivityImplementationHelper).FullName;

                //create a new activity implementation helper on a separate domain
                ActivityImplementationHelper helper = (ActivityImplementationHelper)newDomain.CreateInstanceAndUnwrap(assmName, thisType);
                // Set through the proxy, so the value lands on the child-domain instance, whose
                // default constructor left it null.
                helper.BinPath = activityBinPath; //assign the same bin path as parent
                // Executes inside the child domain; the private method is callable on the proxy
                // because the call is made from within the same class.
                var returnValue = helper.LoadEDAStreamDescription(activityInstance, configItem);
                // A null result leaves the memory stream empty, so callers get a zero-length
                // stream rather than null.
                returnValue?.CopyTo(memoryStram);
                memoryStram.Position = 0;
                // Unloading releases the activity assembly loaded in the child; it happens only
                // after the data has been copied across.
                AppDomain.Unload(newDomain);
            }
            catch
            {
                memoryStram?.Dispose();
                throw;
            }
            return memoryStram;
        }

        /// <summary>
        /// Loads the activity configuration in separate domain
        /// Assembly loaded in this method stays in that domain
        /// </summary>
        /// <param name="activityInstance"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static string LoadActivityConfig<T>(DtoDesignerActivity activityInstance, DtoActivityInstanceConfiguration configItem = null) where T : ISTGActivity
        {
            if (activityInstance == null) throw new ArgumentNullException("activityInstance");
            // Same null or 'PH' entry point rule as LoadEDAStreamDescription, checked before any
            // domain is created.
            if (activityInstance.ActivityEntryPoint == null || activityInstance.ActivityEntryPoint.Equals("PH", StringComparison.InvariantCultureIgnoreCase)) return null;

            var activityBinPath = GetActivityBinPath(activityInstance);
            var newDomain = createNewAppDomain(activityBinPath);

            string configuration;
            var assmName = typeof (ActivityImplementationHelper).Assembly.FullName;
            var thisType = typeof (ActivityImplementationHelper).FullName;

            //create a new activity implementation helper on a separate domain
            ActivityImplementationHelper helper =
                (ActivityImplementationHelper) newDomain.CreateInstanceAndUnwrap(assmName, thisType);
            helper.BinPath = activityBinPath; //assign the same bin path as parent
            // The configuration comes back as JSON text, which crosses the domain boundary by
            // value.
            configuration = helper.GetActivityConfiguration<T>(activityInstance, configItem);
            AppDomain.Unload(newDomain);
            return configuration;
        }

        /// <summary>
        /// Loads the activity configuration in separate domain
        /// Assembly loaded in this method stays in that domain
        /// </summary>
        /// <param name="activityInstance"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static byte[] LoadActivityConfig<T>(DtoDesignerActivity activityInstance, SerializableDictionary<string,string> variables, DtoActivityInstanceConfiguration configItem) where T : ISTGActivity
        {
            if (activityInstance == null) throw new ArgumentNullException("activityInstance");
            // Same early null return as the JSON overload, before any domain is created.
            if (activityInstance.ActivityEntryPoint == null || activityInstance.ActivityEntryPoint.Equals("PH", StringComparison.InvariantCultureIgnoreCase)) return null;

            var activityBinPath = GetActivityBinPath(activityInstance);
            var newDomain = createNewAppDomain(activityBinPath);

            byte[] configuration;
            var assmName = typeof(ActivityImplementationHelper).Assembly.FullName;
            var thisType = typeof(ActivityImplementationHelper).FullName;

            //create a new activity implementation helper on a separate domain
            ActivityImplementationHelper helper =
                (ActivityImplementationHelper)newDomain.CreateInstanceAndUnwrap(assmName, thisType);
            helper.BinPath = activityBinPath; //assign the same bin path as parent
                // The child applies the variable overrides and returns the XML-serialized
                // configuration as a byte array copied into this domain.
                configuration = helper.GetActivityConfiguration<T>(activityInstance, variables, configItem);
            AppDomain.Unload(newDomain);
            return configuration;
        }

        /// <summary>
        /// creates a new app domain
        /// </summary>
        /// <param name="binPath"></param>
        /// <returns></returns>
        private static AppDomain createNewAppDomain(string binPath)
        {
            // The child mirrors this domain's base directory, configuration file, trust and
            // evidence, and only adds the activity folder as a private probing path.
            var appDomainSetup = new AppDomainSetup();
            appDomainSetup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            appDomainSetup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            appDomainSetup.ApplicationTrust = AppDomain.CurrentDomain.ApplicationTrust;
            // The runtime probes PrivateBinPath only for directories beneath ApplicationBase.
            appDomainSetup.PrivateBinPath = binPath;

            // A new GUID as name keeps child domains created at the same time distinct.
            var newDomain = AppDomain.CreateDomain(Guid.NewGuid().ToString(), AppDomain.CurrentDomain.Evidence, appDomainSetup);
            newDomain.InitializeLifetimeService();
            return newDomain;
        }

        /// <summary>
        /// Builds the lookup data from the activity's type GUID, name and version and uses the same
        /// layout convention as GetActivityHelper. Matching activity data therefore resolves to the
        /// same folder in both.
        /// </summary>
        private static string GetActivityBinPath(DtoDesignerActivity activity)
        {
            return ActivityPackageDeploymentLayoutConventions.GetDeployedActivityFullPath(AppDomain.CurrentDomain.BaseDirectory, new DtoActivityInfo()
            {
                ActivityTypeGuid = activity.ActivityTypeGuid,
                ActivityName = activity.Name,
                ActivityVersion = activity.Version,
            });
        }


        /// <summary>
        /// serializes the configuration to XML
        /// </summary>
        /// <param name="activityInstance"></param>
        /// <param name="configItem"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public static byte[] ConvertActivityConfig<T>(DtoDesignerActivity activityInstance, DtoActivityConfiguration configItem) where T : ISTGActivity
        {
            if (activityInstance == null) throw new ArgumentNullException("activityInstance");
            if (configItem == null) throw new ArgumentNullException("configItem");
            // A missing configuration returns null before any domain is created.
            if (configItem.Configuration == null) return null;

            var activityBinPath = GetActivityBinPath(activityInstance);
            var newDomain = createNewAppDomain(activityBinPath);

            var assmName = typeof(ActivityImplementationHelper).Assembly.FullName;
            var thisType = typeof(ActivityImplementationHelper).FullName;

            //create a new activity implementation helper on a separate domain
            ActivityImplementationHelper helper =
                (ActivityImplementationHelper)newDomain.CreateInstanceAndUnwrap(assmName, thisType);
            helper.BinPath = activityBinPath; //assign the same bin path as parent
            // A JObject is already JSON, so its text is used directly; any other object is
            // serialized with the shared default settings.
            var configJson = configItem.Configuration.GetType() == typeof(Newtonsoft.Json.Linq.JObject) ?
                configItem.Configuration.ToString() :
                JsonConvert.SerializeObject(configItem.Configuration, JsonHelper.GetDefaultJSONSerializerSetting());

            // The child deserializes the JSON into the activity's own configuration type, which
            // only that domain has loaded, and returns XML bytes.
            var configuration = helper.GetActivityConfigurationXML<T>(activityInstance, configJson);
            AppDomain.Unload(newDomain);
            return configuration;
        }

        /// <summary>
        /// Gets the activity configuration in JSON format
        /// Assembly loaded in this method stays in that domain
        /// </summary>
        /// <param name="activityInstance"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public string GetActivityConfiguration<T>(DtoDesignerActivity activityInstance, DtoActivityInstanceConfiguration configItem = null) where T : ISTGActivity
        {
            // Loads a fresh, uncached instance and applies configItem only when one is given.
            var actInstance = getInitializedActivityInstance<T>(activityInstance, configItem);
            var confObject = getConfigurationObject(actInstance);
            // Uses Json.NET defaults rather than JsonHelper settings; an activity without typed
            // configuration serializes as the text 'null'.
            return JsonConvert.SerializeObject(confObject);
        }

        /// <summary>
        /// Gets the configuration of the activity in the form of byte array.
        /// Replaces configuration variablas using the dictionary
        /// </summary>
        /// <param name="activityInstance"></param>
        /// <param name="variables"></param>
        /// <param name="configItem"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public byte[] GetActivityConfiguration<T>(DtoDesignerActivity activityInstance, SerializableDictionary<string, string> variables, DtoActivityInstanceConfiguration configItem = null) where T : ISTGActivity
        {
            // Checked first so nothing is loaded when variables are missing.
            if (variables == null) throw new ArgumentNullException("variables");

            // The activity must expose a typed configuration; otherwise the as-cast yields null
            // and an InvalidOperationException follows.
            var activity = getInitializedActivityInstance<T>(activityInstance, configItem) as ITypedActivityConfiguration<object>;
            if(activity == null)
            {
                throw new InvalidOperationException("Error during GetActivityConfiguration - activity instance was not initialized");
            }

            // set the selected variables before returning the configuration
            foreach (var variableValue in variables)
            {
                // Each key names a configuration property; the overrides run after
                // InitializeSettings, so they replace loaded values.
                DtoBasePropertySetter.FindPropertyAndSetValue(activity.ActivityConfiguration as IDtoBase, variableValue.Key, variableValue.Value);
            }

            // Serializes by the configuration's runtime type, so ActivityConfiguration must be
            // non-null at this point.
            var serializer = new XmlSerializer(activity.ActivityConfiguration.GetType());

            byte[] configuration = null;
            using (MemoryStream outStream = new MemoryStream())
            {
                serializer.Serialize(outStream, activity.ActivityConfiguration);
                configuration = outStream.ToArray();
            }
            return configuration;
        }

        /// <summary>
        /// loads activity instance and initializes it's configuration and user overriden variable values
        /// </summary>
        /// <param name="activityInstance"></param>
        /// <param name="configItem"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        private T getInitializedActivityInstance<T>(DtoDesignerActivity activityInstance, DtoActivityInstanceConfiguration configItem) where T : ISTGActivity
        {
            //load the activity implementation
            var actInstance = this.LoadActivityImplementation<T>(activityInstance.ActivityEntryPoint);

            // Without configItem, the activity is returned without InitializeSettings being
            // called.
            if (configItem != null)
            {
                actInstance.InitializeSettings(configItem);
            }

            return actInstance;
        }

        /// <summary>
        /// Gets the activity configuration in XML format
        /// Assembly loaded in this method stays in that domain
        /// </summary>
        /// <param name="activityInstance"></param>
        /// <param name="config"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        [SuppressMessage ("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter")]
        public byte[] GetActivityConfigurationXML<T>(DtoDesignerActivity activityInstance, string configJson) where T : ISTGActivity
        {
            if (activityInstance == null) throw new ArgumentNullException("activityInstance");
            byte[] configuration = null;
            //load the activity implementation
            var typedConfig = this.LoadActivityImplementation<T>(activityInstance.ActivityEntryPoint) as ITypedActivityConfiguration<object>;

            // The fresh instance's ActivityConfiguration supplies the target type for
            // deserialization. The activity must therefore be a typed configuration whose default
            // configuration is non-null.
            var confObject = JsonConvert.DeserializeObject(configJson, typedConfig.ActivityConfiguration.GetType(), JsonHelper.GetDefaultJSONSerializerSetting());
            // JSON that deserializes to null, such as the text 'null', returns null instead of
            // XML.
            if (confObject != null)
            {
                XmlSerializer serializer = new XmlSerializer(confObject.GetType());

                using (MemoryStream outStream = new MemoryStream())
                {
                    serializer.Serialize(outStream, confObject);
                    configuration = outStream.ToArray();
                }
            }
            return configuration;
        }

        /// <summary>
        /// Returns the typed configuration object, or null when the activity doesn't implement
        /// ITypedActivityConfiguration&lt;object&gt;.
        /// </summary>
        private static object getConfigurationObject(ISTGActivity activityImplementation)
        {

            object configObject = null;
            //get sipmple configuration
            ITypedActivityConfiguration<object> typedConfig = activityImplementation as ITypedActivityConfiguration<object>;
            if (typedConfig != null)
            {
                configObject = typedConfig.ActivityConfiguration;
            }

            return configObject;
        }
    }
}
