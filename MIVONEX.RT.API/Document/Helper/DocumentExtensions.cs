using System;
using System.Linq;
using MIVONEX.RT.API.Document.Model;

namespace MIVONEX.RT.API.Document.Helper
{
    /// <summary>
    /// Internal document extensions class.
    /// </summary>
    internal static class DocumentExtensions
    {
        /// <summary>
        /// Gets the closest effective parent document.
        /// </summary>
        /// <param name="document">the initial document</param>
        /// <returns>
        /// The root document (denoted by shells having no other document as parent), starting from <paramref name="document" />.
        /// </returns>
        public static MIVONEXDocument GetRootDocument(this MIVONEXDocument document)
        {
            // Null is rejected up front, because the loop dereferences document immediately.
            if (document == null)
                throw new ArgumentNullException(nameof(document));

            // Walks up until the parent is missing or is a shell. For the chain C, parent B,
            // parent A where A is a shell, the result is B, not A.
            while (document.ParentDocument != null && !document.ParentDocument.IsShell)
                document = document.ParentDocument;

            return document;
        }
    }
}
