/*
 * Holds one page of results of type T together with the paging figures that describe where it sits
 * in the whole set.
 */
using System.Collections.Generic;
using MIVONEX.Common.DTO.Metadata;

namespace MIVONEX.Common.DTO
{
    ///<summary>
    /// Contains informatoin about a particular paged result set
    ///</summary>
    public class DtoPagingData<T>
    {
        public DtoPagingData()
        {
            // Starts as an empty list, so an empty page is never null. Total, PageNumber,
            // PageCount and PageSize are plain values; nothing here keeps them consistent.
            PageData = new List<T>();
        }

        public IList<T> PageData
        {
            get; set;
        }

        public int Total
        {
            get; set;
        }

        public int PageNumber
        {
            get; set;
        }

        public int PageCount
        {
            get; set;
        }

        public int PageSize
        {
            get; set;
        }
    }
}
