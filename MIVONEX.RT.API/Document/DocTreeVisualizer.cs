/*
 * Walks document trees recursively for debugging output and counts their nodes. Both PrintTree
 * overloads descend through child documents, building an indent of two spaces per level, while
 * CountAllDocs totals every node in a tree.
 */
using MIVONEX.Common.DTO;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace MIVONEX.RT.API.Document
{
    internal static class DocTreeVisualizer
    {
        // DEBUG
        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.Format(System.String,System.Object,System.Object)", Justification = "This is only used for debugging")]
        public static void PrintTree(DtoDocumentTreeItem structure, int lvl = 0)
        {
            // PadLeft never shortens, so level 0 still yields one space; level 3 yields six.
            var indentstr = " ".PadLeft(lvl * 2);
            string.Format("{0}({1}):", indentstr, lvl);

            foreach (var node in structure.ChildDocuments)
            {
                PrintTree(node, lvl + 1);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.Join(System.String,System.Collections.Generic.IEnumerable`1<System.String>)", Justification = "This is only used for debugging")]
        public static void PrintRelations(List<DtoDocumentTreeItem> cachedStructure)
        {
            var anyParentItems = cachedStructure.Any();

            foreach (var item in cachedStructure)
            {
                // The default Guid text is 36 characters, so taking the first four never runs out
                // of range.
                var childrenstr = item.ChildDocuments.Select(x => x.DocumentID.ToString().Substring(0, 4)).ToList();
                string.Join(", ", childrenstr);
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.String.Format(System.String,System.Object,System.Object)", Justification = "This is only used for debugging")]
        internal static void PrintTree(MIVONEXDocument doc, int lvl = 0)
        {
            var indentstr = " ".PadLeft(lvl * 2);
            string.Format("{0}({1}):", indentstr, lvl);

            // Recursion stops at a document whose IsLoaded is false, so its children are not
            // walked.
            if (!doc.IsLoaded)
                return;

            foreach (var node in doc.ChildDocuments)
            {
                PrintTree(node, lvl + 1);
            }
        }

        public static int CountAllDocs(DtoDocumentTreeItem structure)
        {
            // Each node counts itself plus its subtree: a leaf gives 1 because an empty Sum is 0,
            // and a root with two leaf children gives 1 + (1 + 1) = 3.
            var childInfo = structure.ChildDocuments.Sum(CountAllDocs);

            return 1 + childInfo;
        }
    }
}
