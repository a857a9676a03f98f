namespace MIVONEX.RT.API.Activity
{
    using System.IO;

    /// <summary>
    /// Extensions of byte arrays.
    /// </summary>
    internal static class ByteArrayExtensions
    {
        /// <summary>
        /// Gives the bytes as a readable stream.
        /// </summary>
        /// <param name="data">The bytes.</param>
        /// <returns>A stream over the bytes.</returns>
        internal static Stream ConvertToStream(this byte[] data)
        {
            // Wraps the array without copying it, so later changes to data show through. A null
            // array throws ArgumentNullException.
            return new MemoryStream(data);
        }
    }
}
