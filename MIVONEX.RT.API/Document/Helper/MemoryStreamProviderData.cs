/*
 * Holds the in-memory state of a stream provider: stream contents keyed by storage tag, the set of
 * modified tags, the deleted tags, and index, name, audit, media and tree data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;
using RearrangedMedia = MIVONEX.RT.API.Document.Model.RearrangedMedia;
using MIVONEX.RT.API.Document.Model;

namespace MIVONEX.RT.API.Document.Helper
    {
        internal class MemoryStreamProviderData
        {
            public Dictionary<string, Stream> DocumentStreams { get; set; }
            public HashSet<string> ModifiedStreams { get; set; }
            public Dictionary<Guid, IList<DtoDocumentIndex>> Indexes { get; set; }
            public Dictionary<Guid, string> Names { get; set; }
            public Dictionary<Guid, DtoDocumentAuditWorkItemData> Audits { get; set; }
            public IList<string> DeletedStreams { get; set; }
            public RearrangedMedia RearrangedMedia { get; set; }
            public Dictionary<Guid, string> MediaStorageTagReferences { get; set; }
            public DocumentStructureData DocumentTree { get; set; }

            /// <summary>
            /// Only the page licenses get a default; every other property stays null until
            /// assigned.
            /// </summary>
            public PageLicenses PageLicenses { get; set; } = new PageLicenses();
        }
    }
