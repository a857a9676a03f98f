using System.Collections.Generic;
using System.Linq;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// The DTO search parameters for search definition
    /// </summary>
    public class DtoIndexFilter : DtoFilter<DtoDocumentIndex>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoIndexFilter"/> class.
        /// </summary>
        public DtoIndexFilter()
        {
            // Type is set explicitly instead of being left at the enum's zero value.
            Type = DtoMIVONEXDataType.MIVONEXUnknown;
            Fields = new List<string>();
        }

        /// <summary>
        /// Gets the field names.
        /// </summary>
        /// <value>
        /// The field names.
        /// </value>
        public IList<string> Fields
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public DtoMIVONEXDataType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the field.
        /// </summary>
        /// <value>
        /// The field.
        /// </value>
        public override string Field
        {
            get
            {
                // Returns null when Fields is empty.
                return Fields.FirstOrDefault();
            }

            set
            {
                // Setting Field replaces every field name with this one. A null value is added as
                // a null entry, so Count becomes 1.
                Fields.Clear();
                Fields.Add(value);
            }
        }
    }
}
