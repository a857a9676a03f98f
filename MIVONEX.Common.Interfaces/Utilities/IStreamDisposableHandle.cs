using System;
using System.IO;

namespace MIVONEX.Common.Interfaces.Utilities
{
    /// <summary>
    /// This interface represents disposable utility class for disposing streams, that
    /// are wrapping buffer from unmanaged memory. Property stream is appropriate stream to use.
    /// </summary>
    public interface IStreamDisposableHandle : IDisposable
    {
        /// <summary>
        /// Use this stream only until the handle is disposed, because disposal frees the unmanaged
        /// buffer behind it.
        /// </summary>
        Stream Stream { get; }
    }
}
