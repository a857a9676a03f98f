using System;
namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Simple class used to hold and compare a set of values for rectangles
    /// </summary>
    public class MIVONEXRectangle : Model.ModelObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXRectangle"/> class.
        /// </summary>
        public MIVONEXRectangle()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MIVONEXRectangle"/> class.
        /// </summary>
        /// <param name="top">The top coordinate.</param>
        /// <param name="left">The left coordinate.</param>
        /// <param name="height">The height of the rectangle.</param>
        /// <param name="width">The width.</param>
        /// <remarks>Please note the order of parameters: top left height width</remarks>
        [Obsolete("This constructor is obsolete and will be removed in version 1.6+. Use static factory constructor MIVONEXRectangle.CreateMIVONEXRectangle(left, top, width, height) instead. Notice the different order of parameters.")]
        public MIVONEXRectangle(int top, int left, int height, int width)
        {
            // Arguments arrive as top, left, height, width, so swapping call sites between this
            // constructor and Create silently transposes the values.
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Creates the specified left.
        /// </summary>
        /// <param name="left">The left.</param>
        /// <param name="top">The top.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public static MIVONEXRectangle Create(int left, int top, int width, int height)
        {
            // Parameters here run left, top, width, height, unlike the obsolete constructor. For
            // example, Create(10, 20, 30, 40) gives Left 10, Top 20, Width 30 and Height 40, while
            // the old constructor with the same arguments gives Top 10, Left 20, Height 30 and
            // Width 40.
            return new MIVONEXRectangle
            {
                Left = left,
                Top = top,
                Width = width,
                Height = height
            };
        }

        /// <summary>
        /// Gets or sets the left coordinate.
        /// </summary>
        /// <value>
        /// The left.
        /// </value>
        public int Left
        {
            // The getter and setter must use the same key string, or a stored value is never read
            // back.
            get { return GetValue<int>("Left"); }
            set { SetValue("Left", value); }
        }
        /// <summary>
        /// Gets or sets the top coordinate.
        /// </summary>
        /// <value>
        /// The top.
        /// </value>
        public int Top
        {
            get { return GetValue<int>("Top"); }
            set { SetValue("Top", value); }
        }
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public int Width
        {
            get { return GetValue<int>("Width"); }
            set { SetValue("Width", value); }
        }
        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public int Height
        {
            get { return GetValue<int>("Height"); }
            set { SetValue("Height", value); }
        }
        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The text is constant and carries no coordinates, so it cannot tell two rectangles
            // apart.
            return "Rectangle";
        }
    }
}
