/*
 * Converts in both directions between an exported DTO package (a DtoDocument tree plus media
 * streams keyed by media ID) and a live MIVONEXDocument. Inbound, ConvertToMIVONEXDocument has the
 * factory create the document and then SynchronizeToMIVONEXDocument fills it recursively: document
 * type, media resolved through the media type service and the shared stream dictionary,
 * extensions, remaining state, then children. Outbound, ConvertToDtoDocumentPackage walks the
 * document tree through CreateDtoForMIVONEXDocument, and one stream dictionary is shared across
 * the whole walk. The export options decide whether extensions are included, how deep children are
 * expanded, whether table contents are included and whether streams are collected. Inbound
 * failures dispose the document being built; outbound failures are wrapped in
 * MIVONEXDocumentConversionException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Interfaces.Document;
using MIVONEX.Common.Utilities.Exceptions;
using MIVONEX.RT.API.Interfaces;
using MIVONEX.Common.Utilities;

namespace MIVONEX.RT.API.Document.Conversion
{
    /// <summary>
    /// Both collaborators are supplied by the constructor, and only the inbound path uses them.
    /// </summary>
    internal class DocumentConverter : IDocumentConverter
    {
        private readonly ISTGMediaTypeService _mediaTypeService;
        private readonly IDocumentFactory _documentFactory;

        internal DocumentConverter(ISTGMediaTypeService mediaTypeService, IDocumentFactory documentFactory)
        {
            _mediaTypeService = mediaTypeService;
            _documentFactory = documentFactory;
        }


        /// <summary>
        /// Converts exported DTO document data into a new MIVONEXDocument object
        /// </summary>
        /// <param name="data">Exported document data</param>
        /// <returns></returns>
        public MIVONEXDocument ConvertToMIVONEXDocument(DtoExportedDocumentData data)
        {
            // Only data itself is checked here; its Document and Media are read without checks in
            // the synchronize step.
            if (data == null) throw new ArgumentNullException(nameof(data));
            // For backwards compatabilitity
            if (data.WorkItemData == null)
            {
                // Older packages may have no work item data, so an empty one is used and the
                // factory always receives an object.
                data.WorkItemData = new DtoWorkItemData();
            }

            var mivonexDoc = _documentFactory.CreateMIVONEXDoc(data.WorkItemData);
            SynchronizeToMIVONEXDocument(data, mivonexDoc);

            if (data.WorkItemData != null)
            {
                // Writes the new document's ID back into the caller's work item data, so the input
                // object is changed by this call.
                data.WorkItemData.DocumentID = mivonexDoc.ID;
            }

            return mivonexDoc;
        }


        /// <summary>
        /// Recursive: each call fills one document from its DTO and then recurses into child DTOs.
        /// Every level uses the same media dictionary. If a child fails, the child is disposed by
        /// its own catch, the exception is rethrown, and the parent's catch disposes the parent
        /// too.
        /// </summary>
        private void SynchronizeToMIVONEXDocument(DtoExportedDocumentData data, MIVONEXDocument mivonexDoc)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            var document = data.Document;
            var media = data.Media;
            try
            {
                // The type is loaded and applied only when the DTO names one, using the process ID
                // of the document's work item; blank or whitespace names skip this step.
                if (!String.IsNullOrWhiteSpace(document.DocumentType))
                {
                    var docType = mivonexDoc.DocumentTypeProvider.LoadDocumentType(document, mivonexDoc.WorkItem.ProcessID);
                    mivonexDoc.Initialize(docType);
                }

                if (document.Media != null)
                {
                    foreach (DtoMedia medium in document.Media)
                    {
                        // Every medium must name a media type, or conversion stops with an error
                        // naming the document and the medium.
                        if (medium.MediaType == null)
                        {
                            throw new MIVONEXDocumentConversionException($"Document '{document.DocumentName}' contains media '{medium.Name}' with no media type.");
                        }

                        var mediaType = _mediaTypeService.GetMediaType(medium.MediaType.MediaTypeName);
                        // With LocalMediaTypeService the lookup never returns null, because
                        // unknown names are registered on the fly; this check matters for other
                        // implementations.
                        if (mediaType == null)
                        {
                            throw new MIVONEXDocumentConversionException($"Document '{document.DocumentName}' contains media '{medium.Name}' with non existing media type '{medium.MediaType.MediaTypeName}'.");
                        }

                        // Each medium's stream must be present in the package dictionary under the
                        // medium's ID. The message embeds an anonymous object, which prints as "{
                        // MediaID = ..., DocumentID = ..., ParentDocumentId = ... }".
                        if (!media.ContainsKey(medium.ID))
                        {
                            throw new MIVONEXDocumentConversionException($"Media not found in exported document data. {new { MediaID = medium.ID, DocumentID = document.ID, document.ParentDocumentId }}");
                        }

                        var mediaStream = media[medium.ID];
                        // The resolved media type object and its ID replace the one carried by the
                        // DTO, while the stream comes from the package dictionary.
                        var mivonexMedia = new MIVONEXMedia
                        {
                            ID = medium.ID,
                            Extension = medium.Extension,
                            MediaStream = mediaStream,
                            MediaType = mediaType,
                            MediaTypeID = mediaType.MediaTypeID,
                            Name = medium.Name,
                            OriginalFileName = medium.OriginalFilename,
                            IsLoaded = medium.IsLoaded
                        };

                        mivonexDoc.AppendMedia(mivonexMedia);
                    }
                }

                if (document.CustomExtensions != null)
                {
                    // Extensions are applied only when the DTO carries a list.
                    Extensions.UpdateExtensions(mivonexDoc, document.CustomExtensions);
                }

                // Runs after the type, media and extensions have been applied to the document.
                DocumentConverting.SynchronizeDocument(mivonexDoc, document);


                if (document.ChildDocuments != null)
                {
                    foreach (DtoDocument childDto in document.ChildDocuments)
                    {
                        // The child is created under the current document first and then filled by
                        // the recursive call.
                        var child = mivonexDoc.AppendChild();

                        // The child package reuses the root's media dictionary, so media of nested
                        // documents must also be keyed in that single dictionary.
                        var childData = new DtoExportedDocumentData(childDto, media);
                        SynchronizeToMIVONEXDocument(childData, child);
                    }
                }
            }
            catch (Exception)
            {
                if (mivonexDoc != null)
                {
                    mivonexDoc.Dispose();
                    mivonexDoc = null;
                }
                throw;
            }
        }


        /// <summary>
        /// Options must not be null. A null document produces an ArgumentNullException from the
        /// check that sits before the try block, so it reaches the caller unwrapped. The stream
        /// dictionary created here is filled during the whole recursive walk and returned inside
        /// the package.
        /// </summary>
        public DtoExportedDocumentData ConvertToDtoDocumentPackage(MIVONEXDocument mivonexDocument, ExportPackageConversionOptions options)
        {
            if (options == null) throw new ArgumentNullException(nameof(options));
            var dataStreams = new Dictionary<Guid, Stream>();

            return new DtoExportedDocumentData(
                CreateDtoForMIVONEXDocument(mivonexDocument, options.BaseUri, dataStreams, options),
                dataStreams);
        }


   


        /// <summary>
        /// Always returns a list, empty when the document has no index fields, unlike pages,
        /// children, custom values and media, which stay null when there are none.
        /// </summary>
        private static List<DtoField> ConvertIndexFields(MIVONEXDocument doc, bool full)
        {
            var indexFieldDtos = new List<DtoField>();

            foreach (var field in doc.IndexFields)
            {
                var idDto = DocumentConvertingMethods.ConvertToDtoField(field, full);
                indexFieldDtos.Add(idDto);
            }

            return indexFieldDtos;
        }


        /// <summary>
        /// The extensions list is created lazily, so it stays null when the document has no
        /// extensions.
        /// </summary>
        private static void LoadDocumentExtensions(MIVONEXDocument doc, DtoDocument dtoDoc, bool full)
        {
            foreach (var mivonexExt in doc.extensions)
            {
                if (dtoDoc.CustomExtensions == null)
                {
                    dtoDoc.CustomExtensions = new List<DtoCustomExtension>();
                }

                dtoDoc.CustomExtensions.Add(DocumentConvertingMethods.ConvertToDtoExtension(mivonexExt, full));
            }
        }

        /// <summary>
        /// Builds one DtoDocument and recurses into children only when WithDocumentStructure is
        /// set. Any exception thrown inside the try, including ones from nested calls, is wrapped
        /// again with this document's ID.
        /// </summary>
        private static DtoDocument CreateDtoForMIVONEXDocument(MIVONEXDocument mivonexDocument, Uri baseUri, Dictionary<Guid, Stream> documentMediaStreams,
            ExportPackageConversionOptions options)
        {
            if (mivonexDocument == null) throw new ArgumentNullException(nameof(mivonexDocument));

            try
            {
                var dto = new DtoDocument
                {
                    ID = mivonexDocument.ID,
                    DocumentName = mivonexDocument.Name,
                    IsValid = mivonexDocument.IsValid,
                    OwnerWorkItemID = mivonexDocument.WorkItem.WorkItemID,
                    DocumentType = mivonexDocument.DocumentType,
                    IsLoaded = true
                };
                // A root document gets Guid.Empty as its parent ID.
                dto.ParentDocumentId = mivonexDocument.ParentDocument == null ? Guid.Empty : mivonexDocument.ParentDocument.ID;

                var documentID = dto.ID;

                // Add index fields
                dto.IndexFields = ConvertIndexFields(mivonexDocument, options.WithExtensions);

                foreach (var page in mivonexDocument.Pages)
                {
                    if (dto.Pages == null)
                    {
                        dto.Pages = new List<DtoPage>();
                    }
                    // Each page is converted from the document by page ID, with the base URI and
                    // the extensions flag passed through.
                    dto.Pages.Add(
                        DocumentConverting.CreateDtoForMIVONEXPage(
                            mivonexDocument,
                            page.ID,
                            baseUri,
                            options.WithExtensions));
                }

                foreach (var child in mivonexDocument.ChildDocuments)
                {
                    if (dto.ChildDocuments == null)
                    {
                        dto.ChildDocuments = new List<DtoDocument>();
                    }

                    // The shallow stub below takes its ID from this object.
                    var childDto = new DtoDocument {ParentDocumentId = documentID, ID = child.GetDocumentIDSafe()};

                    DtoDocument childDocToAdd;

                    if (options.WithDocumentStructure)
                    {
                        // Deep mode: full recursion with the same base URI, options and shared
                        // stream dictionary.
                        childDocToAdd = CreateDtoForMIVONEXDocument(child, baseUri, documentMediaStreams, options);
                    }
                    else
                    {
                        // Shallow mode: only ID, name and owner work item are set, and IsLoaded =
                        // false marks the child as not expanded. The owner is the parent's work
                        // item.
                        childDocToAdd = new DtoDocument()
                        {
                            ID = childDto.ID,
                            DocumentName = child.Name,
                            OwnerWorkItemID = mivonexDocument.WorkItem.WorkItemID,
                            IsLoaded = false
                        };
                    }

                    dto.ChildDocuments.Add(childDocToAdd);
                }

                // Tables 
                LoadTableData(mivonexDocument, options.WithExtensions, options.WithTables, dto);

                foreach (var value in mivonexDocument.CustomValues)
                {
                    if (dto.CustomValues == null)
                    {
                        dto.CustomValues = new List<DtoCustomValue>();
                    }

                    // Custom values are copied as plain key/value pairs.
                    dto.CustomValues.Add(new DtoCustomValue { Key = value.Key, Value = value.Value });
                }

                // Add media
                foreach (var media in mivonexDocument.Media)
                {
                    if (dto.Media == null)
                    {
                        dto.Media = new List<DtoMedia>();
                    }

                    dto.Media.Add(DocumentConverting.CreateDtoForMIVONEXMedia(mivonexDocument, media.ID, baseUri, options.WithExtensions));

                    if (options.LoadMediaStreams)
                    {
                        // Streams are collected only when requested. Dictionary.Add throws on a
                        // duplicate key, so if the same media ID appears twice in the tree, the
                        // ArgumentException ends up wrapped by the catch below.
                        documentMediaStreams.Add(media.ID, media.MediaStream);
                    }
                }

                LoadDocumentExtensions(mivonexDocument, dto, options.WithExtensions);

                return dto;
            }
            catch (Exception e)
            {
                // The message names the document whose conversion failed, and the original
                // exception is kept as the inner exception.
                throw new MIVONEXDocumentConversionException($"Error creating DTOs for document '{mivonexDocument.ID}',", e);
            }
        }


        /// <summary>
        /// Tables are handled only for typed documents, and for those the Tables list is always
        /// created, even when empty. With withTables, full table DTOs for all tables are added;
        /// otherwise name-only placeholders with IsLoaded = false are added for the type's table
        /// definitions and the document's dynamic tables.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void LoadTableData(MIVONEXDocument doc, bool full, bool withTables, DtoDocument dtoDoc)
        {
            if (!String.IsNullOrEmpty(doc.DocumentType))
            {
                if (dtoDoc.Tables == null)
                {
                    dtoDoc.Tables = new List<DtoTable>();
                }

                if (withTables)
                {
                    // An empty table name makes GetTableDtos return every table of the document.
                    foreach (var tableDto in GetTableDtos("", doc, full))
                    {
                        dtoDoc.Tables.Add(tableDto);
                    }
                }
                else
                {
                    // Any exception from the type lookup or the dynamic table names is swallowed;
                    // placeholders added before the failure stay in the list.
                    try
                    {
                        var implicitTables =
                            doc.LoadDocTypeByName(doc.DocumentType).TableDefinitions
                                .Select(
                                    x => new DtoTable {Name = x.TableName, IsLoaded = false});

                        foreach (var t in implicitTables)
                        {
                            dtoDoc.Tables.Add(t);
                        }

                        // Get dynamic tables as well
                        foreach (var tableName in doc.internalDynamicTableNames)
                        {
                            dtoDoc.Tables.Add(new DtoTable {Name = tableName, IsLoaded = false});
                        }
                    }
                    catch
                    {
                        // Ignore these exceptions
                    }
                }
            }
        }


        /// <summary>
        /// An empty tableName selects all tables. A nonempty name selects matching tables, and if
        /// none match it throws RESTServiceException, which the catch then wraps in
        /// MIVONEXDocumentConversionException. For example, asking for "Items" on a document
        /// without that table yields the wrapped exception.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
        private static IList<DtoTable> GetTableDtos(string tableName, MIVONEXDocument mivonexDocument, bool full = false)
        {
            if (mivonexDocument == null) throw new ArgumentNullException(nameof(mivonexDocument));
            try
            {
                var tableDtos = new List<DtoTable>();
                var documentID = mivonexDocument.ID;

                foreach (var table in mivonexDocument.Tables)
                {
                    if (String.IsNullOrEmpty(tableName) ||
                        table.TableName == tableName)
                    {
                        tableDtos.Add(createDtoTable(table, full, documentID));
                    }
                }

                if (tableDtos.Count == 0 && !String.IsNullOrEmpty(tableName))
                {
                    throw new RESTServiceException($"Table '{tableName}' not found!");
                }

                return tableDtos;
            }
            catch (Exception e)
            {
                throw new MIVONEXDocumentConversionException($"Error creating table DTOs for document '{mivonexDocument.ID}'.", e);
            }
        }

        /// <summary>
        /// Maps a table to a fully loaded DTO including column definitions, rows and cells.
        /// Extension lists at table, row and cell level are null rather than empty when there are
        /// none.
        /// </summary>
        private static DtoTable createDtoTable(MIVONEXTable table, bool full, Guid documentID)
        {
            return new DtoTable
            {
                IsLoaded = true,
                ParentDocumentId = documentID,
                Name = table.TableName,
                IsValid = table.IsValid,
                IsDynamic = table.IsDynamic,
                CustomExtensions =
                    (table.extensions != null && table.extensions.Count > 0) ?
                        table.extensions
                            .Select(extension => DocumentConvertingMethods.ConvertToDtoExtension(extension, full)).ToList() :
                        null,
                ColumnDefinitions = table.ColumnDefinition.Select(c => new DtoColumnDefinition
                    {
                        ColumnType = c.ColumnType,
                        Name = c.Name,
                        IsDynamic = c.IsDynamic
                    })
                    .ToList(),
                Rows = table.Rows.Select(r => new DtoRow
                    {
                        CustomExtensions =
                            (r.extensions != null && r.extensions.Count > 0) ?
                                r.extensions
                                    .Select(extension => DocumentConvertingMethods.ConvertToDtoExtension(extension, full)).ToList() :
                                null,
                        ID = r.ID,
                        Location = r.GetLocationDto("Location"),
                        Cells = r.Cells.Select(c => new DtoCell
                            {
                                CustomExtensions =
                                    (c.extensions != null && c.extensions.Count > 0) ?
                                        c.extensions
                                            .Select(extension => DocumentConvertingMethods.ConvertToDtoExtension(extension, full)).ToList() :
                                        null,
                                CellType = c.CellType,
                                ColumnName = c.ColumnName,
                                IsValid = c.IsValid,
                                IsDynamic = c.IsDynamic,
                                Confidence = c.Confidence,
                                CapturedValue = c.GetCapturedValue(),
                                CellValue = new DtoValue { TypedValue = c.CellValue.Get(), Text = c.CellValue.GetText(), IsConverted = c.CellValue.IsConverted, IsSet = c.CellValue.IsSet},
                                Location = c.GetLocationDto("Location"),
                                CapturedLocation = c.GetLocationDto("CapturedLocation")
                            })
                            .ToList()
                    })
                    .ToList()
            };
        }


        /// <summary>
        /// Public get with an internal setter.
        /// </summary>
        public bool WorkLocally { get; internal set; }
    }
}
