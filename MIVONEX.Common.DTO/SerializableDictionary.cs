/*
 * Extends Dictionary with XML serialization. WriteXml writes each entry as an item element holding
 * a key element and a value element, each filled by an XmlSerializer for TKey or TValue, and
 * ReadXml reads the same layout back and adds each pair. The outer container element is written by
 * the caller, not by WriteXml, but ReadXml steps into and out of it itself. The JsonArray
 * attribute makes Json.NET treat the dictionary as an array, and the protected constructor
 * supports the Serializable runtime path.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO
{
    /// <exclude>
    /// Added to be used for XML serialization as the dictionar class in the .NET Framework
    /// don't support XML serialization
    /// </exclude>
    [Serializable]
    [XmlRoot("dictionary")]
    [JsonArray]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region IXmlSerializable Members

        /// <summary>
        /// Gets the XML schema of the dictionary.
        /// </summary>
        /// <returns>Always <c>null</c>.</returns>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            // IXmlSerializable expects null here; no schema is provided.
            return null;
        }

        /// <summary>
        /// Passes serialization data on to Dictionary's own deserialization constructor.
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializableDictionary&lt;TKey, TValue&gt;"/> class.
        /// </summary>
        public SerializableDictionary()
        {
        }

        /// <summary>
        /// Reads the dictionary items from their XML representation.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            #region [ Local variables. ]

            var keySerializer =
                   new System.Xml.Serialization.XmlSerializer(typeof(TKey));

            var valueSerializer =
                  new System.Xml.Serialization.XmlSerializer(typeof(TValue));
            #endregion [ Local variables. ]
            // Checked before Read, because after Read the reader sits on the next node; an empty
            // container such as a self-closing dictionary element has no end element to consume,
            // so the method returns with no entries.
            var wasEmpty = reader.IsEmptyElement;

            // -- Move past container
            reader.Read();

            if (wasEmpty)
            {
                return;
            }

            // Each pass reads one item. With string keys and int values, an item holding key a and
            // value 1 contains string and int elements from the two serializers and adds the pair
            // a to 1.
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                var key = (TKey)keySerializer.Deserialize(reader);

                reader.ReadEndElement();

                reader.ReadStartElement("value");
                var value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                // Add throws if the same key appears twice in the XML.
                this.Add(key, value);

                reader.ReadEndElement();
                // Skips whitespace and comments so the loop condition sees either the next item or
                // the container's end element.
                reader.MoveToContent();
            }

            // -- Read End Element to close Read of containing node
            reader.ReadEndElement();
        }

        /// <exclude>
        /// </exclude>
        /// <remarks>
        /// https://stackoverflow.com/questions/5547933/difficulty-serializing-nested-dictionary-xml-with-ixmlserializable
        /// </remarks>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            #region [ Local variables. ]
            var keySerializer =
                new System.Xml.Serialization.XmlSerializer(typeof(TKey));
            var valueSerializer =
                new System.Xml.Serialization.XmlSerializer(typeof(TValue));
            #endregion [ Local variables. ]

            // Entries are written in the dictionary's enumeration order; nothing is written for
            // the container itself.
            foreach (var key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                var value = base[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
        #endregion

        /// <summary>
        /// Copies all entries from the given dictionary, using the default key comparer.
        /// </summary>
        public SerializableDictionary(IDictionary<TKey, TValue> dictionary)
            : base(dictionary)
        {
        }
    }
}
