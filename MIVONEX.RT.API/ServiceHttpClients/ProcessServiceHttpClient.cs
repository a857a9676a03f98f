using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Services;
using MIVONEX.Common.Utilities.Extensions;
using MIVONEX.Common.Utilities.Logging;
using MIVONEX.OEM;
using MIVONEX.RT.API.Interfaces;
using Newtonsoft.Json;

namespace MIVONEX.RT.API.ServiceHttpClients
{
#pragma warning disable 618
  /// <summary>
  /// Sync and async wrappers over the process service. It owns one ServiceHttpClientBase, which
  /// Dispose releases. After Dispose the field is null, so any further call throws
  /// NullReferenceException.
  /// </summary>
  [Obsolete("This class will become obsolete in version 3+")]
  public class ProcessServiceHttpClient : MIVONEX.Common.Interfaces.Services.IProcessService, MIVONEX.RT.API.Interfaces.IProcessService, IDisposable, ISTGHttpClient
#pragma warning restore 618
  {
#pragma warning disable 618
    private readonly static ILog Logger = LogProvider.GetCurrentClassLogger();
#pragma warning restore 618

    #region Constants

    private const string APPLICATION_JSON = "application/json";
    private const string WORKITEMS_PREFIX = "WorkItems/";
    private const string STORAGES_PREFIX = "Storages/";
    private const string HEARTBEATS_PREFIX = "HeartBeats/";

    #endregion

    #region Constructors

    private ServiceHttpClientBase _processServiceHttpClient;

#pragma warning disable S1118
#pragma warning disable 618
    [SuppressMessage("Microsoft.Reliability", 
                     "CA2000:Dispose objects before losing scope", 
                     Justification = "Disposed object in IDisposable.Dispose() method")]
    [Obsolete("This class will become obsolete in version 3+")]
    public ProcessServiceHttpClient() 
      : this(ClientFactory.InternalDefault.GetHandler(),
        ClientFactory.InternalDefault.InternalOptions,
        ClientFactory.InternalDefault.GetAuthenticator())
#pragma warning restore 618
#pragma warning restore S1118
    {
    }

#pragma warning disable 618
    /// <summary>
    /// Only a null serviceUrl falls back to the helper's ServiceAddress. A blank one trims to "",
    /// becomes "/", and new Uri then throws UriFormatException. No timeout is set here, unlike the
    /// internal constructor.
    /// </summary>
    [Obsolete("This class will become obsolete in version 3+")]
    public ProcessServiceHttpClient(string serviceUrl)
#pragma warning restore 618
    {
      var apiVersionHelper = new ApiVersionHelper(ServiceType.Process);
      serviceUrl = serviceUrl?.Trim() ?? apiVersionHelper.ServiceAddress;
      string appendix = apiVersionHelper.InsertVersionIntoUrlAppendix(apiVersionHelper.ServiceAppendix);

      // A trailing slash is added before the appendix, e.g. "svc" becomes "svc/<appendix>".
      if (!serviceUrl.EndsWith("/"))
      {
        serviceUrl = serviceUrl + "/";
      }

#pragma warning disable CA2000 // Dispose objects before losing scope
      Uri processServiceUri = new Uri($"{serviceUrl}{appendix}");
      _processServiceHttpClient = new ServiceHttpClientBase(ClientFactory.InternalDefault.GetHandler(),
                                       processServiceUri,
                                       ClientFactory.InternalDefault.GetAuthenticator());
#pragma warning restore CA2000
    }

    internal ProcessServiceHttpClient(HttpMessageHandler httpMessageHandler,
                                    IClientFactoryOptionsInternal options,
                                    Authenticator authenticator,
                                    string version = null)
    {
      // Only the handler is checked. A null options throws NullReferenceException when the
      // endpoint is read.
      if (httpMessageHandler == null)
      {
        throw new ArgumentNullException(nameof(httpMessageHandler));
      }
      var apiVersionHelper = new ApiVersionHelper(ServiceType.Process, version);
      string appendix = apiVersionHelper.InsertVersionIntoUrlAppendix(apiVersionHelper.ServiceAppendix);
      Uri processServiceUri = options.ProcessServiceEndpoint.ToUriWithAppendix(appendix);
      _processServiceHttpClient = new ServiceHttpClientBase(httpMessageHandler, processServiceUri, authenticator);
      // Requests time out after three minutes.
      _processServiceHttpClient.Timeout = new TimeSpan(0, 3, 00);
    }
    #endregion

    #region Public Interface Implementation

    /// <summary>
    /// Calling Dispose more than once is harmless. Pending requests are cancelled before the client
    /// is disposed.
    /// </summary>
    public void Dispose()
    {
      if (_processServiceHttpClient != null)
      {
        _processServiceHttpClient.CancelPendingRequests();
        _processServiceHttpClient.Dispose();
        _processServiceHttpClient = null;
      }
    }

    /// <summary>
    /// Send a Ping to the service proxy
    /// </summary>
    /// <returns>True if the service responds</returns>
    string MIVONEX.Common.Interfaces.Services.IProcessService.Ping()
    {
      // Explicit implementation, so this synchronous Ping is reachable only through the Common
      // interface.
      return _processServiceHttpClient.Get<string>(WORKITEMS_PREFIX + "Ping");
    }

    public Task<string> PingAsync()
    {
      return _processServiceHttpClient.GetAsync<string>(WORKITEMS_PREFIX + "Ping");
    }

    public IList<DTODocumentStorageConnection> GetAvailableStorages()
    {
      return _processServiceHttpClient.Get<IList<DTODocumentStorageConnection>>(STORAGES_PREFIX);
    }

    public Task ReportHeartbeat(DtoHeartbeat heartbeat)
    {
      string requestJson = JsonConvert.SerializeObject(heartbeat);

      // The JSON is serialized once, and each send wraps the same string in a new content.
      return _processServiceHttpClient.PostAsync<DtoHeartbeat>(HEARTBEATS_PREFIX, () => new StringContent(requestJson, Encoding.UTF8, APPLICATION_JSON));
    }

    public IList<int> GetExpiredWorkItemIDs(DateTime expirationTime, int maxItems)
    {
      // The time is formatted to the minute with no time zone conversion, so seconds are dropped
      // and DateTime.Kind is ignored.
      return _processServiceHttpClient.Get<IList<int>>($"{HEARTBEATS_PREFIX}expired/id?expirationdate={expirationTime.ToString("yyyyMMddHHmm")}&maxItems={maxItems}");
    }

    public IList<DtoWorkItemData> GetExpiredWorkItems(DateTime expirationTime, int maxItems)
    {
      return _processServiceHttpClient.Get<IList<DtoWorkItemData>>($"{HEARTBEATS_PREFIX}expired/data?expirationdate={expirationTime.ToString("yyyyMMddHHmm")}&maxItems={maxItems}");
    }

    /// <summary>
    /// Used to create a root work item.
    /// </summary>
    /// <param name="workItem">Work Item to be added to the queue</param>
    /// <returns>Returns the newly created work item with the work item id set</returns>
    public DtoWorkItemData CreateWorkItem(DtoWorkItemData workItem)
    {
      // The JSON is taken before the call, so the body carries the old TimeStamp. The current
      // thread blocks until the task finishes.
      string requestJson = JsonConvert.SerializeObject(workItem);

      Func<StringContent> func = () => 
            { return new StringContent(requestJson, Encoding.UTF8, APPLICATION_JSON);};

      var resultETag = _processServiceHttpClient.PostAsync<DtoWorkItemData>(WORKITEMS_PREFIX,workItem.TimeStamp, func).GetResultFromTask();
      // When a stamp comes back, it is written both to the caller's workItem and to the returned
      // item, so later version-checked calls on either one agree.
      if (!string.IsNullOrEmpty(resultETag.TimeStamp))
      {
        workItem.TimeStamp = resultETag.TimeStamp;
        resultETag.Result.TimeStamp = resultETag.TimeStamp;
      }

      return resultETag.Result;
    }

    /// <summary>
    /// Used to add a child work items to a parent work item.
    /// </summary>
    /// <param name="workItem">Work Item to be added to the queue</param>
    /// <param name="parentWorkItemID">Id of the parent work items</param>
    /// <returns>Returns the newly created work item with the work item id set</returns>
    public DtoWorkItemData CreateWorkItem(DtoWorkItemData workItem, int parentWorkItemID)
    {
      string requestJson = JsonConvert.SerializeObject(workItem);
      Func<StringContent> func = () => 
      { return new StringContent(requestJson, Encoding.UTF8, APPLICATION_JSON); };

      // Same as the root overload, with the parent id in the fromParent query.
      var resultETag = _processServiceHttpClient.PostAsync<DtoWorkItemData>(
                                      $"{WORKITEMS_PREFIX}?fromParent={parentWorkItemID}",
                                      workItem.TimeStamp, func)
                       .GetResultFromTask();
      if (!string.IsNullOrEmpty(resultETag.TimeStamp))
      {
        workItem.TimeStamp = resultETag.TimeStamp;
        resultETag.Result.TimeStamp = resultETag.TimeStamp;
      }
      return resultETag.Result;
    }

    /// <summary>
    /// Load the information of a workitem for a given workitem ID.
    /// </summary>
    /// <param name="id">the work item's ID</param>
    /// <returns>The requested work item, null or an exception if the work doesn't exist</returns>
    public DtoWorkItemData GetWorkItem(int id)
    {
      return _processServiceHttpClient.GetAsync<DtoWorkItemData>($"{WORKITEMS_PREFIX}{id}/load").GetResultFromTask();
    }

    /// <summary>
    /// A DELETE carrying the work item as body plus its stamp. Only the caller's object gets the
    /// new stamp, because the result is a bool.
    /// </summary>
    public bool DeleteWorkItem(DtoWorkItemData workItem)
    {
      string workItemJson = JsonConvert.SerializeObject(workItem);
      Func<HttpContent> func = () => { return new StringContent(workItemJson, Encoding.UTF8, APPLICATION_JSON); };

      ETagResult<bool> resultETag = _processServiceHttpClient
        .DeleteAsync<bool>($"{WORKITEMS_PREFIX}{workItem.WorkItemID}", workItem.TimeStamp, func).GetResultFromTask();

      if (!string.IsNullOrWhiteSpace(resultETag.TimeStamp))
      {
        workItem.TimeStamp = resultETag.TimeStamp;
      }
      return resultETag.Result;
    }

    public int RemoveDeletedWorkItems()
    {
      return _processServiceHttpClient.Delete<int>(WORKITEMS_PREFIX + "All/Deleted");
    }

    public int RemoveDeletedWorkItems(int processID)
    {
      return _processServiceHttpClient.Delete<int>($"{WORKITEMS_PREFIX}Process/{processID}/Deleted");
    }

#pragma warning disable 618
    /// <summary>
    /// Returns and reserves the next available work item matching the given parameters
    /// </summary>
    /// <param name="activityTypeIds">Commas seperated list of Activity Type Ids</param>
    /// <param name="processIds">Commas seperated list of Process Ids</param>
    /// <returns>Next Available WorkItem</returns>
    [Obsolete("Use LockNextAvailableWorkItem(DtoWorkItemLockFilter) instead.")]
    public DtoWorkItemData LockNextAvailableWorkItem(string activityTypeIds, string processIds)
#pragma warning restore 618
    {
      // The ids are put into the path without encoding, and the content generator supplies no
      // body.
      return _processServiceHttpClient.Post<DtoWorkItemData, HttpContent>($"{WORKITEMS_PREFIX}{activityTypeIds}/{processIds}", () => null);
    }

    public DtoWorkItemData LockNextAvailableWorkItem(DtoWorkItemLockFilter lockFilter)
    {
      string filterJson = JsonConvert.SerializeObject(lockFilter);

      return _processServiceHttpClient.Post<DtoWorkItemData, HttpContent>(
        $"{WORKITEMS_PREFIX}lock",
        () => new StringContent(filterJson, Encoding.UTF8, APPLICATION_JSON)
        );
    }

    public DtoWorkItemData ForceLockWorkItem(string workItemId)
    {
      // workItemId is concatenated into the path unencoded.
      return _processServiceHttpClient.Put<DtoWorkItemData, HttpContent>(WORKITEMS_PREFIX + workItemId + "/forcelock", () => null);
    }

    /// <summary>
    /// Changes the Status of the work item from NotYetAvailable to Available
    /// </summary>
    /// <param name="workItem">work item to become available</param>
    /// <returns>The work item (null if lock fails)</returns>
    public DtoWorkItemData LockWorkItem(DtoWorkItemData workItem)
    {
      string workItemJson = JsonConvert.SerializeObject(workItem);
      Func<HttpContent> func = () => { return new StringContent(workItemJson, Encoding.UTF8, APPLICATION_JSON); };

      // The stamp is sent for the version check, and the caller's object and the result are
      // updated as in CreateWorkItem.
      var resultETag = _processServiceHttpClient.PutAsync<DtoWorkItemData>($"{WORKITEMS_PREFIX}{workItem.WorkItemID}/lock",
                                                                 workItem.TimeStamp, func).GetResultFromTask();

      if (!string.IsNullOrEmpty(resultETag.TimeStamp))
      {
        workItem.TimeStamp = resultETag.TimeStamp;
        resultETag.Result.TimeStamp = resultETag.TimeStamp;
      }
      return resultETag.Result;
    }

#pragma warning disable 618
    /// <summary>
    /// Returns the next available work item directly, without locking it so it's suitable
    /// only for monitoring purposes, and not to be used when working on an instance.
    /// This method may throw exceptions in case of an algorithm or connection error.
    /// Limit of returned work items is set to internal constant.
    /// </summary>
    /// <param name="activityInstanceId"></param>
    /// <returns>Next Available WorkItem</returns>
    public IList<DtoWorkItemData> GetNextAvailableWorkItemsForInstance(int activityInstanceId, int maxItems)
    {
      // The interpolation runs first and string.Format then fills "{0}". Example: maxItems 10 and
      // id 42 give "WorkItems/available/10/instance/42".
      return _processServiceHttpClient.Get<IList<DtoWorkItemData>>
          (string.Format($"{WORKITEMS_PREFIX}available/{maxItems}/instance/" + "{0}", activityInstanceId));
    }

    /// <summary>
    /// Returns specified number of the next available work items directly, without locking it so it's suitable
    /// only for monitoring purposes, and not to be used when working on an instance.
    /// In storage-aware mode, storage ID is required to locate storage database from connection string provider.
    /// This method may throw exceptions in case of an algorithm or connection error.
    /// </summary>
    /// <param name="activityInstanceId"></param>
    /// <param name="maxItems"></param>
    /// <param name="storageId"></param>
    /// <returns>Lisf of next available WorkItems</returns>
    public IList<DtoWorkItemData> GetNextAvailableWorkItemsForInstance(int activityInstanceId, int maxItems, int storageId)
    {
      return
          _processServiceHttpClient.Get<IList<DtoWorkItemData>>
          (string.Format($"{WORKITEMS_PREFIX}storage/{storageId}/available/{maxItems}/instance/" + "{0}", activityInstanceId));
    }
#pragma warning restore 618

    /// <summary>
    /// Returns list of next available work items matching the given parameters
    /// </summary>
#pragma warning disable 618
    [Obsolete("The method is obsolete. Please use the method QueryWorkItems")]
    public IList<DtoWorkItemData> GetNextAvailableWorkItems(string activityTypeIds, string processIds, string maxItems)
#pragma warning restore 618
    {
      // The segments are joined unencoded, so separators inside the values change the path.
      return _processServiceHttpClient.Get<IList<DtoWorkItemData>>(
          WORKITEMS_PREFIX + "available/" + maxItems + "/" + activityTypeIds + "/" + processIds);
    }

    public IList<DtoWorkItemData> QueryWorkItems(IWorkItemsFilterQuery query)
    {
      // The result of query.ToQuery() follows the '?' unchanged.
      return _processServiceHttpClient.Get<IList<DtoWorkItemData>>(
          WORKITEMS_PREFIX + "query?" + query.ToQuery());
    }

    /// <summary>
    /// Returns list of next available work items matching the given parameters, on storage pointed by ID
    /// </summary>
#pragma warning disable 618
    [Obsolete("The method is obsolete. Please use the method QueryWorkItems")]
    public IList<DtoWorkItemData> GetNextAvailableWorkItems(string activityTypeIds, string processIds, string maxItems, int storageId)
#pragma warning restore 618
    {
      return
          _processServiceHttpClient.Get<IList<DtoWorkItemData>>(
              $"{WORKITEMS_PREFIX}storage/{storageId}/available/{maxItems}/{activityTypeIds}/{processIds}");

    }

    /// <summary>
    /// Returns list of work items matching the given parameters
    /// </summary>
    /// <param name="activityTypeIds">Commas seperated list of Activity Type Ids</param>
    /// <param name="processIds">Commas seperated list of Process Ids</param>
    /// <param name="maxItems"></param>
    /// <param name="status"></param>
    /// <returns>Next Available WorkItem</returns>
#pragma warning disable 618
    [Obsolete("The method is obsolete. Please use the method QueryWorkItems")]
    public IList<DtoWorkItemData> GetWorkItems(string activityTypeIds, string processIds, string maxItems, string status)
#pragma warning restore 618
    {
      return _processServiceHttpClient.Get<IList<DtoWorkItemData>>(
          WORKITEMS_PREFIX + status + "/" + maxItems + "/" + activityTypeIds + "/" + processIds);
    }

    /// <summary>
    /// Returns list of work items matching the given parameters and on provided storage
    /// </summary>
    /// <param name="activityTypeIds">Commas seperated list of Activity Type Ids</param>
    /// <param name="processIds">Commas seperated list of Process Ids</param>
    /// <param name="maxItems"></param>
    /// <param name="status"></param>
    /// <param name="storageId"></param>
    /// <returns>Next Available WorkItem</returns>
#pragma warning disable 618
    [Obsolete("The method is obsolete. Please use the method QueryWorkItems")]
    public IList<DtoWorkItemData> GetWorkItems(string activityTypeIds, string processIds, string maxItems, string status, int storageId)
#pragma warning restore 618
    {
      return
          _processServiceHttpClient.Get<IList<DtoWorkItemData>>(
              $"{WORKITEMS_PREFIX}storage/{storageId}/{status}/{maxItems}/{activityTypeIds}/{processIds}");
    }

    /// <summary>
    /// Changes a work item from the running state to either complete or awaiting. 
    /// </summary>
    /// <param name="processedWorkItem">
    ///  The work item processed.  This determines the work item ID as well as
    ///  whether to move forward or rollback.
    /// </param>
    /// <returns>True if the commit succeeded, False if the work item was deleted.</returns>
    /// <exception cref="System.ServiceModel.CommunicationException">
    /// If the commit fails for any reason.
    /// </exception>
    public bool CommitWorkItem(DtoWorkItemData processedWorkItem)
    {
      string workItemJson = JsonConvert.SerializeObject(processedWorkItem);
      Func<HttpContent> func = () => { return new StringContent(workItemJson, Encoding.UTF8, APPLICATION_JSON); };

      ETagResult<bool> resultETag = _processServiceHttpClient.PutAsync<bool>(WORKITEMS_PREFIX, 
                      processedWorkItem.TimeStamp, func).GetResultFromTask();

      // The stamp is updated only when the commit succeeded and a non-blank stamp came back. A
      // false result is returned, not thrown.
      if (resultETag.Result && (!string.IsNullOrWhiteSpace(resultETag.TimeStamp)))
      {
        processedWorkItem.TimeStamp = resultETag.TimeStamp;
      }
      else
      {
        // This also logs when the commit returned true without a stamp. Both the sent and the
        // returned stamps are included for diagnosis.
        Logger.WarnFormat("Commit on work item {0} failed {1}", processedWorkItem.WorkItemID
            , new { processedWorkItem.TimeStamp, processedWorkItem.ActivityInstanceID, resultETag.Result, ResultTimeStamp = resultETag.TimeStamp });
      }
      return resultETag.Result;
    }

    /// <summary>
    /// Returns all the child work items of a root work item.
    /// There may be additional work items of this parent, but just not added to the local database.
    /// These child work items require a WorkItem.Sleepfortime that is less than the current time to be included in the result.
    /// Due to the time complexity of this function, this should only be called when the result of this function is needed.
    /// </summary>
    /// <param name="rootworkItemId">Work item's id to get its childs</param>
    /// <returns>Child work item or multiple of them if found.</returns>
    public IList<DtoWorkItemData> GetChildWorkItems(string rootworkItemId)
    {
      return _processServiceHttpClient.Get<IList<DtoWorkItemData>>(WORKITEMS_PREFIX + rootworkItemId + "/children");
    }

    public bool UpgradeWorkItem(DtoWorkItemData workItem)
    {
      string workItemJson = JsonConvert.SerializeObject(workItem);
      Func<HttpContent> func = () => { return new StringContent(workItemJson, Encoding.UTF8, APPLICATION_JSON); };

      ETagResult<bool> resultETag = _processServiceHttpClient.PutAsync<bool>(
        WORKITEMS_PREFIX + workItem.WorkItemID + "/upgrade", workItem.TimeStamp, func)
        .GetResultFromTask();

      // A blank returned stamp leaves the caller's TimeStamp unchanged.
      if (!string.IsNullOrWhiteSpace(resultETag.TimeStamp))
      {
        workItem.TimeStamp = resultETag.TimeStamp;
      }
      return resultETag.Result;
    }

    public IList<DtoWorkItemAudit> GetWorkItemAudits(string workItemId)
    {
      return _processServiceHttpClient.Get<IList<DtoWorkItemAudit>>("WorkItems/audit/" + workItemId);
    }

    /// <summary>
    /// Searches the database for work items.
    /// </summary>
    /// <param name="searchCriteria">DtoWorkItemSelectQuery object containing filtering criteria</param> 
    /// <returns>DTO paging wrapper around the result set</returns>
    /// <exception cref="ArgumentNullException"></exception>
    public DtoPagingData<DtoWorkItemData> SearchWorkItems(DtoWorkItemSelectQuery searchCriteria)
    {
      // Checked before serializing, because a null would otherwise be posted as the JSON "null".
      if (searchCriteria == null)
      {
        throw new ArgumentNullException(nameof(searchCriteria));
      }

      string requestJson = JsonConvert.SerializeObject(searchCriteria);
      string url = $"{WORKITEMS_PREFIX}/Search";

      return
          _processServiceHttpClient.Post<DtoPagingData<DtoWorkItemData>, StringContent>(url, ()=> new StringContent(requestJson, Encoding.UTF8, APPLICATION_JSON));
    }

    public DtoWorkItemValidity CheckIfWorkItemIsValidForDocumentLoad(DtoWorkItemData workItem)
    {
      string requestJson = JsonConvert.SerializeObject(workItem);
      return
          _processServiceHttpClient.Post<DtoWorkItemValidity, StringContent>($"{WORKITEMS_PREFIX}check", contentGenerator: () => new StringContent(requestJson, Encoding.UTF8, APPLICATION_JSON));
    }

    #endregion
  }
}
