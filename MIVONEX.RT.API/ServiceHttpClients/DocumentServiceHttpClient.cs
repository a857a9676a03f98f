using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;
using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Services;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.Common.Utilities.Extensions;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.OEM;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    /// <summary>
    /// Provides methods of the DocumentService API.
    /// </summary>
    [Obsolete("This class will become obsolete in version 3+")]
    public class DocumentServiceHttpClient: IDisposable, ISTGHttpClient, MIVONEX.Common.Interfaces.Services.IDocumentService, MIVONEX.RT.API.Interfaces.IDocumentService
    {
        /// <summary>
        /// One generator of multipart parts per open transaction, keyed by the Guid from
        /// CreateTransaction. Entries leave the map on commit or abort.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, MultipartFormDataContentGenerator> _transactionalActions = new ConcurrentDictionary<Guid, MultipartFormDataContentGenerator>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentServiceHttpClient"/> class.
        /// </summary>
        [Obsolete("This class will become obsolete in version 3+")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Disposed object in IDisposable.Dispose() method implmentation")]
        public DocumentServiceHttpClient()
            : this(String.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentServiceHttpClient"/> class.
        /// </summary>
        /// <param name="serviceUrl">The url used to access the document service.</param>
        [Obsolete("This class will become obsolete in version 3+")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Disposed object in IDisposable.Dispose() method implmentation")]
        public DocumentServiceHttpClient(string serviceUrl)
        {
            // An empty or null URL falls back to the configured service address. The versioned
            // appendix is always added, giving the base address for all relative routes below.
            var apiVersision = new ApiVersionHelper(ServiceType.Document);
            serviceUrl = String.IsNullOrEmpty(serviceUrl)
                             ? apiVersision.ServiceAddress
                             : serviceUrl;

            var appendix = apiVersision.InsertVersionIntoUrlAppendix(apiVersision.ServiceAppendix);
            var serviceUriWithVersion = new Uri(serviceUrl + appendix);
            _documentServiceHttpClient = new ServiceHttpClientBase(ClientFactory.InternalDefault.GetHandler(), serviceUriWithVersion, ClientFactory.InternalDefault.GetAuthenticator());
            // Three minutes, because commits and stream downloads can carry large bodies.
            _documentServiceHttpClient.Timeout = new TimeSpan(0, 3, 0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentServiceHttpClient"/> class.
        /// </summary>
        /// <param name="httpMessageHandler">The handler used to send the requests.</param>
        /// <param name="options">The options holding the document service endpoint.</param>
        /// <param name="authenticator">The authenticator used for the requests.</param>
        /// <param name="versionOverride">An optional api version to use instead of the default one.</param>
        internal DocumentServiceHttpClient(HttpMessageHandler httpMessageHandler, IClientFactoryOptionsInternal options, Authenticator authenticator, string versionOverride = null)
        {
            var apiVersion = new ApiVersionHelper(ServiceType.Document, versionOverride);
            // The endpoint comes from the options. versionOverride only changes the version put
            // into the appendix.
            var serviceUriWithVersion = options.DocumentServiceEndpoint.ToUriWithAppendix(apiVersion.InsertVersionIntoUrlAppendix(apiVersion.ServiceAppendix));
            _documentServiceHttpClient = new ServiceHttpClientBase(httpMessageHandler, serviceUriWithVersion, authenticator);
            _documentServiceHttpClient.Timeout = new TimeSpan(0, 3, 0);
        }

        /// <summary>
        /// Gets a value indicating whether a document tree type collects documentaudit.
        /// </summary>
        /// <param name="workItem">the workItem to get he documenttree for</param>
        /// <returns>Gets a value indicating whether a document tree type collects documentaudit</returns>
        public bool CollectsDocumentAudit(DtoWorkItemData workItem)
        {
            // workItem must not be null. Only its ActivityInstanceID goes into the route.
            return _documentServiceHttpClient.Get<bool>(String.Format("Documents/collectsAuditForInstance/{0}", workItem.ActivityInstanceID));
        }

        /// <summary>
        /// Method to call to start a transaction call.
        ///<remarks>
        /// This faciliates calling several methods without hitting the databae every time
        /// This should be called to indicate that the desired call will issue several actions to the database
        /// The actions are not actually comitted until the Commit transaction method is called to save the job.
        ///</remarks>
        /// </summary>
        /// <returns>Returns the key guid for the transaction object.</returns>
        public Guid CreateTransaction()
        {
            var id = Guid.NewGuid();
            // Guid.NewGuid makes a clash practically impossible. The check keeps an existing
            // generator from being replaced if one did occur.
            if (_transactionalActions.ContainsKey(id) == false)
            {
                _transactionalActions[id] = new MultipartFormDataContentGenerator(id.ToString());
            }

            return id;
        }
        /// <summary>
        /// While positive, each CommitTransaction call lowers it by one and throws
        /// TaskCanceledException before any request is sent.
        /// </summary>
        internal int TransactionCommitFailsXTimes { get; set; }

        /// <summary>
        /// Method to notify the server that the data you have created 
        ///<remarks>
        /// This method is designed for communicating with the server that your actions are ready to be committed to the database
        /// </remarks>
        /// </summary>
        /// <param name="transaction">The key to the data you are wanting to commit</param>
        /// <param name="storageID">The storage adapter id to commit to</param>
        /// <param name="workItemData">The original ETAg Timestamp to check for simultaneous updates by other users</param>
        public DtoWorkItemData CommitTransaction(Guid transaction, int storageID, DtoWorkItemData workItemData)
        {
            // Unknown ids, and ids already committed or aborted, are rejected here before any
            // request.
            if (_transactionalActions.ContainsKey(transaction) == false)
            {
                throw new ArgumentException("the transaction with provided guid does not exist");
            }
            try
            {
                if (this.TransactionCommitFailsXTimes > 0)
                {
                    this.TransactionCommitFailsXTimes--;
                    throw new TaskCanceledException("This fails du to a unit test.");
                }
                return SingleTransfer(transaction, storageID, workItemData);
            }
            finally
            {
                // The transaction is removed whether the commit succeeds or throws. A failed
                // commit cannot be retried with the same id: create a new transaction and append
                // the actions again.
                MultipartFormDataContentGenerator content;
                _transactionalActions.TryRemove(transaction, out content);
            }
        }

        private DtoWorkItemData SingleTransfer(Guid transaction, int storageID, DtoWorkItemData workItem)
        {
            using (var message = new HttpRequestMessage(HttpMethod.Post,
                String.Format("Transaction/{0}/Storage/{1}", transaction, storageID)))
            {
                // Under HTTP/1.0 chunked transfer encoding is not available.
                message.Version = new Version(1, 0);
                // The caller's timestamp goes out as If-Match so the server can reject the commit
                // if someone else changed the item meanwhile. A null work item passes a null
                // timestamp.
                message.Headers.AddAsIfMatchHeader(workItem?.TimeStamp);

                // CreateGenerator runs the queued factories only now, so every stream and DTO
                // appended earlier is read at this point.
                using (var result = _documentServiceHttpClient.Send(message, getTransactionContent(transaction).CreateGenerator()))
                {
                    if (!result.IsSuccessStatusCode)
                    {
                        throw OwinServiceExceptionHelper.HandleOwinServiceError(result);
                    }

                    var stringResult = result.Content.ReadAsStringAsync().GetResultFromTask();
                    // A timestamp from the response ETag replaces the one in the body, so the
                    // returned item carries the version the next commit must send.
                    var timestamp = result.Headers.GetTimestampFromETag();
                    if (null == stringResult)
                    {
                        return null;
                    }

                    var returnItem = JsonConvert.DeserializeObject<DtoWorkItemData>(stringResult, JsonHelper.GetDefaultJSONSerializerSetting());
                    if (!string.IsNullOrEmpty(timestamp))
                    {
                        returnItem.TimeStamp = timestamp;
                    }

                    return returnItem;
                }
            }
        }

        /// <summary>
        /// Aborts the sent data without sending it to the database.
        /// </summary>
        /// <param name="transaction">The key guid to the data you wish to delete.</param>
        public void AbortTransaction(Guid transaction)
        {
            MultipartFormDataContentGenerator content;
            // An unknown id is ignored. Queued factories are dropped without running, so the
            // appended streams are neither read nor disposed here.
            _transactionalActions.TryRemove(transaction, out content);
        }

        private MultipartFormDataContentGenerator getTransactionContent(Guid transactionID)
        {
            // Throws ArgumentException for unknown, committed or aborted transactions.
            if (_transactionalActions.TryGetValue(transactionID, out var content) == false)
            {
                throw new ArgumentException("the transaction with provided guid does not exist");
            }

            return content;
        }

        /// <summary>
        /// Saves the document files to the server.
        /// </summary>
        /// <param name="transactionID">The id of the transaction to use.</param>
        /// <param name="dto">The document data to associate with the stream.</param>
        /// <param name="stream">The document written as a stream.</param>
        public void AppendTransactionalAction(System.Guid transactionID, DtoDocumentData dto, System.IO.Stream stream)
        {
            var contents = getTransactionContent(transactionID);
            // A null stream queues an empty part typed DOC_DEL, meaning a delete of the document
            // named by dto.DocumentID.
            if (stream == null)
            {
                contents.Add(() => CreateFileContent(new MemoryStream(), dto.DocumentID.ToString(), JsonConvert.SerializeObject(dto), "DOC_DEL", "application/octet-stream"));
            }
            else
            {
                // The stream and the dto are captured, not copied. Both are read only at commit,
                // so the stream must stay open and unchanged until then, and later changes to dto
                // are sent.
                contents.Add(() => CreateFileContent(stream, dto.DocumentID.ToString(), JsonConvert.SerializeObject(dto), "DOC", "application/octet-stream"));
            }
        }

        /// <summary>
        /// Saves the document audit to the server.
        /// </summary>
        /// <param name="transactionID">The id of the transaction to use.</param>
        /// <param name="documentID">The id of the document to associate with the audits.</param>
        /// <param name="dto">The document data to associate with the audit data through the doc tree item id.</param>
        /// <param name="value">The audit of the document as it was accessed through the work flow.</param>
        public void AppendTransactionalAction(System.Guid transactionID, string documentID, DtoWorkItemData dto, System.Collections.Generic.IList<DtoDocumentAudit> value)
        {
            // A null audit list is sent as an empty list, never omitted.
            if (value == null)
            {
                value = new List<DtoDocumentAudit>();
            }

            var contents = getTransactionContent(transactionID);
            // The audit list is serialized inside the factory, so entries added before the commit
            // are included.
            contents.Add(() => CreateFileContent(value.SerializeObject(MIVONEX.Common.Utilities.SerializationType.Pdf), documentID, JsonConvert.SerializeObject(dto), "DOC_AUDIT", "application/octet-stream"));
        }

        /// <summary>
        /// Saves the PageLicenses by start and count values
        /// </summary>
        /// <param name="transactionID">The id of the transaction to use.</param>
        /// <param name="countedPages">licenses of pages linked with their start and end counter</param>
        public void AppendTransactionalAction(System.Guid transactionID, PageLicenses countedPages)
        {
            var contents = getTransactionContent(transactionID);
            // The licences travel only in the mivonex-dto header. The body is empty and the
            // transaction id serves as the part key.
            contents.Add(() => CreateFileContent(new MemoryStream(), transactionID.ToString(), JsonConvert.SerializeObject(countedPages), "PAGE_LICENSES", "application/octet-stream"));
        }

        /// <summary>
        /// Saves the document tree to the server.
        /// </summary>
        /// <param name="transactionID">The id of the transaction to use.</param>
        /// <param name="docStructure">The document tree data used to build the document in memory.</param>
        public void AppendTransactionalAction(System.Guid transactionID, DocumentStructureData docStructure)
        {
            // Without a tree nothing is queued at all.
            if (docStructure.DocumentTree == null)
                return;

            var contents = getTransactionContent(transactionID);
            // Unlike the other overloads, the tree is converted now, not at commit. An unmodified
            // tree still sends a part, with an empty body, so the document id still reaches the
            // server.
            var docTree = docStructure.IsModified ? docStructure.DocumentTree.ConvertToJsonStream() : new MemoryStream();
            contents.Add(() => CreateFileContent(docTree, transactionID.ToString(), docStructure.DocumentTree?.DocumentID.ToString(), "DOCUMENT_TREE", "application/octet-stream"));
        }

        /// <summary>
        /// Adds a transactioanal action for moving modified Media text at client side to database. Mostly affects the program data
        /// </summary>
        /// <param name="transactionID">The id of the transaction to use.</param>
        /// <param name="movedMedia">List of media IDs which were typed at the client side before moving.</param>
        public void AppendTransactionalActionMoveOps(System.Guid transactionID, string movedMedia)
        {
            var contents = getTransactionContent(transactionID);
            // movedMedia goes into the mivonex-dto header as given; the body is empty.
            contents.Add(() => CreateFileContent(new MemoryStream(), transactionID.ToString(), movedMedia, "Rearranged_media", "application/octet-stream"));
        }

        /// <summary>
        /// Saves the document type file to the server.
        /// </summary>
        /// <param name="transactionID">The id of the transaction to use.</param>
        /// <param name="dto">The document type data to associate with the stream.</param>
        /// <param name="stream">The document type written as a stream.</param>
        public void AppendTransactionalAction(System.Guid transactionID, DtoDocumentTypeData dto, System.IO.Stream stream)
        {
            var contents = getTransactionContent(transactionID);
            contents.Add(() => CreateFileContent(stream, dto.DocumentTypeID, JsonConvert.SerializeObject(dto), "TYPE", "application/octet-stream"));
        }

        /// <summary>
        /// Saves the media file to the server.
        /// </summary>
        /// <param name="transactionID">The id of the transaction to use.</param>
        /// <param name="dto">The document stream data to associate with the stream.</param>
        /// <param name="stream">The document type written as a stream.</param>
        public void AppendTransactionalAction(System.Guid transactionID, DtoMediaDataStream dto, System.IO.Stream stream)
        {
            var contents = getTransactionContent(transactionID);
            // A null stream queues an empty MEDIA_DEL part for dto.DocumentMediaID, otherwise a
            // MEDIA part with the stream.
            if (stream == null)
            {
                contents.Add(() => CreateFileContent(new MemoryStream(), dto.DocumentMediaID.ToString(), JsonConvert.SerializeObject(dto), "MEDIA_DEL", "application/octet-stream"));
            }
            else
            {
                contents.Add(() => CreateFileContent(stream, dto.DocumentMediaID.ToString(), JsonConvert.SerializeObject(dto), "MEDIA", "application/octet-stream"));
            }
        }
        /// <summary>
        /// Builds one multipart part. The body is the stream, and the metadata goes into the
        /// mivonex-* headers described below.
        /// </summary>
        private static StreamContent CreateFileContent(Stream stream, string streamKey, string jsonDTO, string type, string contentType = "application/octet-stream")
        {
            // Rewinds seekable streams so a stream that was already read is still sent from its
            // start.
            if (stream.CanSeek)
                stream.Position = 0;

            var fileContent = new DisposableStreamContent(stream)
            {
                Headers =
                {
                    ContentEncoding = { Encoding.UTF8.HeaderName }
                }
            };
            // Name and file name are quoted here by hand. The file name carries streamKey, which
            // identifies the part on the server.
            fileContent.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
            {
                Name = "\"files\"",
                FileName = "\"" + streamKey + "\"" 
            };

            var ct = new MediaTypeHeaderValue(contentType) { CharSet = "UTF-8" };
            fileContent.Headers.ContentType = ct;
            // The JSON is Base64-encoded because a header value cannot carry arbitrary text such
            // as line breaks or non-ASCII characters.
            fileContent.Headers.Add("mivonex-dto", jsonDTO.ConvertToBase64String());
            fileContent.Headers.Add("mivonex-dtotype", type);
            double size = -1;
            if (stream.CanSeek)
            {
                // Size in megabytes. For example, 1572864 bytes gives 1.5. It stays -1 when the
                // stream cannot seek.
                size = stream.Length / 1024f / 1024f;
            }

            // A fresh NumberFormatInfo uses culture-independent formatting, so the decimal
            // separator is always a dot, e.g. "1.5".
            fileContent.Headers.Add("mivonex-size", size.ToString(new NumberFormatInfo()));

            return fileContent;
        }


        /// <summary>
        /// Loads a document type.
        /// </summary>
        /// <param name="documentTypeName">THe name of the document type to download.</param>
        /// <param name="processID">The id of the NTX process the document type represents.</param>
        /// <param name="dto">A dto that represents the document type contents.</param>
        /// <returns>A stream of the document type requested.</returns>
        public System.IO.Stream DownloadDocumentType(string documentTypeName, int processID, out MIVONEX.Common.DTO.DtoDocumentTypeData dto)
        {
            var response = _documentServiceHttpClient.Get(String.Format("Documents/Types/{0}/{1}", documentTypeName, processID));
            if (response.IsSuccessStatusCode)
            {
                // The type's metadata arrives Base64-encoded in the mivonex-dto header. First()
                // throws if the header is missing.
                var conent = response.Headers.GetValues("mivonex-dto").First().ConvertFromBase64String();
                dto = JsonConvert.DeserializeObject<MIVONEX.Common.DTO.DtoDocumentTypeData>(conent);
                // The response is not disposed here, because the returned stream reads from it.
                // The caller owns that stream.
                return response.Content.ReadAsStreamAsync().Result;
            }

            // Any non-success status ends up as an exception, never as a null stream.
            throw OwinServiceExceptionHelper.HandleOwinServiceError(response);
        }

        /// <summary>
        /// Retrieves the media of a document as a stream.
        /// </summary>
        /// <param name="streamId">The id of the stream to download.</param>
        /// <param name="streamType">The type of the media to download.</param>
        /// <param name="storageID">The storage adapter id to download from.</param>
        /// <returns>A Stream containing the media of the specified document.</returns>
        public System.IO.Stream DownloadStream(System.Guid streamId, string streamType, int storageID)
        {
            // Argument order differs from placeholder order: the route is
            // Streams/{id}/Storage/{storage}/Type/{type}.
            var stream = _documentServiceHttpClient.GetStream(string.Format("Streams/{0}/Storage/{2}/Type/{1}", streamId, streamType, storageID));
            if (stream == null)
            {
                return null;
            }

            // The whole media is buffered in memory so the caller gets a seekable stream that no
            // longer depends on the connection.
            var returnStream = new MemoryStream();
            stream.CopyTo(returnStream);
            stream.Dispose();
            returnStream.Position = 0;
            return returnStream;
        }

        /// <summary>
        /// The method retrieve streams to a specified part
        /// modified to retrieve all streams
        /// </summary>
        /// <param name="rootStorageTag">The storage tag root document</param>
        /// <param name="docLoadingConfig">DTO that disposes document parts and media to load</param>
        /// <param name="streamsData">DTO that contains streams metadata</param>
        /// <returns></returns>
        public System.IO.Stream DownloadStreamsAll(string rootStorageTag, MIVONEX.Common.DTO.DtoDocumentLoadingConfiguration docLoadingConfig, out List<DocumentStreamData> streamsData)
        {
            // Eagerly copies the stream metadata into a list. The document stream is returned
            // unread.
            var result = DownloadStreamsAll(rootStorageTag, docLoadingConfig);
            streamsData = result.DocumentStreamDatas.ToList();
            return result.DocumentStream;
        }

        /// <summary>
        /// The method retrieve streams to a specified part.
        /// </summary>
        /// <param name="rootStorageTag">The storage tag root document</param>
        /// <param name="docLoadingConfig">DTO that disposes document parts and media to load</param>
        /// <returns>EndpointVersion 1 is the version prior to streaming changes introduced in 7.0</returns>
        public DownloadDocumentStreamResult DownloadStreamsAll(string rootStorageTag, MIVONEX.Common.DTO.DtoDocumentLoadingConfiguration docLoadingConfig)
        {
            List<DocumentStreamData> streamsData = new List<DocumentStreamData>();
            var streamId = MIVONEX.RT.API.Document.Model.StorageTag.GetIdAsGuidFromTag(rootStorageTag);

            // The storage id is the fifth '#'-separated segment of the tag. A tag with fewer than
            // five segments gives -1, and a non-numeric fifth segment makes Int32.Parse throw.
            string[] tagParts = rootStorageTag.Split('#');
            int storageId = tagParts.Length < 5 ? -1 : Int32.Parse(tagParts[4]);

            var message = JsonConvert.SerializeObject(docLoadingConfig);
            HttpResponseMessage httpResponse;
            // The loading configuration is sent as JSON. httpResponse is used after this call for
            // the headers that describe the body.
            var stream = _documentServiceHttpClient.GetStream(String.Format("Streams/{0}/Storage/{1}/All", streamId, storageId), () => new StringContent(message, Encoding.UTF8, "application/json"), out httpResponse);

            // Version 2 only when a DocEndpointVersion header contains "2". A missing header means
            // version 1.
            bool isVersion2 = false;
            if (httpResponse.Headers.Contains("DocEndpointVersion"))
            {
                isVersion2 = httpResponse.Headers.GetValues("DocEndpointVersion").Any(x => x.Equals("2"));
            }

            // The body starts with a JSON table of contents. Its byte length comes in the
            // mivonex-toc-length header, and the header must be present.
            byte[] tocLength = new byte[Convert.ToInt32(httpResponse.Headers.GetValues("mivonex-toc-length").First())];
            int tocRead = 0;
            // Read may return fewer bytes than asked for, so it loops until the table is complete.
            // It stops early if the stream ends first.
            while (tocRead < tocLength.Length)
            {
                int chunk = stream.Read(tocLength, tocRead, tocLength.Length - tocRead);
                if (chunk == 0)
                {
                    break;
                }
                tocRead += chunk;
            }

            // After the table the stream is positioned at the first byte of the document data,
            // which is returned to the caller as it is.
            streamsData = JsonConvert.DeserializeObject<List<DocumentStreamData>>(Encoding.UTF8.GetString(tocLength));
            for (int i = 0; i < streamsData.Count; i++)
            {
                // An entry without a token belongs to the root document and takes its tag.
                if (string.IsNullOrEmpty(streamsData[i].Token))
                {
                    streamsData[i].Token = rootStorageTag;
                }
                else if (!string.IsNullOrEmpty(streamsData[i].Token) && streamsData[i].Token.StartsWith("Media#", StringComparison.OrdinalIgnoreCase))
                {
                    streamsData[i].Token = DocumentRestServiceCommunicator.replaceIdWithType(streamsData[i].Token, storageId);
                }
                else if (!string.IsNullOrEmpty(streamsData[i].Token) && streamsData[i].Token.StartsWith("Doc#", StringComparison.OrdinalIgnoreCase) && streamsData[i].Token.Split('#').Length == 4)
                {
                    // A Doc# token with four segments gets the storage id appended, matching the
                    // five-segment root tag. For example, Doc#a#b#c with storage 3 becomes
                    // Doc#a#b#c#3.
                    streamsData[i].Token = streamsData[i].Token + "#" + storageId;
                }
            }

            // The stream stays open and is owned by the caller.
            return new DownloadDocumentStreamResult()
            {
                DocumentStreamDatas = streamsData,
                DocumentStream = stream,
                EndpointVersion = isVersion2 ? 2 : 1
            };
        }

        /// <summary>
        /// Splits the specified document and reassigns it's child documents.
        /// </summary>
        /// <param name="documentIdToSplit">The parent document to split.</param>
        /// <param name="documentIdsToReassign">The list of child documents to reassign.</param>
        /// <param name="parentWorkItem">The parent work item of the parent document.</param>
        /// <returns>A list of DtoWorkItemData's with the child work items updated to the existing child documents.</returns>
        public System.Collections.Generic.IList<MIVONEX.Common.DTO.DtoWorkItemData> SplitAndReassignDocuments(System.Guid documentIdToSplit, System.Collections.Generic.IList<System.Guid> documentIdsToReassign, MIVONEX.Common.DTO.DtoWorkItemData parentWorkItem)
        {
            MIVONEX.Common.DTO.DtoSplitDocumentHelper toSplit = new MIVONEX.Common.DTO.DtoSplitDocumentHelper()
            {
                ChildDocumentsToSplit = documentIdsToReassign,
                ParentDocumentWorkItem = parentWorkItem,
                ParentDocumentID = documentIdToSplit,
            };

            string message = JsonConvert.SerializeObject(toSplit);
            // Each call uses a fresh Guid as the transaction in the route. It is never one from
            // CreateTransaction and is not stored in _transactionalActions.
            return this._documentServiceHttpClient.Post<IList<Common.DTO.DtoWorkItemData>, StringContent>(String.Format("Transactions/{0}/SplitDocument", Guid.NewGuid()), () => new StringContent(message, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Reassigns the child DTO to a new parent DTO.  Useful when reworking a document inside a work flow.  This method does not commit the data to the database.
        /// </summary>
        /// <param name="childDocument">The child data transfer object to reassign.</param>
        /// <param name="parentWorkItem">The new parent work item.</param>
        /// <param name="transaction">The transaction identifier.</param>
        /// <returns>Returns a data transfer object representing a parentWorkItem.</returns>
        public MIVONEX.Common.DTO.DtoWorkItemData ReassignDocument(MIVONEX.Common.DTO.DtoDocumentData childDocument, MIVONEX.Common.DTO.DtoWorkItemData parentWorkItem, System.Guid transaction)
        {
            MIVONEX.Common.DTO.DtoDocumentDataWorkItem data = new DtoDocumentDataWorkItem()
            {
                DocumentData = childDocument,
                WorkItem = parentWorkItem,
            };

            string message = JsonConvert.SerializeObject(data);
            // The transaction id only appears in the route. Nothing is queued in
            // _transactionalActions.
            return this._documentServiceHttpClient.Post<Common.DTO.DtoWorkItemData, StringContent>(String.Format("Transactions/{0}/Documents/ReAssignDocument/", transaction ), () => new StringContent(message, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Loads a document tree for the specified document.
        /// </summary>
        /// <param name="documentId">The identifier of the document to load as a tree.</param>
        /// <returns>Returns a DTO representing the root of the document tree.</returns>
        public Common.DTO.DtoDocumentTreeItem LoadTreeForDocument(System.Guid documentId)
        {
            return this._documentServiceHttpClient.Get<MIVONEX.Common.DTO.DtoDocumentTreeItem>(String.Format("Documents/tree/{0}", documentId));
        }

        /// <summary>
        /// Removes the child document data transfer objects (and related children documents) from the provided work item.
        /// </summary>
        /// <param name="rootWorkItem">The work item to remove document work items from.</param>
        /// <param name="transaction">The transaction to to add to.</param>
        public void RemoveChildWorkItems(MIVONEX.Common.DTO.DtoWorkItemData rootWorkItem, System.Guid transaction)
        {
            string message = JsonConvert.SerializeObject(rootWorkItem);
            this._documentServiceHttpClient.Post<object, StringContent>(String.Format("Transactions/{0}/Documents/RemoveChildWorkItems", transaction), () => new StringContent(message, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Asks the service to copy the entire document tree for a process.  The process will also be responsible
        /// for removing any existing task documents based of the source document already in the database.
        /// </summary>
        /// <param name="documentID">The document to get a copy of.</param>
        /// <param name="processType">The process to copy for.</param>
        /// <returns>Returns a data object that represents the root tree item.</returns>
        public MIVONEX.Common.DTO.DtoWorkItemData CopyDocumentForProcess(System.Guid documentID, string processType, int storageID)
        {
            // Placeholder {3} is a new Guid per call. The request has no body because the content
            // factory returns null.
            return this._documentServiceHttpClient.Post<Common.DTO.DtoWorkItemData, HttpContent>(String.Format("Transactions/{3}/Documents/{0}/Process/{1}/storage/{2}", documentID, processType, storageID, System.Guid.NewGuid()), () => null);
        }

        /// <summary>
        /// Asks the service to copy a document and return the document as a stream.
        /// </summary>
        /// <param name="sourceDocumentID">The source document to get a copy of.</param>
        /// <param name="storageID">The storage adapter id the document is stored in.</param>
        public System.IO.Stream CopyDocument(System.Guid sourceDocumentID, int storageID)
        {
            // Buffered into memory like DownloadStream, so the returned copy is seekable and the
            // network stream is released.
            var stream = this._documentServiceHttpClient.GetStream(string.Format("Documents/{0}/storage/{1}/Copy", sourceDocumentID, storageID));
            if (stream == null)
            {
                return null;
            }

            var returnStream = new MemoryStream();
            stream.CopyTo(returnStream);
            stream.Dispose();
            returnStream.Position = 0;
            return returnStream;
        }

        /// <summary>
        /// Asks the service to copy given media (from other documents) and write those media to the specified document as extensions.
        /// </summary>
        /// <param name="destinationDocument">The document that the media will be written to</param>
        /// <param name="sourceMedia">Source media to be copied</param>
        /// <param name="storageID">The storage adapter id the media are stored in</param>
        /// <returns>Returns dictionary that has source media id's as keys and new media that has been copied from them</returns>
        public Dictionary<Guid, Guid> CopyMedia(Guid destinationDocument, IList<Guid> sourceMedia, int storageID)
        {
            string jsonString = JsonConvert.SerializeObject(sourceMedia);
            // Argument order differs from placeholder order: the route is
            // Documents/Storage/{storage}/{destination}/Parts/Copy.
            return this._documentServiceHttpClient.Post<Dictionary<Guid, Guid>, StringContent>(
                string.Format("Documents/Storage/{1}/{0}/Parts/Copy", destinationDocument, storageID),
                () => new StringContent(jsonString, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Asks the service to adjust the extension relations.
        /// </summary>
        /// <param name="modifiedExtensions">A list of copies to be made</param>
        /// <returns>true if returned without exceptions</returns>
        public bool AdjustExtensionOwners(DtoMediaOwnerModification modifiedExtensions, int storageID)
        {
            string jsonString = JsonConvert.SerializeObject(modifiedExtensions);

            return this._documentServiceHttpClient.Post<bool, StringContent>(
                string.Format("Documents/parts/storage/{0}/AdjustMediaOwners", storageID),
                () => new StringContent(jsonString, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        ///  Asks the service to load all available media types and returns them.
        /// </summary>
        /// <returns>Returns an array of available media types.</returns>
        public IList<MIVONEX.Common.DTO.DtoMediaType> LoadAvailableMediaTypes()
        {
            return this._documentServiceHttpClient.Get<List<MIVONEX.Common.DTO.DtoMediaType>>("MediaTypes");
        }

        /// <summary>
        /// Method to save document audits.
        /// </summary>
        /// <param name="documentAudits">A list of data transfer objects to save that contain all that is needed to identify the document as well as audit information.</param>
        /// <param name="rootDocumentWorkItem">The workitem for the root document</param>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Dto object.")]
        public void SaveDocumentAudits(System.Collections.Generic.IList<MIVONEX.Common.DTO.DtoDocumentAudit> documentAudits, MIVONEX.Common.DTO.DtoWorkItemData rootDocumentWorkItem)
        {
            var data = new DtoDocumentAuditWorkItemData()
            {
                DocumentAudits = documentAudits,
                WorkItemData = rootDocumentWorkItem,
            };

            string message = JsonConvert.SerializeObject(data);
            this._documentServiceHttpClient.Put<bool, StringContent>("DocumentAudit", () => new StringContent(message, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Method to retrieve a list of document audit entries for a given documentID.
        /// </summary>
        /// <param name="documentID">The id of the document to return audit for.</param>
        /// <returns>Returns a list of document audits.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Dto object.")]
        public System.Collections.Generic.IList<MIVONEX.Common.DTO.DtoDocumentAudit> GetDocumentAudits(System.Guid documentID)
        {
            return this._documentServiceHttpClient.Get<List<MIVONEX.Common.DTO.DtoDocumentAudit>>(String.Format("DocumentAudit/{0}", documentID.ToString()));
        }

        /// <summary>
        ///  Gets a list of indexed values for the specified document ID.
        /// </summary>
        /// <param name="documentID">The identifier of the document to search for.</param>
        /// <returns>Returns a list of indexed values for the specified document.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Dto object.")]
        internal System.Collections.Generic.IList<MIVONEX.Common.DTO.DtoDocumentIndex> GetDocumentIndex(System.Guid documentID)
        {
            return this._documentServiceHttpClient.Get<IList<MIVONEX.Common.DTO.DtoDocumentIndex>>(String.Format("Index/Document/{0}", documentID.ToString()));
        }

        /// <summary>
        /// Gets a list of indexed values for the specified document IDs.
        /// </summary>
        /// <param name="activityTypeID">The activity type to filter for.</param>
        /// <param name="documentIDs">The list of document identifiers to check for.  Set to null for all documents.</param>
        /// <returns>Returns a list of indexed values for the specified list of documents.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Dto object.")]
        internal IList<DtoDocumentIndex> GetDocumentIndex(int activityTypeID, IList<Guid> documentIDs)
        {
            string strDocumentIds = string.Empty;
            //The below code is not ideal in how process the input value. However when we looked at various ways to do the task
            //there was no optimal solution encountered, which looked less complicated than this one. So as a exception we are taking this up.
            if (documentIDs != null && documentIDs.Count > 0)
            {
                // Builds a JSON array of quoted ids by hand. Guid strings contain nothing that
                // needs escaping, e.g. two ids give ["id1","id2"].
                strDocumentIds = documentIDs.Select(d => string.Format("\"{0}\"", d.ToString())).Aggregate((i, j) => i + "," + j);
            }

            // A null or empty list is sent as "[]", which per the documentation means all
            // documents.
            strDocumentIds = string.Format("[{0}]", strDocumentIds);

            return this._documentServiceHttpClient.Post<IList<MIVONEX.Common.DTO.DtoDocumentIndex>, StringContent>(
                String.Format("Index/fields/{0}", activityTypeID),
                () => new StringContent(strDocumentIds, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Performs a search on the documents and their indexed values.
        /// </summary>
        /// <param name="filter">A filter to use with the search.</param>
        /// <param name="documentRestriction">An optional list of documents to restrict a search to. Set to null to return all documents.</param>
        /// <param name="oper">An optional settable operator with default to Or.</param>
        /// <returns>Returns a list of search results that represent indexed values.</returns>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists", Justification = "Dto object.")]
        internal System.Collections.Generic.IList<MIVONEX.Common.DTO.DtoSearchResult> SearchDocumentIndex(System.Collections.Generic.IList<MIVONEX.Common.DTO.DtoIndexFilter> filter, System.Collections.Generic.IList<System.Guid> documentRestriction, MIVONEX.Common.DTO.Operator oper = MIVONEX.Common.DTO.Operator.Or)
        {
            string strDocumentIDs = string.Empty;
            if (documentRestriction != null && documentRestriction.Count > 0)
            {
                // The ids are joined with ", " into a single path segment. With no restriction
                // that segment is empty, so the route ends in a slash.
                strDocumentIDs = documentRestriction.Select(i => i.ToString()).Aggregate((i, j) => i + ", " + j);
            }

            string requestJson = JsonConvert.SerializeObject(filter);
            return this._documentServiceHttpClient.Post<IList<MIVONEX.Common.DTO.DtoSearchResult>, StringContent>(
                String.Format("Index/-1/{0}/{1}", oper == MIVONEX.Common.DTO.Operator.And, strDocumentIDs),
                () => new StringContent(requestJson, Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Pings the service to see if it is responsive.
        /// </summary>
        /// <returns>Returns the web servers name if responsive.  Otherwise returns an empty string.</returns>
        public Task<string> PingAsync()
        {
            return this._documentServiceHttpClient.GetAsync<string>("Ping");
        }

        /// <summary>
        /// Synchronous counterpart of PingAsync for the Common IDocumentService interface.
        /// </summary>
        string MIVONEX.Common.Interfaces.Services.IDocumentService.Ping()
        {
            return this._documentServiceHttpClient.Get<string>("Ping");
        }

        private ServiceHttpClientBase _documentServiceHttpClient;

        /// <summary>
        /// Begins the process of cleaning up resources.
        /// </summary>
        public void Dispose()
        {
            // A second Dispose call returns here because the field is null after the first.
            if (_documentServiceHttpClient == null)
            {
                return;
            }
            // Cancels requests still in flight before disposing, so they end instead of running on
            // against a disposed client.
            _documentServiceHttpClient.CancelPendingRequests();
            _documentServiceHttpClient.Dispose();
            _documentServiceHttpClient = null;
        }
    }
}
