/*
 * Packs an exported document and its media into a zip archive, and reads such an archive back into
 * a document with media streams. CreateDocumentZip first writes every media stream found in the
 * document tree under a Media folder, rewriting each media's Url to its entry path. Only then does
 * it serialize the document to a root-level "<ID>.json" entry, so the JSON carries those paths.
 * LoadDocumentZip reverses this: it deserializes the root JSON entry and copies each Media entry
 * whose name starts with a Guid into memory. It then converts field and cell values whose
 * JSON-read type differs from their declared data type.
 */
using Newtonsoft.Json;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.RT.API.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;


namespace MIVONEX.RT.API.Document.Conversion
{
    internal class DocumentZipConverter : IDocumentZipConverter
    {
        private const string ZIP_DOCUMENT_EXTENSION = ".json";
        /// <summary>
        /// LoadDocumentZip matches the literal "Media/" rather than this constant, so both must
        /// change together for written archives to load again.
        /// </summary>
        private const string ZIP_MEDIA_DIRECTORY = "Media";

        public void CreateDocumentZip(Stream outputStream, DtoExportedDocumentData exportedDocumentData)
        {
            if (outputStream == null)
            {
                throw new ArgumentNullException("outputStream");
            }
            if (exportedDocumentData == null)
            {
                throw new ArgumentNullException("exportedDocumentData");
            }
            var doc = exportedDocumentData.Document;

            // leaveOpen is true so the caller's output stream stays usable; disposing the archive
            // writes the zip central directory, so the output is complete only after this block
            // ends.
            using (var archive = new ZipArchive(outputStream, ZipArchiveMode.Create, true))
            {
                // Media are written first because AddMediaToZip sets each media's Url, and those
                // Urls must already be set when the document is serialized below.
                CreateMediaForZip(doc, exportedDocumentData.Media, archive);

                var documentJsonFile = JsonConvert.SerializeObject(doc, Formatting.Indented);
                // The entry sits at the archive root and is named after the document ID, which is
                // the shape LoadDocumentZip looks for.
                using (var documentStream = archive.CreateEntry(string.Format("{0}{1}", doc.ID.ToString(), DocumentZipConverter.ZIP_DOCUMENT_EXTENSION)).Open())
                {
                    using (var writer = new StreamWriter(documentStream))
                    {
                        writer.Write(documentJsonFile);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the document and its child documents depth first and looks up each media's stream
        /// by ID; a media with no stream gets null, which AddMediaToZip skips, so that media keeps
        /// its existing Url.
        /// </summary>
        private static void CreateMediaForZip(DtoDocument doc, IDictionary<Guid, Stream> mediaStreams, ZipArchive archive)
        {
            if (doc.Media != null)
            {
                foreach (var media in doc.Media)
                {
                    var mediaStream = mediaStreams.FirstOrDefault(s => s.Key == media.ID).Value;
                    AddMediaToZip(media, mediaStream, archive);
                }
            }
            if (doc.ChildDocuments != null && doc.ChildDocuments.Count > 0)
            {
                foreach (var child in doc.ChildDocuments)
                {
                    CreateMediaForZip(child, mediaStreams, archive);
                }
            }
        }

        /// <summary>
        /// A null media throws, but a null stream is allowed and leaves both the media and the
        /// archive untouched. Otherwise the Url is overwritten with the entry path, e.g.
        /// Media\{ID}.png for extension "png", using a backslash that LoadDocumentZip normalises
        /// when reading.
        /// </summary>
        internal static void AddMediaToZip(DtoMedia media, Stream mediaStream, ZipArchive archive)
        {
            if (media == null)
            {
                throw new ArgumentNullException("media");
            }
            if (mediaStream != null)
            {
                // Seekable streams are rewound so their full content is copied even if they were
                // read before; non-seekable streams are copied from their current position.
                if (mediaStream.CanSeek)
                {
                    mediaStream.Position = 0;
                }
                media.Url = string.Format(@"{0}\{1}{2}", ZIP_MEDIA_DIRECTORY, media.ID, EnsureExtensionHasDot(media.Extension));
                var mediaEntry = archive.CreateEntry(media.Url, CompressionLevel.NoCompression);
                using (var entryStream = mediaEntry.Open())
                {
                    mediaStream.CopyTo(entryStream);
                }
            }
        }

        /// <summary>
        /// Null becomes empty and whitespace is trimmed, then a dot is prefixed unless already
        /// present: " png " gives ".png", ".jpg" stays ".jpg", and null gives "" so the entry has
        /// no extension.
        /// </summary>
        private static string EnsureExtensionHasDot(string mediaExtension)
        {
            mediaExtension = (mediaExtension ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(mediaExtension) || mediaExtension.StartsWith("."))
            {
                return mediaExtension;
            }
            return "." + mediaExtension;
        }


        /// <summary>
        /// Disposing the archive also disposes exportedDoc, since leaveOpen is not set. If no root
        /// JSON entry exists, an InvalidOperationException is thrown. The returned media streams
        /// are MemoryStreams the caller must dispose, and WorkItemData is always a new empty
        /// object.
        /// </summary>
        public DtoExportedDocumentData LoadDocumentZip(Stream exportedDoc)
        {
            if (exportedDoc == null)
            {
                throw new ArgumentNullException("exportedDoc");
            }
            // The json document if found
            DtoDocument document = null;
            Dictionary<Guid, Stream> media = new Dictionary<Guid, Stream>();

            using (var archive = new ZipArchive(exportedDoc))
            {
                foreach (var entry in archive.Entries)
                {
                    // first part it to make sure it is in the root folder
                    if (entry.Name == entry.FullName && entry.Name.EndsWith(ZIP_DOCUMENT_EXTENSION, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // If several root .json entries exist, each is read in turn and the last
                        // one wins.
                        using (Stream documentStream = entry.Open())
                        {
                            document = readDocument(documentStream);
                        }
                    }
                    else if (!string.IsNullOrEmpty(entry.Name)  && entry.FullName.Replace("\\", "/").Equals("Media/" + entry.Name)) //This condition to make sure entry.Name is a media file being in Media folder
                    {
                        // The name is tried whole, then its first 36 characters (dashed form, as
                        // AddMediaToZip writes it), then its first 32 (digits only); "<dashed
                        // guid>.png" fails whole but parses on the 36-character prefix.
                        // Unparseable names are ignored, and a repeated Guid overwrites the
                        // earlier stream.
                        Guid mediaId;
                        var fileName = entry.Name;
                        //media files are expoted as "MediaGUID" + "."+ "Extension" or "MediaGUIDWITHDASHES" + "." + "Extension" , lets get Guid from FileName
                        if (Guid.TryParse(fileName, out mediaId) || (fileName.Length >= 36 && Guid.TryParse(fileName.Substring(0, 36), out mediaId)) || (fileName.Length >= 32 && Guid.TryParse(fileName.Substring(0, 32), out mediaId)))
                        {
                            // Each entry is copied into memory because entry streams cannot be
                            // read once the archive is disposed at the end of the using block.
                            var mediaStream = CopyToMemoryStream(() => { return entry.Open(); });
                            media[mediaId] = mediaStream;
                        }
                    }
                }
            }

            if (document == null)
            {
                throw new InvalidOperationException("No json file for the document found in the exported MIVONEXDocument stream.");
            }

            // Must run after the archive loop because it needs the fully deserialized document,
            // including its child documents.
            FixFieldsAndTablesRecursive(document);

            return new DtoExportedDocumentData(document, media) { WorkItemData = new DtoWorkItemData() };
        }

        /// <summary>
        /// Fix fields and table values as JSON doesn't keep the track of data types
        /// </summary>
        /// <param name="dtoDocument"></param>
        private static void FixFieldsAndTablesRecursive(DtoDocument dtoDocument)
        {
            // Check to see if null and set as empty list if yes
            dtoDocument.IndexFields = dtoDocument.IndexFields ?? new List<DtoField>();

            //Fix index fields
            foreach (var field in dtoDocument.IndexFields)
            {
                FixFieldValueIfRequired(field);
            }

            dtoDocument.Tables = dtoDocument.Tables ?? new List<DtoTable>();
            foreach (var table in dtoDocument.Tables)
            {
                table.Rows = table.Rows ?? new List<DtoRow>();
                foreach (var row in table.Rows)
                {
                    row.Cells = row.Cells ?? new List<DtoCell>();
                    for (int i = 0; i < row.Cells.Count; i++)
                    {
                        var cell = row.Cells[i];
                        // Cells are matched to column definitions by position, so cell i takes the
                        // data type of column i.
                        var dtoColumnDefinition = table.ColumnDefinitions[i];
                        FixCellValueIfRequired(cell, dtoColumnDefinition);
                    }
                }
            }

            // A null child list is treated as empty, so recursion stops at leaf documents.
            foreach (var childDoc in dtoDocument.ChildDocuments ?? new List<DtoDocument>())
            {
                FixFieldsAndTablesRecursive(childDoc);
            }
        }

        /// <summary>
        /// Call Dispose to free allocated memory
        /// </summary>
        /// <param name="getStream"></param>
        /// <returns></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "We do this knowingly. We have to keep the stream in memory or somewhere.")]
        private static Stream CopyToMemoryStream(Func<Stream> getStream)
        {
            // The stream from getStream is disposed after copying, while the returned MemoryStream
            // stays open and is rewound to position 0 so the caller can read it from the start.
            MemoryStream memStream = new MemoryStream();
            using (var stream = getStream())
            {
                stream.CopyTo(memStream);
            }
            memStream.Position = 0;
            return memStream;
        }

        private static DtoDocument readDocument(Stream documentStream)
        {
            var serializer = new JsonSerializer();

            // Disposing the readers also disposes the entry stream passed in.
            using (var sr = new StreamReader(documentStream))
            {
                using (var jsonTextReader = new JsonTextReader(sr))
                {
                    return serializer.Deserialize<DtoDocument>(jsonTextReader);
                }
            }
        }

        /// <summary>
        /// Null values, and values already of the column's mapped type, are left as they are.
        /// Otherwise the value is converted: a whole number deserialized as Int64, in a column
        /// whose type maps to Int32, becomes an Int32.
        /// </summary>
        private static void FixCellValueIfRequired(DtoCell cell, DtoColumnDefinition dtoColumnDefinition)
        {
            var type = DocumentShared.getTypeForDataType(dtoColumnDefinition.ColumnType);
            if (cell.CellValue.TypedValue != null && type != cell.CellValue.TypedValue.GetType())
            {
                cell.CellValue.TypedValue = ConvertToType(cell.CellValue.TypedValue, type);
            }
        }

        /// <summary>
        /// Applies the same rule as FixCellValueIfRequired, but uses the field's FieldType.
        /// </summary>
        private static void FixFieldValueIfRequired(DtoField field)
        {
            var type = DocumentShared.getTypeForDataType(field.FieldType);
            if (field.FieldValue.TypedValue != null && type != field.FieldValue.TypedValue.GetType())
            {
                field.FieldValue.TypedValue = ConvertToType(field.FieldValue.TypedValue, type);
            }
        }

        /// <summary>
        /// Invariant culture keeps string-to-number and date conversion independent of machine
        /// locale. Values that are not IConvertible, such as JSON objects read into TypedValue,
        /// throw InvalidOperationException, and out-of-range numbers surface as the
        /// OverflowException from IConvertible.ToType.
        /// </summary>
        private static object ConvertToType(object p, Type dotNetType)
        {
            var value = p as IConvertible;
            if (value != null)
            {
                return value.ToType(dotNetType, CultureInfo.InvariantCulture);
            }
            throw new InvalidOperationException("The datatype passed to ConvertToType is not IConvertible");
        }
    }
}
