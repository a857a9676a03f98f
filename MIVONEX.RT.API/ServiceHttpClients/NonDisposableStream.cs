using System.IO;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    /// <summary>
    /// Passes reads, writes and seeks to the wrapped stream; disposing the wrapper leaves the wrapped stream open,
    /// so that a request content can be disposed and the caller's stream sent again (e.g. after a re-authentication).
    /// </summary>
    internal class NonDisposableStream : Stream
    {
        /// <summary>
        /// Dispose is not overridden, so disposing the wrapper never disposes _inner. The caller
        /// must dispose the wrapped stream.
        /// </summary>
        private readonly Stream _inner;

        public NonDisposableStream(Stream inner)
        {
            _inner = inner;
        }

        public override bool CanRead => _inner.CanRead;

        public override bool CanSeek => _inner.CanSeek;

        public override bool CanWrite => _inner.CanWrite;

        public override long Length => _inner.Length;

        /// <summary>
        /// Setting Position moves the caller's stream, which is how a resend rewinds it. It throws
        /// NotSupportedException when the inner stream cannot seek.
        /// </summary>
        public override long Position
        {
            get { return _inner.Position; }
            set { _inner.Position = value; }
        }

        public override void Flush()
        {
            _inner.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return _inner.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _inner.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _inner.Write(buffer, offset, count);
        }
    }
}
