using MIVONEX.Common.DTO.Metadata;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// A page within a document. Individual documents may have many pages. Pages are traditionally represented as digital images with textual data attached, however a page may
    /// also just reference text ranges in a Word document or the textual parts of a PDF document.
    /// For image based pages the Page represents a Tiff page or a Jpeg, or any other multi frame image type. For pages based on individual medias there will be no difference.
    /// </summary>
    [JsonObject(ItemTypeNameHandling = TypeNameHandling.Objects)]
    public class DtoPage 
    {
        /// <summary>
        /// The primary key of the page
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// This property is set to true if the Media property contains the buffer and formatting information necessary to represent the Page.
        /// This is false if the Media property is set to the NULL pointer.
        /// Clients may or may not load in the media on demand based on this setting.
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// The page number. Starts at 1.
        /// </summary>
        [Obsolete("PageNumber property is obsolete and will be removed in version 1.6+. Please use 0-based PageIndex property instead.")]
        public int PageNumber
        {
            // PageNumber is derived from PageIndex and has no field of its own. Both properties
            // are public, so a serializer writes both. When reading, whichever value is assigned
            // last decides the page.
            get
            {
                // PageIndex is a non-nullable int, so a new page reads as PageIndex 0 and
                // PageNumber 1.
                return this.PageIndex + 1;
            }
            set
            {
                // Page numbers below 1 throw. PageIndex itself accepts any int when set directly,
                // so a negative index reads back as a PageNumber of 0 or less.
                if (value < 1)
                    throw new ArgumentOutOfRangeException("value", "Page number must be positive number");

                // For example, PageNumber 3 stores PageIndex 2.
                this.PageIndex = value - 1;
            }
        }

        /// <summary>
        /// The index of the page within the document, this is the zero indexed version of the Page Number.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// Some documents and document languages contains invisible parts of the document. This is mostly relevant for formats that supports
        /// complicated layout defintion such as PDF, Word and RTF. For those documents this is an indication whether the page should be normally visible.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Some documents and document languages contains invisible parts of the document. This is mostly relevant for formats that supports
        /// complicated layout defintion such as PDF, Word and RTF. For those documents this is an indication whether the page is the front or back of the layout.
        /// </summary>
        public bool IsFront { get; set; }

        /// <summary>
        /// Giulia can internally flag pages when processing. This property will always be set to a valid value, but may also not be populated.
        /// The DtoPageFlag.None value indicates to users storing the DtoPage that it should not store a  DtoPageFlag as part of the object.
        /// </summary>
        public DtoPageFlags PageFlags { get; set; }

        /// <summary>
        /// A collection of media foreach page. Foro example a page in a PDF file may consist of a text representation of the page and three Tiff media objects, one for each layer of the page.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
        public IList<DtoMedia> Media { get; set; }

        /// <summary>
        /// A reference to the default media Id. Clients that interact with the database such as Architect, Giulia and the Admin Portal should never set this value, rely upon the SetDefaultMedia and GetDefaultMediaId methods instead.
        /// </summary>
        public Guid DefaultMediaId { get; set; }

        /// <summary>
        /// The Guid of the parent document.
        /// </summary>
        public Guid ParentDocumentId { get; set; }

        /// <summary>
        /// A collection of custom extensions that are attached to the page. This should usually be Giulia extensions that contain data relavant for other activities such as Export.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
        public IList<DtoCustomExtension> CustomExtensions { get; set; }

        /// <summary>
        /// Values of type string used to store various values on the page.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
        public IList<DtoCustomValue> CustomValues { get; set; }

        /// <summary>
        /// For a single Physical page in a document this will contain the page locations for each "Responsibility" of a given Media type.
        /// For example for an Image document this will contain text locations for the same page, once for OCR, once for SmartData field extraction, etc.
        /// For a PDF document will contain FileEncoded based locations for all text in the page for the "DocumentTree" Media and will contain text and/or image based locations
        /// for the OCRTable and SDTable Media.
        /// </summary>
        [JsonProperty(ItemTypeNameHandling = TypeNameHandling.All)]
        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "All properties of a DTO are gettable and settable")]
        public IList<DtoPageLocation> PageLocations { get; set; }
    }
}
