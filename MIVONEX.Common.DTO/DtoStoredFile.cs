/*
 * Holds a stored file: GUID, name, content type, content as bytes or as a string, size and an
 * optional last-modified date.
 */
namespace MIVONEX.Common.DTO
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    public class DtoStoredFile
    {
        public Guid ID { get; set; }

        public string Filename { get; set; }

        public string ContentType { get; set; }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        public byte[] Content { get; set; }

        public string ContentString { get; set; }

        public long Size { get; set; }

        public DateTime? LastModifiedDate { get; set; }
    }
}
