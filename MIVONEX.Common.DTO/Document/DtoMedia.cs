using MIVONEX.Common.DTO.Document;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// Model for media which consist of the actual content.
    /// </summary>
    public class DtoMedia
    {
        /// <summary>
        /// The unique id of the media.
        /// </summary>        
        public Guid ID { get; set; }

        /// <summary>
        /// A name of the media so it can be easily identified.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Original filename of this media
        /// </summary>
        public string OriginalFilename { get; set; }
        
        /// <summary>
        /// Some DAOs and APIs work with a logical separation of document data and media data.
        /// In this case the Document object contains lightweight representation of media metadata, and the media object must be requested explicitely.
        /// The data buffer for the media is also stored as a streamed buffer that will not load everything into memory all at once, allowing us to work with giant buffers (Word document with 3800 pages is a good test)
        /// </summary>       
        public bool IsLoaded { get; set; }

        /// <summary>
        /// The extension of the media (for example "txt").
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// The media type identifies what is stored inside this content. For example "Jpg" would identify a content that can be parsed as a Jpg.
        /// </summary>
        public DtoMediaType MediaType { get; set; }

        /// <summary>
        /// The DtoMedia is stored on a parent DtoDocument, this gives the primary key identifier for parent document.
        /// </summary>
        public Guid ParentDocumentId { get; set; }

        /// <summary>
        /// The URL under which the server can be reached. This is empty for documents loaded locally.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1056:UriPropertiesShouldNotBeStrings")]
        public string Url { get; set; }

        /// <summary>
        /// The MimeType that was last returned when requested from the server. This is empty for documents loaded locally.
        /// </summary>
        public string MimeType { get; set; }
    }
}
