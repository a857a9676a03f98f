using MIVONEX.Common.DTO;
using MIVONEX.Common.Interfaces.Document.Modification;
using System;
using System.IO;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent media.
    /// </summary>
    public interface ISTGMedia : IModificationSubject, IStoreable
    {
        /// <summary>
        /// Gets media name.
        /// </summary>
        String Name { get; }

        /// <summary>
        /// Media original filename
        /// </summary>
        String OriginalFileName { get; }

        /// <summary>
        /// Gets media identifier.
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// Gets file extension of the media.
        /// </summary>
        String Extension { get; }

        /// <summary>
        /// Type of media.
        /// </summary>
        DtoMediaType MediaType { get; }

        /// <summary>
        /// Type of media.
        /// </summary>
        Int32 MediaTypeID { get; }

        /// <summary>
        /// Gets media stream.
        /// </summary>
        Stream MediaStream { get; set; }

        /// <summary>
        /// Unloads media stream from memory, but will keep it in the stream cache, so that the media can be loaded into memory later.
        /// </summary>
        /// <returns>True if stream was successfully unloaded from memory.</returns>
        Boolean Unload();
    }
}
