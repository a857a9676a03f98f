namespace MIVONEX.Common.Utilities
{
    /// <summary>
    /// The format <see cref="CustomExtensions.SerializeObject"/> writes an object in; the result is always gzip-compressed.
    /// </summary>
    public enum SerializationType
    {
        /// <summary>
        /// .NET binary serialization (BinaryFormatter).
        /// </summary>
        Binary,

        /// <summary>
        /// Xml serialization (XmlSerializer).
        /// </summary>
        XML,

        /// <summary>
        /// Portable data format: JSON text (Newtonsoft, UTF-8).
        /// </summary>
        Pdf
    }
}
