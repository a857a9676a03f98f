using MIVONEX.Common.Interfaces.Document.Modification;

namespace MIVONEX.Common.Interfaces.Document
{
    /// <summary>
    /// A rectangular coordinates for image based locations.
    /// </summary>
    public interface ISTGRectangle : IModificationSubject
    {
        /// <summary>
        /// Gets or sets the coordinate from left.
        /// </summary>
        int Left { get; set; }

        /// <summary>
        /// Gets or sets the coordinate from top.
        /// </summary>
        int Top { get; set; }

        /// <summary>
        /// Gets or sets the width of the rectangle.
        /// </summary>
        int Width { get; set; }

        /// <summary>
        /// Gets or sets the height of the rectangle.
        /// </summary>
        int Height { get; set; }
    }
}
