/*
 * Declares listing, creating, updating and deleting media type definitions; create and update
 * return a definition, and delete reports a bool.
 */
using MIVONEX.Common.DTO;
using System.Collections.Generic;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IMediaTypeStorage
    {
        IList<DtoMediaTypeDefinition> GetMediaTypes();
        DtoMediaTypeDefinition CreateMediaTypeDefinition(DtoMediaTypeDefinition mediaType);
        DtoMediaTypeDefinition UpdateMediaType(DtoMediaTypeDefinition mediaType);
        bool DeleteMediaType(int mediaTypeId);
    }
}
