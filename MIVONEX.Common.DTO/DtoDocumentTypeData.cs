using System;
namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Container for document type related data
    /// </summary>
    public class DtoDocumentTypeData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoDocumentTypeData"/> class.
        /// </summary>
        public DtoDocumentTypeData()
        {
        }

        /// <summary>
        /// Gets or sets the document type ID.
        /// </summary>
        /// <value>
        /// The document type ID.
        /// </value>
        public String DocumentTypeID
        {
            // The type ID is a string here, while DtoDocumentTypeDefinition.ID is an int.
            // Converting between them is up to the caller.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the name of the document type.
        /// </summary>
        /// <value>
        /// The name of the document type.
        /// </value>
        public String DocumentTypeName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the process ID.
        /// </summary>
        /// <value>
        /// The process ID.
        /// </value>
        public int ProcessID
        {
            // Defaults to 0 when never set.
            get;
            set;
        }
    }
}
