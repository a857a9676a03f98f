using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.Common.Utilities.Services;
using MIVONEX.OEM;
using MIVONEX.RT.API.Document.Conversion;
using MIVONEX.RT.API.Document.Factories;
using MIVONEX.RT.API.Interfaces;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Consists of static functions, which can create DTO and MIVONEX .NET Document objects respectively and also convert them into the other.
    /// </summary>
    public static class DocumentConverting
    {
        /// <summary>
        /// Document Extension used when putting/serializing the document into zipped document storage (Document Package)
        /// </summary>
        public const string ZIP_DOCUMENT_EXTENSION = ".json";

        /// <summary>
        /// Folder name containing the media files when storing the document into zipped document storage (Document Package)
        /// </summary>
        public const string ZIP_MEDIA_DIRECTORY = "Media";

        /// <summary>
        /// Maps a configured column data type to its CLR type. Any value not listed here throws
        /// ArgumentException.
        /// </summary>
        internal static Type GetDotNetType(DtoMIVONEXDataType configuredType)
        {
            switch (configuredType)
            {
                case (DtoMIVONEXDataType.MIVONEXString):
                    return typeof(String);
                case (DtoMIVONEXDataType.MIVONEXDouble):
                    return typeof(Double);
                case (DtoMIVONEXDataType.MIVONEXBoolean):
                    return typeof(Boolean);
                case (DtoMIVONEXDataType.MIVONEXInteger):
                    return typeof(Int32);
                case (DtoMIVONEXDataType.MIVONEXDateTime):
                    return typeof(DateTime);
                case (DtoMIVONEXDataType.MIVONEXDecimal):
                    return typeof(Decimal);
                case (DtoMIVONEXDataType.MIVONEXLong):
                    return typeof(Int64);
                case (DtoMIVONEXDataType.MIVONEXShort):
                    return typeof(Int16);
                case (DtoMIVONEXDataType.MIVONEXChar):
                    return typeof(char);
                default:
                    throw new ArgumentException("Impossible field type");
            }
        }

        /// <summary>
        /// Loads the tree structure.
        /// </summary>
        /// <param name="mivonexDocument">The MIVONEX document.</param>
        /// <returns>The document tree item structure</returns>
        /// <exception cref="System.ArgumentNullException">mivonexDocument</exception>
        public static DtoDocumentTreeItem LoadTreeDataForDocument(MIVONEXDocument mivonexDocument)
        {
            if (mivonexDocument == null)
                throw new ArgumentNullException("mivonexDocument");

            return mivonexDocument.loadTreeStructure();
        }

        /// <summary>
        /// Creates a <see cref="DtoDocument"/> corresponding to the provided <see cref="MIVONEXDocument"/>.
        /// </summary>
        /// <param name="mivonexDocument">The MIVONEX document.</param>
        /// <param name="workItem">The work item.</param>
        /// <param name="docData">The document data.</param>
        /// <param name="baseUri">The base URI.</param>
        /// <param name="documentMediaStreams">The document media streams dictionary where the streams corresponding to used media guids are put.</param>
        /// <param name="withExtensions">If set to <c>true</c> the document extensions will also get populated.</param>
        /// <param name="withTables">If set to <c>true</c> the document tables will also get populated.</param>
        /// <param name="withDocumentStructure">if set set to <c>true</c> the document structure (childDocuments) will populated.</param>
        /// <returns>
        /// the corresponding DTO document object
        /// </returns>
        [Obsolete("Please use the MIVONEX.RT.API.Document.Factories.DocumentApiFactory to create an IDocumentConverter instance. This method will be removed in version 2.2+.")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "workItem", Justification = "It's deprecated, we can't change this anymore.")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "docData", Justification = "It's deprecated, we can't change this anymore.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "4", Justification = "It's deprecated, we can't change this anymore.")]
        public static DtoDocument CreateDtoForMIVONEXDocument(MIVONEXDocument mivonexDocument, DtoWorkItemData workItem, DtoDocumentData docData, 
            Uri baseUri, Dictionary<Guid, Stream> documentMediaStreams, bool withExtensions = false, bool withTables = false, bool withDocumentStructure = true)
        {
            // workItem and docData are never read. The conversion depends only on the document and
            // the options.
            var converter = DocumentApiFactory.CreateDocumentConverter(new DocumentFactoryOptions());
            var options = new ExportPackageConversionOptions
            {
                BaseUri = baseUri,
                LoadMediaStreams = documentMediaStreams != null,
                WithDocumentStructure = withDocumentStructure,
                WithExtensions = withExtensions,
                WithTables = withTables
            };

            var exportedDocumentData = converter.ConvertToDtoDocumentPackage(mivonexDocument, options);
            if (options.LoadMediaStreams)
            {
                // special case, the user wants media streams, let's hand them over...
                foreach (var mediaStream in exportedDocumentData.Media)
                {
                    // The same stream objects are stored, not copies. An entry with the same media
                    // ID in the caller's dictionary is overwritten.
                    documentMediaStreams[mediaStream.Key] = mediaStream.Value;
                }
            }
            return exportedDocumentData.Document;
        }

        /// <summary>
        /// Creates a <see cref="DtoDocument"/> corresponding to the provided <see cref="MIVONEXDocument"/>.
        /// </summary>
        /// <param name="mivonexDocument">The MIVONEX document.</param>
        /// <param name="workItem">The work item.</param>
        /// <param name="docData">The document data.</param>
        /// <param name="baseUri">The base URI.</param>
        /// <param name="full">If set to <c>true</c> all information are added to the DTO object.</param>
        /// <param name="withTables">If set to <c>true</c> the document tables will also get populated.</param>
        /// <returns>
        /// the corresponding DTO document object
        /// </returns>
        [Obsolete("Please use the MIVONEX.RT.API.Document.Factories.DocumentApiFactory to create an IDocumentConverter instance. This method will be removed in version 2.2+.")]
        public static DtoDocument CreateDtoForMIVONEXDocument(MIVONEXDocument mivonexDocument, DtoWorkItemData workItem, DtoDocumentData docData, Uri baseUri, bool full = false, bool withTables = false)
        {
            // A null stream dictionary means no media streams are loaded. full maps to
            // withExtensions, and the document structure is always included.
            return CreateDtoForMIVONEXDocument(mivonexDocument, workItem, docData, baseUri, null, full, withTables);
        }

        /// <summary>
        /// Creates a <see cref="DtoPage"/> corresponding to the page with the provided pageId.
        /// </summary>
        /// <param name="mivonexDocument">The MIVONEX document.</param>
        /// <param name="pageId">The page ID, which defines the page, which will get converted.</param>
        /// <param name="baseUri">The base URI.</param>
        /// <param name="full">if set to <c>true</c> [full].</param>
        /// <returns>
        /// the corresponding DTO Page document object
        /// </returns>
        /// <exception cref="System.ArgumentNullException">mivonexDocument</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">pageId;Page with the provided ID does not exist!</exception>
        public static DtoPage CreateDtoForMIVONEXPage(MIVONEXDocument mivonexDocument, Guid pageId, Uri baseUri, bool full = true)
        {
            if (mivonexDocument == null)
                throw new ArgumentNullException("mivonexDocument");

            // Every failure below, including the ArgumentOutOfRangeException for an unknown page,
            // reaches the caller wrapped in MIVONEXDocumentConversionException.
            try
            {
                var dtoPage = new DtoPage { ID = pageId };

                var page = mivonexDocument.Pages.FirstOrDefault(m => m.ID == pageId);

                if (page == null)
                    throw new ArgumentOutOfRangeException("pageId", "Page with the provided ID does not exist!");

                dtoPage.IsVisible = page.IsVisible;
                dtoPage.PageIndex = page.PageIndex;
                dtoPage.IsFront = page.IsFrontPage;
                dtoPage.PageFlags = page.PageFlags;
                dtoPage.DefaultMediaId = page.defaultMediaIdentifier;
                dtoPage.ParentDocumentId = mivonexDocument.ID;

                // CustomValues is created on first use, so a page without custom values yields
                // null, not an empty list. Media and PageLocations below follow the same rule.
                foreach (var customValue in page.CustomValues)
                {
                    if (dtoPage.CustomValues == null)
                        dtoPage.CustomValues = new List<DtoCustomValue>();

                    dtoPage.CustomValues.Add(new DtoCustomValue { Key = customValue.Key, Value = customValue.Value });
                }

                //if not full return the page without medias, pagelocations and customextensions
                if (!full)
                    return dtoPage;

                // IsLoaded marks a DTO that carries media, extensions and locations. A non-full
                // page leaves it unset.
                dtoPage.IsLoaded = true;

                foreach (var media in page.Media)
                {
                    if (dtoPage.Media == null)
                        dtoPage.Media = new List<DtoMedia>();

                    // Media are always converted with full = false, which gives only ID,
                    // ParentDocumentId and Name. Each call searches the document's media list
                    // again.
                    dtoPage.Media.Add(CreateDtoForMIVONEXMedia(mivonexDocument, media.ID, baseUri, false));
                }

                // This is null rather than an empty list when the page has no extensions. full is
                // always true at this point.
                dtoPage.CustomExtensions = page.extensions != null && page.extensions.Count > 0
                                   ? page.extensions.Select((extension =>
                                       DocumentConvertingMethods.ConvertToDtoExtension(extension, full))).ToList() as IList<DtoCustomExtension>
                                   : null;

                foreach (var pageLocation in page.internalPageLocations)
                {
                    if (dtoPage.PageLocations == null)
                        dtoPage.PageLocations = new List<DtoPageLocation>();

                    // Location types the converter does not handle come back as null and are added
                    // as null entries.
                    dtoPage.PageLocations.Add(CreateDtoForMIVONEXPageLocation(pageLocation, page.ID));
                }

                return dtoPage;
            }
            catch (Exception e)
            {
                throw new MIVONEXDocumentConversionException(string.Format("Error creating DTO for page '{0}' of document '{1}'.", pageId, mivonexDocument.ID), e);
            }
        }

        /// <summary>
        /// Creates a <see cref="DtoMedia"/> corresponding to the media with the provided mediaId.
        /// </summary>
        /// <param name="mivonexDocument">The MIVONEX document.</param>
        /// <param name="mediaId">The media ID, which defines the media, which will get converted.</param>
        /// <param name="baseUri">The base URI.</param>
        /// <param name="full">if set to <c>true</c> [full].</param>
        /// <returns>
        /// the corresponding DTO Media document object
        /// </returns>
        /// <exception cref="System.ArgumentNullException">mivonexDocument</exception>
        /// <exception cref="System.ArgumentException">The media list on the current document is null;mivonexDocument</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">mediaId;Media with provided ID does not exist!</exception>
        public static DtoMedia CreateDtoForMIVONEXMedia(MIVONEXDocument mivonexDocument, Guid mediaId, Uri baseUri, bool full = true)
        {
            if (mivonexDocument == null)
                throw new ArgumentNullException("mivonexDocument");

            // As with pages, a null media list and an unknown media ID are both rethrown as
            // MIVONEXDocumentConversionException.
            try
            {
                var dtoMedia = new DtoMedia { ID = mediaId, ParentDocumentId = mivonexDocument.ID };

                if (mivonexDocument.Media == null)
                    throw new ArgumentException("The media list on the current document is null", "mivonexDocument");

                var media = mivonexDocument.Media.FirstOrDefault(m => m.ID == mediaId);

                if (media == null)
                    throw new ArgumentOutOfRangeException("mediaId", "Media with provided ID does not exist!");

                dtoMedia.Name = media.Name;

                //if not full return the DtoMedia with the properties Id, ParentDocumentId and Name only
                if (!full)
                    return dtoMedia;

                dtoMedia.IsLoaded = true;

                // mivonexDocument.WorkItem must be set, because its storage ID is part of the URL.
                dtoMedia.Url = getMediaUrl(baseUri, mediaId, mivonexDocument.WorkItem.DocumentStorageID);
                dtoMedia.Extension = media.Extension;

                // Without a media type, MimeType and MediaType stay null.
                if (media.MediaType != null)
                {
                    dtoMedia.MimeType = media.MediaType.MediaTypeMimeType;
                    dtoMedia.MediaType = new DtoMediaType
                    {
                        IsSystemMediaType = media.MediaType.IsSystemMediaType,
                        MediaTypeDescription = media.MediaType.MediaTypeDescription,
                        MediaTypeID = media.MediaType.MediaTypeID,
                        MediaTypeMimeType = media.MediaType.MediaTypeMimeType,
                        MediaTypeName = media.MediaType.MediaTypeName,
                        SystemMediaType = media.MediaType.SystemMediaType
                    };
                }

                return dtoMedia;
            }
            catch (Exception e)
            {
                throw new MIVONEXDocumentConversionException(string.Format("Error creating media DTO for media '{0}' of document '{1}'.", mediaId, mivonexDocument.ID), e);
            }
        }

        /// <summary>
        /// Creates a <see cref="DtoPageLocation"/> corresponding to the provided page location.
        /// </summary>
        /// <param name="mivonexPageLocation">The page location, which will get converted.</param>
        /// <param name="pageId">The ID of the page owning the location.</param>
        /// <returns>
        /// the corresponding DTO page location, or null if the location type is not supported
        /// </returns>
        /// <exception cref="System.ArgumentNullException">mivonexPageLocation</exception>
        public static DtoPageLocation CreateDtoForMIVONEXPageLocation(MIVONEXPageLocation mivonexPageLocation, Guid pageId)
        {
            if (mivonexPageLocation == null)
                throw new ArgumentNullException("mivonexPageLocation");

            // Only the property reads can fail here. Failures are wrapped with the media and page
            // IDs.
            try
            {
                //Convert imagebased location
                var imageLocation = mivonexPageLocation as MIVONEXImageBasedPageLocation;

                // Casts are tried in the order image, text, time, and the first match decides the
                // DTO type.
                if (imageLocation != null)
                    return new DtoImageBasedPageLocation
                    {
                        MediaID = imageLocation.MediaId,
                        PageID = pageId,
                        MediaFrameIndex = imageLocation.MediaFrameIndex,
                        XRes = imageLocation.XRes,
                        YRes = imageLocation.YRes,
                        Width = imageLocation.Width,
                        Height = imageLocation.Height
                    };

                //Convert textbased location
                var textLocation = mivonexPageLocation as MIVONEXTextBasedPageLocation;

                if (textLocation != null)
                    return new DtoTextBasedPageLocation
                    {
                        MediaID = textLocation.MediaId,
                        PageID = pageId,
                        Length = textLocation.Length,
                        Anchor = textLocation.Anchor,
                        Offset = textLocation.Offset
                    };

                //Convert timebased location
                var timeLocation = mivonexPageLocation as MIVONEXTimeBasedPageLocation;

                if (timeLocation != null)
                    return new DtoTimeBasedPageLocation
                    {
                        MediaID = timeLocation.MediaId,
                        PageID = pageId,
                        StartTime = timeLocation.StartTime,
                        Duration = timeLocation.Duration
                    };
            }
            catch (Exception e)
            {
                throw new MIVONEXDocumentConversionException(string.Format("Error creating page location DTO for media '{0}' of page '{1}'.", mivonexPageLocation.MediaId, pageId), e);
            }

            //Page location type not supported
            return null;
        }

        /// <summary>
        /// Synchronizes the MIVONEX document with the changes of the provided DTO document.
        /// </summary>
        /// <param name="mivonexDocument">The MIVONEX document.</param>
        /// <param name="dtoDocument">The DTO document.</param>
        public static void SynchronizeDocument(MIVONEXDocument mivonexDocument, DtoDocument dtoDocument)
        {
            MIVONEXDocumentSynchronization.UpdateMIVONEXDocument(mivonexDocument, dtoDocument);
        }

        /// <summary>
        /// Creates an <see cref="MIVONEXDocument"/> corresponding to the input DTO document.
        /// </summary>
        /// <param name="dtoDocument">The DTO document.</param>
        /// <param name="dtoWorkItemData">The DTO work item.</param>
        /// <param name="mediaDictionary">The media dictionary, which contains as keys medias Guids and as values their corresponding media streams.</param>
        /// <returns>
        /// the corresponding MIVONEX document
        /// </returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Suppress warning b/c we need to insert MIVONEXDocs as children, we can't dispose them.")]
        public static MIVONEXDocument CreateDocument(DtoDocument dtoDocument, DtoWorkItemData dtoWorkItemData, IDictionary<Guid, Stream> mediaDictionary)
        {
            // The new document is not disposed here. It is returned to the caller, who must
            // dispose it.
            var converter = DocumentApiFactory.CreateDocumentConverter(new DocumentFactoryOptions());
            var exportedDocumentData = new DtoExportedDocumentData(dtoDocument, mediaDictionary)
            {
                WorkItemData = dtoWorkItemData
            };

            return converter.ConvertToMIVONEXDocument(exportedDocumentData);
        }

        /// <summary>
        /// Synchronizes the MIVONEX table with the changes of the provided DTO table.
        /// </summary>
        /// <param name="dtoTable">The DTO table.</param>
        /// <param name="mivonexDocument">Document that owns the table being converted.</param>
        /// <returns></returns>
        public static IList<DtoFailedConvertedValueUpdate> SynchronizeTable(DtoTable dtoTable, MIVONEXDocument mivonexDocument)
        {
            // The arguments are passed in the opposite order to this method's parameters.
            return MIVONEXDocumentSynchronization.UpdateMIVONEXTable(mivonexDocument, dtoTable);
        }

        /// <summary>
        /// Synchronizes the MIVONEX extensions with the changes of the provided list of DTO extensions.
        /// </summary>
        /// <param name="mivonexExtension">The MIVONEX extension.</param>
        /// <param name="listDtoExtension">The list of DTO extensions.</param>
        internal static void synchronizeExtensions(MIVONEXCustomExtension mivonexExtension, IList<DtoCustomExtension> listDtoExtension)
        {
            MIVONEXDocumentSynchronization.synchronizeExtensions(mivonexExtension, listDtoExtension);
        }

        /// <summary>
        /// Creates an end-user transportable document archive (Document Package, .zip file), containing a dtoDocument.
        /// </summary>
        /// <param name="outputStream">Stream where the archive has to be written</param>
        /// <param name="docToSave">DTO document that has to be saved in the archive</param>
        /// <param name="mediaStreams">Media streams used by the document that have to be saved in the archive</param>
        [Obsolete("Please use the MIVONEX.RT.API.Document.Factories.DocumentApiFactory to create an instance of an IDocumentZipConverter, and use that. This method will be removed in version 2.2+.")]
        public static void CreateDocumentZip(Stream outputStream, DtoDocument docToSave, Dictionary<Guid, Stream> mediaStreams)
        {
            var converter = DocumentApiFactory.CreateZipConverter();
            var exportedDocumentData = new DtoExportedDocumentData(docToSave, mediaStreams);
            converter.CreateDocumentZip(outputStream, exportedDocumentData);
        }

        /// <summary>
        /// Unpacks a MIVONEXPackage from disk, stored at the given location.
        /// </summary>
        /// <param name="zipFileName">The path and name of the file to load.</param>
        /// <param name="mediaStreams">Returns the streams stored in the zip file.</param>
        /// <returns>The loaded DTO instance which can be passed to the RT to load or create a new document.</returns>
        [Obsolete("Please use the MIVONEX.RT.API.Document.Factories.DocumentApiFactory to create an instance of an IDocumentZipConverter, and use that. This method will be removed in version 2.2+.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "As this is output parameter, it is initialized correctly")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Stream must be disposed in the caller")]
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static DtoDocument LoadDocumentZip(string zipFileName, out Dictionary<Guid, Stream> mediaStreams)
        {
            // An empty name also raises ArgumentNullException, not ArgumentException.
            if (String.IsNullOrEmpty(zipFileName))
                throw new ArgumentNullException("zipFileName");

            if (!File.Exists(zipFileName))
                throw new ArgumentException(String.Format("File does not exist (Filename: '{0}')", zipFileName), "zipFileName");

            // The file stream is disposed as soon as the stream overload returns.
            using (var fileStream = File.OpenRead(zipFileName))
            {
                return LoadDocumentZip(fileStream, out mediaStreams);
            }
        }

        /// <summary>
        /// Unpacks a MIVONEXPackage from the stream.
        /// </summary>
        /// <param name="stream">The stream containing the zip archive</param>
        /// <param name="mediaStreams">Returns the streams stored in the zip file.</param>
        /// <returns>The loaded DTO instance which can be passed to the RT to load or create a new document.</returns>
        [Obsolete("Please use the MIVONEX.RT.API.Document.Factories.DocumentApiFactory to create an instance of an IDocumentZipConverter, and use that. This method will be removed in version 2.2+.")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "As this is output parameter, it is initailzed correctly")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Stream must be disposed in the caller")]
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static DtoDocument LoadDocumentZip(Stream stream, out Dictionary<Guid, Stream> mediaStreams)
        {
            var converter = DocumentApiFactory.CreateZipConverter();
            var exportedDocumentData = converter.LoadDocumentZip(stream);
            // The loaded media go into a new Dictionary because the out parameter needs that
            // concrete type. The stream objects themselves are shared, not copied.
            mediaStreams = exportedDocumentData.Media.ToDictionary(x => x.Key, y => y.Value);
            return exportedDocumentData.Document;
        }

        /// <summary>
        /// Creates the dto tables.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="docData">The document data.</param>
        /// <param name="mivonexDocument">The MIVONEX document.</param>
        /// <param name="full">if set to <c>true</c> the custom extensions of tables, rows and cells are fully converted.</param>
        /// <returns>
        /// The newly created dto tables.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// docData
        /// or
        /// mivonexDocument
        /// </exception>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        public static IList<DtoTable> GetTableDtos(string tableName, DtoDocumentData docData, MIVONEXDocument mivonexDocument, bool full = false)
        {
            if (docData == null)
                throw new ArgumentNullException("docData");

            if (mivonexDocument == null)
                throw new ArgumentNullException("mivonexDocument");

            try
            {
                var result = new List<DtoTable>();
                // Table DTOs take their parent ID from docData, not from mivonexDocument.ID.
                var docId = docData.DocumentID;

                foreach (var table in mivonexDocument.Tables)
                {
                    // A null or empty name selects every table. Otherwise the name must match
                    // exactly, including case.
                    if (string.IsNullOrEmpty(tableName) || table.TableName == tableName)
                    {
                        result.Add(createDtoTable(table, full, docId));
                    }
                }

                // Only a lookup by name fails when nothing matches. Asking for all tables of a
                // document that has none returns an empty list. The RESTServiceException is
                // wrapped like every other error here.
                if (result.Count == 0 && !string.IsNullOrEmpty(tableName))
                {
                    throw new RESTServiceException(String.Format("Table '{0}' not found!", tableName));
                }

                return result;
            }
            catch (Exception e)
            {
                throw new MIVONEXDocumentConversionException(string.Format("Error creating table DTOs for document '{0}'.", docData.DocumentID), e);
            }
        }

          /// <summary>
          /// The whole table is built eagerly. full only controls how custom extensions are
          /// converted; columns, rows and cells are always included.
          /// </summary>
          private static DtoTable createDtoTable(MIVONEXTable table, bool full, Guid documentID)
          {
              // Extension lists for the table, its rows and its cells are null when empty, not
              // empty lists.
              var dtoTable = new DtoTable
              {
                  IsLoaded = true,
                  ParentDocumentId = documentID,
                  Name = table.TableName,
                  IsValid = table.IsValid,
                  IsDynamic = table.IsDynamic,
  
                  CustomExtensions = table.extensions != null && table.extensions.Count > 0
                                           ? table.extensions.Select((extension =>
                                               DocumentConvertingMethods.ConvertToDtoExtension(extension, full))).ToList() as IList<DtoCustomExtension>
                                           : null,
  
                  #region Columns
  
                  ColumnDefinitions = table.ColumnDefinition.Select(c => new DtoColumnDefinition
                  {
                      ColumnType = c.ColumnType,
                      Name = c.Name,
                      IsDynamic = c.IsDynamic
                  }).ToList(),
  
                  #endregion
  
                  #region Rows
  
                  Rows = table.Rows.Select(r =>
                      new DtoRow
                      {
                          CustomExtensions = r.extensions != null && r.extensions.Count > 0
                                                 ? r.extensions.Select((extension =>
                                                    DocumentConvertingMethods.ConvertToDtoExtension(extension, full))).ToList() as IList<DtoCustomExtension>
                                                 : null,
  
                          ID = r.ID,
                          Location = r.GetLocationDto("Location"),
  
                          #region Cells
  
                          Cells = r.Cells.Select(c => new DtoCell
                          {
                              CustomExtensions = c.extensions != null && c.extensions.Count > 0
                                                            ? c.extensions.Select((extension =>
                                                                DocumentConvertingMethods.ConvertToDtoExtension(extension, full))).ToList() as IList<DtoCustomExtension>
                                                            : null,
  
                              CellType = c.CellType,
                              ColumnName = c.ColumnName,
                              Confidence = c.Confidence,
                              IsValid = c.IsValid,
                              IsDynamic = c.IsDynamic,
                              CapturedValue = c.GetCapturedValue(),
                              CellValue = new DtoValue
                              {
                                  TypedValue = c.CellValue.Get(),
                                  Text = c.CellValue.GetText(),
                                  IsConverted = c.CellValue.IsConverted,
                                  IsSet = c.CellValue.IsSet
                              },
                              Location = c.GetLocationDto("Location")
                          }).ToList()
  
                          #endregion
                      }).ToList()
  
                  #endregion
              };
  
              return dtoTable;
          }

        /// <summary>
        /// Fetches the guid part at the given index from path and returns it as child id.
        /// </summary>
        /// <param name="externalPath">Path containing guids with delimiters '#'</param>
        /// <param name="index">Index of the guid part within the path.</param>
        /// <returns></returns>
        public static Guid GetChildIdFromPath(string externalPath, int index)
        {
            // A null, empty or whitespace path throws ArgumentNullException.
            if (string.IsNullOrWhiteSpace(externalPath))
                throw new ArgumentNullException("externalPath");

            // Example: for "g0#g1#g2" and index 1, the second part is parsed. An index past the
            // last part throws IndexOutOfRangeException, and a part that is not a GUID throws
            // FormatException.
            return new Guid(externalPath.Split('#')[index]);
        }

        /// <summary>
        /// Builds the media stream URL. baseUri takes precedence over the registered document
        /// service address.
        /// </summary>
        private static string getMediaUrl(Uri baseUri, Guid mediaId, int documentStorageID)
        {
            string baseUrl = null;

            if (baseUri == null)
                baseUrl = MIVONEXServiceHelper.ServiceInfos[ServiceType.Document].GetServiceAddress();
            else
                baseUrl = baseUri.ToString();

            // A trailing slash is appended so the relative path joins cleanly. A blank base is
            // left unchanged, which gives a relative URL starting with api/.
            if (!string.IsNullOrWhiteSpace(baseUrl) && !baseUrl.Trim().EndsWith("/"))
                baseUrl = baseUrl.Trim() + "/";

            // The placeholders are not in argument order: {3} is the storage ID and {2} the fixed
            // "MEDIA". Example: base "root/", media m and storage 7 give
            // "root/api/DocumentService/Streams/m/Storage/7/Type/MEDIA".
            return String.Format("{0}api/DocumentService/Streams/{1}/Storage/{3}/Type/{2}", baseUrl, mediaId, "MEDIA", documentStorageID);
        }
    }
}
