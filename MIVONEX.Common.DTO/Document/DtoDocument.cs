using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// The serializable form of one document tree: index fields, pages, media, tables, custom values, extensions and child documents.
    /// </summary>
    [JsonObject(ItemTypeNameHandling = TypeNameHandling.Objects)]
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
    public class DtoDocument
    {
        /// <summary>
        /// The primary key of the document
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// The name of the document
        /// </summary>
        public string DocumentName { get; set; }

        /// <summary>
        /// The name of the document type
        /// </summary>
        public string DocumentType { get; set; }

        /// <summary>
        /// True if all index fields and tables of the document are valid
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// True if the content of the document was loaded
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// The work item which owns the document
        /// </summary>
        public int OwnerWorkItemID { get; set; }

        /// <summary>
        /// The Guid of the parent document, empty for a root document.
        /// </summary>
        public Guid ParentDocumentId { get; set; }

        /// <summary>
        /// Because the class carries ItemTypeNameHandling.Objects, each item of these lists is
        /// written to JSON with its type name, so derived item types come back as themselves when
        /// read.
        /// </summary>
        public IList<DtoField> IndexFields { get; set; }

        public IList<DtoPage> Pages { get; set; }

        /// <summary>
        /// Children are full DtoDocument instances, so the tree nests to any depth and is
        /// serialized recursively with the same item type-name handling.
        /// </summary>
        public IList<DtoDocument> ChildDocuments { get; set; }

        public IList<DtoTable> Tables { get; set; }

        public IList<DtoCustomValue> CustomValues { get; set; }

        public IList<DtoMedia> Media { get; set; }

        public IList<DtoCustomExtension> CustomExtensions { get; set; }

        /// <summary>
        /// Values which could not be converted when the DTO was synchronized into a document.
        /// </summary>
        public IList<DtoFailedConvertedValueUpdate> FailedConvertedValueUpdates { get; set; }
    }
}
