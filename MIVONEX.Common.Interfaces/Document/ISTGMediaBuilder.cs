using System;
using System.IO;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This interface represent API for fluent creation of media objects.
    /// </summary>
    public interface ISTGMediaBuilder
    {
        /// <summary>
        /// Creates a new media with specified name.
        /// </summary>
        /// <param name="name">Name of new media.</param>
        /// <param name="extension">Extension of the media.</param>
        /// <param name="mediaType">Type of the media.</param>
        /// <returns>Media builder API.</returns>
        ISTGMediaBuilder CreateMedia(String name, String extension, DtoMediaType mediaType);

        /// <summary>
        /// Associates a stream with the media.
        /// </summary>
        /// <param name="stream">Stream to associate with the media.</param>
        /// <returns>Media builder API.</returns>
        ISTGMediaBuilder WithStream(Stream stream);

        /// <summary>
        /// Instructs the media builder to use a copy of the associated stream instead of stream reference itself. This might be usefull in multithreading
        /// scenarios.
        /// </summary>
        /// <returns>Media builder API.</returns>
        ISTGMediaBuilder UseCopyOfStream();

        /// <summary>
        /// Instructs the media builder to release the ownership of stream, so that it is not automatically disposed outside the state and activity scope.
        /// This is especially usefull when the stream should be reused in multiple activities or runtime clients.
        /// </summary>
        /// <returns>Media builder API.</returns>
        ISTGMediaBuilder ReleaseStreamOwnership();

        /// <summary>
        /// Preloads specific file as the source for media stream.
        /// </summary>
        /// <param name="filename">Physical file path on disk.</param>
        /// <returns>Media builder API.</returns>
        ISTGMediaBuilder WithFile(String filename);

        /// <summary>
        /// Deletes a file specifed in WithFile method after the process of creating of media is finished.
        /// </summary>
        /// <returns>Media builder API.</returns>
        ISTGMediaBuilder DeleteFileAfterUse();

        /// <summary>
        /// Finishes media build, assigns media stream to previously assigned media and returns the result media.
        /// </summary>
        /// <returns>New media.</returns>
        ISTGMedia Finish();
    }
}
