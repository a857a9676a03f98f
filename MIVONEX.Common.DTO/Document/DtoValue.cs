using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Document
{
    /// <summary>
    /// ModelField value on a Document
    /// </summary>
    [JsonObject(ItemTypeNameHandling = TypeNameHandling.Objects)]
    public class DtoValue
    {
        /// <summary>
        /// Text captured from OCR or from a DocWorks field.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The converted representation of the text. The Giulia Archetech can try expressing the captured value in terms of its type, for example a Money Field 
        /// would be expressed using a DtoMoney amount, a Date Field will be using a DateTime.
        /// Client applications can then do date operations without converting from strings to dates and so on.
        /// </summary>
        public object TypedValue { get; set; }

        /// <summary>
        /// Was this cell value converted to its proper data format. If False this means that either the data type was of type text, or that the data type is not parsable or that the values could not be converted.
        /// </summary>
        public bool IsConverted { get; set; }

        /// <summary>
        /// When this value is populated with non empty text we can check that it meets the criteria for parsing or conversion and we can run the value through a converter such as
        /// a DtoDate or a DtoMoney before updating using a client API. For verification this is the recommended approach, but for other usages we may need to send the value back to Giulia un-interpreted and allow Giulia to resolve the translation. 
        /// As such you need to supply a natural text representation of the field or cell and an indication to use Giulia resolution - this property represents the latter.
        /// Note that this only has meaning when we have a captured value as it is used to instruct Giulia to make a second stad at parsing the captured value into the output type
        /// as it is possible the client is simply sending a non parseable value (i.e. sending a new RawValue).
        /// </summary>
        public bool IsSet { get; set; }
    }
}
