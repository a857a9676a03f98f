/*
 * Collects everything one save needs: streams to write and delete keyed by storage tag, plus
 * index, name, audit, media, license, work item and tree data. The query methods sort the pending
 * tags by kind using the StorageTag checks. They return child documents ordered so that parents
 * come before their children, and they read the storage ID out of the first pending tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MIVONEX.Common.DTO;
using RearrangedMedia = MIVONEX.RT.API.Document.Model.RearrangedMedia;
using MIVONEX.RT.API.Document.Model;

namespace MIVONEX.RT.API.Document.Helper
    {
        internal class DtoSaveStreamsData
        {
            public DtoSaveStreamsData()
            {
                StreamsToSave = new Dictionary<string, Stream>();
                IndexData = new Dictionary<Guid, IList<DtoDocumentIndex>>();
                NameData = new Dictionary<Guid, string>();
                AuditData = new Dictionary<Guid, DtoDocumentAuditWorkItemData>();
                StreamsToDelete = new List<string>();
                // The collections start empty so callers can add to them straight away; the tree
                // data, transaction, page licenses and work item stay null until set.
                DocumentTreeData = null;
            }

            public Dictionary<string, Stream> StreamsToSave { get; set; }

            public Dictionary<Guid, IList<DtoDocumentIndex>> IndexData { get; set; }

            public Dictionary<Guid, string> NameData { get; set; }

            public Dictionary<Guid, DtoDocumentAuditWorkItemData> AuditData { get; set; }

            public List<string> StreamsToDelete { get; set; }

            public Guid? Transaction { get; set; }

            public RearrangedMedia RearrangedMedia { get; set; } = new RearrangedMedia();

            public PageLicenses PageLicenses { get; set; }
            public DtoWorkItemData WorkItemData { get; set; }
            public DocumentStructureData DocumentTreeData { get; set; }

            public IEnumerable<KeyValuePair<string, Stream>> GetRootDocumentsToSave()
            {
                var rootDocs = StreamsToSave.Where(d => StorageTag.IsRootDocumentTag(d.Key)).ToList();
                // Zero or one root document is allowed; two or more make the save fail with an
                // InvalidDataException.
                if (rootDocs.Count <= 1) return rootDocs;
                throw new InvalidDataException(String.Format("There cannot be multiple root documents (found {0})",
                    rootDocs.Count));
            }

            public IEnumerable<KeyValuePair<string, Stream>> GetOtherDocumentsToSave()
            {
                var documentsToSave =  StreamsToSave.Where(d => StorageTag.IsChildDocumentTag(d.Key))
                    .ToDictionary(x => x.Key,
                        y => new
                        {
                            id =  StorageTag.GetIdAsGuidFromTag(y.Key),
                            parentId = StorageTag.GetOwnerIdFromTag(y.Key),
                            stream = y.Value
                        });
                //now sort the other docs by ownership
                var parents = new HashSet<Guid>(documentsToSave.Select(x => x.Value.parentId));
                var res = new List<KeyValuePair<string,Stream>>();

                // Every pass removes at least one item or throws, so a number of passes equal to
                // the starting count is enough to empty the dictionary.
                int escape = documentsToSave.Count;
                while (documentsToSave.Count > 0 && escape > 0)
                {
                    escape--;
                    List<string> current = new List<string>();
                    foreach (var item in documentsToSave)
                    {
                        // An item counts as a leaf when no remaining item names it as its parent.
                        if (!parents.Contains(item.Value.id))
                            current.Add(item.Key);
                    }
                    if (current.Count == 0) throw new InvalidOperationException("The children in the document streams have a loop and cannot be sorted.");
                    
                    foreach (var item in current)
                    {
                        res.Add(new KeyValuePair<string, Stream>(item, documentsToSave[item].stream));
                        var parentId = documentsToSave[item].parentId;
                        documentsToSave.Remove(item);
                        // The parent leaves the set only when its last remaining child is gone,
                        // which turns it into a leaf for the next pass.
                        if (!documentsToSave.Values.Any(d => d.parentId == parentId))
                            parents.Remove(parentId);
                    }
                }
                // Example: A under the root, B under A and C under B give parents {root, A, B}.
                // The passes pick C, then B, then A, so res holds C, B, A, and reversing it yields
                // A, B, C.
                res.Reverse();
                return res;
            }

            public IEnumerable<KeyValuePair<string, Stream>> GetDocumentTypesToSave()
            {
                return StreamsToSave.Where(k => StorageTag.IsDocumentTypeTag(k.Key));
            }

            public IEnumerable<KeyValuePair<string, Stream>> GetMediasToSave()
            {
                return StreamsToSave.Where(x => StorageTag.IsMediaTag(x.Key));
            }

            public IEnumerable<string> GetDocumentsToDelete()
            {
                return StreamsToDelete.Where(StorageTag.IsDocumentTag);
            }

            public IEnumerable<string> GetMediasToDelete()
            {
                return StreamsToDelete.Where(StorageTag.IsMediaTag);
            }

            public int GetStorageToSave()
            {
                // A root tag wins, then the first sorted child, then the first media.
                // FirstOrDefault on an empty sequence yields a pair with a null key, which falls
                // through to the next choice.
                string firstTag = GetRootDocumentsToSave().FirstOrDefault().Key ??
                               (GetOtherDocumentsToSave().FirstOrDefault().Key ?? GetMediasToSave().FirstOrDefault().Key);
                int storageId=-1;
                if (firstTag != null)
                {
                    string[] tagParts = firstTag.Split('#');
                    // The fifth '#'-separated part holds the storage ID, so a tag splitting into
                    // x#x#x#x#12#... yields 12. Fewer than five parts, or no tag at all, gives -1,
                    // and a fifth part that is not a number makes int.Parse throw.
                    storageId = tagParts.Length < 5 ? -1 : int.Parse(tagParts[4]);
                }
                return storageId;
            }
        }
    }
