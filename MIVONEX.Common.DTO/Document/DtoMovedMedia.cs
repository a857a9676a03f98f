/*
 * Pairs a moved media with the identifier of its new owner.
 */
using System;

namespace MIVONEX.Common.DTO.Document
{
    [Serializable]
    public class DtoMovedMedia
    {
        public Guid MediaId { get; set; }

        public Guid NewOwnerId { get; set; }
    }
}
