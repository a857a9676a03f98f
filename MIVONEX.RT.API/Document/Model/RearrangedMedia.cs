using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO.Document;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// The media copied or moved between the documents of a tree since the last save.
    /// </summary>
    public class RearrangedMedia
    {
        /// <summary>
        /// The copied media by the id of the copy.
        /// </summary>
        public Dictionary<Guid, DtoCopiedMedia> CopiedMedia { get; set; } = new Dictionary<Guid, DtoCopiedMedia>();

        /// <summary>
        /// The moved media by media id.
        /// </summary>
        public Dictionary<Guid, DtoMovedMedia> MovedMedia { get; set; } = new Dictionary<Guid, DtoMovedMedia>();
    }
}
