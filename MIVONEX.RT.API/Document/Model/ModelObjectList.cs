/*
 * Converts a list of model objects to and from XML shaped as a ModelObjectList element holding one
 * Item per entry, each Item wrapping an element named after the object's type with a type
 * attribute giving its short type string. Reading goes through FillList and FillItems, which
 * resolve that attribute through ModelObject.TypeFromCache, create the instance and let it read
 * its own XML. Writing goes through WriteList and WriteAllItems, which let each object write
 * itself. SaveToStorage and ReadFromStorage wrap this in streams from an IStreamProvider, while
 * SaveToXmlWriter and ReadFromXmlReader use the caller's writer or reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using MIVONEX.Common.DTO;

namespace MIVONEX.RT.API.Document.Model
{
    /// <summary>
    /// Storage value converter that reads and writes a list of model objects.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ModelObjectListStorageValueConverter<T> : IStorageValueConverter where T : ModelObject


    {
        /// <summary>
        /// With this constructor Serializer stays null until set, and reading any item needs it,
        /// because ModelObject's Serializer setter throws on null.
        /// </summary>
        public ModelObjectListStorageValueConverter()
        {
            // empty parameterless .ctor
        }

        /// <summary>
        /// This serializer is handed to every item read by FillItems and to written items that have
        /// none yet.
        /// </summary>
        internal ModelObjectListStorageValueConverter(IModelObjectSerializer serializer)
        {
            Serializer = serializer;
        }

        #region IStorageValueConverter Members

        public bool IsBinary
        {
            get;
            set;
        }

        public bool IsDelayed { get; set; }

        /// <summary>
        /// Serializer used for the items of the list
        /// </summary>
        public IModelObjectSerializer Serializer
        {
            get;
            set;
        }

        public string PropertyIdentifer
        {
            get;
            set;
        }

        /// <summary>
        /// Reads the list stored under path and returns it as a List&lt;T&gt; typed as object, so
        /// callers must cast.
        /// </summary>
        public object ReadFromStorage(string path, IStreamProvider streamProvider)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", "Path must not be null");
            }

            if (streamProvider == null)
            {
                throw new ArgumentNullException("streamProvider", "streamProvider must not be null");
            }
            using (XmlReader reader = SerializationHelper.CreateReaderForStream(streamProvider.GetReadStream(path, null, null)))
            {

                var list = new List<T>();
                FillList(list, reader);
                return list;
            }
        }

        public List<T> ReadFromStream(Stream objectStream)
        {
            using (XmlReader reader = SerializationHelper.CreateReaderForStream(objectStream))
            {

                var list = new List<T>();
                FillList(list, reader);
                return list;
            }
        }

        /// <summary>
        /// Read() first steps past the current node, so the reader must start just before the
        /// ModelObjectList element; ReadStartElement throws XmlException if the next element has
        /// another name.
        /// </summary>
        private void FillList(List<T> data, XmlReader reader)
        {
            reader.Read();
            reader.ReadStartElement("ModelObjectList");
            FillItems(data, reader);
            // NodeType None means the reader has reached the end of its input, so the closing tag
            // is only consumed when something is left to read.
            if (reader.NodeType != XmlNodeType.None)
            {
                reader.ReadEndElement();
            }
        }


        /// <summary>
        ///  read all items from the current depth of the reader into the list.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="reader"></param>
        private void FillItems(List<T> data, XmlReader reader)
        {
            // IsStartElement skips whitespace and returns false at the parent's end tag, which is
            // what ends the loop over sibling elements.
            if (reader.IsStartElement())
            {
                do
                {
                    string type = null;

                    // Only Item elements produce list entries; any other element is skipped whole
                    // in the else branch.
                    if (reader.IsStartElement("Item"))
                    {
                        reader.MoveToContent();
                        // Read moves from the Item start tag onto its first child, the element
                        // WriteModelObject wrote for the object.
                        reader.Read();
                        if (reader.IsStartElement())
                        {
                            // get type from attribute
                            if (reader.MoveToAttribute("type"))
                            {
                                // Without a type attribute, type stays null and is passed to
                                // TypeFromCache as null.
                                type = reader.Value;
                            }

                            // The true argument lets Activator use a non-public parameterless
                            // constructor.
                            var item = Activator.CreateInstance(ModelObject.TypeFromCache(type), true) as ModelObject;
                            // Set before ReadXml so the item deserializes with this converter's
                            // serializer and its XML version.
                            item.Serializer = Serializer;
                            reader.MoveToContent();
                            ((IXmlSerializable)item).ReadXml(reader);

                            data.Add(item as T);

                            // skip remainder fo the item element and the whitespace
                            // leading up to the next item element
                            reader.Skip();
                            reader.Skip();
                            reader.Skip();

                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                while (reader.IsStartElement());
            }
        }

        // write out the list for a path
        public string SaveToStorage(object obj, string path, IStreamProvider streamProvider, bool dontGenerateGuidButOverwrite)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path", "Path must not be null");
            }

            if (streamProvider == null)
            {
                throw new ArgumentNullException("streamProvider", "streamProvider must not be null");
            }
            // When dontGenerateGuidButOverwrite is true the list is written back to path itself.
            var newpath = path;
            if (!dontGenerateGuidButOverwrite)
            {
                // new media!
                var split = path.Split('#');

                // depending on which kind of media we're used for, we need to know which mediatype we want!
                var mediaTypeString = string.IsNullOrWhiteSpace(this.PropertyIdentifer) ? string.Empty : this.PropertyIdentifer;
                // PropertyIdentifer names the media type; a blank or unparseable value falls back
                // to the enum's default value.
                DtoSystemMediaType mediaType;

                if (!Enum.TryParse<DtoSystemMediaType>(mediaTypeString, out mediaType))
                {
                    // unable to parse this into some valid media!
                    mediaType = default(DtoSystemMediaType);
                }

                // mediaID stays -1 when the stream provider returns no media type.
                int mediaID = -1;

                var t = streamProvider.GetDtoMediaType(mediaType);

                if (t != null)
                {
                    mediaID = t.MediaTypeID;
                }
                // Builds Media#<third part of path>#<new Guid>#<mediaID>#<fifth part or -1>; for
                // example a#b#c#d#7 with mediaID 3 gives Media#c#<guid>#3#7, and a#b#c gives
                // Media#c#<guid>#3#-1. Path needs at least three #-separated parts, otherwise
                // split[2] throws IndexOutOfRangeException.
                newpath = string.Format("{0}#{1}#{2}#{3}#{4}", "Media", split[2], Guid.NewGuid().ToString(), mediaID.ToString(), (split.Length > 4) ? split[4] : "-1");
            }
            using (XmlWriter writer = SerializationHelper.CreateWriterForStream(streamProvider.GetWriteStream(newpath)))
            {
                // obj must be a List<T>; anything else becomes null through the as cast and
                // WriteAllItems throws on data.Count.
                WriteList(obj as List<T>, writer);
                streamProvider.MarkStreamAsModified(path);
                // no changes to the storage yet!
                // after closing the document as a whole we will decide whether we want to persist the changes
            }

            // Callers must keep the returned path, because it is where the list was written.
            return newpath;
        }

        private void WriteList(List<T> data, XmlWriter writer)
        {
            writer.WriteStartElement("ModelObjectList");
            WriteAllItems(data, writer);
            writer.WriteEndElement();
        }

        private void WriteModelObject(ModelObject mo, XmlWriter writer)
        {
            // A null entry writes nothing here, leaving an empty Item element.
            if (mo != null)
            {
                if (mo.Serializer == null)
                {
                    mo.Serializer = this.Serializer;
                }
                // The element name is the plain type name; reading ignores it and relies on the
                // type attribute.
                writer.WriteStartElement(mo.GetType().Name);
                writer.WriteAttributeString("type", mo.GetShortTypeString());
                ((IXmlSerializable)mo).WriteXml(writer);
                writer.WriteEndElement();
            }
        }


        private void WriteAllItems(List<T> data, XmlWriter writer)
        {
            for (int i = 0; i < data.Count; i++)
            {
                writer.WriteStartElement("Item");
                WriteModelObject(data[i], writer);
                writer.WriteEndElement();
            }
        }

        public bool IsExternal
        {
            get;
            set;
        }

        public bool SkipEmptyList
        {
            get;
            set;
        }

        /// <summary>
        /// Returns null because no storage path is created when writing into the caller's writer.
        /// </summary>
        public string SaveToXmlWriter(object obj, XmlWriter writer)
        {
            WriteList(obj as List<T>, writer);
            writer.Flush();
            return null;
        }

        public object ReadFromXmlReader(XmlReader reader)
        {
            var list = new List<T>();
            FillList(list, reader);
            return list;
        }

        #endregion



        #region IStorageValueConverter Members


        /// <summary>
        /// ModelObject.WriteXml drops a converter whose VersionIntroduced exceeds the object's
        /// version, or exceeds 0 when no version is set; returning 0 keeps this converter for
        /// unversioned objects and any version of 0 or more.
        /// </summary>
        public int VersionIntroduced
        {
            get { return 0; }
        }

        #endregion
    }
}
