using System;
using System.Collections.Generic;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// A location for image media
    /// </summary>
    public class DtoImageBasedLocation : DtoLocation
    {
        /// <summary>
        /// Initialize a new DtoImageBasedLocation.
        /// </summary>
        public DtoImageBasedLocation()
        {
            // Rectangles starts empty so positions can be added directly. The obsolete single
            // Rectangle stays null and is not linked to this list.
            this.Rectangles = new List<DtoRectangle>();
        }  

        /// <summary>
        /// The page number, starting at 1
        /// </summary>
        [Obsolete(@"The PageNumber property is obsolete and will be removed in version 1.6+. Please use 0-based PageIndex instead.")]
        public int? PageNumber
        {
            // PageNumber has no storage of its own; it is a one-based view over PageIndex. For
            // example, index 0 reads as page 1, and a null index reads as null.
            get
            {
                if (this.PageIndex.HasValue)
                    return PageIndex + 1;
                else
                    return this.PageIndex;
            }
            set
            {
                if (value != null)
                {
                    // Zero or negative page numbers throw. A valid number n stores index n - 1,
                    // for example page 3 becomes index 2.
                    if (value < 1)
                        throw new ArgumentOutOfRangeException("value", "Page number must be positive number");

                    this.PageIndex = value - 1;
                }
                else
                {
                    // Assigning null clears PageIndex.
                    this.PageIndex = value;
                }
            }
        }

        /// <summary>
        /// The page index of the document, which is a zero-based index of the page number.
        /// </summary>
        public int? PageIndex { get; set; }

        /// <summary>
        /// The X resolution of the document. This is only valid for image medias and indicate the measured X resolution of the image.
        /// </summary>
        public int? XRes { get; set; }

        /// <summary>
        /// The Y resolution of the document. This is only valid for image medias and indicate the measured Y resolution of the image.
        /// </summary>
        public int? YRes { get; set; }

        /// <summary>
        /// The rectangular location of the text, it must contain the four coordinates X1, Y1, X2 and Y2.
        /// </summary>
        [Obsolete(@"The Rectangle property is obsolete and will be removed in version 1.6+. Please use list of Rectangles instead.")]
        public DtoRectangle Rectangle { get; set; }

        /// <summary>
        /// The rectangular location of the text. A location containing multiple lines of text might provide multiple rectangles with the same Index.
        /// </summary>
        public IList<DtoRectangle> Rectangles { get; set; }        
    }
}
