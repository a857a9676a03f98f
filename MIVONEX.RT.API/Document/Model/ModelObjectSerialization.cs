/*
 * Provides XmlSerializer subclasses that also carry the stream provider, update flag and XML
 * version ModelObject consults while it writes or reads itself. The CreateFor methods build a
 * ModelObjectSerializer closed over the model's runtime type, with or without a stream provider.
 * Serialize runs the XmlSerializer, which hands control to the model's IXmlSerializable.WriteXml,
 * and then optionally persists the provider's streams.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace MIVONEX.RT.API.Document.Model
{
    internal abstract class ModelObjectSerializer : XmlSerializer
    {
        protected ModelObjectSerializer(Type t):base(t)
        {}

        public static IModelObjectSerializer CreateFor(ModelObject model, IStreamProvider streamProviderToUse)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model", "Model must not be null");
            }
            if (streamProviderToUse == null)
            {
                throw new ArgumentNullException("streamProviderToUse", "streamProviderToUse must not be null");
                
            }
            // MakeGenericType uses the runtime type, so a derived model gets a serializer for its
            // own type rather than for ModelObject.
            return (IModelObjectSerializer)Activator.CreateInstance(
                            typeof(ModelObjectSerializer<>).MakeGenericType(model.GetType()), streamProviderToUse);
        }

        public static IModelObjectSerializer CreateFor(ModelObject model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model", "Model must not be null");
            }
            // StreamProvider stays null on this result, so KeepProviderAlive must not be used on
            // it and Serialize never persists.
            return (IModelObjectSerializer)Activator.CreateInstance(
                            typeof(ModelObjectSerializer<>).MakeGenericType(model.GetType()));
        }
    }


    internal sealed class ModelObjectSerializer<T>: ModelObjectSerializer, IDisposable, IModelObjectSerializer where T:ModelObject
    {
        #region IModelObjectSerializer Members

        public bool IsUpdating { get; set; }

        public IStreamProvider StreamProvider
        {
            get;
            set;
        }

        public bool KeepProviderAlive
        {
            // Forwards to StreamProvider, which must be set before this is read or written.
            get
            {
                return StreamProvider.KeepAlive;
            }
            set{
                StreamProvider.KeepAlive = value;}
        }

        public int? XmlVersion { get; set; }
        #endregion

        public ModelObjectSerializer()
            :base(typeof(T))
        {
        }

        public ModelObjectSerializer(IStreamProvider streamProvider)
            :base(typeof(T))
        {
            StreamProvider = streamProvider;
        }
       
        public void Serialize(Stream s, ModelObject o, bool persist)
        {
            if (o == null)
            {
                throw new ArgumentNullException("o", "Model Object can't be null");
            }
            base.Serialize(s, o);
            // Streams are persisted only when asked and a provider exists;
            // ModelObject.SaveToLocalStream passes false.
            if (persist && (StreamProvider != null))
            {
                StreamProvider.PersistStreams();
            }
        }

        public void Serialize(Stream s, ModelObject o)
        {
            Serialize(s, o, true);
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (StreamProvider != null)
            {
                // Disposing the serializer also disposes the provider it holds.
                StreamProvider.Dispose();
            }
        }

        #endregion
    }
}
