/*
 * Bundles a stream with other disposables it depends on, exposing the stream and disposing the
 * whole set together.
 */
using MIVONEX.Common.Interfaces.Utilities;
using System;
using System.IO;

namespace MIVONEX.Common.Utilities
{
    public sealed class StreamDisposableHandle : IStreamDisposableHandle
    {
        private Stream _stream;
        private IDisposable[] _objectsToDispose;

        public Stream Stream { get { return _stream; } }

        public StreamDisposableHandle(Stream stream, params IDisposable[] objectsToDispose)
        {
            _stream = stream;
            _objectsToDispose = objectsToDispose;
        }

        public void Dispose()
        {
            // The stream is disposed before the extra objects, which go in the order they were
            // passed; a null stream is skipped.
            if (_stream != null)
            {
                _stream.Dispose();
            }
            foreach (var disposable in _objectsToDispose)
            {
                disposable.Dispose();
            }
        }
    }
}
