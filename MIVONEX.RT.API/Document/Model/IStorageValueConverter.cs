using System.Xml;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Stores the value of a property outside of the xml of its owner or in a custom xml form.
    /// </summary>
    internal interface IStorageValueConverter
    {
        /// <summary>
        /// Whether the value is stored as a binary stream.
        /// </summary>
        bool IsBinary { get; set; }

        /// <summary>
        /// Whether the value is loaded on first access.
        /// </summary>
        bool IsDelayed { get; set; }

        /// <summary>
        /// Whether the value is stored in a stream of its own.
        /// </summary>
        bool IsExternal { get; set; }

        /// <summary>
        /// Whether an empty list is not written at all.
        /// </summary>
        bool SkipEmptyList { get; set; }

        /// <summary>
        /// Names the system media type of the stream the value is stored in.
        /// </summary>
        string PropertyIdentifer { get; set; }

        /// <summary>
        /// The serializer of the owning model object.
        /// </summary>
        IModelObjectSerializer Serializer { get; set; }

        /// <summary>
        /// The model version that introduced the converter.
        /// </summary>
        int VersionIntroduced { get; }

        /// <summary>
        /// Reads the value from the stream stored under the path.
        /// </summary>
        object ReadFromStorage(string path, IStreamProvider streamProvider);

        /// <summary>
        /// Stores the value and returns the path it was stored under.
        /// </summary>
        string SaveToStorage(object obj, string path, IStreamProvider streamProvider, bool dontGenerateGuidButOverwrite);

        /// <summary>
        /// Writes the value into the xml of its owner.
        /// </summary>
        string SaveToXmlWriter(object obj, XmlWriter writer);

        /// <summary>
        /// Reads the value from the xml of its owner.
        /// </summary>
        object ReadFromXmlReader(XmlReader reader);
    }
}
