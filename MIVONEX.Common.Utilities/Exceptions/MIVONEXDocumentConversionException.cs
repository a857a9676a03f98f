/*
 * Declares an exception in the MIVONEXException hierarchy that carries only a message and optional
 * inner exception; the protected constructor lets a formatter restore it, and ErrorCode stays at
 * its default unless set afterwards.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXDocumentConversionException : MIVONEXException
    {
        #region Constructors

        public MIVONEXDocumentConversionException() { }

        public MIVONEXDocumentConversionException(string message) : base(message) { }

        public MIVONEXDocumentConversionException(string message, Exception innerException) : base(message, innerException) { }

        protected MIVONEXDocumentConversionException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

    }
}
