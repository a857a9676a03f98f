/*
 * Builds and updates a DtoDocumentTreeItem tree that mirrors a MIVONEXDocument hierarchy.
 * CreateDocumentStructure walks a root document with FillTree and descends only into loaded
 * children, so an unloaded child gets an item holding just its ID and parent ID.
 * SyncUpTreeStructureWithDocumentChanges locates the real root's item in an existing tree and
 * indexes every item under it by DocumentID. It then has AdjustStructure walk the loaded
 * documents, calling SyncDoc on each node and combining the per-node change flags into one result.
 * Items found in that index are reused when a document appears under a new parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Document.Helper
{
    internal class DocumentTreeSynchroniser
    {
        #region internals

        /// <summary>
        /// Creates a completely new document tree structure.
        /// </summary>
        /// <param name="root">Must be a root document.</param>
        /// <returns>The new structure.</returns>
        internal DtoDocumentTreeItem CreateDocumentStructure(MIVONEXDocument root)
        {
            // A document with a parent is rejected, so the resulting tree always starts at a
            // document whose ParentDocumentID is Guid.Empty.
            if (root.ParentDocument != null)
            {
                throw new InvalidOperationException("DocumentTreeSynchroniser can only create a new structure on a new unsaved root document.");
            }
            DtoDocumentTreeItem tree = new DtoDocumentTreeItem();
            FillTree(tree, root);
            return tree;
        }

        /// <summary>
        /// Synchronises the structure with the document. Used after saving a document tree.
        /// </summary>
        /// <remarks>
        /// Procedures: For the entire branch, always update the Document Name, check if the ParentDocumentID is the ID of the (new) Parent Document.
        /// For subdocuments, remove any entries which doesn't exist anymore and add the new ones.
        /// The order of the items in the subdocuments list must also be adjusted.
        /// </remarks>
        /// <param name="root">The root.</param>
        /// <param name="structure">The structure.</param>
        /// <returns>true if the tree was changed; false if there are no changes.</returns>
        internal bool SyncUpTreeStructureWithDocumentChanges(MIVONEXDocument root, DtoDocumentTreeItem structure)
        {
            // The walk starts from the top of the hierarchy even when a subdocument is passed, so
            // the whole tree is reconciled.
            var realRoot = DocumentExtensions.GetRootDocument(root);
            var rootEntry = FindEntry(realRoot.ID, structure);

            if (rootEntry == null)
            {
                throw new InvalidOperationException("The document tree structure doesn't match the document to synchronize");
            }

            // Flat lookup of every existing item under the root, with subtrees included. SyncDoc
            // takes items from it when a child is added, so a moved document keeps its existing
            // subtree. Duplicate DocumentID values make ToDictionary throw ArgumentException.
            var looseStructureItems = GetAllEntries(rootEntry).ToDictionary(x => x.DocumentID);
            return AdjustStructure(rootEntry, realRoot, looseStructureItems);
        }

        #endregion internals

        #region private

        private void FillTree(DtoDocumentTreeItem treeItem, MIVONEXDocument doc)
        {
            treeItem.DocumentID = doc.ID;
            // A blank or whitespace name falls back to the document ID's string form, so every
            // filled item has a non-empty display name.
            treeItem.DocumentName = string.IsNullOrWhiteSpace(doc.Name) ? doc.ID.ToString() : doc.Name;
            treeItem.ParentDocumentID = doc.ParentDocument != null ? doc.ParentDocument.ID : Guid.Empty;
            foreach (var child in doc.ChildDocuments)
            {
                // GetDocumentIDSafe is used here because the child may not be loaded. Its own name
                // and children stay unset unless the recursion below fills them.
                DtoDocumentTreeItem subItem = new DtoDocumentTreeItem { DocumentID = child.GetDocumentIDSafe(), ParentDocumentID = doc.ID };
                treeItem.ChildDocuments.Add(subItem);
                if (child.IsLoaded == true)
                {
                    FillTree(subItem, child);
                }
            }
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first item whose DocumentID matches, or
        /// null if no item in the subtree matches.
        /// </summary>
        private DtoDocumentTreeItem FindEntry(Guid baseDocId, DtoDocumentTreeItem structure)
        {
            if (structure.DocumentID == baseDocId)
            {
                return structure;
            }

            foreach (var child in structure.ChildDocuments)
            {
                DtoDocumentTreeItem result = this.FindEntry(baseDocId, child);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Lazily yields the given item and then every descendant in pre-order. The nested
        /// iterators make the cost grow with tree depth.
        /// </summary>
        private static IEnumerable<DtoDocumentTreeItem> GetAllEntries(DtoDocumentTreeItem oldTree)
        {
            yield return oldTree;

            foreach (var child in oldTree.ChildDocuments)
            {
                foreach (var entry in GetAllEntries(child))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// Syncs this node first, then recurses only into loaded children, pairing each with the
        /// child item that has the same ID after SyncDoc has added any missing items. The result is
        /// true if any node in the branch changed.
        /// </summary>
        private  bool AdjustStructure(DtoDocumentTreeItem structure, MIVONEXDocument doc, Dictionary<Guid, DtoDocumentTreeItem> looseStructureItems)
        {
            bool structureChanged = SyncDoc(structure, doc, looseStructureItems);

            foreach (var child in doc.ChildDocuments)
            {
                if (child.IsLoaded == true)
                {
                    bool localChanged = AdjustStructure(
                        structure.ChildDocuments.FirstOrDefault(c => c.DocumentID == child.ID),
                        child,
                        looseStructureItems);
                    if (localChanged)
                    {
                        structureChanged = true;
                    }
                }
            }
            return structureChanged;
        }

        /// <summary>
        /// Brings one tree item in line with its document: the name, the parent ID (skipped for the
        /// root), the removal of stale child items, the addition of new ones, and finally the order
        /// of children to match the document. Every step that modifies the item sets the returned
        /// flag.
        /// </summary>
        private static bool SyncDoc(DtoDocumentTreeItem structure, MIVONEXDocument doc, Dictionary<Guid, DtoDocumentTreeItem> looseStructureItems)
        {
            bool structureChanged = false;

            if (structure.DocumentName != doc.Name)
            {
                structure.DocumentName = doc.Name;
                structureChanged = true;
            }

            if (doc.ParentDocument != null && structure.ParentDocumentID != doc.ParentDocument.ID) // The root document doesn't have a parent.
            {
                structure.ParentDocumentID = doc.ParentDocument.ID;
                structureChanged = true;
            }

            IEnumerable<Guid> subDocs = structure.ChildDocuments.Select(c => c.DocumentID);
            IEnumerable<Guid> realChildDocs = doc.ChildDocuments.Select(d => d.GetDocumentIDSafe());

            // Both difference lists are materialised with ToList before ChildDocuments is
            // modified, because Except is lazy and would otherwise be re-evaluated against the
            // list as it is being changed.
            var docsToRemove = subDocs.Except(realChildDocs).ToList();
            var docsToAdd = realChildDocs.Except(subDocs).ToList();

            // Iterating from the last index down means a removal never shifts an item that has not
            // yet been visited.
            for (int i = structure.ChildDocuments.Count; i > 0; i--)
            {
                var tItem = structure.ChildDocuments[i - 1];
                if (docsToRemove.Contains(tItem.DocumentID))
                {
                    structure.ChildDocuments.Remove(tItem);
                    structureChanged = true;
                }
            }

            foreach (Guid uId in docsToAdd)
            {
                DtoDocumentTreeItem item;
                // An ID already known somewhere in the tree reuses that item together with its
                // subtree. An unknown ID gets a bare item whose name is filled later if the child
                // is loaded.
                if (!looseStructureItems.ContainsKey(uId))
                {
                    item = new DtoDocumentTreeItem { DocumentID = uId };
                }
                else
                {
                    item = looseStructureItems[uId];
                }
                item.ParentDocumentID = doc.ID;
                structure.ChildDocuments.Add(item);
                structureChanged = true;
            }

            // Moves each child item to the position of its document. For example, with tree
            // [A,B,C] and document children [C,A], B is removed first, giving [A,C]. C sits at
            // index 1 rather than 0, so it is moved to the front, giving [C,A]. A is then already
            // at index 1.
            int i2 = 0;
            foreach (Guid uId in realChildDocs)
            {
                DtoDocumentTreeItem foundTreeItem = structure.ChildDocuments.FirstOrDefault(c => c.DocumentID == uId);
                if (structure.ChildDocuments.IndexOf(foundTreeItem) != i2)
                {
                    structure.ChildDocuments.Remove(foundTreeItem);
                    structure.ChildDocuments.Insert(i2, foundTreeItem);
                    structureChanged = true;
                }
                i2++;
            }

            return structureChanged;
        }

        #endregion private
    }
}
