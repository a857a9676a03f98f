using System;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MIVONEX.Common.Utilities
{
    public static partial class CustomExtensions
    {
        /// <summary>
        /// Serializes the object in the given format and gzip-compresses it.
        /// </summary>
        /// <param name="obj">The object to serialize.</param>
        /// <param name="serializationType">The format.</param>
        /// <param name="useFileStreamStorage">True to hold the result in a temporary file instead of memory.</param>
        /// <returns>The compressed stream, positioned at its start.</returns>
        public static Stream SerializeObject(this object obj, SerializationType serializationType, bool useFileStreamStorage = false)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            // With file storage, the temporary file is deleted when the returned stream is closed,
            // so the caller must dispose it.
            Stream result = useFileStreamStorage
                ? new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose)
                : (Stream)new MemoryStream();
            // leaveOpen true: disposing the GZipStream writes the last compressed block but keeps
            // result open for reading.
            using (var zip = new GZipStream(result, CompressionMode.Compress, true))
            {
                switch (serializationType)
                {
                    case SerializationType.Binary:
                        new BinaryFormatter().Serialize(zip, obj);
                        break;
                    case SerializationType.XML:
                        new XmlSerializer(obj.GetType()).Serialize(zip, obj);
                        break;
                    // Every type other than Binary and XML is written as JSON.
                    default:
                        // UTF-8 without a byte order mark; leaveOpen lets disposing the writer
                        // flush into zip without closing it early.
                        using (var writer = new StreamWriter(zip, new UTF8Encoding(false), 4096, true))
                        {
                            JsonSerializer.Create(JsonHelper.GetDefaultJSONSerializerSetting()).Serialize(writer, obj);
                        }
                        break;
                }
            }
            result.Position = 0;
            return result;
        }

        /// <summary>
        /// Decompresses the stream and deserializes an object of the given type in the given format.
        /// </summary>
        /// <param name="stream">The compressed stream, read from its current position.</param>
        /// <param name="type">The type of the object.</param>
        /// <param name="serializationType">The format.</param>
        /// <returns>The object.</returns>
        public static object DeserializeObject(this Stream stream, Type type, SerializationType serializationType)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Reads the input to its end into memory; the input stream itself is not disposed
            // here.
            using (var unzipped = stream.UnzipStream())
            {
                switch (serializationType)
                {
                    case SerializationType.Binary:
                        return new BinaryFormatter().Deserialize(unzipped);
                    case SerializationType.XML:
                        return new XmlSerializer(type).Deserialize(unzipped);
                    default:
                        // The reader also skips a byte order mark if one is present.
                        using (var reader = new StreamReader(unzipped, Encoding.UTF8))
                        {
                            return JsonSerializer.Create(JsonHelper.GetDefaultJSONSerializerSetting()).Deserialize(reader, type);
                        }
                }
            }
        }

        /// <summary>
        /// Decompresses the stream and returns its content as UTF-8 text.
        /// </summary>
        /// <param name="stream">The compressed stream, read from its current position.</param>
        /// <returns>The text.</returns>
        public static string DeserializeObjectToString(this Stream stream)
        {
            // The decompressed copy is disposed together with the reader.
            using (var reader = new StreamReader(stream.UnzipStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Gzip-compresses the stream from its current position.
        /// </summary>
        /// <param name="stream">The stream to compress; it stays open.</param>
        /// <returns>The compressed stream, positioned at its start.</returns>
        public static Stream ZipStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var result = new MemoryStream();
            using (var zip = new GZipStream(result, CompressionMode.Compress, true))
            {
                // Copies from the current position; the input is not rewound and stays open.
                stream.CopyTo(zip);
            }
            result.Position = 0;
            return result;
        }

        /// <summary>
        /// Reads a gzip-compressed stream from its current position to its end and decompresses it.
        /// </summary>
        /// <param name="stream">The compressed stream; it stays open.</param>
        /// <returns>The decompressed stream, positioned at its start.</returns>
        public static Stream UnzipStream(this Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            // Buffering the whole input first leaves the input open and positioned at its end.
            var compressed = new MemoryStream();
            stream.CopyTo(compressed);
            compressed.Position = 0;
            var result = new MemoryStream();
            // Without leaveOpen, disposing the GZipStream also disposes compressed.
            using (var zip = new GZipStream(compressed, CompressionMode.Decompress))
            {
                zip.CopyTo(result);
            }
            result.Position = 0;
            return result;
        }
    }
}
