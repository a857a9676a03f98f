/*
 * Gives the whole process one shared helper that combines a table of service descriptions with an
 * OEM interface. It uses them to build service names, display names and descriptions for a host
 * that runs a combination of services. The static constructor fills the table once, either from
 * "serviceInfos.json" or from built-in defaults, and every caller shares it through ServiceInfos.
 * The instance methods go through the ServiceType values, pick the ones set in the requested flag
 * combination, and append text from the matching table entries and from the OEM interface. Every
 * selected flag must have a table entry, or the dictionary lookup throws KeyNotFoundException.
 */
using Newtonsoft.Json;
using MIVONEX.OEM;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Text;

namespace MIVONEX.Common.Utilities.Services
{
    public class MIVONEXServiceHelper
    {
        /// <summary>
        /// The file name is relative, so File.Exists and File.ReadAllText resolve it against the
        /// process's current working directory, which may not be the executable's folder.
        /// </summary>
        private const string SERVICE_INFOS_FILENAME = "serviceInfos.json";

        /// <summary>
        /// Created on the first read of Instance. The constructor is protected, so other code gets
        /// the object only through Instance or through a subclass.
        /// </summary>
        private static MIVONEXServiceHelper _instance;

        /// <summary>
        /// Supplies the product-specific service names, display names and REST descriptions used by
        /// the text-building methods. It is set once, in the constructor.
        /// </summary>
        public IGiuliaOEM OEM { get; private set; }

        /// <summary>
        /// Keyed by ServiceType and filled by the static constructor before any member of the class
        /// is used. ServiceInfos returns this same dictionary, so any change a caller makes is seen
        /// by every later lookup.
        /// </summary>
        private static Dictionary<ServiceType, MIVONEXServiceInfo> _serviceInfos;

        public static MIVONEXServiceHelper Instance
        {
            get
            {
                // The null-coalescing assignment creates the helper, and so loads the OEM
                // interface, only on the first read; later reads return the same object.
                return _instance ?? (_instance = new MIVONEXServiceHelper());
            }
        }

        protected MIVONEXServiceHelper()
        {
            OEM = OEMLoader.LoadCustomOEMInterface();
        }

        public static Dictionary<ServiceType, MIVONEXServiceInfo> ServiceInfos { get { return _serviceInfos; } }
         
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Impossible to do in-line initialization of service infos as some logic is required")]
        static MIVONEXServiceHelper()
        {
            // When the JSON file exists it replaces the built-in table completely, with no
            // merging. It must therefore contain an entry for every service type that will later
            // be named.
            if (File.Exists(SERVICE_INFOS_FILENAME))
            {
                _serviceInfos = JsonConvert.DeserializeObject<Dictionary<ServiceType, MIVONEXServiceInfo>>(File.ReadAllText(SERVICE_INFOS_FILENAME));
            }
            else
            {
                initializeServiceInfos();
            }
        }

        private static void initializeServiceInfos()
        {
            // These are the built-in defaults. Entries that set no ServiceDefaultPort keep 0, and
            // entries without ApiAppendix or ServiceDefaultSubpath keep null, as ProcessMonitor
            // and ThinDocument do.
            _serviceInfos = new Dictionary<ServiceType, MIVONEXServiceInfo>()
            {
                {ServiceType.Authentication,
                    new MIVONEXServiceInfo
                    {
                        Name = "Authentication",
                        ShortName = "Auth",
                        Description = "",
                        ServiceSwitch = "-authentication",
                        ServiceSwitchDescription = "Service will host the authentication REST server",
                        ApiAppendix = "api/auth",
						ServiceDefaultPort = 8099,
						ServiceDefaultSubpath = "api/authenticationservice",
						Type = ServiceType.Authentication
                    }
                },
                {ServiceType.WindowsAuthentication,
                    new MIVONEXServiceInfo
                    {
                        Name = "WindowsAuthentication",
                        ShortName = "WinAuth",
                        Description = "",
                        ServiceSwitch = "< cannot be selected >",
                        ServiceSwitchDescription = "Service will host the windows authentication REST server",
                        ApiAppendix = "",
						ServiceDefaultPort = 8100,
						ServiceDefaultSubpath = "api/windowsauthenticationservice",
						Type = ServiceType.WindowsAuthentication
                    }
                },
                {ServiceType.Configuration,
                    new MIVONEXServiceInfo
                    {
                        Name = "Configuration",
                        ShortName = "Config",
                        Description = "",
                        ServiceSwitch = "-configuration",
                        ServiceSwitchDescription = "Service will host the configuration REST server",
                        ApiAppendix = "api/configService",
						ServiceDefaultPort = 8090,
						ServiceDefaultSubpath = "api/configurationservice",
						Type = ServiceType.Configuration
                    }
                },
                {ServiceType.Design,
                    new MIVONEXServiceInfo
                    {
                        Name = "Designer",
                        ShortName = "Design",
                        Description = "",
                        ServiceSwitch = "-design",
                        ServiceSwitchDescription = "Service will host the designer REST server",
                        ApiAppendix = "api/designer",
						Type = ServiceType.Design, 
						ServiceDefaultPort = 8098, 
						ServiceDefaultSubpath = "api/designerservice"
                    }
                },
                {ServiceType.Document,
                    new MIVONEXServiceInfo
                    {
                        Name = "Document",
                        ShortName = "Doc",
                        Description = "",
                        ServiceSwitch = "-document",
                        ServiceSwitchDescription = "Service will host the document REST server",
                        ApiAppendix = "api/documentService",
						ServiceDefaultPort = 8070,
						ServiceDefaultSubpath = "api/documentservice",
						Type = ServiceType.Document
                    }
                },
                {ServiceType.Process,
                    new MIVONEXServiceInfo
                    {
                        Name = "Process",
                        ShortName = "Proc",
                        Description = "",
                        ServiceSwitch = "-process",
                        ServiceSwitchDescription = "Service will host the process REST server",
                        ApiAppendix = "api/processService",
						ServiceDefaultSubpath = "api/processservice",
						ServiceDefaultPort = 8080,
						Type = ServiceType.Process
                    }
                },
                {ServiceType.ProcessMonitor,
                    new MIVONEXServiceInfo
                    {
                        Name = "ProcessMonitor",
                        ShortName = "Proc",
                        Description = "",
                        ServiceSwitch = "-processMonitor",
                        ServiceSwitchDescription = "Service will host the Process Monitor web application",
						Type = ServiceType.ProcessMonitor
                    }
                },
                {ServiceType.SystemMonitorService,
                    new MIVONEXServiceInfo
                    {
                        Name = "SystemMonitor",
                        ShortName = "SysMon",
                        Description = "",
                        ServiceSwitch = "-systemMonitor",
                        ServiceSwitchDescription = "Service will host the system monitor REST server",
						ServiceDefaultPort = 8088,
						ServiceDefaultSubpath = "api/systemmonitorservice",
                        ApiAppendix = "api/systemmonitor",
						Type = ServiceType.SystemMonitorService
                    }
                },
                {ServiceType.ThinDocument,
                    new MIVONEXServiceInfo
                    {
                        Name = "ThinDocument",
                        ShortName = "TDoc",
                        Description = "",
                        ServiceSwitch = "",
                        ServiceSwitchDescription = "",
						Type = ServiceType.ThinDocument
                    }
                },
                {ServiceType.ActivityLauncher,
                    new MIVONEXServiceInfo
                    {
                        Name = "ActivityLauncher",
                        ShortName = "",
                        Description = "",
                        ServiceSwitch = "",
                        ServiceSwitchDescription = "",
						ServiceDefaultPort = 9000,
                        ApiAppendix = "api/activityLauncher",
						ServiceDefaultSubpath = "api/activitylauncherservice",
						Type = ServiceType.ActivityLauncher
                    }
                },

            };
        }

        /// <summary>
        /// Appends " (", then the name of each flag set in runServiceType followed by ";", then
        /// drops the last ";" and closes with ")". With Authentication and Configuration set this
        /// gives " (Authentication;Configuration)", or " (Auth;Config)" with short names. A value
        /// that is not greater than zero appends nothing.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public void GetServiceName(ServiceType runServiceType, StringBuilder sb, bool useShortNames = false)
        {
            if (sb == null)
            {
                throw new ArgumentNullException("sb");
            }

            if (runServiceType > 0)
            {
                sb.Append(" (");
                // Enum.GetValues returns the values sorted by number, so names appear in that
                // order however the flags were combined. None is left out explicitly so it is
                // never listed.
                foreach (ServiceType serviceType in Enum.GetValues(typeof(ServiceType)))
                {
                    if (serviceType != ServiceType.None && runServiceType.HasFlag(serviceType))
                    {
                        var info = ServiceInfos[serviceType];
                        sb.Append(useShortNames ? string.Format("{0};", info.ShortName) : string.Format("{0};", info.Name));
                    }
                }

                // Removes the separator after the last name. When no flag matched, nothing was
                // appended, so the result ends in " ()".
                if (sb.ToString().EndsWith(";"))
                {
                    sb.Length -= 1;
                }

                sb.Append(")");
            }
        }

        /// <summary>
        /// Starts from the OEM name for the host type and appends the long service names. If the
        /// whole string is longer than 80 characters, it is rebuilt from the start with short
        /// names, and that version is returned even if it is still longer than 80.
        /// </summary>
        public string GetServiceName(ServiceHostType hostType, ServiceType services)
        {
            var sb = new StringBuilder(OEM.GetServiceName(hostType));
            GetServiceName(services, sb);

            if (sb.ToString().Length > 80)
            {
                sb = new StringBuilder(OEM.GetServiceName(hostType));
                GetServiceName(services, sb, true);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Works like GetServiceName, but each entry reads "{Name} Service", giving for example "
        /// (Process Service;Document Service)" after the OEM display name. There is no length limit
        /// and no short-name fallback.
        /// </summary>
        public string GetServiceDisplayName(ServiceHostType hostType, ServiceType runServiceType)
        {
            var sb = new StringBuilder(OEM.GetServiceDisplayName(hostType));
            if (runServiceType > 0)
            {
                sb.Append(" (");
                foreach (ServiceType serviceType in Enum.GetValues(typeof(ServiceType)))
                {
                    if (serviceType != ServiceType.None && runServiceType.HasFlag(serviceType))
                    {
                        var info = ServiceInfos[serviceType];
                        sb.AppendFormat("{0} Service;", info.Name);
                    }
                }

                if (sb.ToString().EndsWith(";"))
                {
                    sb.Length -= 1;
                }

                sb.Append(")");

            }
            return sb.ToString();
        }

        /// <summary>
        /// Produces a header line followed by one line per selected service: "{Name} Service: "
        /// plus the OEM's REST description for that type. With no service selected only "Hosted
        /// REST Services:" is returned, with no line break.
        /// </summary>
        public string GetServiceDescription(ServiceType runServiceType)
        {
            var sb = new StringBuilder("Hosted REST Services:");
            if (runServiceType > 0)
            {
                sb.AppendLine();
                foreach (ServiceType serviceType in Enum.GetValues(typeof(ServiceType)))
                {
                    if (serviceType != ServiceType.None && runServiceType.HasFlag(serviceType))
                    {
                        var info = ServiceInfos[serviceType];
                        sb.AppendFormat("{0} Service: ", info.Name);
                        sb.AppendLine(OEM.GetRESTServiceDescription(serviceType));
                    }
                }
            }
            return sb.ToString();
        }

        public static string GetAssemblyInformation()
        {
            var sb = new StringBuilder();
            var versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            sb.AppendLine(versionInfo.LegalCopyright);
            sb.AppendFormat("Version: {0}", versionInfo.ProductVersion);

            return sb.ToString();
        }
    }
}
