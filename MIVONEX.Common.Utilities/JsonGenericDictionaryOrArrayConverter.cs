using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace MIVONEX.Common.Utilities
{
    /// <summary>
    /// JSON.NET serializes dictionaries as dictionaries, and no current ContractResolver supports serializing
    /// a Dictionary<int, string> as anything other than a JSON object, e.g.:
    /// 
    ///     {"0": {"id": 1}, "1": {"id": 2}}
    /// 
    /// This class adds support for serializing such a Dictionary<int, string> as a list of KeyValuePairs:
    /// 
    ///     [{"key": 0, "value": {"id": 1}}, {"key": 1, "value": {"id": 2}}]
    /// 
    /// Apply the converter like so:
    /// 
    ///     [JsonConverter(typeof(JsonGenericDictionaryOrArrayConverter))]
    /// 
    /// To the dictionary (dict), or its containing property, or set the converter during serialization using
    /// serializer.Converters.Add(new JsonGenericDictionaryOrArrayConverter()) serializer being an instance of
    /// JsonSerializer. On deserialization this converter will assert that the JsonToken for dict is either a
    /// JsonToken.StartArray or JsonToken.StartObject and deserialize accordingly.
    /// </summary>
    public class JsonGenericDictionaryOrArrayConverter : JsonConverter
    {
        /// <summary>
        /// Only types that implement exactly one closed IDictionary&lt;,&gt; are accepted, because
        /// ReadJson calls Single() on the same list and would throw for none or several.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return objectType.GetDictionaryKeyValueTypes().Count() == 1;
        }

        /// <summary>
        /// With CanWrite false, Json.NET never calls WriteJson and writes the dictionary with its
        /// default handling, which is a JSON object.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// The JSON to deserialise:
        /// 
        ///     [{"key": 0, "value": {"name": "Name A"}}, {"key": 1, "value": {"name": "Name B"}}]
        ///
        /// Is deserialised using the new dictionary properties, producing the same result as if it
        /// was a JSON dictionary:
        /// 
        ///     {"0": {"name": "Name A"}, {"1": {"name": "Name B"}}]
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private object ReadJsonGeneric<TKey, TValue>(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = reader.TokenType;
            // An existing instance is filled in place. Otherwise the contract's DefaultCreator
            // builds one, so the concrete type declared on the property is kept.
            IDictionary<TKey, TValue> dict = existingValue as IDictionary<TKey, TValue>;
            if (dict == null)
            {
                var contract = serializer.ContractResolver.ResolveContract(objectType);
                var constructor = contract.DefaultCreator;
                dict = (IDictionary<TKey, TValue>)constructor();
            }

            if (token == JsonToken.StartArray)
            {
                // The array form replaces any existing entries. The object form below merges into
                // them through Populate.
                dict.Clear();
                // Elements are read by a fresh default JsonSerializer, so settings and converters
                // registered on the passed serializer do not apply to keys or values here.
                var array = (new JsonSerializer()).Deserialize<KeyValuePair<TKey, TValue>[]>(reader);
                if (array == null)
                {
                    return existingValue;
                }
                foreach (var pair in array)
                {
                    // For a duplicate key the later entry wins, instead of Add throwing
                    // ArgumentException.
                    if (dict.ContainsKey(pair.Key))
                    {
                        dict[pair.Key] = pair.Value;
                    }
                    else
                    {
                        dict.Add(pair);
                    }
                }
            }
            else if (token == JsonToken.StartObject)
            {
                serializer.Populate(reader, dict);
            }

            return dict;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // This is safe only because CanConvert already required exactly one key/value pair of
            // types.
            var keyValueTypes = objectType.GetDictionaryKeyValueTypes().Single();

            //
            // Produce the equivalent of:
            // 
            //    return this.ReadJsonGeneric<TKey, TValue>(reader, objectType, existingValue, serializer);
            // 
            // Using reflection to call the correct generic method based on which JSON token (StartArray or StartObject) was encountered.
            // 
            return GetType().GetMethod("ReadJsonGeneric", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).
                MakeGenericMethod(keyValueTypes.Key, keyValueTypes.Value).
                Invoke(this, new object[] { reader, objectType, existingValue, serializer });
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
