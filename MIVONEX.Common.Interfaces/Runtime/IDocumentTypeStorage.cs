/*
 * Declares storage for document type definitions and their binary streams, looked up by name
 * within a process id or by a Guid. The IDisposable-returning downloads keep the underlying
 * connection open until disposed, so read the out stream first and dispose afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Runtime
{
    public interface IDocumentTypeStorage
    {
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "in order to close connection only after DB stream is loaded, IDisposable must be returned and stream and DTO must be send out as out parameters")]
        IDisposable DownloadDocumentType(string documentTypeName, int processID, out DtoDocumentTypeData docTypeDTO, out Stream docTypeStream);

        bool PersistDocumentType(DtoDocumentTypeData documentTypeToSave, Stream documentTypeStream);

        Stream DownloadDocumentTypeStream(Guid documentTypeId);

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "in order to close connection only after DB stream is loaded, IDisposable must be returned and stream and DTO must be send out as out parameters")]
        IDisposable DownloadDocumentTypeStream(Guid documentTypeId, out Stream documentTypeStream);

        /// <summary>
        /// Returns only names scoped to one processID, matching the name-plus-process lookup of
        /// DownloadDocumentType.
        /// </summary>
        IList<string> GetAvailableDocumentTypeNames(int processID);
    }
}
