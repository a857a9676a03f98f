using System.Collections.Generic;
using System.Linq;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Counts the pages added to the documents of a tree since they were loaded or last saved.
    /// </summary>
    internal static class PageLicenseCounter
    {
        /// <summary>
        /// Counts the new pages of the document and its loaded child documents by document id.
        /// </summary>
        internal static PageLicenses CountNewPages(MIVONEXDocument document)
        {
            var licenses = new PageLicenses();
            foreach (var doc in loadedDocuments(document))
            {
                // A page is new when its ID is not in AlreadyExistingPageIds. For example, 5 pages
                // with 3 known IDs count 2.
                int newPages = doc.internalPages.Count(p => !doc.AlreadyExistingPageIds.Contains(p.ID));
                // Documents without new pages get no entry at all, rather than an entry of zero.
                if (newPages > 0)
                {
                    licenses[doc.ID] = newPages;
                }
            }
            return licenses;
        }

        /// <summary>
        /// Marks all current pages of the document and its loaded child documents as already existing.
        /// </summary>
        internal static void ClearLicenseCounters(MIVONEXDocument document)
        {
            // After this, CountNewPages counts zero until pages are added again. IDs of pages
            // removed later stay in the set.
            foreach (var doc in loadedDocuments(document))
            {
                foreach (var page in doc.internalPages)
                {
                    doc.AlreadyExistingPageIds.Add(page.ID);
                }
            }
        }

        /// <summary>
        /// Yields the document first, then its loaded children depth first. An unloaded child is
        /// skipped together with its whole subtree.
        /// </summary>
        private static IEnumerable<MIVONEXDocument> loadedDocuments(MIVONEXDocument document)
        {
            yield return document;
            foreach (var child in document.internalChildDocuments.Where(c => c.IsLoaded))
            {
                foreach (var doc in loadedDocuments(child))
                {
                    yield return doc;
                }
            }
        }
    }
}
