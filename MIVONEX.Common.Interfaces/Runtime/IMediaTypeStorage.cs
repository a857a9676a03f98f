/*
 * Declares read-only lookups of media types: all registered ones, or one by int id or by Guid.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IMediaTypeStorage
    {
        IList<DtoMediaType> LoadAllRegisteredMediaTypes();

        DtoMediaType LoadMediaType(int mediaTypeID);

        DtoMediaType LoadMediaType(Guid mediaTypeGuid);
    }
}
