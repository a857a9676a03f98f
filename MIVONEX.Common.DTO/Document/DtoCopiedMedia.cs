/*
 * Identifies a copied media, the source media it came from, and its new owner.
 */
using System;

namespace MIVONEX.Common.DTO.Document
{
    [Serializable]
    public class DtoCopiedMedia
    {
        public Guid MediaId { get; set; }

        public Guid SourceMediaId { get; set; }

        public Guid NewOwnerId { get; set; }
    }
}
