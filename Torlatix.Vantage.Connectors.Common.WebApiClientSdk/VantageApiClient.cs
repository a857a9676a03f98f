/*
 * Wraps the Vantage runtime API behind a shared client. Login discovers service endpoints and
 * creates the configuration, event-driven and process service clients. It then tests the
 * connection and caches activity info, and many later calls refuse to run until it has succeeded
 * (EnsureLogin). A work item is created by zipping a document and sending it to its process's
 * initializer activity. A result is read by locking the responder's pending notification,
 * unzipping the stream, deserializing metadata.json and patching field types from the process's
 * document definitions. The blocking wrappers run the async methods on the thread pool and rethrow
 * the first inner failure's message as VantageApiClientExceptions.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure.Logging;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model;
using Newtonsoft.Json;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using DtoTableDefinition = MIVONEX.Common.DTO.Document.DtoTableDefinition;
using MIVONEX.Common.DTO.EventDriven;
using MIVONEX.Common.DTO.WIUpdate;
using MIVONEX.RT.API;
using MIVONEX.RT.API.Interfaces;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.ActivitySettings;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Properties;
using Newtonsoft.Json.Bson;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Model.WorkItemNotificationInfo;
using Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure;


namespace Torlatix.Vantage.Connectors.Common.WebApiClientSdk
{
    public class VantageApiClient
    {
        /// <summary>
        /// Holds the shared instance; it is created on the first GetInstance call, not in the
        /// static constructor.
        /// </summary>
        private static Lazy<VantageApiClient> _lazy;
        /// <summary>
        /// Keyed by ActivityInstanceID and filled by CacheProcessActivitiesInfo during Login.
        /// Within this class entries are only added, and the first instance seen for an ID wins.
        /// The whole dictionary is handed to each WorkItemNotificationInfo.
        /// </summary>
        Dictionary<int, ActivityInfo> _activitiesCache = new Dictionary<int, ActivityInfo>();
        /// <summary>
        /// Starts as a NoneLog so the property is non-null by default; GetWorkItemAsync writes to
        /// its own optional logger argument instead.
        /// </summary>
        public ILog Log { get; set; } = new NoneLog();

        static VantageApiClient()
        {
        }

        /// <summary>
        /// Returns a single instance of the VantageApiClient class.
        /// </summary>
        public static VantageApiClient GetInstance()
        {
            // The Lazy is made on first call, and its Value builds the client once and then keeps
            // returning the same one.
            if (_lazy == null) _lazy = new Lazy<VantageApiClient>(() => new VantageApiClient());
            return _lazy.Value;
        }


        /// <summary>
        /// Login sets these three service clients and resets them to null on failure. _config
        /// serves process and activity-instance loading, _eda the event-driven calls, and _process
        /// the work item data.
        /// </summary>
        private ISTGEventDriven _eda;
        private ISTGProcess _process;
        private ISTGConfiguration _config;

        /// <summary>
        /// Becomes true only through Login, after TestConnection succeeds. A later failure during
        /// activity caching sends Login to its outer catch, which sets it back to false.
        /// </summary>
        public bool IsLoggedIn { get; private set; }
        public ISTGEventDriven EDA => _eda;
        public ISTGProcess Process => _process;

        public Dictionary<int, ActivityInfo> ActivitiesCache => _activitiesCache;

        /// <summary>
        /// Returns true on success and never returns false: any failure clears the services, sets
        /// IsLoggedIn to false and throws. SDK exceptions, such as the SSL message, propagate
        /// unchanged. Every other exception is replaced by a generic message naming the URL and
        /// user, and the original is dropped.
        /// </summary>
        public bool Login(string url, NetworkCredential credential)
        {
            try
            {
                ServiceEndpoints endpoints = null;
                // The monitor is hooked in before any network call so that the catch below can
                // check IsSslError and report ErrorMessage. The finally unhooks it whether or not
                // login succeeds.
                var monitor = SslCertificateMonitor.HookIn();
                try
                {
                    // Discovery is async but is run on the thread pool and waited on, so Login
                    // blocks and a discovery failure arrives wrapped in an AggregateException.
                    Task.Run(async () => endpoints = await new ServiceDiscovery().GetServiceEndpointsAsync(url)).Wait();
                    var clientFactoryOptions = new ClientFactoryOptions(endpoints);
                    clientFactoryOptions.UseWindowsLogin(credential.UserName, credential.Password);
                    var clientFactory = new ClientFactory(clientFactoryOptions);

                    _config = clientFactory.CreateConfigurationService();
                    _eda = clientFactory.CreateEventDrivenService();
                    _process = clientFactory.CreateProcessService();

                    // TestConnection either returns true or throws, so reaching the next line
                    // means LoadAllProcesses worked. If caching then fails, the outer catch undoes
                    // the login state.
                    IsLoggedIn = TestConnection(url, credential);
                    CacheProcessActivitiesInfo();
                }
                catch (Exception ex)
                {
                    if (monitor.IsSslError)
                        throw new VantageApiClientExceptions(monitor.ErrorMessage);
                    // Passes a non-SSL failure to the outer handler, which turns it into the
                    // generic connection message.
                    throw ex;
                }
                finally
                {
                    monitor.HookOut();
                }
            }
            catch (Exception ex)
            {
                _eda = null;
                _process = null;
                _config = null;

                IsLoggedIn = false;
                if (ex is VantageApiClientExceptions) throw ex;
                throw new Exception($"Server is not available or access denied. Verify connection settings: URL {url}, user name ('{credential.UserName}').");
            }
            return true;
        }

        /// <summary>
        /// Matches organization, department and process name against ClientName, ProjectName and
        /// ProcessName, ignoring case. It throws when the server lists no processes or none
        /// matches, and SingleOrDefault throws InvalidOperationException if two processes match.
        /// </summary>
        public async Task<DtoProcessInfo> GetProcessByNameAsync(string organization, string department, string processName)
        {
            if (string.IsNullOrWhiteSpace(organization)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(organization));
            if (string.IsNullOrWhiteSpace(department)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(department));
            if (string.IsNullOrWhiteSpace(processName)) throw new ArgumentException("Value cannot be null or whitespace.", nameof(processName));

            EnsureLogin();
            var processes = await GetAllProcessesAsync();
            if (processes == null || !processes.Any())
                throw new VantageApiClientExceptions("Failed to get processes from Vantage.");

            var dtoProcessInfo = processes.SingleOrDefault(p =>
                string.Equals(p.ClientName, organization, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(p.ProjectName, department, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(p.ProcessName, processName, StringComparison.OrdinalIgnoreCase));

            if (dtoProcessInfo == null)
                throw new VantageApiClientExceptions($"Skill not found: {organization}/{department}/{processName}");

            return dtoProcessInfo;
        }

        public async Task<IList<DtoProcessInfo>> GetAllProcessesAsync()
        {
            EnsureLogin();
            return await _eda.GetEventDrivenProcessesAsync(Guid.Empty);
        }

        /// <summary>
        /// Single() requires exactly one activity of the EventDrivenInitializer execution type in
        /// the process; zero or several throw InvalidOperationException.
        /// </summary>
        public async Task<DtoActivityInstanceInfo> GetInitializerActivityInstanceInfoAsync(int processId)
        {
            EnsureLogin();
            return (await _eda.FindEventDrivenActivities(processId)).Where(a => a.ExecutionType == DtoActivityExecutionType.EventDrivenInitializer).Single();
        }

        /// <summary>
        /// Returns null only when the server lists no processes. Otherwise Single() throws unless
        /// processId appears exactly once, and the activity instances are then loaded synchronously
        /// through the configuration service.
        /// </summary>
        public async Task<IReadOnlyCollection<DtoActivityInstanceInfo>> GetAllActivityInstanceInfoAsync(int processId)
        {
            EnsureLogin();

            IList<DtoProcessInfo> processes = await GetAllProcessesAsync();
            DtoProcessInfo dtoProcessInfo = processes.Any() ? (from p in processes where p.ProcessID == processId select p).Single() : null;

            if (dtoProcessInfo != null)
            {
                return _config.LoadActivityInstancesForProcess(dtoProcessInfo);
            }
            return null;
        }

        /// <summary>
        /// Same rule as the initializer lookup: the process must have exactly one
        /// EventDrivenResponder activity or Single() throws.
        /// </summary>
        public async Task<DtoActivityInstanceInfo> GetResponderActivityInstanceInfoAsync(int processId)
        {
            EnsureLogin();

            return (await _eda.FindEventDrivenActivities(processId)).Where(a => a.ExecutionType == DtoActivityExecutionType.EventDrivenResponder).Single();
        }

        public async Task<System.IO.Stream> GetActivityDefinitionAsync(int activityInstanceID)
        {
            EnsureLogin();
            return await _eda.GetActivityDefinitionAsync(activityInstanceID);
        }

        /// <summary>
        /// Blocking wrapper: task.Result wraps failures in AggregateException. Only the first inner
        /// exception's message is carried into the new VantageApiClientExceptions, so the original
        /// type, stack and inner chain are lost.
        /// </summary>
        public int CreateWorkItem(string organization, string department, string skill, SkillDocumentWithFiles document)
        {
            var task = Task.Run(async () => await CreateWorkItemAsync(organization, department, skill, document));
            try
            {
                return task.Result;
            }
            catch (AggregateException e)
            {
                throw new VantageApiClientExceptions(e.Flatten().InnerExceptions.FirstOrDefault()?.Message);
            }
        }

        /// <summary>
        /// Resolves the process by its three names, which also checks login, and finds its single
        /// initializer activity. It then zips the document with Archivator and sends that stream
        /// there; the new work item ID is read from the notification the server returns.
        /// </summary>
        public async Task<int> CreateWorkItemAsync(string organization, string department, string skill, SkillDocumentWithFiles document)
        {
            DtoProcessInfo process = await GetProcessByNameAsync(organization, department, skill);
            DtoActivityInstanceInfo activityInstance = await GetInitializerActivityInstanceInfoAsync(process.ProcessID);

            Stream stream = Archivator.Zip(document);
            var notification = await _eda.SendToActivityAsync(activityInstance, stream);

            return notification.WorkItemID;

        }


        /// <summary>
        /// Reads the work item data synchronously inside the task and fetches its pending
        /// notifications. It builds the info object from both together with the activity cache
        /// filled during Login. The not-found exception thrown inside reaches the caller re-wrapped
        /// with only its message.
        /// </summary>
        public WorkItemNotificationInfo GetWorkItemNotificationInfo(int workItemID)
        {
            EnsureLogin();

            var task = Task.Run(async () =>
            {
                var dtoWorkItemData = _process.GetWorkItemData(workItemID);
                // A null result from the process service is treated as an unknown work item ID.
                if (dtoWorkItemData == null)
                    throw new VantageApiClientExceptions($"Work item not found: {workItemID}");


                IList<DtoEventDrivenNotification> notifications = await _eda.GetPendingNotificationsAsync(dtoWorkItemData);
                return new WorkItemNotificationInfo(dtoWorkItemData, notifications, _activitiesCache);
            });
            try
            {
                return task.Result;
            }
            catch (AggregateException e)
            {
                throw new VantageApiClientExceptions(e.Flatten().InnerExceptions.FirstOrDefault()?.Message);
            }
        }



        /// <summary>
        /// Blocking wrapper over GetWorkItemAsync; the null returned when no result is ready passes
        /// straight through to the caller.
        /// </summary>
        public ResultHolder GetWorkItem(int workItemId)
        {
            var task = Task.Run(async () => await GetWorkItemAsync(workItemId));
            try
            {
                return task.Result;
            }
            catch (AggregateException e)
            {
                throw new VantageApiClientExceptions(e.Flatten().InnerExceptions.FirstOrDefault()?.Message);
            }
        }

        /// <summary>
        /// Returns null when the work item has no pending notification from its responder, when
        /// locking that notification fails, or when its stream is null. Otherwise it returns
        /// metadata.json as a SkillDocument together with every unzipped file. It throws if the
        /// work item does not exist.
        /// </summary>
        public async Task<ResultHolder> GetWorkItemAsync(int workItemId, Torlatix.Vantage.Connectors.Common.WebApiClientSdk.Infrastructure.Logging.ILog logger = null)
        {
            EnsureLogin();

            DtoWorkItemData workItem = null;
            ResultHolder results = new ResultHolder();
            // Set only once the document and files are stored. The finally block deletes
            // notifications only then, so early returns and exceptions leave them on the server
            // for a later attempt.
            bool resultRead = false;
 
            try
            {
                logger?.WriteTrace(string.Format("Trying to get work item #{0}...", workItemId));
                workItem = GetWorkItemData(workItemId);
                if (workItem == null)
                    throw new VantageApiClientExceptions(string.Format("Work item #{0} does not exist on Vantage server.", workItemId));

                logger?.WriteTrace(string.Format("Trying to get responder activity information by process ID {0}...", workItem.ProcessID));
                var responder = await GetResponderActivityInstanceInfoAsync(workItem.ProcessID);

                logger?.WriteTrace(string.Format("Retrieving responder's notifications..."));
                var notifications = await _eda.GetPendingNotificationsAsync(workItem);

                logger?.WriteTrace(string.Format("Trying to get notification holding the result..."));
                // SingleOrDefault throws if the responder has more than one pending notification
                // for this work item.
                var notification = notifications.SingleOrDefault(n => n.ActivityInstanceID == responder.ActivityInstanceID);
                if (notification == null)
                {
                    logger?.WriteTrace(string.Format("No result found."));
                    return null;
                }

                logger?.WriteTrace(string.Format("Locking result notification"));
                // A null lock is reported as "no result", not as an error, so the caller may
                // simply try again later.
                var lockNotification = await _eda.LockNotificationAsync(notification);
                if (lockNotification == null)
                {
                    logger?.WriteTrace(string.Format("Failed to lock result notification"));
                    return null;
                }

                logger?.WriteTrace(string.Format("Retrieving related stream"));
                // The using disposes the stream on the early return below as well as after the
                // unzip.
                using (Stream stream = await _eda.GetEventStreamAsync(lockNotification.RelatedStream))
                {
                    if(stream == null)
                    {
                        logger?.WriteTrace(string.Format("The package stream is null"));
                        return null;
                    }

                    logger?.WriteTrace(string.Format("Unzipping related stream"));
                    var pairs = Archivator.UnZip(stream);
                    foreach (var p in pairs)
                    {
                        logger?.WriteTrace("File info: " + p.Key);
                    }

                    // Matches the exact entry name, ignoring case, and Single() throws if the
                    // archive has no metadata.json or has more than one. GetMetaData instead
                    // matches on the end of the name, so entries in subfolders also count there.
                    var metadaByteArray = pairs.Where(p => p.Key.Equals(Constants.MetadataFile, StringComparison.InvariantCultureIgnoreCase)).Single().Value;
                    // The metadata bytes are decoded as UTF-8 before JSON deserialization.
                    SkillDocument document = JsonConvert.DeserializeObject<SkillDocument>(Encoding.UTF8.GetString(metadaByteArray));

                    var documentDefinitions = GetDocumentDefinitions(workItem.ProcessID);
                    // The document definitions come from the work item's own process, and the
                    // field types are overwritten from them in place.
                    UpdateFieldTypes(document, documentDefinitions);            //for some reason context does not contain field types               


                    results.Document = document;
                    results.Files = pairs;
                    resultRead = true;

                }
            }
            catch (Exception ex)
            {
                logger?.WriteTrace("Unexpected error: " + ex.Message);
                // Logs the message and rethrows. The finally block still runs, but it deletes
                // nothing because resultRead is still false.
                throw ex;
            }
            finally
            {
                //without it Vantage server will return outdated stuff next time
                if (workItem != null && resultRead)
                    foreach (var oldNotification in await _eda.GetPendingNotificationsAsync(workItem))
                    {
                        logger?.WriteTrace(string.Format("Deleting notification {0}:{1}",oldNotification.ID, oldNotification.Message));
                        // Deletes every pending notification of the work item, not just the locked
                        // responder one, and only after a result was fully read.
                        await _eda.DeleteNotificationAsync(oldNotification);
                    }
            }

            return results;
        }

        /// <summary>
        /// Walks the document and then its children recursively. For each definition whose
        /// DocumentType equals the document's, it sets ProcessID and copies every index field's
        /// Type from the definition field of the same name. Names compare case-sensitively, so
        /// "Total" matches "Total" but not "total". Each such field must have a counterpart, or the
        /// null from FirstOrDefault makes the next line throw.
        /// </summary>
        private void UpdateFieldTypes(SkillDocument document, List<DocumentDefinition> documentDefinitions)
        {
            foreach (var docDef in documentDefinitions)
            {
                if (document.DocumentType == docDef.DocumentType)
                {
                    document.ProcessID = docDef.ProcessID;
                    foreach (IndexField indexField in document.IndexFields)
                    {
                        var definitionField = docDef.IndexFields.Where(s => s.Name == indexField.Name).FirstOrDefault();
                        indexField.Type = definitionField.Type;
                    }
                }
            }

            foreach (var childDoc in document.ChildDocuments)
            {
                UpdateFieldTypes(childDoc, documentDefinitions);
            }
        }

        /// <summary>
        /// Synchronous lookup through the process service; GetWorkItemAsync treats a null return as
        /// a missing work item.
        /// </summary>
        public DtoWorkItemData GetWorkItemData(int workItemID)
        {
            EnsureLogin();
            return _process.GetWorkItemData(workItemID);
        }

        /// <summary>
        /// Never returns false: it returns true if LoadAllProcesses succeeds. Otherwise it throws
        /// an Exception naming the URL and user, with the server's error text appended. It does not
        /// check login, so _config must already exist, as it does inside Login.
        /// </summary>
        public bool TestConnection(string url, NetworkCredential credential)
        {
            var ex = new Exception($"Server is not available or access denied. Verify connection settings: URL {url}, user name ('{credential.UserName}')).");
            try
            {
                var processes = _config.LoadAllProcesses();
                return true;
            }

            catch (Exception exc)
            {
                ex = new Exception($"Server is not available or access denied. Verify connection settings: URL {url}, user name ('{credential.UserName}')). /r/n{exc.Message}");
            }

            throw ex;
        }

        /// <summary>
        /// Blocks on the async document-type query with .Result, so failures arrive as
        /// AggregateException. Single throws unless exactly one type has this exact, case-sensitive
        /// name. There is no login check, so _eda must already be set.
        /// </summary>
        public DocumentDefinition GetDocumentDefinition(string documentTypeName, int processId)
        {
            var docTypeDef = _eda.GetDocumentTypesForProcessAsync(processId).Result.Single(d => d.Name == documentTypeName);
            return ConvertFromDtoDocumentType(docTypeDef);
        }

        /// <summary>
        /// Converts every document type of the process, in the order the server returns them; like
        /// the single lookup, it blocks and does not check login.
        /// </summary>
        public List<DocumentDefinition> GetDocumentDefinitions(int processId)
        {
            var result = new List<DocumentDefinition>();

            var docTypeDef = _eda.GetDocumentTypesForProcessAsync(processId).Result;

            foreach (var docDef in docTypeDef)
            {
                DocumentDefinition def = ConvertFromDtoDocumentType(docDef);
                result.Add(def);
            }
            return result;
        }




        /// <summary>
        /// Copies the name and ProcessID of the type. Each field's type becomes its enum name with
        /// every "MIVONEX" substring removed. Each table keeps only its column names, in order, as
        /// its header.
        /// </summary>
        private DocumentDefinition ConvertFromDtoDocumentType(DtoDocumentType d)
        {
            DocumentDefinition dd = new DocumentDefinition() { DocumentType = d.Name, ProcessID = d.ProcessID };
            foreach (DtoFieldDefinition f in d.FieldDefinitions)
            {
                dd.IndexFields.Add(new IndexField() { Name = f.Name, Type = f.FieldType.ToString().Replace("MIVONEX", "") });
            }

            foreach (DtoTableDefinition td in d.TableDefinitions)
            {
                var table = new Table() { Name = td.Name, };
                foreach (DtoColumnDefinition col in td.ColumnDefinitions)
                {
                    table.Header.Add(col.Name);
                }

                dd.Tables.Add(table);

            }

            return dd;
        }



        /// <summary>
        /// Picks the single entry whose name ends with metadata.json, ignoring case, and
        /// deserializes it as a DocumentDefinition. It returns null when no entry matches, and
        /// SingleOrDefault throws if several do.
        /// </summary>
        public DocumentDefinition GetMetaData(IEnumerable<KeyValuePair<string, byte[]>> pairs)
        {
            DocumentDefinition result = null;
            var metadataByteArray = pairs.Where(f => f.Key.EndsWith(Constants.MetadataFile, StringComparison.InvariantCultureIgnoreCase)).SingleOrDefault();
            // When nothing matches, SingleOrDefault yields a default KeyValuePair whose Key and
            // Value are null, and this check catches that.
            if (metadataByteArray.Key != null && metadataByteArray.Value != null)
            {
                // StreamReader uses UTF-8 by default and switches if the bytes start with a
                // byte-order mark.
                using (var ms = new MemoryStream(metadataByteArray.Value))
                using (StreamReader sr = new StreamReader(ms))
                    result = JsonConvert.DeserializeObject<DocumentDefinition>(sr.ReadToEnd());
            }

            return result;
        }


        /// <summary>
        /// Throws a plain Exception, not VantageApiClientExceptions, so handlers that catch only
        /// the SDK type won't see it.
        /// </summary>
        private void EnsureLogin()
        {
            if (!IsLoggedIn)
                throw new Exception("Vantage platform is not logged in");
        }

        /// <summary>
        /// Loads every event-driven process, blocking on .Result, and then each one's activity
        /// instances, adding an ActivityInfo per ActivityInstanceID not yet cached. A repeated
        /// Login keeps existing entries rather than refreshing them.
        /// </summary>
        private void CacheProcessActivitiesInfo()
        {
            var applications = _eda.GetEventDrivenProcessesAsync().Result;

            foreach (var application in applications)
            {
                var activityInfos = _config.LoadActivityInstancesForProcess(application);
                foreach (var info in activityInfos)
                    if (_activitiesCache.ContainsKey(info.ActivityInstanceID) == false)
                        _activitiesCache.Add(info.ActivityInstanceID, new ActivityInfo(info));
            }
        }


        /// <summary>
        /// Builds a metadata template from an initializer activity's definition; it skips the login
        /// check, so EDA must already be set.
        /// </summary>
        public async Task<MetaDataExtended> GetEdaInitializerSettingsWithDefaultValues(int activitiInstanceId)
        {
            return await getDefaultFromActivity(activitiInstanceId);            
        }

        /// <summary>
        /// Deserializes the definition stream as EventDrivenInitializerSettings; empty input gives
        /// null, which is replaced by a default instance. The method then copies the root document
        /// name and the classification settings into the result, and turns the prefill list into
        /// custom values.
        /// </summary>
        private async Task<MetaDataExtended> getDefaultFromActivity(int activitiInstanceId)
        {
            Stream streamDefinition = await EDA.GetActivityDefinitionAsync(activitiInstanceId);
            MetaDataExtended result = new MetaDataExtended();

            var settings = deserializeJson<EventDrivenInitializerSettings>(streamDefinition);
            if (settings == null) settings = new EventDrivenInitializerSettings();


            result.DocumentName = settings.RootDocumentName;
            // Splits on commas and drops empty entries without trimming, so "A,,B" gives keys "A"
            // and "B" while "A, B" gives "A" and " B". A null list gives no keys, and every key
            // gets the same placeholder value.
            foreach (String customValue in settings.PrefillCustomValues?.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries) ?? new string[] { })
            {
                result.CustomValues.Add(new CustomValue() { Key = customValue, Value = "<Set data here>" });
            }

            result.ClassificationURL = settings.ClassificationSettings.ClassificationServiceURL;
            result.DocClassificationClassCV = settings.ClassificationSettings.DocClassificationProjectCVName;
            result.DoDocClassification = settings.ClassificationSettings.HaveDocClassifier;
            result.DoPageClassification = settings.ClassificationSettings.HavePageClassifier;
            result.PageClassificationClassCV = settings.ClassificationSettings.PageClassificationProjectCVName;
           
            return result;
        }

        /// <summary>
        /// Deserializes straight from the stream without first reading it into a string. Disposing
        /// the StreamReader also closes the stream passed in, so the caller cannot reuse it. It
        /// returns default(T) when the input is empty.
        /// </summary>
        private T deserializeJson<T>(System.IO.Stream streamDefinition)
        {
            T result = default(T);
            using (System.IO.StreamReader sr = new System.IO.StreamReader(streamDefinition))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                JsonSerializer serializer = new JsonSerializer();
                result = serializer.Deserialize<T>(reader);
            }

            return result;
        }
    }

}
