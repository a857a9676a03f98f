using System.Collections.Generic;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Contains one search result.
    /// </summary>
    public class DtoSearchResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DtoSearchResult"/> class.
        /// </summary>
        public DtoSearchResult()
        {
            // A result with no matches holds an empty list. WorkItemID defaults to 0.
            DocumentMatches = new List<DtoDocumentMatch>();
        }

        /// <summary>
        /// Gets or sets the work item ID.
        /// </summary>
        /// <value>
        /// The work item ID.
        /// </value>
        public int WorkItemID
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the document matches.
        /// </summary>
        /// <value>
        /// The document matches.
        /// </value>
        public IList<DtoDocumentMatch> DocumentMatches
        {
            get;
            set;
        }
    }
}
