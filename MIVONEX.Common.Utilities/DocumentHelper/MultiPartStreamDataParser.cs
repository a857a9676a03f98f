// Byte layout of the body of a document download (DocumentServiceHttpClient.DownloadStreamsAll,
// POST Streams/{documentId}/Storage/{storageId}/All with the JSON DtoDocumentLoadingConfiguration as request body):
//
//   1. Table of contents: UTF-8 JSON array of DocumentStreamData objects
//      ({"StreamID": "<guid>", "Token": "<storage tag>", "Size": <double>, "Data": null}).
//      Its length in bytes is sent in the response header "mivonex-toc-length"; the client reads it first.
//      The root document's entry may have an empty Token (the client puts in the requested storage tag).
//   2. One part per entry of the table of contents: first the part of the root document (the entry whose
//      StreamID is the requested document id), then the parts of all other entries in the order of the table.
//      Each part is:
//        - 16 bytes: the StreamID of its entry, as written by Guid.ToByteArray();
//        - 8 bytes: the length N of the content in bytes, a little-endian signed 64-bit integer (BinaryWriter.Write(long));
//        - N bytes: the content of the stream.
//   Nothing follows the last part.

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using MIVONEX.Common.DTO;

namespace MIVONEX.Common.Utilities.DocumentHelper
{
    /// <summary>
    /// Splits the body of a document download into its streams (layout: see the comment at the top of this file).
    /// </summary>
    public static class MultiPartStreamDataParser
    {
        /// <summary>
        /// Reads the first part of the body, which must be the root document's.
        /// </summary>
        /// <param name="responseStream">The body, positioned after the table of contents.</param>
        /// <param name="rootStreamId">The id of the root document.</param>
        /// <param name="reader">The reader to pass on to <see cref="ParseStreamsAsTheyArrive"/>.</param>
        /// <returns>The content of the root document.</returns>
        public static Stream ParseRootStream(Stream responseStream, Guid rootStreamId, out RebufferableBinaryReader reader)
        {
            // The reader owns the response stream from here on. The stream is closed only when
            // ParseStreamsAsTheyArrive disposes the reader.
            reader = new RebufferableBinaryReader(responseStream);
            Guid streamId;
            // The whole part is buffered in memory before its id is checked. The root part always
            // comes first, so any other id means the body does not match the request.
            var rootStream = reader.ReadPart(out streamId);
            if (streamId != rootStreamId)
            {
                throw new InvalidDataException(string.Format("The download starts with stream {0} instead of the root document {1}.", streamId, rootStreamId));
            }
            return rootStream;
        }

        /// <summary>
        /// Reads the parts of the remaining entries in their order and adds them to the streams under their tokens;
        /// closes the reader afterwards.
        /// </summary>
        /// <param name="streamsData">The entries of the table of contents without the root document.</param>
        /// <param name="reader">The reader returned by <see cref="ParseRootStream"/>.</param>
        /// <param name="streams">The streams by storage tag.</param>
        public static void ParseStreamsAsTheyArrive(IList<DocumentStreamData> streamsData, RebufferableBinaryReader reader, ConcurrentDictionary<string, Stream> streams)
        {
            // Disposing the reader also closes the response stream, including when a part is
            // missing or out of order.
            using (reader)
            {
                // Parts must arrive exactly in the order of streamsData. An empty list reads
                // nothing and just closes the reader.
                foreach (var streamData in streamsData)
                {
                    Guid streamId;
                    var content = reader.ReadPart(out streamId);
                    if (streamId != streamData.StreamID)
                    {
                        throw new InvalidDataException(string.Format("The download holds stream {0} where stream {1} ({2}) was expected.", streamId, streamData.StreamID, streamData.Token));
                    }
                    // If the token is already present, its first stream stays and this content is
                    // not added.
                    streams.TryAdd(streamData.Token, content);
                }
            }
        }
    }
}
