/*
 * Describes an uploaded file whose content is held as a Base64 string, which may have a prefix
 * ending in a comma. GetStream decodes that content into a new in-memory stream. ToJson and
 * FromJson round-trip the object with one shared set of Json.NET settings.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace MIVONEX.Common.DTO.Metadata
{
    public sealed class DtoFileProperty : DtoBase<DtoFileProperty>
    {
        public string Filename { get; set; }
        public long Size { get; set; }
        public string ContentType { get; set; }
        public string Content { get; set; }
        public DateTime? LastModifiedDate { get; set; }

        public Stream GetStream()
        {
            // Content must be non-null. Everything up to and including the first comma is skipped,
            // so "x,QUJD" decodes only "QUJD". With no comma, IndexOf gives -1 and the whole
            // string is decoded.
            return new MemoryStream(Convert.FromBase64String(Content.Substring(Content.IndexOf(',') + 1)));
        }

        #region JSON

        private static JsonSerializerSettings getJsonSerializerSettings()
        {
            // Built anew on each call. Dates are read and written as UTC, and reference loops are
            // skipped instead of throwing.
            return new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Full,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                DateParseHandling = DateParseHandling.DateTime
            };
        }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this, getJsonSerializerSettings());
        }

        internal static DtoFileProperty FromJson(string json)
        {
            return JsonConvert.DeserializeObject<DtoFileProperty>(json, getJsonSerializerSettings());
        }

        #endregion
    }

}
