/*
 * Declares a plain MIVONEXException subtype with no fields, no overrides and constructors that
 * hand message, inner exception or serialization data to the base, so serialization writes and
 * restores only the base's data.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{

    [Serializable]
    public class MIVONEXDocumentDeletionException : MIVONEXException
    {
        #region Constructors

        public MIVONEXDocumentDeletionException() { }

        public MIVONEXDocumentDeletionException(string message) : base(message) { }

        public MIVONEXDocumentDeletionException(string message, Exception innerException)
            : base(message, innerException)
        { }


        protected MIVONEXDocumentDeletionException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

    }
}
