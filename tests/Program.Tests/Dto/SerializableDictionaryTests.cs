/*
 * Round-trips a SerializableDictionary through XmlSerializer inside a holder that has a member
 * after the dictionary. Both full and empty dictionaries must come back, and reading the
 * dictionary must leave the following member intact.
 */
using System.IO;
using System.Xml.Serialization;
using MIVONEX.Common.DTO;
using Xunit;

namespace Program.Tests.Dto
{
    /// <summary>A dictionary followed by another member, as in the DTOs that hold one.</summary>
    public class DictionaryHolder
    {
        /// <summary>
        /// Declared before After, so a dictionary reader that stops at the wrong place in the XML
        /// shows up as a lost or wrong After.
        /// </summary>
        public SerializableDictionary<string, int> Map { get; set; }

        public string After { get; set; }
    }

    public class SerializableDictionaryTests
    {
        private static DictionaryHolder RoundTrip(params int[] values)
        {
            var holder = new DictionaryHolder { Map = new SerializableDictionary<string, int>(), After = "end" };
            foreach (var value in values)
            {
                // Keys are "k" plus the value, so RoundTrip(1, 2) yields k1 and k2.
                holder.Map.Add("k" + value, value);
            }
            var serializer = new XmlSerializer(typeof(DictionaryHolder));
            var stream = new MemoryStream();
            serializer.Serialize(stream, holder);
            // Rewind so Deserialize reads from the start of what was just written.
            stream.Position = 0;
            return (DictionaryHolder)serializer.Deserialize(stream);
        }

        [Fact]
        public void DictionaryRoundTripsThroughXmlFullOrEmpty()
        {
            var back = RoundTrip(1, 2);
            Assert.Equal(2, back.Map.Count);
            Assert.Equal(2, back.Map["k2"]);
            Assert.Equal("end", back.After);
            // With no entries the map must still come back empty rather than missing, and After
            // must still be read.
            back = RoundTrip();
            Assert.Empty(back.Map);
            Assert.Equal("end", back.After);
        }
    }
}
