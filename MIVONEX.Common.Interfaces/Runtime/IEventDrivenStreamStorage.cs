/*
 * Inserts, loads and deletes event-driven streams by Guid; Insert returns stream info, not the
 * full stream.
 */
using System;
using MIVONEX.Common.DTO.EventDriven;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IEventDrivenStreamStorage
    {
        DtoEventDrivenStreamInfo Insert(DtoEventDrivenStream streamData);

        DtoEventDrivenStream Load(Guid streamIdentifier);

        void Delete(Guid relatedStream);
    }
}
