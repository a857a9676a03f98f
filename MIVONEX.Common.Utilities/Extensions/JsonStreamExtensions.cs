/*
 * Round-trips objects through UTF-8 JSON streams using Json.NET's default serializer settings.
 * ConvertToJsonStream returns a new memory stream, positioned at 0, that the caller owns and must
 * dispose. ConvertJsonTo reads from the start of the stream when it can seek, and leaves the
 * caller's stream open.
 */
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace MIVONEX.Common.Utilities.Extensions
{
    internal static class JsonStreamExtensions
    {
        public static Stream ConvertToJsonStream<T>(this T objectToSerialize)
        {
            if (objectToSerialize == null)
            {
                throw new ArgumentNullException("objectToSerialize");
            }
            var memoryStream = new MemoryStream();
            try
            {
                // leaveOpen true keeps memoryStream usable after the writers are disposed. The
                // Flush pushes buffered text into the stream before that happens.
                using (var sw = new StreamWriter(memoryStream, Encoding.UTF8, 1024, true))
                using (var jsonTextWriter = new JsonTextWriter(sw))
                {
                    var ser = new JsonSerializer();
                    ser.Serialize(jsonTextWriter, objectToSerialize);
                    jsonTextWriter.Flush();
                }
            }
            catch
            {
                // If serialization fails, the partly written stream is disposed before the
                // exception propagates, because no one else holds a reference to it.
                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }
                throw;
            }

            memoryStream.Position = 0;
            return memoryStream;
        }

        public static T ConvertJsonTo<T>(this Stream objectJsonStream)
        {
            if (objectJsonStream == null)
            {
                throw new ArgumentNullException("objectJsonStream");
            }

            // A stream that cannot seek is read from its current position.
            if (objectJsonStream.CanSeek)
            {
                objectJsonStream.Position = 0;
            }

            using (var stIn = new StreamReader(objectJsonStream, Encoding.UTF8, true, 1024, true))
            using (var jsonReader = new JsonTextReader(stIn))
            {
                var serializer = new JsonSerializer();
                return serializer.Deserialize<T>(jsonReader);
            }
        }
    }
}
