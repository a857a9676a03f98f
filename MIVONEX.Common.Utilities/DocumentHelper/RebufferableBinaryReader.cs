using System;
using System.IO;

namespace MIVONEX.Common.Utilities.DocumentHelper
{
    /// <summary>
    /// Reads the parts of a document download from a forward-only response stream.
    /// </summary>
    public class RebufferableBinaryReader : BinaryReader
    {
        /// <summary>
        /// Creates a reader over the response stream; disposing the reader closes the stream.
        /// </summary>
        /// <param name="input">The response stream.</param>
        public RebufferableBinaryReader(Stream input)
            : base(input)
        {
        }

        /// <summary>
        /// Reads one part: its 16-byte stream id, its 8-byte length and its content.
        /// </summary>
        /// <param name="streamId">The id of the stream.</param>
        /// <returns>The content, positioned at its start.</returns>
        public MemoryStream ReadPart(out Guid streamId)
        {
            // At the end of the stream ReadBytes returns fewer bytes instead of throwing, hence
            // the length check.
            byte[] id = ReadBytes(16);
            if (id.Length != 16)
            {
                throw new EndOfStreamException("The download ended before the next stream.");
            }
            streamId = new Guid(id);

            long length = ReadInt64();
            if (length < 0)
            {
                throw new InvalidDataException(string.Format("Stream {0} has the invalid length {1}.", streamId, length));
            }

            var part = new MemoryStream();
            var buffer = new byte[81920];
            while (length > 0)
            {
                // Copies in chunks of at most 81920 bytes, so the int cast cannot overflow; for
                // example, N = 200000 needs at least three reads.
                int read = Read(buffer, 0, (int)Math.Min(buffer.Length, length));
                // Read returns 0 only at the end of the stream; without this check the loop would
                // never end.
                if (read == 0)
                {
                    throw new EndOfStreamException(string.Format("The download ended inside stream {0}.", streamId));
                }
                part.Write(buffer, 0, read);
                length -= read;
            }
            part.Position = 0;
            return part;
        }
    }
}
