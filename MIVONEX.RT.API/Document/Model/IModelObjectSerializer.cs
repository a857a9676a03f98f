using System.IO;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Xml serializer of model objects that stores external parts through its stream provider.
    /// </summary>
    internal interface IModelObjectSerializer
    {
        /// <summary>
        /// The stream provider that holds the streams of the document tree.
        /// </summary>
        IStreamProvider StreamProvider { get; set; }

        /// <summary>
        /// Whether the serializer writes an update of already stored objects.
        /// </summary>
        bool IsUpdating { get; set; }

        /// <summary>
        /// Whether the stream provider is kept alive while serializing.
        /// </summary>
        bool KeepProviderAlive { get; set; }

        /// <summary>
        /// The xml version of the serialized model.
        /// </summary>
        int? XmlVersion { get; set; }

        /// <summary>
        /// Serializes the model object into the stream and persists the streams of the provider if requested.
        /// </summary>
        void Serialize(Stream s, ModelObject o, bool persist);
    }
}
