namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Contains the index information of a document.
    /// </summary>
    public class DtoDocumentIndex : CrossDomainDto
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoDocumentIndex"/> class.
        /// </summary>
        public DtoDocumentIndex()
        {
        }

        /// <summary>
        /// Gets or sets the IndexName.
        /// </summary>
        /// <value>
        /// The IndexName.
        /// </value>
        public string IndexName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the IndexValue.
        /// </summary>
        /// <value>
        /// The IndexValue.
        /// </value>
        public string IndexValue
        {
            // The value is always carried as a string. DataType says how it should be read.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type of a IndexValue (in table Database, data stored in field of this type).
        /// </summary>
        /// <value>
        /// The type of the value.
        /// </value>
        public DtoMIVONEXDataType DataType
        {
            // When never set, this holds the enum's zero value, which need not be MIVONEXUnknown.
            get;
            set;
        }
    }
}
