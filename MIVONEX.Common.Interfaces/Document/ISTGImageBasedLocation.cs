using System;
using System.Collections.Generic;
using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// This is the image based location describing single table cell and values derived towards its content.
    /// </summary>
    public interface ISTGImageBasedLocation : ISTGLocation, IModificationSubject
    {
        /// <summary>
        /// Gets the first rectangular.
        /// </summary>
        ISTGRectangle FirstCoordinate { get; }

        /// <summary>
        /// Gets or sets page index of the specified document to which the given cell location belongs.
        /// </summary>
        Int32? PageIndex { get; set; }

        /// <summary>
        /// Cell location is scaled depending on how the page image has been scaled in preprocessing and captured workflow. Here is the x resolution content is captured with.
        /// </summary>
        Int32? XRes { get; set; }

        /// <summary>
        /// Cell location is scaled depending on how the page image has been scaled in preprocessing and captured workflow. Here is the y resolution content is captured with.
        /// </summary>
        Int32? YRes { get; set; }

        /// <summary>
        /// Gets the collection of all rectangular coordinates attached to this image based location.
        /// </summary>
        IReadOnlyCollection<ISTGRectangle> AllCoordinates { get; }

        /// <summary>
        /// Creates and attaches new rectangular coordinates of this image based location.
        /// </summary>
        /// <param name="left">Coordinate from left.</param>
        /// <param name="top">Coordinate from top.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <returns>New rectangular coordinates attached to this image based location.</returns>
        ISTGRectangle AddNewRectangle(Int32 left, Int32 top, Int32 width, Int32 height);

        /// <summary>
        /// Removes the given rectangular coordinates from this image based location.
        /// </summary>
        /// <param name="rectangle">Reference to the rectangular coordinates to remove.</param>
        /// <returns>True if the given rectangular coordinates was removed from this location, otherwise false.</returns>
        Boolean DeleteRectangle(ISTGRectangle rectangle);
    }
}
