using System;
using System.IO;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// A forward-only stream whose content is created on first access, e.g. by serializing an extension.
    /// Each content is read once: when a read reaches its end, it is dropped and the next read creates it again.
    /// </summary>
    internal class ReadOnceStream : Stream
    {
        private readonly Func<Stream> _createInnerStream;
        private Stream _innerStream;

        /// <summary>
        /// Creates the stream; the function creates the content when it is first needed.
        /// </summary>
        public ReadOnceStream(Func<Stream> createInnerStream)
        {
            if (createInnerStream == null)
            {
                throw new ArgumentNullException(nameof(createInnerStream));
            }
            _createInnerStream = createInnerStream;
        }

        private Stream InnerStream
        {
            get { return _innerStream ?? (_innerStream = _createInnerStream()); }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            get { return InnerStream.Length; }
        }

        public override long Position
        {
            get { return _innerStream == null ? 0 : _innerStream.Position; }
            set { throw new NotSupportedException("A read-once stream cannot be positioned."); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = InnerStream.Read(buffer, offset, count);
            if (read == 0 && count > 0)
            {
                DisposeInnerStream();
            }
            return read;
        }

        public override void Flush()
        {
            // nothing is buffered for writing
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException("A read-once stream cannot seek.");
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException("A read-once stream cannot be written.");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("A read-once stream cannot be written.");
        }

        /// <summary>
        /// Disposes the created content; the next access creates it again.
        /// </summary>
        public void DisposeInnerStream()
        {
            if (_innerStream != null)
            {
                _innerStream.Dispose();
                _innerStream = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeInnerStream();
            }
            base.Dispose(disposing);
        }
    }
}
