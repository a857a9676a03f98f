// Stand-in for the MIVONEX platform's REST services (used by the tests and the example), not the product.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using Newtonsoft.Json;

namespace MIVONEX.Server
{
    /// <summary>
    /// The document service (api/v2.1/documentService/): save transactions, downloads, document types, trees,
    /// copies, splits, audits, media types and the index search.
    /// </summary>
    internal static class DocumentService
    {
        public static void Register(Router r, State s)
        {
            r.Prefix = "api/v2.1/documentService/";
            r.Ping("Ping", "document service");
            r.Add("GET", "MediaTypes", c => Reply.Json(s.MediaTypes));
            r.Add("POST", "Streams/{id:guid}/Storage/{sid:int}/All", c => All(s, c));
            r.Add("GET", "Streams/{id:guid}/Storage/{sid:int}/Type/{type}", c =>
                Reply.Bytes(c["type"] == "DOC" ? Doc(s, c.Guid("id")).Bytes : Media(s, c.Guid("id")).Bytes));
            r.Add("GET", "Documents/Types/{name}/{pid:int}", c =>
            {
                var type = s.DocTypes.FirstOrDefault(t => t.Data.DocumentTypeName == c["name"] && t.Data.ProcessID == c.Int("pid"))
                    ?? throw Fail.NotFound("Document type " + c["name"] + " of process " + c["pid"]);
                var reply = Reply.Bytes(type.Bytes);
                reply.Headers["mivonex-dto"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(type.Data)));
                return reply;
            });
            r.Add("GET", "Documents/tree/{id:guid}", c => Reply.Json(Tree(s, Doc(s, c.Guid("id")), true)));
            r.Add("GET", "Documents/collectsAuditForInstance/{id:int}", c => Reply.Json(s.Instance(c.Int("id")).Route.CollectsDocumentAudits));
            r.Add("POST", "Transaction/{tx:guid}/Storage/{sid:int}", c => Save(s, c));
            r.Add("POST", "Transactions/{tx:guid}/SplitDocument", c =>
            {
                var split = c.Json<DtoSplitDocumentHelper>();
                var parent = s.WorkItem(split.ParentDocumentWorkItem.WorkItemID);
                return Reply.Json(split.ChildDocumentsToSplit.Select(id => SplitOff(s, parent, id, c.User)).ToList());
            });
            r.Add("POST", "Transactions/{tx:guid}/Documents/ReAssignDocument", c =>
            {
                var data = c.Json<DtoDocumentDataWorkItem>();
                return Reply.Json(SplitOff(s, s.WorkItem(data.WorkItem.WorkItemID), data.DocumentData.DocumentID, c.User));
            });
            r.Add("POST", "Transactions/{tx:guid}/Documents/RemoveChildWorkItems", c => Reply.Json(Merge(s, s.WorkItem(c.Json<DtoWorkItemData>().WorkItemID), c.User)));
            r.Add("POST", "Transactions/{tx:guid}/Documents/{id:guid}/Process/{type:guid}/storage/{sid:int}", c => Reply.Json(CopyForProcess(s, c)));
            r.Add("GET", "Documents/{id:guid}/storage/{sid:int}/Copy", c =>
            {
                var source = Doc(s, c.Guid("id"));
                var ids = new Dictionary<Guid, Guid> { [source.Data.DocumentID] = Guid.NewGuid() };
                return Reply.Bytes(CopyDoc(s, source, ids, source.Data.ParentDocumentID, source.Data.WorkItemIdentifier).Bytes);
            });
            r.Add("POST", "Documents/Storage/{sid:int}/{id:guid}/Parts/Copy", c => Reply.Json(JsonConvert.DeserializeObject<List<Guid>>(c.Text())
                .ToDictionary(id => id, id => CopyMedia(s, Media(s, id), c.Guid("id"), Guid.NewGuid()))));
            r.Add("POST", "Documents/parts/storage/{sid:int}/AdjustMediaOwners", c =>
            {
                var change = c.Json<DtoMediaOwnerModification>();
                var found = s.Medias.Where(m => change.ExtensionIdentifiers.Contains(m.Data.DocumentMediaID)).ToList();
                found.ForEach(m => m.Data.DocumentID = change.NewOwner);
                return Reply.Json(found.Count == change.ExtensionIdentifiers.Count);
            });
            r.Add("PUT", "DocumentAudit", c =>
            {
                s.DocAudits.AddRange(c.Json<DtoDocumentAuditWorkItemData>().DocumentAudits ?? new List<DtoDocumentAudit>());
                return Reply.Json(true);
            });
            r.Add("GET", "DocumentAudit/{id:guid}", c => Reply.Json(s.DocAudits.Where(a => a.DocumentID == c.Guid("id")).ToList()));
            r.Add("GET", "Index/Document/{id:guid}", c => Reply.Json(Doc(s, c.Guid("id")).Data.DocumentIndex ?? new List<DtoDocumentIndex>()));
            r.Add("POST", "Index/fields/{typeId}", c =>
            {
                var ids = JsonConvert.DeserializeObject<List<Guid>>(c.Text());
                return Reply.Json(s.Docs.Where(d => ids.Count == 0 || ids.Contains(d.Data.DocumentID)).SelectMany(d => d.Data.DocumentIndex ?? new List<DtoDocumentIndex>()).ToList());
            });
            r.Add("POST", "Index/{pid:int}/{and}", c => Reply.Json(Search(s, c)));
            r.Add("POST", "Index/{pid:int}/{and}/{ids}", c => Reply.Json(Search(s, c)));
        }

        private static Doc Doc(State s, Guid id) => s.Docs.FirstOrDefault(d => d.Data.DocumentID == id) ?? throw Fail.NotFound("Document " + id);

        private static Media Media(State s, Guid id) => s.Medias.FirstOrDefault(m => m.Data.DocumentMediaID == id) ?? throw Fail.NotFound("Media " + id);

        /// <summary>The child documents of a document that belong to the same work item.</summary>
        private static List<Doc> Children(State s, Doc d) =>
            s.Docs.Where(x => x.Data.ParentDocumentID == d.Data.DocumentID && x.Data.WorkItemIdentifier == d.Data.WorkItemIdentifier).ToList();

        private static IEnumerable<Doc> Subtree(State s, Doc d) => new[] { d }.Concat(Children(s, d).SelectMany(x => Subtree(s, x)));

        private static int CountDocs(State s, DtoWorkItemData w) => s.Docs.Count(d => d.Data.WorkItemIdentifier == w.WorkItemGuid);

        private static DtoDocumentTreeItem Tree(State s, Doc d, bool root) => new DtoDocumentTreeItem
        {
            DocumentID = d.Data.DocumentID,
            DocumentName = d.Data.DocumentName,
            ParentDocumentID = root ? Guid.Empty : d.Data.ParentDocumentID ?? Guid.Empty,
            DocumentIndexes = d.Data.DocumentIndex ?? new List<DtoDocumentIndex>(),
            ChildDocuments = Children(s, d).Select(x => Tree(s, x, false)).ToList()
        };

        /// <summary>
        /// A document download: the TOC (JSON, its length in mivonex-toc-length), then per entry its 16-byte id, its
        /// length (8 bytes, little-endian) and its content, root document first, as MultiPartStreamDataParser reads it.
        /// </summary>
        private static Reply All(State s, Ctx c)
        {
            var config = JsonConvert.DeserializeObject<DtoDocumentLoadingConfiguration>(c.Text()) ?? new DtoDocumentLoadingConfiguration();
            var parts = config.DocumentParts ?? new List<DtoMediaType>();
            var entries = new List<Tuple<DocumentStreamData, byte[]>>();
            Action<Doc, int> add = null;
            add = (d, level) =>
            {
                var token = level == 0 ? string.Empty : string.Join("#", "Doc", d.Data.ParentDocumentID, d.Data.DocumentID, d.Data.WorkItemIdentifier);
                entries.Add(Tuple.Create(new DocumentStreamData(d.Data.DocumentID, token, Size(d.Bytes), null), d.Bytes));
                foreach (var m in s.Medias.Where(m => m.Data.DocumentID == d.Data.DocumentID && m.Data.DocumentMediaType != null
                    && parts.Any(p => p.MediaTypeID == m.Data.DocumentMediaType.MediaTypeID) && (config.MaxMediaSize <= 0 || Size(m.Bytes) <= config.MaxMediaSize)))
                {
                    var mediaToken = string.Join("#", "Media", d.Data.DocumentID, m.Data.DocumentMediaID, m.Data.DocumentMediaType.MediaTypeIdentifier, m.Storage);
                    entries.Add(Tuple.Create(new DocumentStreamData(m.Data.DocumentMediaID, mediaToken, Size(m.Bytes), null), m.Bytes));
                }
                Children(s, d).Where(x => level < config.Depth).ToList().ForEach(x => add(x, level + 1));
            };
            add(Doc(s, c.Guid("id")), 0);
            var toc = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(entries.Select(e => e.Item1)));
            var body = new MemoryStream();
            var writer = new BinaryWriter(body);
            writer.Write(toc);
            foreach (var entry in entries)
            {
                writer.Write(entry.Item1.StreamID.ToByteArray());
                writer.Write((long)entry.Item2.Length);
                writer.Write(entry.Item2);
            }
            var reply = Reply.Bytes(body.ToArray());
            reply.Headers["mivonex-toc-length"] = toc.Length.ToString(CultureInfo.InvariantCulture);
            reply.Headers["DocEndpointVersion"] = "2";
            return reply;
        }

        private static double Size(byte[] bytes) => bytes.Length / 1024d / 1024d;

        /// <summary>
        /// Applies the parts of a save transaction in their order; the work item owning the root document (If-Match must
        /// name its row version) gets the document, its count and index and a new row version, and is the answer.
        /// </summary>
        private static Reply Save(State s, Ctx c)
        {
            var parts = Multipart(c);
            var docs = parts.Where(p => p.Type == "DOC").Select(p => JsonConvert.DeserializeObject<DtoDocumentData>(p.Dto)).ToList();
            var rootId = docs.Where(d => d.ParentDocumentID == null).Select(d => (Guid?)d.DocumentID).FirstOrDefault()
                ?? parts.Where(p => p.Type == "DOCUMENT_TREE" && Guid.TryParse(p.Dto, out _)).Select(p => (Guid?)Guid.Parse(p.Dto)).FirstOrDefault();
            var owner = docs.Select(d => d.WorkItemIdentifier).Concat(s.Docs.Where(d => d.Data.DocumentID == rootId).Select(d => d.Data.WorkItemIdentifier))
                .Select(g => s.WorkItemByGuid(g ?? Guid.Empty)).FirstOrDefault(w => w != null);
            State.CheckRowVersion(owner?.TimeStampBytes, owner == null ? null : c.IfMatch, "Work item " + owner?.WorkItemID);
            parts.ForEach(p => Apply(s, p, c.Int("sid")));
            if (owner == null)
            {
                return Reply.Json(null);
            }
            var root = s.Docs.FirstOrDefault(d => d.Data.DocumentID == rootId && d.Data.WorkItemIdentifier == owner.WorkItemGuid);
            if (root != null)
            {
                owner.DocumentID = root.Data.DocumentID;
                owner.Indexes = (root.Data.DocumentIndex ?? new List<DtoDocumentIndex>()).GroupBy(i => i.IndexName).ToDictionary(g => g.Key, g => g.First());
            }
            owner.DocumentCount = CountDocs(s, owner);
            owner.DocumentStorageID = c.Int("sid") > 0 ? c.Int("sid") : owner.DocumentStorageID;
            s.Touch(owner, c.User);
            s.Audit(owner, "DocumentSaved", c.User);
            return Reply.Json(owner, owner.TimeStampBytes);
        }

        /// <summary>One part of a save transaction: mivonex-dtotype, file name, mivonex-dto (decoded) and content.</summary>
        private sealed class Part
        {
            public string Type;
            public string Key;
            public string Dto;
            public byte[] Content;
        }

        /// <summary>The media moved or copied between documents since the last save.</summary>
        private sealed class Rearranged
        {
            public Dictionary<Guid, DtoCopiedMedia> CopiedMedia = new Dictionary<Guid, DtoCopiedMedia>();
            public Dictionary<Guid, DtoMovedMedia> MovedMedia = new Dictionary<Guid, DtoMovedMedia>();
        }

        private static void Apply(State s, Part part, int storage)
        {
            switch (part.Type)
            {
                case "DOC":
                    var data = JsonConvert.DeserializeObject<DtoDocumentData>(part.Dto);
                    var old = s.Docs.FirstOrDefault(d => d.Data.DocumentID == data.DocumentID);
                    // The client sends only the index values set since it loaded the document: they replace the saved ones of the same name.
                    data.DocumentIndex = (old?.Data.DocumentIndex ?? new List<DtoDocumentIndex>()).Where(i => data.DocumentIndex?.All(n => n.IndexName != i.IndexName) ?? true)
                        .Concat(data.DocumentIndex ?? new List<DtoDocumentIndex>()).ToList();
                    s.Docs.Insert(old == null ? s.Docs.Count : s.Docs.IndexOf(old), new Doc { Data = data, Bytes = part.Content, Storage = storage });
                    s.Docs.Remove(old);
                    break;
                case "DOC_DEL":
                    var deleted = JsonConvert.DeserializeObject<DtoDocumentData>(part.Dto).DocumentID;
                    s.Docs.RemoveAll(d => d.Data.DocumentID == deleted);
                    s.Medias.RemoveAll(m => m.Data.DocumentID == deleted);
                    break;
                case "DOC_AUDIT":
                    using (var reader = new StreamReader(new GZipStream(new MemoryStream(part.Content), CompressionMode.Decompress)))
                    {
                        var audits = JsonConvert.DeserializeObject<List<DtoDocumentAudit>>(reader.ReadToEnd()) ?? new List<DtoDocumentAudit>();
                        audits.ForEach(a => a.DocumentID = a.DocumentID == Guid.Empty ? Guid.Parse(part.Key) : a.DocumentID);
                        s.DocAudits.AddRange(audits);
                    }
                    break;
                case "TYPE":
                    var type = JsonConvert.DeserializeObject<DtoDocumentTypeData>(part.Dto);
                    s.DocTypes.RemoveAll(t => t.Data.DocumentTypeName == type.DocumentTypeName && t.Data.ProcessID == type.ProcessID);
                    s.DocTypes.Add(new DocType { Data = type, Bytes = part.Content });
                    break;
                case "MEDIA":
                case "MEDIA_DEL":
                    var media = JsonConvert.DeserializeObject<DtoMediaDataStream>(part.Dto);
                    s.Medias.RemoveAll(m => m.Data.DocumentMediaID == media.DocumentMediaID);
                    media.DocumentMediaSize = Size(part.Content);
                    if (part.Type == "MEDIA")
                    {
                        s.Medias.Add(new Media { Data = media, Bytes = part.Content, Storage = storage });
                    }
                    break;
                case "Rearranged_media":
                    var moves = JsonConvert.DeserializeObject<Rearranged>(part.Dto) ?? new Rearranged();
                    foreach (var moved in moves.MovedMedia.Values)
                    {
                        s.Medias.Where(m => m.Data.DocumentMediaID == moved.MediaId).ToList().ForEach(m => m.Data.DocumentID = moved.NewOwnerId);
                    }
                    foreach (var copied in moves.CopiedMedia.Values.Where(x => s.Medias.All(m => m.Data.DocumentMediaID != x.MediaId)))
                    {
                        CopyMedia(s, Media(s, copied.SourceMediaId), copied.NewOwnerId, copied.MediaId);
                    }
                    break;
            }
        }

        /// <summary>Splits the multipart/form-data body (read as Latin-1, one char per byte) into its parts.</summary>
        private static List<Part> Multipart(Ctx c)
        {
            var boundary = "--" + Regex.Match(c.Request.ContentType ?? string.Empty, "boundary=\"?([^\";]+)").Groups[1].Value;
            var latin1 = Encoding.GetEncoding(28591);
            var parts = new List<Part>();
            foreach (var chunk in latin1.GetString(c.Body()).Split(new[] { boundary }, StringSplitOptions.None).Skip(1))
            {
                var split = chunk.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                var headers = split < 0 ? new string[0] : chunk.Substring(0, split).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Func<string, string> header = name => headers.Where(h => h.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase))
                    .Select(h => h.Substring(name.Length + 1).Trim()).FirstOrDefault();
                if (split >= 0)
                {
                    parts.Add(new Part
                    {
                        Type = header("mivonex-dtotype"),
                        Key = Regex.Match(header("Content-Disposition") ?? string.Empty, "filename=\"?([^\";]*)").Groups[1].Value,
                        Dto = header("mivonex-dto") == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(header("mivonex-dto"))),
                        Content = latin1.GetBytes(chunk.Substring(split + 4, chunk.Length - split - 6))
                    });
                }
            }
            return parts;
        }

        /// <summary>Gives a document its own child work item of the parent (same activity instance) and moves its subtree there.</summary>
        private static DtoWorkItemData SplitOff(State s, DtoWorkItemData parent, Guid documentId, string user)
        {
            var doc = Doc(s, documentId);
            var child = s.CreateWorkItem(new DtoWorkItemData
            {
                ActivityInstanceID = parent.ActivityInstanceID,
                Priority = parent.Priority,
                DocumentStorageID = parent.DocumentStorageID,
                ExpirationDate = DateTime.UtcNow
            }, parent.WorkItemID, user);
            Subtree(s, doc).ToList().ForEach(d => d.Data.WorkItemIdentifier = child.WorkItemGuid);
            child.DocumentID = documentId;
            child.DocumentCount = CountDocs(s, child);
            parent.DocumentCount = CountDocs(s, parent);
            return child;
        }

        /// <summary>Takes the documents of the child work items back into the root work item and deletes the children.</summary>
        private static bool Merge(State s, DtoWorkItemData root, string user)
        {
            foreach (var child in s.Parents.Where(p => p.Value == root.WorkItemID).Select(p => s.WorkItem(p.Key)).Where(w => w.Status != DtoWorkItemStatus.Deleted).ToList())
            {
                s.Docs.Where(d => d.Data.WorkItemIdentifier == child.WorkItemGuid).ToList().ForEach(d => d.Data.WorkItemIdentifier = root.WorkItemGuid);
                child.Status = DtoWorkItemStatus.Deleted;
                s.Touch(child, user);
                s.Audit(child, "Merged", user);
            }
            root.DocumentCount = CountDocs(s, root);
            return true;
        }

        /// <summary>Copies a document tree into a new work item at the first instance of the newest process of a type.</summary>
        private static DtoWorkItemData CopyForProcess(State s, Ctx c)
        {
            var source = Doc(s, c.Guid("id"));
            var process = s.Newest.FirstOrDefault(p => p.Info.ProcessType == c.Guid("type")) ?? throw Fail.NotFound("Process type " + c["type"]);
            var workItem = s.CreateWorkItem(new DtoWorkItemData
            {
                ActivityInstanceID = process.Instances.First().Info.ActivityInstanceID,
                DocumentStorageID = c.Int("sid"),
                ExpirationDate = DateTime.UtcNow
            }, 0, c.User);
            var docs = Subtree(s, source).ToList();
            var ids = docs.ToDictionary(d => d.Data.DocumentID, d => Guid.NewGuid());
            docs.ForEach(d => CopyDoc(s, d, ids, d == source ? null : (Guid?)ids[d.Data.ParentDocumentID.Value], workItem.WorkItemGuid));
            workItem.DocumentID = ids[source.Data.DocumentID];
            workItem.DocumentCount = docs.Count;
            return workItem;
        }

        /// <summary>Stores a copy of a document as ids[its id] with copies of its media; the ids in its stream are replaced by the new ones.</summary>
        private static Doc CopyDoc(State s, Doc source, Dictionary<Guid, Guid> ids, Guid? parent, Guid? workItem)
        {
            var id = ids[source.Data.DocumentID];
            s.Medias.Where(m => m.Data.DocumentID == source.Data.DocumentID).ToList().ForEach(m => ids[m.Data.DocumentMediaID] = CopyMedia(s, m, id, Guid.NewGuid()));
            if (source.Data.WorkItemIdentifier.HasValue && workItem.HasValue)
            {
                ids[source.Data.WorkItemIdentifier.Value] = workItem.Value;
            }
            var text = ids.Aggregate(Encoding.UTF8.GetString(source.Bytes), (t, p) => Regex.Replace(t, p.Key.ToString(), p.Value.ToString(), RegexOptions.IgnoreCase));
            var copy = new Doc
            {
                Data = new DtoDocumentData
                {
                    DocumentID = id,
                    ParentDocumentID = parent,
                    WorkItemIdentifier = workItem,
                    DocumentName = source.Data.DocumentName,
                    DocumentIndex = source.Data.DocumentIndex?.Select(i => new DtoDocumentIndex { IndexName = i.IndexName, IndexValue = i.IndexValue, DataType = i.DataType }).ToList()
                },
                Bytes = Encoding.UTF8.GetBytes(text),
                Storage = source.Storage
            };
            s.Docs.Add(copy);
            return copy;
        }

        /// <summary>Stores a copy of a media stream under a new id and owner; answers the new id.</summary>
        private static Guid CopyMedia(State s, Media source, Guid owner, Guid id)
        {
            var data = JsonConvert.DeserializeObject<DtoMediaDataStream>(JsonConvert.SerializeObject(source.Data));
            data.DocumentMediaID = id;
            data.DocumentID = owner;
            s.Medias.Add(new Media { Data = data, Bytes = source.Bytes, Storage = source.Storage });
            return id;
        }

        /// <summary>The documents whose index values match the filters (And/Or), grouped by work item.</summary>
        private static List<DtoSearchResult> Search(State s, Ctx c)
        {
            var filters = JsonConvert.DeserializeObject<List<DtoIndexFilter>>(c.Text()) ?? new List<DtoIndexFilter>();
            var op = bool.Parse(c["and"]) ? Operator.And : Operator.Or;
            var only = c.Args.ContainsKey("ids") ? c["ids"].Split(',').Where(i => i.Trim().Length > 0).Select(i => Guid.Parse(i.Trim())).ToList() : new List<Guid>();
            var results = new List<DtoSearchResult>();
            foreach (var doc in s.Docs.Where(d => only.Count == 0 || only.Contains(d.Data.DocumentID)))
            {
                var hits = new List<DtoDocumentIndex>();
                if (Matches(filters, op, doc.Data.DocumentIndex, hits))
                {
                    var workItemId = s.WorkItemByGuid(doc.Data.WorkItemIdentifier ?? Guid.Empty)?.WorkItemID ?? 0;
                    var result = results.FirstOrDefault(x => x.WorkItemID == workItemId);
                    if (result == null)
                    {
                        results.Add(result = new DtoSearchResult { WorkItemID = workItemId });
                    }
                    result.DocumentMatches.Add(new DtoDocumentMatch { DocumentID = doc.Data.DocumentID, SearchHits = hits });
                }
            }
            return results;
        }

        /// <summary>True when the index values satisfy all (And) or any (Or) of the filters; collects the matching values in hits.</summary>
        public static bool Matches(IList<DtoIndexFilter> filters, Operator op, IList<DtoDocumentIndex> index, List<DtoDocumentIndex> hits)
        {
            var results = filters.Select(f =>
            {
                var found = (index ?? new List<DtoDocumentIndex>()).Where(i => Satisfies(f, i)).ToList();
                hits?.AddRange(found.Except(hits));
                return found.Count > 0;
            }).ToList();
            return results.Count > 0 && (op == Operator.And ? results.All(x => x) : results.Any(x => x));
        }

        /// <summary>True when an index value has a field of the filter and satisfies its operator (flags; Not negates).</summary>
        private static bool Satisfies(DtoIndexFilter f, DtoDocumentIndex i)
        {
            var value = i.IndexValue ?? string.Empty;
            var wanted = f.Value is DateTime date ? date.ToUniversalTime().ToString(CultureInfo.InvariantCulture) : Convert.ToString(f.Value, CultureInfo.InvariantCulture) ?? string.Empty;
            var op = (f.Operator & ~SearchOperator.Not) == 0 ? SearchOperator.Equal : f.Operator;
            var order = Compare(value, wanted, f.Type != DtoMIVONEXDataType.MIVONEXUnknown ? f.Type : i.DataType);
            var result = (op.HasFlag(SearchOperator.Equal) && order == 0) || (op.HasFlag(SearchOperator.Greater) && order > 0) || (op.HasFlag(SearchOperator.Less) && order < 0)
                || (op.HasFlag(SearchOperator.StartsWith) && value.StartsWith(wanted, StringComparison.OrdinalIgnoreCase))
                || (op.HasFlag(SearchOperator.EndsWith) && value.EndsWith(wanted, StringComparison.OrdinalIgnoreCase))
                || (op.HasFlag(SearchOperator.Contains) && value.IndexOf(wanted, StringComparison.OrdinalIgnoreCase) >= 0)
                || (op.HasFlag(SearchOperator.ListContains) && wanted.Trim('[', ']').Split(',').Any(w => Compare(value, w.Trim().Trim('"'), i.DataType) == 0));
            return (f.Fields.Count == 0 || f.Fields.Any(n => string.Equals(n, i.IndexName, StringComparison.OrdinalIgnoreCase)))
                && result != f.Operator.HasFlag(SearchOperator.Not);
        }

        /// <summary>Compares two index values as dates, booleans or numbers by the data type, else as text.</summary>
        private static int Compare(string a, string b, DtoMIVONEXDataType type)
        {
            var culture = CultureInfo.InvariantCulture;
            var utc = DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal;
            var number = type == DtoMIVONEXDataType.MIVONEXDouble || type == DtoMIVONEXDataType.MIVONEXInteger || type == DtoMIVONEXDataType.MIVONEXDecimal
                || type == DtoMIVONEXDataType.MIVONEXLong || type == DtoMIVONEXDataType.MIVONEXShort;
            return type == DtoMIVONEXDataType.MIVONEXDateTime && DateTime.TryParse(a, culture, utc, out var d1) && DateTime.TryParse(b, culture, utc, out var d2) ? d1.CompareTo(d2)
                : type == DtoMIVONEXDataType.MIVONEXBoolean && bool.TryParse(a, out var b1) && bool.TryParse(b, out var b2) ? b1.CompareTo(b2)
                : number && decimal.TryParse(a, NumberStyles.Float, culture, out var x) && decimal.TryParse(b, NumberStyles.Float, culture, out var y) ? x.CompareTo(y)
                : string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
