using MIVONEX.Common.DTO.Metadata;
using System;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// Model representing a custom extension attached to a document item.
    /// </summary>
    public class DtoCustomExtension
    {
        /// <summary>
        /// A unique identifier for the extension
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Guid for parent.
        /// </summary>
        public Guid ParentID { get; set; }

        /// <summary>
        /// The type name portion of the extension.
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// The namespace qualified typename (generally the assembly qualified type name)
        /// </summary>
        public string ExtensionTypeQualifiedName { get; set; }
        
        /// <summary>
        /// This should be set to true if the ExtensionString is fully populated and ready to be serialized.
        /// It defaults to false, in which case no attempt will be made by some APIs to serialize it to the server.
        ///
        /// If this is not set to True the Extension will be attempted deserialized using XmlDeserializer and will be serialized to the server as binary.
        ///
        /// If you do not implement this, you must know in implementing code that deserializing three megabytes and binary serializing three megabytes then attempting to store isn't going to be the fastest.
        /// But you should know that if you do not implement this you'll get bad performance.
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// A serialized representation of the custom extension
        /// </summary>
        [JsonProperty(ItemTypeNameHandling = TypeNameHandling.Objects)]
        public object Extension { get; set; }

        /// <summary>
        /// Same as Extension but serialized to a string format. This is used when passing extensions around in a serialized format such as XML.
        /// </summary>
        public string ExtensionJson { get; set; }
    }
}
