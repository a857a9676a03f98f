/*
 * Bundles a DtoDocument tree with media streams keyed by media ID and optional work item data; it
 * is the package that DocumentConverter consumes and produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;

namespace MIVONEX.RT.API.Document.Conversion
{
    public class DtoExportedDocumentData
    {
        /// <summary>
        /// Starts with an empty media dictionary.
        /// </summary>
        public DtoExportedDocumentData(DtoDocument document)
        {
            Document = document;
            Media = new Dictionary<Guid, Stream>();
        }

        /// <summary>
        /// The given dictionary is stored as is; the converter passes the same one to every child
        /// package.
        /// </summary>
        public DtoExportedDocumentData(DtoDocument document,  IDictionary<Guid, Stream> media)
        {
            Document = document;
            Media = media;
        }

        public DtoDocument Document { get; private set; }

        public DtoWorkItemData WorkItemData { get; set; }

        public IDictionary<Guid, Stream> Media { get; private set; }

    }
}
