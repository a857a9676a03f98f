/*
 * Keeps document and media streams in memory, keyed by storage tag without regard to case, and
 * sends the changed ones to a document service in one save. Reads check the cache first, trying
 * tag variants and a media-id lookup. On a miss, a "Doc#" tag downloads the document as a
 * multipart response and caches every part, while other tags come from copy links or a single
 * load. Writes hand out memory streams and mark their tags as modified. PersistStreams sends only
 * the streams, indexes, names, audits and licenses belonging to modified document ids, then clears
 * that state. All of this state can be exported through FillTransactionData and rebuilt through
 * the constructor that takes MemoryStreamProviderData.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities.DocumentHelper;
using MIVONEX.Common.Utilities;
using MIVONEX.RT.API.Document.Helper;
using MIVONEX.RT.API.Repositories;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Giulia MemoryStreamProvider
    /// </summary>
    internal class GiuliaMemoryStreamProvider : IStreamProvider, IDisposable
    {
        /// <summary>
        /// Set only by the second constructor. When true, SyncStructureMedia builds a fresh tree
        /// instead of loading one from the service.
        /// </summary>
        private readonly bool _isNewRootDocument;
        /// <summary>
        /// The lowest EndpointVersion accepted from LoadStreamsAll. A lower version makes
        /// DownloadDocumentStreams throw NotSupportedException.
        /// </summary>
        private const int SupportedEndpointVersion = 2;
        /// <summary>
        /// Null until AllMediaTypes first loads it. After that the loaded list is reused for the
        /// provider's lifetime.
        /// </summary>
        private IReadOnlyCollection<DtoMediaType> _availableMediaTypes;
        /// <summary>
        /// The comparer ignores case, so tags differing only in letter case share one entry. The
        /// "Doc#" prefix test in GetReadStream also ignores case.
        /// </summary>
        private readonly ConcurrentDictionary<string, Stream> _documentStreams = new ConcurrentDictionary<string, Stream>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps a media GUID to the exact tag its stream is cached under. GetStreamViaId uses it
        /// when a requested media tag differs in text from the cached key but carries the same id.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, string> _mediaStreamMappings = new ConcurrentDictionary<Guid, string>();
        /// <summary>
        /// Only streams whose tag is in this set are sent by PersistStreams. The GUIDs parsed from
        /// these tags also decide which per-document index, name, audit and license entries go with
        /// the save.
        /// </summary>
        private readonly HashSet<string> _modifiedStreams = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Tags to delete on the next save. RemoveStream adds each tag only once, comparing without
        /// case.
        /// </summary>
        private readonly IList<string> _deletedStreams = new List<string>();
        /// <summary>
        /// Keyed by document id and filled by InitIndex. An entry is sent and then removed only
        /// when its id is among the modified stream ids.
        /// </summary>
        private ConcurrentDictionary<Guid, IList<DtoDocumentIndex>> _indexList = new ConcurrentDictionary<Guid, IList<DtoDocumentIndex>>();
        /// <summary>
        /// Keyed by document id and filled by InitName. Sent and removed under the same modified-id
        /// rule as the index list.
        /// </summary>
        private ConcurrentDictionary<Guid, string> _nameList = new ConcurrentDictionary<Guid, string>();
        /// <summary>
        /// Keyed by document id and filled by InitAudit. Sent and removed under the same
        /// modified-id rule as the index list.
        /// </summary>
        private ConcurrentDictionary<Guid, DtoDocumentAuditWorkItemData> _auditList = new ConcurrentDictionary<Guid, DtoDocumentAuditWorkItemData>();
        private readonly DocumentStructureData _documentTree = new DocumentStructureData { IsModified = false };
        /// <summary>
        /// Page counts keyed by document id and summed by SetPagesAddedToDocuments. Entries stay
        /// until a save that includes their id.
        /// </summary>
        private readonly PageLicenses _pageLicensesToPay = new PageLicenses();
        /// <summary>
        /// Move commands keyed by media id. Later commands for the same id replace earlier ones.
        /// </summary>
        public Dictionary<Guid, DtoMovedMedia> _movedMedia = new Dictionary<Guid, DtoMovedMedia>();
        private readonly MediaCopyReferences _mediaCopyReferences = new MediaCopyReferences();


        /// <summary>
        /// Rebuilds a provider from exported state. The stream, modified-tag, index, name and audit
        /// collections are rebuilt into new collections with the comparers above. The deleted tags,
        /// moved media and document tree are assigned directly. _isNewRootDocument stays false
        /// here.
        /// </summary>
        public GiuliaMemoryStreamProvider(IDocumentRestServiceCommunicator communicator, MemoryStreamProviderData executorData
            , int storageIdentifier)
        {
            ServiceCommunicator = communicator;

            _documentStreams = new ConcurrentDictionary<string, Stream>(executorData.DocumentStreams, StringComparer.OrdinalIgnoreCase);
            // Rebuilds the id-to-tag mapping from the cached media tags. TryAdd keeps the first
            // tag seen when two cached tags yield the same id.
            foreach (var stream in _documentStreams.Keys)
            {
                if (StorageTag.IsMediaTag(stream))
                    _mediaStreamMappings.TryAdd(StorageTag.GetIdAsGuidFromTag(stream), stream);
            }
           
                
            _modifiedStreams = new HashSet<string>(executorData.ModifiedStreams, StringComparer.OrdinalIgnoreCase);
            _deletedStreams = executorData.DeletedStreams;
            _indexList = new ConcurrentDictionary<Guid, IList<DtoDocumentIndex>>(executorData.Indexes);
            _nameList = new ConcurrentDictionary<Guid, string>(executorData.Names);
            _auditList = new ConcurrentDictionary<Guid, DtoDocumentAuditWorkItemData>(executorData.Audits);
            _movedMedia = executorData.RearrangedMedia.MovedMedia;
            _mediaCopyReferences = new MediaCopyReferences(
                executorData.MediaStorageTagReferences, executorData.RearrangedMedia.CopiedMedia);
            _pageLicensesToPay = new PageLicenses(executorData.PageLicenses);
            _documentTree = executorData.DocumentTree;

            StorageIdentifier = storageIdentifier;
            // Both flags are set, so PersistStreams performs the save, and both the save and
            // Dispose release streams.
            TransactionalSettings = TransactionalFlags.Dispose | TransactionalFlags.Save;
        }

        /// <summary>
        /// Starts with empty state. Pass isNewRootDocument as true for a document that has no
        /// stored tree yet.
        /// </summary>
        public GiuliaMemoryStreamProvider(IDocumentRestServiceCommunicator communicator, 
            int storageIdentifier, bool isNewRootDocument = false) 
        {
            _isNewRootDocument = isNewRootDocument;
            ServiceCommunicator = communicator;
            
            StorageIdentifier = storageIdentifier;
            TransactionalSettings = TransactionalFlags.Dispose | TransactionalFlags.Save;
        }

        /// <summary>
        /// Returns a new list, so changes by the caller do not alter the stored indexes. An unknown
        /// id yields an empty list.
        /// </summary>
        public List<DtoDocumentIndex> GetDocumentIndices(Guid id)
        {
            IList<DtoDocumentIndex> list;
            return _indexList.TryGetValue(id, out list) ? list.ToList() : new List<DtoDocumentIndex>();
        }

        /// <summary>
        /// Supplies the current work item. It is read for the save timestamp, the save DTO and the
        /// download owner. SyncStructureMedia calls it without a null check.
        /// </summary>
        public Func<DtoWorkItemData> GetWorkItemData { get; set; }

        /// <summary>
        /// Save gates PersistStreams. Dispose makes PersistStreams and Dispose release cached
        /// streams.
        /// </summary>
        public TransactionalFlags TransactionalSettings { get; set; }

        /// <summary>
        /// Merges counts by key: a stored 3 plus a passed 2 gives 5, and new keys are added as they
        /// are. A null argument does nothing.
        /// </summary>
        public void SetPagesAddedToDocuments(PageLicenses pageLicenses)
        {
            if (pageLicenses == null)
                return;

            foreach (var kvp in pageLicenses)
            {
                if (!_pageLicensesToPay.ContainsKey(kvp.Key))
                    _pageLicensesToPay[kvp.Key] = kvp.Value;
                else
                    _pageLicensesToPay[kvp.Key] = _pageLicensesToPay[kvp.Key] + kvp.Value;
            }
        }

        /// <summary>
        /// Wraps the audits with their work item and replaces any earlier entry for the document,
        /// so the last call wins.
        /// </summary>
        public void InitAudit(Guid docId, IList<DtoDocumentAudit> auditData, DtoWorkItemData workItem)
        {
            var auditWorkItemData = new DtoDocumentAuditWorkItemData { DocumentAudits = auditData, WorkItemData = workItem };
            _auditList.AddOrUpdate(docId, auditWorkItemData, (key, oldValue) => oldValue = auditWorkItemData);
        }

        /// <summary>
        /// The last name given for a document replaces any earlier one.
        /// </summary>
        public void InitName(Guid docId, string documentName)
        {
            _nameList.AddOrUpdate(docId, documentName, (key, oldValue) => oldValue = documentName);
        }

        /// <summary>
        /// Stores the caller's list itself. CleanUpModifiedStreams later calls Clear on that same
        /// list object after a save.
        /// </summary>
        public void InitIndex(Guid docId, IList<DtoDocumentIndex> indexData)
        {
            _indexList.AddOrUpdate(docId, indexData, (key, oldValue) => oldValue = indexData);
        }

        /// <summary>
        /// Passes straight through to the communicator and touches no cached state.
        /// </summary>
        internal void RemoveChildWorkItems(DtoWorkItemData rootWorkItem)
        {
            ServiceCommunicator.RemoveChildWorkItems(rootWorkItem);
        }

        internal DtoWorkItemData CopyForProcess(Guid documentKey, string processType)
        {
            return ServiceCommunicator.CopyDocumentForProcess(documentKey, processType, StorageIdentifier);
        }

        /// <summary>
        /// It will call the CopyDocument method in IDocumentRestServiceCommunicator.
        /// It will return the Stream from IDocumentRestServiceCommunicator.CopyDocument.
        /// The streams will not be added to this provider.
        /// </summary>
        /// <param name="storageTag"></param>
        /// <returns></returns>
        public Stream PerformCopy(string storageTag)
        {
            return ServiceCommunicator.CopyDocument(storageTag, StorageIdentifier);
        }

        /// <summary>
        /// Every remote operation of this class goes through this communicator, including the
        /// media-type load in AllMediaTypes.
        /// </summary>
        internal IDocumentRestServiceCommunicator ServiceCommunicator { get; set; }

        internal void SaveDocumentAudits(List<DtoDocumentAudit> documentAudits, DtoWorkItemData rootDocumentWorkItem)
        {
            ServiceCommunicator.SaveDocumentAudits(documentAudits, rootDocumentWorkItem);
        }

        internal List<DtoDocumentAudit> GetDocumentAudits(Guid documentID)
        {
            return ServiceCommunicator.GetDocumentAudits(documentID);
        }

        /// <summary>
        /// Linear search over AllMediaTypes, which loads them on first use. Returns null when no
        /// type has the id.
        /// </summary>
        public DtoMediaType GetDtoMediaType(int mediaTypeID)
        {
            return AllMediaTypes.FirstOrDefault(mt => mt.MediaTypeID == mediaTypeID);
        }

        /// <summary>
        /// Considers only system media types, and returns the first one whose SystemMediaType
        /// matches.
        /// </summary>
        public DtoMediaType GetDtoMediaType(DtoSystemMediaType type)
        {
            return AllMediaTypes.FirstOrDefault(mt => mt.IsSystemMediaType && mt.SystemMediaType == type);
        }

        /// <summary>
        /// Does nothing without the Save flag, so modified tags and pending data stay queued. The
        /// order below matters: ids are computed before _modifiedStreams is cleared, because
        /// GetModifiedStreamKeys reads that set.
        /// </summary>
        public void PersistStreams()
        {
            if (!TransactionalSettings.HasFlag(TransactionalFlags.Save))
                return;

            // Ids parsed from the modified tags. CreateSaveDto and CleanUpModifiedStreams both
            // filter by them.
            var modifiedKeys = GetModifiedStreamKeys();
            var dataToSave = CreateSaveDto(modifiedKeys);

            //Performs the Save
            var result = ServiceCommunicator.SaveStreams(dataToSave);

            //Update timestamp in workitem
            var wi = GetWorkItemData?.Invoke();
            // The work item's timestamp is updated only when the service returned a result and a
            // work item is available.
            if (result != null && wi != null)
            {
                wi.TimeStampBytes = result.TimeStampBytes;
            }

            // Only the streams just saved are disposed and removed. Unmodified cached streams stay
            // available for later reads.
            if (TransactionalSettings.HasFlag(TransactionalFlags.Dispose))
                removeAndDisposeStreams(dataToSave.StreamsToSave.Keys.ToList());

            //The licences have already been payed so lets remove them.
            foreach (var modifiedKey in dataToSave.PageLicenses)
            {
                // Removes only the license entries that went into this save. Licenses for
                // documents without modified streams remain for a later save.
                _pageLicensesToPay.Remove(modifiedKey.Key);
            }

            // Clears the modified set first. The per-document data for the saved ids is removed
            // next, using the ids computed before the clear.
            _modifiedStreams.Clear();
            CleanUpModifiedStreams(modifiedKeys);

            // Moved media, copy links and deletions are cleared for the whole provider, not only
            // for the saved documents.
            _movedMedia.Clear();
            _mediaCopyReferences.Clear();
            _deletedStreams.Clear();
        }

        /// <summary>
        /// For each saved document id, removes its index, name and audit entries. The removed index
        /// list is emptied in place, which also empties that list object wherever else it is
        /// referenced.
        /// </summary>
        private void CleanUpModifiedStreams(HashSet<Guid> modifiedIds)
        {
            foreach (var modifiedID in modifiedIds)
            {
                IList<DtoDocumentIndex> indexToRemove;
                if (_indexList.TryRemove(modifiedID, out indexToRemove))
                    indexToRemove.Clear();

                string s;
                _nameList.TryRemove(modifiedID, out s);

                DtoDocumentAuditWorkItemData docAuditWorkItemData;
                _auditList.TryRemove(modifiedID, out docAuditWorkItemData);
            }
        }

        /// <summary>
        /// Turns each modified tag into its GUID. Several tags of one document collapse into one
        /// id.
        /// </summary>
        private HashSet<Guid> GetModifiedStreamKeys()
        {
            return new HashSet<Guid>(_modifiedStreams.Select(StorageTag.GetIdAsGuidFromTag));
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Can't make the DTO simpler")]
        private DtoSaveStreamsData CreateSaveDto(HashSet<Guid> modifiedKeys)
        {
            // The new dictionaries still refer to the same value objects. StreamsToDelete is a new
            // list, so clearing _deletedStreams afterwards leaves the DTO intact. StreamsToSave
            // holds only modified tags that are present in the cache; a tag marked modified but
            // not cached is not sent.
            var dataToSave = new DtoSaveStreamsData
            {
                AuditData = _auditList
                            .Where(al => modifiedKeys.Contains(al.Key))
                            .ToDictionary(t => t.Key, t => t.Value),
                IndexData = _indexList
                            .Where(il => modifiedKeys.Contains(il.Key))
                            .ToDictionary(t => t.Key, t => t.Value),
                NameData = _nameList
                            .Where(nd => modifiedKeys.Contains(nd.Key))
                            .ToDictionary(t => t.Key, t => t.Value),
                StreamsToDelete = _deletedStreams.ToList(),
                StreamsToSave = _documentStreams
                            .Where(d => _modifiedStreams.Contains(d.Key))
                            .ToDictionary(t => t.Key, t => t.Value),
                WorkItemData = GetWorkItemData?.Invoke(),
                DocumentTreeData = _documentTree
            };

            // Copies only the license counts whose document id has a modified stream.
            dataToSave.PageLicenses = new PageLicenses();
            foreach (var kvp in _pageLicensesToPay.Where(x => modifiedKeys.Contains(x.Key)))
            {
                dataToSave.PageLicenses[kvp.Key] = kvp.Value;
            }
            // New dictionaries are built from the current copy links and moves, so the Clear calls
            // in PersistStreams do not empty the DTO.
            dataToSave.RearrangedMedia = new RearrangedMedia();
            dataToSave.RearrangedMedia.CopiedMedia = new Dictionary<Guid, DtoCopiedMedia>(_mediaCopyReferences.GetCopiedMedia());
            dataToSave.RearrangedMedia.MovedMedia = new Dictionary<Guid, DtoMovedMedia>(_movedMedia);

            return dataToSave;
        }

        /// <summary>
        /// Unloads a cached stream from memory if it is loaded.
        /// </summary>
        /// <returns>True if the stream was found and unloaded, otherwise False</returns>
        public bool UnloadCachedStream(Stream documentStream)
        {
            // Locks on the dictionary object itself. GetReadStream and GetStreamsAsTheyArrive take
            // the same lock.
            lock (_documentStreams)
            {
                // Compares stream references. One stream cached under several tags matches each of
                // those tags.
                var streamTags = _documentStreams
                                    .Where(kvp => kvp.Value == documentStream)
                                    .Select(kvp => kvp.Key);

                // The query is deferred, so Count runs it once here. The list passed on below is
                // taken before anything is removed.
                if (streamTags != null && streamTags.Count() > 0)
                {
                    removeAndDisposeStreams(streamTags.ToList());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Disposes and removes each tag's stream, and for media tags also drops the id mapping. A
        /// tag that is no longer cached raises InvalidOperationException, and tags after it are
        /// left untouched.
        /// </summary>
        private void removeAndDisposeStreams(List<string> streamsToRemove)
        {
            foreach (var streamTotRemove in streamsToRemove)
            {
                Stream value = null;
                if (_documentStreams.TryRemove(streamTotRemove, out value))
                {
                    if (value != null)
                        value.Dispose();

                    if (StorageTag.IsMediaTag(streamTotRemove))
                    {
                        var guid = StorageTag.GetIdAsGuidFromTag(streamTotRemove);
                        string streamTag;
                        _mediaStreamMappings.TryRemove(guid, out streamTag);
                    }

                }
                else
                {
                    throw new InvalidOperationException("Stream not removed from document streams");
                }
            }
        }

        /// <summary>
        /// Queues the tag for deletion once, comparing without case. Only media tags are also
        /// removed from the cache and from the media bookkeeping; a non-media stream stays cached.
        /// </summary>
        public void RemoveStream(string storageTag)
        {
            if (!_deletedStreams.Contains(storageTag, StringComparer.OrdinalIgnoreCase))
                _deletedStreams.Add(storageTag);
            RemoveMediaReferences(storageTag);
        }

        /// <summary>
        /// Non-media tags are ignored. For a media tag, its copy links, move command, cached stream
        /// and id mapping are all removed under its GUID.
        /// </summary>
        private void RemoveMediaReferences(string storageTag)
        {
            if (!StorageTag.IsMediaTag(storageTag))
                return;

            Guid mediaId = StorageTag.GetIdAsGuidFromTag(storageTag);

            //Remove any copy-links
            _mediaCopyReferences.RemoveMedia(mediaId);

            //Remove movemedia commands
            _movedMedia.Remove(mediaId);

            //Remove any accumulated media stream
            Stream mediaStream = null;
            // The stream is only removed from the cache here; this method does not dispose it.
            _documentStreams.TryRemove(storageTag, out mediaStream);

            //Remove the mapping so that the mapping won't hold an inactive link
            string removedStorageTag;
            _mediaStreamMappings.TryRemove(mediaId, out removedStorageTag);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "streams will be disposed after usage")]
        public Stream GetWriteStream(string storageTag)
        {
            if (storageTag == null)
                throw new ArgumentNullException(nameof(storageTag));

            Stream stream = _documentStreams.AddOrUpdate(storageTag, key =>
            {
                _modifiedStreams.Add(storageTag);

                return GetNewWritableStream();

            }, (key, existing) =>
            {
                //Memory stream provider
                if (existing.CanWrite)
                {
                    existing.SetLength(0);
                    return existing;
                }

                return GetNewWritableStream();
            });

            if (StorageTag.IsMediaTag(storageTag))
            {
                // Points the media id at this tag, replacing any earlier tag for the same id.
                _mediaStreamMappings.AddOrUpdate(StorageTag.GetIdAsGuidFromTag(storageTag), storageTag, (k, v) => storageTag);
            }

            return stream;
        }

        /// <summary>
        /// On first access a media type service is created, loads the full list and is disposed.
        /// Later calls return the stored list without contacting the service.
        /// </summary>
        public IReadOnlyCollection<DtoMediaType> AllMediaTypes
        {
            get
            {
                if (_availableMediaTypes != null)
                    return _availableMediaTypes;

                using (var service = new MIVONEXMediaTypeService(ServiceCommunicator))
                {
                    _availableMediaTypes = service.LoadAllMediaTypes();
                    return _availableMediaTypes;
                }
            }
        }

        /// <summary>
        /// Resolves the tag from the model and then follows the string overload, including its null
        /// check.
        /// </summary>
        public Stream GetWriteStream(ModelObject model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            return GetWriteStream(model.GetStorageTag());
        }

        /// <summary>
        /// A null tag throws. A null stream is ignored. An already cached tag keeps its existing
        /// stream because TryAdd does not replace it. The added stream is not marked modified.
        /// </summary>
        public void AddStream(string tag, Stream streamToAdd)
        {
            if (tag == null)
                throw new ArgumentNullException(nameof(tag), @"Cannot add a stream to the provider without a tag.");

            if (streamToAdd != null)
            {
                _documentStreams.TryAdd(tag, streamToAdd);
                if (StorageTag.IsMediaTag(tag))
                    _mediaStreamMappings.TryAdd(StorageTag.GetIdAsGuidFromTag(tag), tag);
            }
        }

        /// <summary>
        /// Gets the stream with the specified storageTag and caches it in the StreamProvider
        /// </summary>
        /// <param name="storageTag"></param>
        public Stream GetReadStream(string storageTag, DtoDocumentLoadingConfiguration docLoadingConfig = null, DtoWorkItemData workItemOwner = null)
        {
            if (string.IsNullOrEmpty(storageTag))
                throw new ArgumentNullException(nameof(storageTag));

            lock (_documentStreams)
            {
                // lookup the stream locally in this stream provider
                Stream resultStream = GetStreamFromCachedDocumentStreams(storageTag);
                if (resultStream != null)
                    return resultStream;

                // A "Doc#" prefix, compared without case, selects the multipart download, which
                // also caches the document's parts.
                bool isDocStorageTag = storageTag.StartsWith("Doc#", StringComparison.OrdinalIgnoreCase);

                if (isDocStorageTag)
                {
                    resultStream = DownloadDocumentStreams(storageTag, docLoadingConfig, workItemOwner);
                }
                else
                {
                    // When LoadStream is called, loaded streams should be stored in the StreamProvider
                    Stream copyMediaStream = _mediaCopyReferences.TryGetStream(this, storageTag);
                    if (copyMediaStream != null)
                        return copyMediaStream;

                    resultStream = ServiceCommunicator.LoadStream(storageTag);
                }
                // Caches the result under the requested tag. For a document download this is the
                // root stream, whose parts were cached while parsing.
                _documentStreams.TryAdd(storageTag, resultStream);
                if (StorageTag.IsMediaTag(storageTag))
                    _mediaStreamMappings.TryAdd(StorageTag.GetIdAsGuidFromTag(storageTag), storageTag);

                return resultStream;
            }           
        }

        // Downloads the doc intially and adds the included media streams to the cache.
        private Stream DownloadDocumentStreams(string storageTag, DtoDocumentLoadingConfiguration docLoadingConfig, DtoWorkItemData workItemOwner)
        {
            // prepare DocumentLoadingConfiguration
            if (docLoadingConfig == null)
            {
                docLoadingConfig = new DtoDocumentLoadingConfiguration()
                {
                    DocumentParts = new List<DtoMediaType>(AllMediaTypes.Where(mt =>
                            mt.IsSystemMediaType && mt.SystemMediaType != DtoSystemMediaType.Text)),
                    Depth = 1
                };
            }
            else
            {
                if (docLoadingConfig.DocumentParts == null)
                    docLoadingConfig.DocumentParts = new List<DtoMediaType>();
            }

            // remove pre-content to force on-demand loading of precontent
            docLoadingConfig.DocumentParts.RemoveAll(mt => mt.SystemMediaType == DtoSystemMediaType.PreContent);

            // The owner is chosen in this order: the configuration's own owner, then the
            // parameter, then the GetWorkItemData callback if it is set.
            if (docLoadingConfig.WorkItemOwner == null)
            {
                if (workItemOwner == null  // no parameter string - try to get from workItemData function
                    && GetWorkItemData != null)
                    workItemOwner = GetWorkItemData();

                docLoadingConfig.WorkItemOwner = workItemOwner;
            }

            // dl doc
            var downloadResult = ServiceCommunicator.LoadStreamsAll(storageTag, docLoadingConfig);

            if (downloadResult.EndpointVersion < SupportedEndpointVersion)
                throw new NotSupportedException("The document service endpoint is not supported. It needs to support at least version " + SupportedEndpointVersion + ".");

            // Read all included multipart streamss as they arrive, add them to the cache and find the rootstream for ourselves
            var rootStream = GetStreamsAsTheyArrive(downloadResult.DocumentStream, downloadResult.DocumentStreamDatas, storageTag);

            return rootStream; // return the root streeam for the doc outside of this method
        }

        /// <summary>
        /// Returns the strean from inside this class.
        /// This is intended to be used internally inside this class GetWriteStream or GetReadStream
        /// </summary>
        /// <param name="storageTag"></param>
        /// <returns></returns>
        internal Stream GetStreamFromCachedDocumentStreams(string storageTag)
        {
            Stream containedStream = GetStreamByStorageTag(storageTag);
            if (containedStream != null)
                return containedStream;

            // If media is an embedded picture - try to cut of the last part and try again.
            // This falls back to the base picture
            if (storageTag.EndsWith("#isBinary", StringComparison.OrdinalIgnoreCase))
            {
                string nonBinaryMediaStorageTag = storageTag.Substring(0, storageTag.Length - "#isBinary".Length);
                containedStream = GetStreamByStorageTag(nonBinaryMediaStorageTag);
                if (containedStream != null)
                    return containedStream;
            }
            else
            {
                // If media doesn't end with binary check for an embedded picture by adding the constant at the end.
                string binaryMediaStorageTag = $"{storageTag}#isBinary";
                containedStream = GetStreamByStorageTag(binaryMediaStorageTag);
                if (containedStream != null)
                    return containedStream;
            }

            // as a last chance we try it with an "id only" as storageTag
            return GetStreamViaId(storageTag);
        }

        /// <summary>
        /// Rewinds a seekable stream to position 0 on every hit, so each caller reads from the
        /// start. An ObjectDisposedException while rewinding is treated as a miss.
        /// </summary>
        private Stream GetStreamByStorageTag(string storageTag)
        {
            if (_documentStreams.ContainsKey(storageTag))
            {
                Stream containedStream = _documentStreams[storageTag];
                try
                {
                    if (containedStream.CanSeek) // Memory stream always ok now
                    {
                        containedStream.Position = 0;
                    }
                    return containedStream;
                }
                catch (ObjectDisposedException)
                {
                    return null;
                }
            }
            return null;
        }

        /// <summary>Locate the appropriate stream within this object's streams.</summary>
        /// <remarks>
        /// This function has been created to solve a problem whereby, in certain situations, media streams keyed by tag
        /// cause have been cause a miss when an attempt is made to access them directly.  We cache a mapping between the
        /// guid identifiers from media tags as an additional key mapped to the media tags themselves.
        /// </remarks>
        /// <param name="storageTag">The storage tag of the stream we wish to locate.</param>
        /// <returns>The stream for the stream, if it can be located, otherwise null.</returns>
        private Stream GetStreamViaId(string storageTag)
        {
            if (!StorageTag.IsMediaTag(storageTag))
                return null; // we can handle only media tags here

            Guid id = StorageTag.GetIdAsGuidFromTag(storageTag);
            string tag;
            Stream result; // we update these two if the lookup succeeds
            return _mediaStreamMappings.TryGetValue(id, out tag)
                && _documentStreams.TryGetValue(tag, out result) ? result : null;
        }

        /// <summary>
        /// True while any tag is queued for saving. PersistStreams clears this only when the Save
        /// flag is set.
        /// </summary>
        public bool HasModifications()
        {
            return _modifiedStreams.Any();
        }

        /// <summary>
        /// The tag is normalized first, so a wildcard media tag marks the matching cached key
        /// rather than the literal text.
        /// </summary>
        public void MarkStreamAsModified(string streamTag)
        {
            if (streamTag == null)
                throw new ArgumentNullException(nameof(streamTag));

            streamTag = FindTagIfMatches(streamTag);
            _modifiedStreams.Add(streamTag);
        }

        /// <summary>
        /// The pattern accepts "Media#", a GUID with optional braces or hyphens, then "#?#" and two
        /// numbers separated by "#". For a match, the first two and last two '#' segments are kept
        /// and the first cached key with that start and end is returned. For example,
        /// "Media#&lt;guid&gt;#?#1#2" matches a key "Media#&lt;guid&gt;#x#1#2". If no key matches,
        /// the result is null. Tags that do not fit the pattern are returned unchanged.
        /// </summary>
        private string FindTagIfMatches(string streamTag)
        {
            var regex = new Regex(@"^Media#[{(]?[0-9a-fA-F]{8}[-]?([0-9a-fA-F]{4}[-]?){3}[0-9a-fA-F]{12}[)}]?#\?#[0-9]+#[0-9]+$", RegexOptions.IgnoreCase);

            //The tag is sometimes a media tag with added characters (guid#?#number#number) where the '?' need to be found
            if (regex.Matches(streamTag).Count == 1)
            {
                var idComponents = streamTag.Split('#');
                var start = $"{idComponents[0]}#{idComponents[1]}";
                var end = $"#{idComponents[3]}#{idComponents[4]}";
                streamTag = _documentStreams.Keys.FirstOrDefault(k => k.StartsWith(start, StringComparison.OrdinalIgnoreCase)
                                                               && k.EndsWith(end, StringComparison.OrdinalIgnoreCase));
            }
            return streamTag;
        }


        /// <summary>
        /// Reads the root stream first, using the GUID from the root tag. It then removes the
        /// root's entry from the caller's list, and First throws if no entry has that id. The
        /// remaining parts are parsed straight into _documentStreams under the same lock as
        /// GetReadStream, and their tokens are registered in the id mapping.
        /// </summary>
        private Stream GetStreamsAsTheyArrive(Stream responseStream, IList<DocumentStreamData> streamsData, string rootStorageTag)
        {
            // Get the stream ID of the root document strean. First read it and find the rootstream object
            Guid rootStreamID = StorageTag.GetIdAsGuidFromTag(rootStorageTag);
            RebufferableBinaryReader responseBufferedStreamReader;
            var rootStream = MultiPartStreamDataParser.ParseRootStream(responseStream, rootStreamID, out responseBufferedStreamReader);
            streamsData.Remove(streamsData.First(p => p.StreamID == rootStreamID));

            // Parse the remaining streams into the cache
            lock (_documentStreams)
            {
                MultiPartStreamDataParser.ParseStreamsAsTheyArrive(streamsData, responseBufferedStreamReader, _documentStreams);

                foreach (var token in streamsData.Select(x => x.Token))
                {
                    // TryAdd keeps any tag already mapped for the id, so a part does not replace
                    // an existing mapping.
                    _mediaStreamMappings.TryAdd(StorageTag.GetIdAsGuidFromTag(token), token);
                }
            }
            return rootStream;
        }


        public int StorageIdentifier { get; set; }
        /// <summary>
        /// Nothing in this class reads this value.
        /// </summary>
        public bool KeepAlive { get; set; }

        /// <summary>
        /// Performs no work. Streams are released through PersistStreams or Dispose.
        /// </summary>
        public void Close()
        {

        }

        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_documentServiceComunicator", Justification = "We want to use a single instance of communicator per activity host. Activity host will take care to dispose the object")]
        public void Dispose()
        {
            //Dispose streams
            if (TransactionalSettings.HasFlag(TransactionalFlags.Dispose))
            {
                foreach (var value in _documentStreams.Values)
                {
                    if (value != null)
                        value.Dispose();
                }
                _documentStreams.Clear();
                _mediaStreamMappings.Clear();
            }
        }

        /// <summary>
        /// Keyed by MediaId, so a later move of the same media replaces the earlier command.
        /// </summary>
        public void RememberMovedMedia(DtoMovedMedia movedMedia)
        {
            _movedMedia[movedMedia.MediaId] = movedMedia;
        }

        /// <summary>
        /// All three ids must be set, otherwise ArgumentException names the copiedMedia parameter.
        /// The link is then stored with its copy.
        /// </summary>
        public void RememberCopiedMedia(DtoCopiedMedia copiedMedia, MediaCopy copy)
        {
            if (copiedMedia.MediaId == Guid.Empty) { throw new ArgumentException("copiedMedia must have non-empty MediaId", "copiedMedia"); }
            if (copiedMedia.NewOwnerId == Guid.Empty) { throw new ArgumentException("copiedMedia must have non-empty NewOwnerId", "copiedMedia"); }
            if (copiedMedia.SourceMediaId == Guid.Empty) { throw new ArgumentException("copiedMedia must have non-empty SourceMediaId", "copiedMedia"); }

            _mediaCopyReferences.Remember(copiedMedia, copy);
        }

        /// <summary>
        /// Passes this provider to the copy references so that copies depending on the changed
        /// source can be handled.
        /// </summary>
        public void MediaStreamWasChanged(Guid mediaId)
        {
            _mediaCopyReferences.SourceStreamChanged(this, mediaId);
        }

        /// <summary>
        /// Called when the Provider is using nStoreWrapper.
        /// MediaStorageTag references is used by the nStoreWrapper to be able to convert a
        /// stacked NStore stream back to its original form, so that when the source document is unloaded, we can
        /// return any accumulated media-blob streams to the nStore Stream Provider.
        /// </summary>
        public Dictionary<Guid, string> GetMediaStorageTagReferences()
        {
            return _mediaCopyReferences.MapToOriginalStorageKey;
        }

        /// <summary>
        /// Exports the same pieces of state that the first constructor reads from
        /// MemoryStreamProviderData. Most arguments are this provider's own field objects. The
        /// rearranged-media wrapper is new, but its moved-media dictionary is the field itself.
        /// </summary>
        public void FillTransactionData(ITransactionalDocData transactionalData)
        {
            transactionalData.SetBinaryDataStreams(_documentStreams);
            transactionalData.SetDeletedStreams(_deletedStreams);
            transactionalData.SetDocAudits(_auditList);
            transactionalData.SetDocIndicies(_indexList);
            transactionalData.SetModifiedStreams(_modifiedStreams);
            transactionalData.SetNames(_nameList);

            var rearrMedia = new RearrangedMedia();
            rearrMedia.CopiedMedia = _mediaCopyReferences.GetCopiedMedia();
            rearrMedia.MovedMedia = _movedMedia;
            transactionalData.SetRearrangedMedia(rearrMedia);

            transactionalData.SetMediaStorageTagReferences(GetMediaStorageTagReferences());
            transactionalData.SetLicensesToPay(_pageLicensesToPay);
            transactionalData.SetCurrentTree(_documentTree);
        }

        /// <summary>
        /// If the root is not new and no tree is held yet, the tree is loaded with the work item's
        /// document id, which requires GetWorkItemData to be set. An existing tree is synced, and
        /// IsModified records whether syncing changed it. Without any tree, a new structure is
        /// built from the document and flagged as modified.
        /// </summary>
        public void SyncStructureMedia(MIVONEXDocument rootDocument)
        {
            var syncer = new DocumentTreeSynchroniser();
            if (!_isNewRootDocument && _documentTree.DocumentTree == null)
            {
                _documentTree.DocumentTree = ServiceCommunicator.LoadDocumentTree(GetWorkItemData().DocumentID);
                _documentTree.IsModified = false;
            }
            if (_documentTree.DocumentTree != null)
            {
                _documentTree.IsModified = syncer.SyncUpTreeStructureWithDocumentChanges(rootDocument, _documentTree.DocumentTree);
            }
            else
            {
                _documentTree.DocumentTree = syncer.CreateDocumentStructure(rootDocument);
                _documentTree.IsModified = true;
            }
        }

        /// <summary>
        /// Returns an empty, writable, seekable memory stream. GetWriteStream uses it for new tags
        /// and to replace streams that cannot be written.
        /// </summary>
        internal static Stream GetNewWritableStream()
        {
            var stream = new MemoryStream();
            stream.SetLength(0);
            return stream;
        }
    }
}
