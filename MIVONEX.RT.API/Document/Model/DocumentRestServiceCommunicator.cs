using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces;
using MIVONEX.Common.Utilities;
using MIVONEX.RT.API.Document.Helper;
using MIVONEX.RT.API.Interfaces;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Main STORE API class that handles all backend communications.
    /// </summary>
    internal sealed class DocumentRestServiceCommunicator : ICache, IDocumentRestServiceCommunicator
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static MIVONEX.Common.Utilities.Logging.ILog _logger =
            MIVONEX.Common.Utilities.Logging.LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// The root document prefix
        /// </summary>
        internal const string PREFIX_ROOT_DOC = "Doc##";

        /// <summary>
        /// The document prefix
        /// </summary>
        internal const string PREFIX_DOC = "Doc#";

        /// <summary>
        /// The document type prefix
        /// </summary>
        internal const string PREFIX_DOC_TYPE = "DocType#";

        /// <summary>
        /// The media prefix
        /// </summary>
        internal const string PREFIX_MEDIA = "Media#";

        /// <summary>
        /// The is binary
        /// </summary>
        internal const string SUFIX_IS_BINARY = "isBinary";

        /// <summary>
        /// The separator character
        /// </summary>
        internal const char SEPARATOR = '#';

        /// <summary>
        /// The index of parent data
        /// </summary>
        internal const int INDEX_PARENT_ID = 1;

        /// <summary>
        /// The index of document id
        /// </summary>
        internal const int INDEX_ID = 2;

        /// <summary>
        /// The index of media type or work item id
        /// </summary>
        internal const int INDEX_MEDIA_TYPE_OR_WORK_IDEM_ID = 3;

        /// <summary>
        /// The REST media application json type
        /// </summary>
        internal const string APPLICATION_JSON = "application/json"; 

        /// <summary>
        /// Internal client used for communication to the servers.
        /// </summary>
        private IDocumentService _svcClient;

        /// <summary>
        /// The available media types to utilize.
        /// </summary>
        private static List<DtoMediaType> _availableMediaTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentRestServiceCommunicator" /> class.
        /// </summary>
        /// <param name="docService">The doc service.</param>
        internal DocumentRestServiceCommunicator(IDocumentService docService)
        {
            _svcClient = docService;
        }

        /// <summary>
        /// Gets the available media types.
        /// </summary>
        /// <value>
        /// The available media types.
        /// </value>
        public List<DtoMediaType> AvailableMediaTypes
        {
            get
            {
                // Every read calls the service again and replaces the static list seen by all
                // instances. Callers that only need the cached list should use the field.
                _availableMediaTypes = _svcClient.LoadAvailableMediaTypes().ToList();

                return _availableMediaTypes;
            }
        }

        /// <summary>
        /// Removes the child document workitems from the server.
        /// </summary>
        /// <param name="rootWorkItem">The root work item.</param>
        public void RemoveChildWorkItems(DtoWorkItemData rootWorkItem)
        {
            // A fresh id is generated for each call, so two removals never share one.
            _svcClient.RemoveChildWorkItems(rootWorkItem, Guid.NewGuid()); //we split destroying document trees out from transactions.
        }

        /// <summary>
        /// Splits the and reassigns documents.
        /// </summary>
        /// <param name="sourceDocumentID">The source document id.</param>
        /// <param name="childDocumentIds">The child document list.</param>
        /// <param name="parrentWI">The parent work item</param>
        /// <returns>
        /// Returns a list of detached workitems from the original.
        /// </returns>
        public IList<DtoWorkItemData> SplitAndReassignDocuments(Guid sourceDocumentID, IList<Guid> childDocumentIds, DtoWorkItemData parrentWI)
        {
            return _svcClient.SplitAndReassignDocuments(sourceDocumentID, childDocumentIds, parrentWI);
        }

        /// <summary>
        /// Saves the document audits.
        /// </summary>
        /// <param name="documentAudits">The document audits.</param>
        /// <param name="rootDocumentWorkItem">The root document work item.</param>
        public void SaveDocumentAudits(List<DtoDocumentAudit> documentAudits, DtoWorkItemData rootDocumentWorkItem)
        {
            _svcClient.SaveDocumentAudits(documentAudits, rootDocumentWorkItem);
        }

        /// <summary>
        /// Adjust the media files owners.
        /// </summary>
        /// <param name="modifiedExtensions">The extensions.</param>
        /// <param name="storageId"> The storage id holding the requested entities.</param>
        public bool AdjustExtensionOwners(DtoMediaOwnerModification modifiedExtensions, int storageId)
        {
            return _svcClient.AdjustExtensionOwners(modifiedExtensions, storageId);
        }

        /// <summary>
        /// Gets the audits for document.
        /// </summary>
        /// <param name="documentID">The document id.</param>
        /// <returns>
        /// Returns a list of audits on the requested document.
        /// </returns>
        public List<DtoDocumentAudit> GetDocumentAudits(Guid documentID)
        {
            return _svcClient.GetDocumentAudits(documentID).ToList();
        }

        /// <summary>
        /// Creates the transaction
        /// </summary>
        /// <returns>Returns the created transaction id.</returns>
        public Guid StartTransaction()
        {
            return _svcClient.CreateTransaction();
        }

        /// <summary>
        /// Commits a transaction.
        /// </summary>
        /// <param name="transactionId">The transaction id.</param>
        /// <param name="storageID">The storage id to assign for the transaction.</param>
        /// <param name="workItemData">The work item data.</param>
        /// <returns>Returns the work item data</returns>
        public DtoWorkItemData CommitTransaction(Guid transactionId, int storageID, DtoWorkItemData workItemData)
        {
            return _svcClient.CommitTransaction(transactionId, storageID, workItemData);
        }

        /// <summary>
        /// Aborts the specified transaction.
        /// </summary>
        /// <param name="transactionId">The transaction id.</param>
        public void AbortTransaction(Guid? transactionId)
        {
            // A missing transaction id means there is nothing to abort on the server.
            if (transactionId.HasValue)
                _svcClient.AbortTransaction(transactionId.Value);
        }

        #region IDocumentRestServiceCommunicator Members

        /// <summary>
        /// Saves all streams in one transaction; the transaction is aborted when the save fails.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        /// <returns>Returns the work item data.</returns>
        public DtoWorkItemData SaveStreams(DtoSaveStreamsData dataToSave)
        {
            try
            {
                return SaveStreamsData(dataToSave);
            }
            catch
            {
                // Any step that throws, including the commit, aborts the whole transaction before
                // the exception is rethrown, so nothing already appended is applied. If
                // StartTransaction itself failed, Transaction is still unset and AbortTransaction
                // does nothing.
                AbortTransaction(dataToSave.Transaction);
                throw;
            }
        }

        /// <summary>
        /// Loads a stream based on a given storage tag.
        /// </summary>
        /// <param name="storageTag">The storage tag.</param>
        /// <returns>Returns the stream.</returns>
        public Stream LoadStream(string storageTag)
        {
            return LoadStreamPrivate(storageTag);
        }

        /// <summary>
        /// Loads a root document with all streams the loading configuration asks for.
        /// </summary>
        /// <param name="storageTag">The storage tag of the root document.</param>
        /// <param name="docLoadingConfig">The loading configuration.</param>
        /// <returns>Returns the download result.</returns>
        public DownloadDocumentStreamResult LoadStreamsAll(string storageTag, DtoDocumentLoadingConfiguration docLoadingConfig)
        {
            // CreateMediaDTO and replaceIdWithType read the static media type list, so it is
            // loaded here once if nothing has loaded it yet. The list is shared by all instances.
            if (_availableMediaTypes == null)
                _availableMediaTypes = AvailableMediaTypes; // the media tags of the download are translated with them
            return _svcClient.DownloadStreamsAll(storageTag, docLoadingConfig);
        }

        /// <summary>
        /// Copies the document stored under the storage tag.
        /// </summary>
        /// <param name="storageTag">The storage tag of the document.</param>
        /// <param name="storageID">The storage id.</param>
        /// <returns>Returns the stream of the copy.</returns>
        public Stream CopyDocument(string storageTag, int storageID)
        {
            // Only the document id taken from the tag is sent to the server.
            return _svcClient.CopyDocument(StorageTag.GetDocumentIdFromTag(storageTag), storageID);
        }

        /// <summary>
        /// Copies a document tree for another process.
        /// </summary>
        /// <param name="documentID">The document id.</param>
        /// <param name="processType">The process to copy for.</param>
        /// <param name="storageID">The storage id.</param>
        /// <returns>Returns the work item of the copy.</returns>
        public DtoWorkItemData CopyDocumentForProcess(Guid documentID, string processType, int storageID)
        {
            return _svcClient.CopyDocumentForProcess(documentID, processType, storageID);
        }

        /// <summary>
        /// Saves the documents/medias with an existing transaction id.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        /// <exception cref="System.ArgumentNullException">dataToSave</exception>
        internal void saveOtherDocuments(DtoSaveStreamsData dataToSave)
        {
            // The check comes before the loop, because the loop reads the name, index and audit
            // data of dataToSave.
            if (dataToSave == null)
                throw new ArgumentNullException("dataToSave");

            HashSet<Guid> dataToSaveIds = new HashSet<Guid>();

            foreach (var item in dataToSave.GetOtherDocumentsToSave())
            {
                DtoDocumentData newDocument = CreateDocumentDto(item.Key, dataToSave.NameData);
                // Duplicate document ids within one save are rejected. Actions already appended
                // for earlier items stay in the transaction, and SaveStreams aborts it when this
                // exception propagates.
                if (dataToSaveIds.Contains(newDocument.DocumentID))
                    throw new InvalidOperationException(
                        string.Format("Failure while saving child documents. 2 or more children have the same GUID {0}", new { newDocument.DocumentID, newDocument.ParentDocumentID, newDocument.WorkItemIdentifier }));

                dataToSaveIds.Add(newDocument.DocumentID);

                // Index data is optional per document and is set before the document action is
                // appended, so it travels with it.
                if (dataToSave.IndexData.ContainsKey(newDocument.DocumentID))
                    newDocument.DocumentIndex = dataToSave.IndexData[newDocument.DocumentID];

                _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, newDocument, item.Value);

                // Audit data is appended right after its document, keyed by the document id text,
                // so it lands in the same transaction.
                if (dataToSave.AuditData.ContainsKey(newDocument.DocumentID))
                {
                    var dctsToAudit = dataToSave.AuditData[newDocument.DocumentID].DocumentAudits;
                    _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, newDocument.DocumentID.ToString(), dataToSave.AuditData[newDocument.DocumentID].WorkItemData, dctsToAudit);
                }
            }
        }

        /// <summary>
        /// Saves the root documents with an existing transaction id.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        internal void saveRootDocuments(DtoSaveStreamsData dataToSave)
        {
            foreach (var item in dataToSave.GetRootDocumentsToSave())
            {
                // another root document
                DtoDocumentData newDocument = CreateDocumentDto(item.Key, dataToSave.NameData);
                // Index data is optional and must be set before the append to be sent.
                if (dataToSave.IndexData.ContainsKey(newDocument.DocumentID))
                    newDocument.DocumentIndex = dataToSave.IndexData[newDocument.DocumentID];

                _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, newDocument, item.Value);

                //We abuse this route to ensure audit data is also children of the rootdocument.
                //When we save root documents (which should only have root documents, we append the audit data for it)
                //Mainly because we need to control the initial state of the rootdocument. 
                //This is modified and passed into the document API by the DocumentAPI itSelf.
                if (dataToSave.AuditData.ContainsKey(newDocument.DocumentID))
                {
                    var dctsToAudit = dataToSave.AuditData[newDocument.DocumentID].DocumentAudits;
                    _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, newDocument.DocumentID.ToString(), dataToSave.AuditData[newDocument.DocumentID].WorkItemData, dctsToAudit);
                }
            }
        }

        /// <summary>
        /// Saves the document types with an existing transaction id.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        internal void saveDocumentTypes(DtoSaveStreamsData dataToSave)
        {
            foreach (var item in dataToSave.GetDocumentTypesToSave())
            {
                DtoDocumentTypeData documentTypeData = CreateDocumentTypeDto(item.Key);
                // Each document type key is turned into type data before it is appended with its
                // stream.
                _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, documentTypeData, item.Value);
            }
        }

        /// <summary>
        /// Saves the media file.
        /// </summary>
        /// <param name="dataToSave">Streams to be saved.</param>
        internal void saveMedias(DtoSaveStreamsData dataToSave)
        {
            foreach (var item in dataToSave.GetMediasToSave())
            {
                //not root document
                DtoMediaDataStream media = CreateMediaDTO(item.Key);
                // Media are appended with their streams. The media type is resolved from the
                // static list loaded earlier.
                _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, media, item.Value);
            }
        }

        /// <summary>
        /// Adds the move operations of the rearranged media to the transaction.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        private void AddRearrangedMedia(DtoSaveStreamsData dataToSave)
        {
            // The move operations are always appended as JSON, even when nothing was rearranged.
            _svcClient.AppendTransactionalActionMoveOps(dataToSave.Transaction.Value, JsonConvert.SerializeObject(dataToSave.RearrangedMedia));
        }

        /// <summary>
        /// Marks documents that where removed for deletion.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        internal void deleteDocuments(DtoSaveStreamsData dataToSave)
        {
           foreach (var docKey in dataToSave.GetDocumentsToDelete())
           {
               DtoDocumentData doc = CreateDocumentDto(docKey, dataToSave.NameData);
               _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, doc, null); //stream null asserts deletion
           }
        }

        /// <summary>
        /// Marks media files that where removed for deletion
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        internal void deleteMedias(DtoSaveStreamsData dataToSave)
        {
            foreach (var mediaKey in dataToSave.GetMediasToDelete())
            {
                DtoMediaDataStream media = CreateMediaDTO(mediaKey);
                _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, media, null); //stream null asserts deletion
            }
        }

        /// <summary>
        /// Adds page counters to be tracked on the server by the currently used document types.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        internal void AddPageCounters(DtoSaveStreamsData dataToSave)
        {
            // Page counters are always appended, whatever PageLicenses holds.
            _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, dataToSave.PageLicenses);
        }

        /// <summary>
        /// Indicates if the given document collects document audit data
        /// </summary>
        /// <param name="workItem">The work item.</param>
        /// <returns>
        /// True if the document collects document audits on the throttling instance.
        /// </returns>
        internal bool CollectsDocumentAudit(DtoWorkItemData workItem)
        {
            return _svcClient.CollectsDocumentAudit(workItem);
        }
        

        /// <summary>
        /// Rewinds the streams to be at their currently saved position.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        private static void RewindStreams(DtoSaveStreamsData dataToSave)
        {
            foreach (var stream in dataToSave.StreamsToSave)
            {
                // Streams that cannot seek are left at their current position.
                if (stream.Value.CanSeek)
                    stream.Value.Position = 0;
            }
        }

        /// <summary>
        /// Saves all streams in one single transaction.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        /// <returns>Returns the work item data.</returns>
        private DtoWorkItemData SaveStreamsData(DtoSaveStreamsData dataToSave)
        {
            // The save runs as one server transaction whose steps are appended in a fixed order.
            // The tree goes first, then root documents before child documents, then document types
            // and media, then the media moves, deletions and page counters. Only after all of
            // these is the transaction committed. Every step reads Transaction.Value, so the
            // transaction must be started before any of them.
            dataToSave.Transaction = StartTransaction();
            //we save the document treedata before anything else. We want to keep the document tree in tact before we append new data.
            saveDocumentTree(dataToSave);
            saveRootDocuments(dataToSave);
            saveOtherDocuments(dataToSave);
            saveDocumentTypes(dataToSave);
            saveMedias(dataToSave);
            AddRearrangedMedia(dataToSave);
            deleteDocuments(dataToSave);
            deleteMedias(dataToSave);
            AddPageCounters(dataToSave);
            
            // The storage id for the whole commit comes from the save data, not from the
            // individual tags.
            return CommitTransaction(dataToSave.Transaction.Value, dataToSave.GetStorageToSave(), dataToSave.WorkItemData);
        }

        /// <summary>
        /// Saves the document tree for a given document tree data.
        /// </summary>
        /// <param name="dataToSave">The data to save.</param>
        private void saveDocumentTree(DtoSaveStreamsData dataToSave)
        {
            // A save without tree data appends no tree action.
            if (dataToSave.DocumentTreeData != null)
                _svcClient.AppendTransactionalAction(dataToSave.Transaction.Value, dataToSave.DocumentTreeData);
        }


        /// <summary>
        /// Load the tree for a given document id.
        /// </summary>
        /// <param name="documentID">Document ID to load the tree from.</param>
        /// <returns></returns>
        public DtoDocumentTreeItem LoadDocumentTree(Guid documentID)
        {
            return _svcClient.LoadTreeForDocument(documentID);
        }

        #region Private/Protected Methods

        /// <summary>
        /// Creates the document dto.
        /// </summary>
        /// <param name="documentKey">The document key.</param>
        /// <param name="nameData">The document name data.</param>
        /// <returns>Returns a DTO document data.</returns>
        private static DtoDocumentData CreateDocumentDto(string documentKey, Dictionary<Guid, string> nameData)
        {
            // A document key has the form "Doc#<parent>#<id>#<work item>". A root key starts with
            // "Doc##", so its parent segment is empty. For example, "Doc##<id>#<wi>" splits into
            // "Doc", "", "<id>" and "<wi>". A key with fewer than four segments throws
            // IndexOutOfRangeException.
            var splitArray = documentKey.Split(SEPARATOR);

            Guid? parentDocID = null;
            // An empty or blank parent segment means a root document, which gets no parent id.
            if (!string.IsNullOrWhiteSpace(splitArray[INDEX_PARENT_ID]))
                parentDocID = new Guid(splitArray[INDEX_PARENT_ID]);

            Guid docId = Guid.Parse(splitArray[INDEX_ID]);
            var retVal =new DtoDocumentData
                   {
                       DocumentID = docId,
                       ParentDocumentID = parentDocID,
                       WorkItemIdentifier = new Guid(splitArray[INDEX_MEDIA_TYPE_OR_WORK_IDEM_ID])
                   };
            // Without an entry in the name data, the document id text is used as the name.
            string name = splitArray[INDEX_ID];
            if (nameData.ContainsKey(docId))
                name = nameData[docId];
            retVal.DocumentName = name;
            return retVal;
        }

        /// <summary>
        /// Creates the document type dto.
        /// </summary>
        /// <param name="documentTypeKey">The document type key.</param>
        /// <returns>Returns a document type data object.</returns>
        private static DtoDocumentTypeData CreateDocumentTypeDto(string documentTypeKey)
        {
            // A document type key holds the process id at index 1, the type id at index 2 and the
            // type name at index 3. A non-numeric process id throws a FormatException.
            var splitArray = documentTypeKey.Split(SEPARATOR);
            return new DtoDocumentTypeData
                                 {
                                     DocumentTypeID = splitArray[INDEX_ID],
                                     DocumentTypeName = splitArray[3],
                                     ProcessID = int.Parse(splitArray[1])

                                 };
        }

       /// <summary>
        /// Creates the media DTO for a given initial storage tag.
        /// </summary>
        /// <param name="mediaKey">The media key.</param>
        /// <returns>Returns a media DTO stream data object.</returns>
        private static DtoMediaDataStream CreateMediaDTO(string mediaKey)
        {
            int docMediaTypeID;
            // A media key holds the owning document id at index 1, the media id at index 2 and the
            // numeric media type id at index 3.
            var splitArray = mediaKey.Split(SEPARATOR);

            DtoMediaType docMediaType = null;
            // A non-numeric media type, or one missing from the loaded list, leaves
            // DocumentMediaType null instead of failing.
            if (!int.TryParse(splitArray[INDEX_MEDIA_TYPE_OR_WORK_IDEM_ID], out docMediaTypeID))
                docMediaType = null;
            else
                docMediaType = _availableMediaTypes.FirstOrDefault(mt => mt.MediaTypeID == docMediaTypeID);

            return new DtoMediaDataStream
                    {
                        DocumentMediaID = new Guid(splitArray[INDEX_ID]),
                        DocumentID = new Guid(splitArray[INDEX_PARENT_ID]),
                        DocumentMediaType = docMediaType
                    };
        }

        /// <summary>
        /// Loads a stream based on a given storage tag/
        /// </summary>
        /// <param name="storageTag">The cache name.</param>
        /// <returns>
        /// Returns a stream.
        /// </returns>
        private Stream LoadStreamPrivate(string storageTag)
        {
            var idParts = storageTag.Split(SEPARATOR);
            // An optional fifth segment names the storage the stream is expected in. Without it,
            // -1 is passed.
            int downloadExpectedStorageID = idParts.Length < 5 ? -1 : int.Parse(idParts[4]);

            if (StorageTag.IsDocumentTag(storageTag))
                return _svcClient.DownloadStream(Guid.Parse(idParts[INDEX_ID]), "DOC", downloadExpectedStorageID);
            
            // A document type tag carries the type key at index 3 and the process id at index 1.
            // The returned type data is not used here.
            if (StorageTag.IsDocumentTypeTag(storageTag))
            {
                DtoDocumentTypeData documentTypeData = null;
                return _svcClient.DownloadDocumentType(idParts[INDEX_MEDIA_TYPE_OR_WORK_IDEM_ID], int.Parse(idParts[INDEX_PARENT_ID]), out documentTypeData);
            }

            // Any tag that is neither a document nor a document type tag is loaded as media.
            return _svcClient.DownloadStream(new Guid(idParts[INDEX_ID]), "MEDIA", downloadExpectedStorageID);
        }

        /// <summary>
        /// Replaces the media type system Type identifer with its media type system name.
        /// </summary>
        /// <param name="mediaStorageTag">The media storage tag.</param>
        /// <param name="overrideStorageID">The storage id to use when the tag does not hold one.</param>
        /// <returns>
        /// Returns a new storage tag having the enum identifer type for the media type system type.
        /// </returns>
        internal static string replaceIdWithType(string mediaStorageTag, int? overrideStorageID = null)
        {

            Guid guid;
            // Every segment that parses as a Guid is lowercased, so the returned tag spells
            // identifiers the same way whatever case the input used. Other segments are kept as
            // they are.
            string[] strArray = mediaStorageTag.Split(SEPARATOR).Select(v => Guid.TryParse(v, out guid) ? v.ToLowerInvariant() : v).ToArray();
            // Here the fourth segment is the media type identifier as a Guid, while CreateMediaDTO
            // expects the numeric media type id at the same place. A tag in the wrong form throws
            // a FormatException.
            Guid medaiTypeID = Guid.Parse(strArray[INDEX_MEDIA_TYPE_OR_WORK_IDEM_ID]);
            int storageID = -1;
            // Get the storage id holding the media. In order to handle migration correctly 
            // we make these objects nullable.
            if (strArray.Length == 5)
                storageID = int.Parse(strArray[4]);
            else
            {
                if(overrideStorageID !=null)
                    storageID = overrideStorageID.Value ; // Handles older (yet to be migrated documents) and considers it as the first media server
            }

            // Compare just the id which uniquelly names the media type.
            DtoMediaType docMediaType = _availableMediaTypes.FirstOrDefault(mt => mt.MediaTypeIdentifier == medaiTypeID);
            string docMediaTypeName = string.Empty;

            // For system media types we send the (int) Enum type name. It has a special 
            // meaning to the server
            if (docMediaType.IsSystemMediaType)
            {
                // System media types other than WorkItem get no binary marker. WorkItem and all
                // user defined types are sent with "#IsBinary".
                if (docMediaType.SystemMediaType != DtoSystemMediaType.WorkItem)
                    docMediaTypeName = string.Format("{0}#{1}", docMediaType.MediaTypeID.ToString(), storageID.ToString()); //// format int system media
                else
                    docMediaTypeName = string.Format("{0}#{1}#IsBinary", docMediaType.MediaTypeID.ToString(), storageID.ToString());
            }
            else
            {
                // For user defined media types send the media type id marked as binary
                docMediaTypeName = string.Format("{0}#{1}#IsBinary", docMediaType.MediaTypeID.ToString(), storageID.ToString());
            }


            // The first three segments are kept and the identifier is replaced by the numeric type
            // id plus storage id. For example, "Media#a#b#<identifier>" with type id 7, override
            // storage 2 and a user defined type gives "Media#a#b#7#2#IsBinary".
            return string.Format(
                "{0}#{1}#{2}#{3}",
                strArray[0],
                strArray[1],
                strArray[2],
                docMediaTypeName);
        }

        #endregion Private/Protected Methods

        #endregion IDocumentRestServiceCommunicator Members

        #region ICache Members

        /// <summary>
        /// Gets the friendly name.
        /// </summary>
        public string Name
        {
            // A fixed name, the same for every instance.
            get { return "DocumentRestServiceCommunicator"; }
        }

        #endregion ICache Members
    }
}
