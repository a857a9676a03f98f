/*
 * A Stream that sends every read, write, seek, flush, length and position call to an inner stream.
 * It also holds the HttpResponseMessage the stream came from, and exposes that response's status
 * code and success flag. Disposing this one object disposes both the inner stream and the
 * response. The inner stream may be null: HasStream reports that case, and the Stream members then
 * throw NullReferenceException.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace MIVONEX.RT.API.ServiceHttpClients
{
    internal sealed class StreamResponse : Stream
    {
        private readonly Stream _stream;
        private readonly HttpResponseMessage _msg;

        
        public StreamResponse(Stream stream, HttpResponseMessage msg)
        {
            _stream = stream;
            _msg = msg;
        }

        
        public HttpResponseMessage HttpResponseMessage
        {
            get { return _msg; }
        }

        
        public HttpStatusCode StatusCode
        {
            get { return _msg.StatusCode; }
        }

        public bool IsSuccessStatusCode
        {
            get { return _msg.IsSuccessStatusCode; }
        }

        
        /// <summary>
        /// The base class is disposed first, then the inner stream and then the response. The null
        /// checks let an instance built without a stream or response still be disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                _stream?.Dispose();
                _msg?.Dispose();
            }
        }

        
        public override void Flush()
        {
            _stream.Flush();
        }

        
        public override long Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }

        
        public override void SetLength(long value)
        {
            _stream.SetLength(value);
        }

        
        public override int Read(byte[] buffer, int offset, int count)
        {
            return _stream.Read(buffer, offset, count);
        }

        
        public override void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
        }

        public override bool CanRead
        {
            get { return _stream.CanRead; }
        }

        public override bool CanSeek
        {
            get { return _stream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return _stream.CanWrite; }
        }

        public override long Length
        {
            get { return _stream.Length; }
        }

        public override long Position
        {
            get { return _stream.Position; }
            set { _stream.Position = value; }
        }

        /// <summary>
        /// False when no body stream was supplied. Check this before reading, because every
        /// forwarding member uses _stream directly.
        /// </summary>
        public bool HasStream
        {
            get { return _stream != null; }
        }
    }
}
