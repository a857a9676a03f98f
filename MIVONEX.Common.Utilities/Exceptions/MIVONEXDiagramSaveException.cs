/*
 * Declares a MIVONEXException subtype with no members beyond constructors; each passes message,
 * inner exception or serialization data through unchanged, so it differs from its base only by
 * type.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXDiagramSaveException : MIVONEXException
    {
        public MIVONEXDiagramSaveException() { }

        protected MIVONEXDiagramSaveException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public MIVONEXDiagramSaveException(string message) : base(message) { }

        public MIVONEXDiagramSaveException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
