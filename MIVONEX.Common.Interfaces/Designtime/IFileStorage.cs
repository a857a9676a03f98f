/*
 * Declares saving, updating, deleting and looking up stored files by Guid.
 */
using System;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Designtime
{
    public interface IFileStorage
    {
        DtoStoredFile SaveFile(DtoStoredFile file);
        DtoStoredFile UpdateFile(DtoStoredFile file);
        bool DeleteFile(DtoStoredFile file);
        DtoStoredFile GetFile(Guid fileId);
    }
}
