using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// The data of one table of a document: its columns and rows.
    /// </summary>
    [JsonObject(ItemTypeNameHandling = TypeNameHandling.Objects)]
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
    public class DtoTable
    {
        /// <summary>
        /// As in DtoDocument, the JsonObject setting writes a type name with every list item of
        /// this class and of DtoRow.
        /// </summary>
        public string Name { get; set; }

        public bool IsLoaded { get; set; }

        public bool IsValid { get; set; }

        /// <summary>
        /// True if the table is not part of the document type
        /// </summary>
        public bool IsDynamic { get; set; }

        public Guid ParentDocumentId { get; set; }

        public IList<DtoCustomExtension> CustomExtensions { get; set; }

        public IList<DtoColumnDefinition> ColumnDefinitions { get; set; }

        public IList<DtoRow> Rows { get; set; }
    }

    /// <summary>
    /// One row of a table.
    /// </summary>
    [JsonObject(ItemTypeNameHandling = TypeNameHandling.Objects)]
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
    public class DtoRow
    {
        /// <summary>
        /// Nullable, so a row may carry no identifier at all.
        /// </summary>
        public Guid? ID { get; set; }

        public DtoLocation Location { get; set; }

        public IList<DtoCell> Cells { get; set; }

        public IList<DtoCustomExtension> CustomExtensions { get; set; }
    }

    /// <summary>
    /// A rectangle inside an image location.
    /// </summary>
    public class DtoRectangle
    {
        /// <summary>
        /// Position and size, not two corners: a box from x 10 to x 50 has Left 10 and Width 40.
        /// </summary>
        public int Left { get; set; }

        public int Top { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    /// <summary>
    /// A document type as the configuration service returns it.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
    public class DtoDocumentType
    {
        /// <summary>
        /// This class and DtoTableDefinition have no JsonObject setting, so the items of their
        /// lists are written without type names.
        /// </summary>
        public Guid ID { get; set; }

        public string Name { get; set; }

        public int ProcessID { get; set; }

        public IList<DtoFieldDefinition> FieldDefinitions { get; set; }

        public IList<DtoTableDefinition> TableDefinitions { get; set; }
    }

    /// <summary>
    /// The schema of a table inside a document type.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
    public class DtoTableDefinition
    {
        public string Name { get; set; }

        public IList<DtoColumnDefinition> ColumnDefinitions { get; set; }
    }
}
