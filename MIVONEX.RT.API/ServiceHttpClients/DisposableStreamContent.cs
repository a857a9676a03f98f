/*
 * Supplies HTTP request content from a caller's stream. A .NET Remoting transparent proxy is first
 * copied into a local stream: memory up to 10 MB, a temporary file above that. Any other stream is
 * read directly. The base class gets only an empty MemoryStream; serialization and length both
 * come from _fromStream. Disposal releases only ReadOnceStream inner streams and CleanupFileStream
 * copies.
 */
using System.Runtime.Remoting;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MIVONEX.RT.API.Document.Model;
using MIVONEX.Common.Utilities;


namespace MIVONEX.RT.API.ServiceHttpClients
{
    internal class DisposableStreamContent : StreamContent
    {
        /// <summary>
        /// If net proxy stream is over 10MB use a file stream to preserve memory.
        /// </summary>
        const int MAX_STREAM_LENGTH = 10485760;

        System.IO.Stream _fromStream;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public DisposableStreamContent(Stream stream) : base(new MemoryStream())
        {
            #region /* Copy remoting proxy streams into a local stream. */

                if (RemotingServices.IsTransparentProxy(stream))
                {
                    copyProxyStream(stream);
                }
                else
                {
                    _fromStream = stream;
                }

            #endregion
            // This reflects the stream that was passed in, not the local copy made for a proxy.
            this.IsFileStream = stream is FileStream;
        }

        private void copyProxyStream(Stream stream)
        {
            // A proxy of 10485761 bytes goes to a temporary file and one of exactly 10485760 bytes
            // goes to memory; this needs the proxy to report its Length.
            if (stream.Length > MAX_STREAM_LENGTH)
            {
                var filePath = Path.GetTempFileName();
                _fromStream = new CleanupFileStream(filePath, FileMode.Open);
            }
            else
            {
                _fromStream = new MemoryStream();
            }

            stream.CopyTo(_fromStream, 4096);
            // Rewinds the copy so serialization starts at its first byte.
            _fromStream.Position = 0;
        }

        public long Length
        {
            get
            {
                if (!_fromStream.CanSeek)
                {
                    // -1 marks the length as unknown.
                    return -1L;
                }

                return _fromStream.Length;
            }
        }
        

        public bool IsFileStream { get; private set; }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            return _fromStream.CopyToAsync(stream);
        }

        protected override bool TryComputeLength(out long length)
        {
            length = this.Length;
            // Returning false tells HttpClient that the length is unknown, so no Content-Length is
            // taken from here.
            return Length >= 0;
        }
        
        protected override Task<Stream> CreateContentReadStreamAsync()
        {
            return base.CreateContentReadStreamAsync();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_fromStream", Justification = "We dispose as good as we can. If it's a different stream, we shouldn't have it.")]
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Only these two stream types are released here; any other source stream stays with
            // whoever supplied it.
            ReadOnceStream readOnceStream = _fromStream as ReadOnceStream;
            if (readOnceStream != null)
            {
                readOnceStream.DisposeInnerStream();
            }

            CleanupFileStream fileStream = _fromStream as CleanupFileStream;
            fileStream?.Dispose();
        }
    }
}
