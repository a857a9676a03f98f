using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Contains one document match from a search result.
    /// </summary>
    public class DtoDocumentMatch
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoDocumentMatch"/> class.
        /// </summary>
        public DtoDocumentMatch()
        {
            // A match with no hits holds an empty list, not null, unless the setter assigns null.
            SearchHits = new List<DtoDocumentIndex>();
        }

        /// <summary>
        /// Gets or sets the document ID.
        /// </summary>
        /// <value>
        /// The document ID.
        /// </value>
        public Guid DocumentID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the search hits.
        /// </summary>
        /// <value>
        /// The search hits.
        /// </value>
        public IList<DtoDocumentIndex> SearchHits
        {
            get;
            set;
        }
    }
}
