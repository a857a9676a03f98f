/*
 * Copies a stream's contents into a byte array, rewinding the stream first when it can seek; a
 * non-seekable stream yields only what remains after its current position.
 */
using System;
using System.IO;

namespace MIVONEX.Common.Utilities.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] ConvertToByteArray(this Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            using (var result = new MemoryStream())
            {
                if (stream.CanSeek)
                {
                    stream.Seek(0, SeekOrigin.Begin);
                }
                stream.CopyTo(result);
                result.Seek(0, SeekOrigin.Begin);
                return result.ToArray();
            }
        }
    }
}
