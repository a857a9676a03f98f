using System;
using System.Collections.Generic;
using System.Net;

using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Interfaces
{
    /// <summary>
    /// To implement the searching functionality you need to use one or a couple of these
    /// methods. To start off we need to run basic search conditions on our supplied documents.
    /// After that we can get more detail off of the search using the second method and if we
    /// decide to what to further our search we can provide more specific search conditions to
    /// use which will result in a subset of the initial result we supplied. Last but not least
    /// the third available mehtod will allow you to obtain the result. We agreed on only supplying
    /// previously indexed result to be searched and only indexed fields are available when
    /// obtaining the document after the search.
    /// </summary>
    public interface ISTGSearch
    {
        /// <summary>
        /// Get all the indexed values the supplied document has in our current context
        /// </summary>
        /// <param name="documentID">Document for which all the index values will be obtained</param>
        /// <returns>List of indexed data originally got from this document</returns>
        /// <exception cref="WebException">A blanket exception encompassing all possible reasons why the procces could have failed</exception>
        IList<DtoDocumentIndex> GetIndexValuesForDocument(Guid documentID);

        /// <summary>
        /// Get all the indexed values the supplied set of documents has in our current context
        /// </summary>
        /// <param name="activityTypeID">Activity for which the index we are working and dealing with</param>
        /// <param name="documentIDs">Document for which all the index values will be obtained</param>
        /// <returns>List of all indexed data originally got from these documents</returns>
        /// <exception cref="WebException">A blanket exception encompassing all possible reasons why the procces could have failed</exception>
        IList<DtoDocumentIndex> GetIndexValuesForDocuments(int activityTypeID, IList<Guid> documentIDs);

        /// <summary>
        /// Allows us to search the documents based on the provided set of filters which can range from a simple filter set to more complex ones
        /// where you can relate on multiple fields
        /// </summary>
        /// <param name="searchConditions">Set of filters we are going to use for searching</param>
        /// <param name="oper">Allows you to perform AND or OR search over the provided filter set returns a match if criteria is matched in all or just a few of the filters</param>
        /// <returns>Results we are looking for in our search</returns>
        /// <exception cref="WebException">A blanket exception encompassing all possible reasons why the procces could have failed</exception>
        IList<DtoSearchResult> PerformSearch(IList<DtoIndexFilter> searchConditions, Operator oper = Operator.And);
    }
}
