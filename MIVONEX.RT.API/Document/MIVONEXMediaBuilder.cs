using MIVONEX.Common.DTO;
using MIVONEX.Common.DTO.Document;
using MIVONEX.Common.Utilities;
using MIVONEX.Common.Utilities.Interfaces;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Used to build a new <see cref="MIVONEXMedia"/> instance.  Accessed via the <see cref="ClientFactory"/>.
    /// </summary>
    /// <remarks>
    /// Any calls to <see cref="Finish"/> will result in a new <see cref="MIVONEXMedia"/>.  Birthing a second instance will require
    /// calling the builder from the start, with all optional values specified again.
    /// </remarks>
    public class MIVONEXMediaBuilder
    {
        /// <summary>
        /// Streams longer than 2 * 1024 * 1024 = 2,097,152 bytes are copied to a temporary file by
        /// UseCopyOfStream; shorter ones are copied into memory.
        /// </summary>
        private const int MAX_STREAM_SIZE = 2 * 1024 * 1024;
        private static readonly ITempPathProvider TempPathProvider = MIVONEX.Common.Utilities.TempPathProvider.InitializeProvider();

        private string _name;
        private string _extension;
        private DtoMediaType _mediaType;

        private Stream _stream;
        private bool _shouldDisposeStream;

        private FileInfo _fileInfo;
        private bool _shouldDeleteFile;

        public MIVONEXMediaBuilder() { }

        /// <summary>
        /// A file based <see cref="MIVONEXMedia"/> can delete the file after use (e.g. after the media has been uploaded to the webservice). 
        /// </summary>
        public MIVONEXMediaBuilder DeleteFileAfterUse()
        {
            _shouldDeleteFile = true;
            return this;
        }

        /// <summary>
        /// Completes the <see cref="MIVONEXMedia"/> building process.
        /// </summary>
        public MIVONEXMedia Finish()
        {
            var result = new MIVONEXMedia();
            result.ID = Guid.NewGuid();
            result.Name = _name;
            result.Extension = _extension;
            // CreateMedia must be called before Finish, because a null media type throws a
            // NullReferenceException here.
            result.MediaTypeID = _mediaType.MediaTypeID;
            result.MediaType = _mediaType;
            // Either WithFile or WithStream must have been called; with neither, _fileInfo is null
            // and the next line throws.
            if (_stream == null)
            {
                // For file input, the file's own extension (with its leading dot) replaces the
                // extension passed to CreateMedia.
                result.Extension = _fileInfo.Extension;
                result.OriginalFileName = _fileInfo.Name;
                // The file is opened when Finish runs, not in WithFile, so each call to Finish
                // opens a new read stream.
                result.MediaStream = File.OpenRead(_fileInfo.FullName);
                if (_shouldDeleteFile)
                {
                    result.FileToDelete = _fileInfo.FullName;
                }
            }
            else
            {
                // The same stream instance is handed on, so media from repeated Finish calls share
                // one stream.
                result.MediaStream = _stream;
            }

            return result;
        }

        /// <summary>
        /// Marks the <see cref="System.IO.Stream" /> given to the builder as owned by it.
        /// </summary>
        public MIVONEXMediaBuilder ReleaseStreamOwnership()
        {
            _shouldDisposeStream = true;
            return this;
        }

        /// <summary>
        /// Creates a copy of the stream that is to be used. Can only be used with "WithStream"
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "We can't dispose the memorystream (else-branch) b/c we're using it later.")]
        public MIVONEXMediaBuilder UseCopyOfStream()
        {
            if (_stream == null)
            {
                throw new InvalidOperationException("A stream must be provided to copy it.");
            }

            // Reading Length needs a seekable source stream, and the copy starts at the source's
            // current position.
            if (_stream.Length > MAX_STREAM_SIZE)
            {
                var fileHandle = TempPathProvider.CreateSelfDestroyingFileHandle();
                _stream.CopyTo(fileHandle);
                _stream = fileHandle;
                _shouldDisposeStream = true;
            }
            else
            {
                var memoryStream = new MemoryStream();
                _stream.CopyTo(memoryStream);
                _stream = memoryStream;
            }
            
            _shouldDisposeStream = true;
            return this;
        }

        /// <summary>
        /// Supplies a file to be used as media.
        /// </summary>
        /// <param name="filename">The absolute filepath to the file.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">The file for the MIVONEXMedia must exist;filename</exception>
        /// <exception cref="System.InvalidOperationException">Cannot use both a file and a stream as media input.</exception>
        public MIVONEXMediaBuilder WithFile(string filename)
        {
            // A builder takes exactly one input: WithFile and WithStream reject each other in
            // whichever order they are called.
            if (_stream != null)
            {
                throw new InvalidOperationException("Cannot use both a file and a stream as media input.");
            }

            _fileInfo = new FileInfo(filename);

            // Existence is checked only here, so the file must still exist when Finish opens it.
            if (!_fileInfo.Exists)
                throw new ArgumentException("The file for the MIVONEXMedia must exist", "filename");

            return this;
        }

        /// <summary>
        /// Supplies an existing <see cref="System.IO.Stream" /> to be used as media.
        /// </summary>
        /// <param name="stream">The stream to be used.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">Cannot use both a file and a stream as media input.</exception>
        public MIVONEXMediaBuilder WithStream(Stream stream)
        {
            if (_fileInfo != null)
            {
                throw new InvalidOperationException("Cannot use both a file and a stream as media input.");
            }

            _stream = stream;
            return this;
        }

        /// <summary>
        /// Provides the necessary details to the builder of the <see cref="MIVONEXMedia"/>.
        /// </summary>
        /// <param name="name">The name of the media.  Is usually the filename, minus extension.</param>
        /// <param name="extension">The extension of the media. Must begin with a "." (DOT)</param>
        /// <param name="mediaType">A <see cref="DtoMediaType"/> instance, possibly returned from <see cref="ISTGMediaTypeService.LoadAvailableMediaTypes"/>.</param>
        public MIVONEXMediaBuilder CreateMedia(string name, string extension, DtoMediaType mediaType)
        {
            // The name must not be null, empty or whitespace; the extension is stored without any
            // check.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentNullException("name");
            if (mediaType == null)
                throw new ArgumentNullException("mediaType");

            _name = name;
            _extension = extension;
            _mediaType = mediaType;
            return this;
        }
    }
}
