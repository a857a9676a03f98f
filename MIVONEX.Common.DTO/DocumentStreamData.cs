using System;
using System.IO;

namespace MIVONEX.Common.DTO
{
    /// <summary>
    /// Holds velocity read data
    /// </summary>
    public class DocumentStreamData
    {
        /// <summary>
        /// Gets the stream ID.
        /// </summary>
        /// <value>
        /// The stream ID.
        /// </value>
        public Guid StreamID { get; private set; }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>
        /// The token.
        /// </value>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public double Size { get; set; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public Stream Data { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentStreamData"/> class.
        /// </summary>
        /// <param name="streamID">The stream ID.</param>
        /// <param name="token">The token.</param>
        /// <param name="size">The size.</param>
        /// <param name="data">The data.</param>
        public DocumentStreamData(Guid streamID, string token, double size, Stream data)
        {
            // StreamID and Data are fixed after construction, while Token and Size can still be
            // changed.
            StreamID = streamID;
            Token = token;
            Size = size;
            // The stream reference is stored as passed. This class does not dispose it, so the
            // caller keeps ownership.
            Data = data;
        }
    }
}
