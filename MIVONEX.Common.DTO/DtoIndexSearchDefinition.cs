using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// DTO Index SearchDefinition
    /// </summary>
    public class DtoIndexSearchDefinition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoIndexSearchDefinition"/> class.
        /// </summary>
        public DtoIndexSearchDefinition()
        {
            // FilterData has a private setter, so callers can fill the list but not replace it.
            FilterData = new List<DtoIndexFilter>();
            // Starts as Or, regardless of which member is the enum's zero value.
            Operator = Operator.Or;
        }

        /// <summary>
        /// Gets the filter data.
        /// </summary>
        /// <value>
        /// The filter data.
        /// </value>
        public IList<DtoIndexFilter> FilterData
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        /// <value>
        /// The operator.
        /// </value>
        public Operator Operator
        {
            get;
            set;
        }
    }
}
