/*
 * Builds the built-in list of media types: three system types that carry a SystemMediaType and no
 * MIME type, followed by seven file types that carry a description and a MIME type. Every
 * identifier is a fixed literal, so repeated calls yield types with the same identifiers. Each
 * call returns a freshly built list that the caller may change without affecting later calls.
 */
using System;
using System.Collections.Generic;
using MIVONEX.Common.DTO.Document;

namespace MIVONEX.Common.DTO.Document
{
    internal static class MediaTypeDefaults
    {
        /// <summary>
        /// Returns ten entries in a fixed order, the system types first and the ordinary file types
        /// after them.
        /// </summary>
        public static IList<DtoMediaType> GetDefaultMediaTypes()
        {
            IList<DtoMediaType> defaultMediaTypes;

            defaultMediaTypes = new List<DtoMediaType>();

            // System entries set IsSystemMediaType and a SystemMediaType value but leave
            // MediaTypeDescription and MediaTypeMimeType unset.
            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "SystemTableList",
                IsSystemMediaType = true,
                SystemMediaType = DtoSystemMediaType.TableList,
                MediaTypeIdentifier = new Guid("cc4d139c-1004-4b7a-8cef-68643f4f0a19")
            });

            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "SystemCustomExtension",
                IsSystemMediaType = true,
                SystemMediaType = DtoSystemMediaType.CustomExtension,
                MediaTypeIdentifier = new Guid("501d1272-f27f-4cec-95c7-76f0db8931a1")
            });

            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "SystemDocumentTree",
                IsSystemMediaType = true,
                SystemMediaType = DtoSystemMediaType.DocumentTree,
                MediaTypeIdentifier = new Guid("595fea71-807c-428d-80e0-1ddea90f7044")
            });

            // From here on the entries are ordinary file types: IsSystemMediaType is false,
            // SystemMediaType stays at its default, and each carries a description and a MIME type
            // matching its file format.
            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "Text",
                MediaTypeDescription = "Plain text files",
                MediaTypeMimeType = "text/plain",
                IsSystemMediaType = false,
                MediaTypeIdentifier = new Guid("cc994ea8-5926-4986-88ae-e060762f922e")
            });

            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "Tiff",
                MediaTypeDescription = "Tiff images",
                MediaTypeMimeType = "image/tiff",
                IsSystemMediaType = false,
                MediaTypeIdentifier = new Guid("5a35a340-5832-4312-a241-0e103e6ab20f")
            });

            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "Jpg",
                MediaTypeDescription = "JPEG images",
                MediaTypeMimeType = "image/jpeg",
                IsSystemMediaType = false,
                MediaTypeIdentifier = new Guid("b3fb9846-da54-4a53-9ca3-cff7d822fa90")
            });

            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "PDF",
                MediaTypeDescription = "PDF files",
                MediaTypeMimeType = "application/pdf",
                IsSystemMediaType = false,
                MediaTypeIdentifier = new Guid("6f989ef3-ec9b-4b65-a981-f1800cf844e0")
            });

            // Fallback entry using the application/octet-stream MIME type for content that matches
            // none of the specific formats.
            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "UnknownBinaryFile",
                MediaTypeDescription = "Unknown file",
                MediaTypeMimeType = "application/octet-stream",
                IsSystemMediaType = false,
                MediaTypeIdentifier = new Guid("65602527-64de-41dd-a7ff-2323a6e259a4")
            });

            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "MP4",
                MediaTypeDescription = "Mpeg4 Video",
                MediaTypeMimeType = "video/mp4",
                IsSystemMediaType = false,
                MediaTypeIdentifier = new Guid("ca29b844-497c-43bd-bbbe-01aec00488cf")
            });

            // The MIME string here is audio/mp3, so code comparing MIME types by exact text must
            // use this spelling to match the entry.
            defaultMediaTypes.Add(new DtoMediaType
            {
                MediaTypeName = "MP3",
                MediaTypeDescription = "Mpeg1 Layer3 Audio",
                MediaTypeMimeType = "audio/mp3",
                IsSystemMediaType = false,
                MediaTypeIdentifier = new Guid("17efe9a9-a6e3-4564-aedc-5e0f633a3d5a")
            });

            // A new list and new DtoMediaType objects are built on each call, so adding, removing
            // or editing entries only affects that caller's copy.
            return defaultMediaTypes;

        }
    }
}
