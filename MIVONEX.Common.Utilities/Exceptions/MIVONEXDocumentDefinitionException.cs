/*
 * Declares a MIVONEXException subtype without state of its own, so catching it by type is its only
 * use beyond the base; the serialization constructor and the three public ones simply forward to
 * the matching base constructors.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{

    [Serializable]
    public class MIVONEXDocumentDefinitionException : MIVONEXException
    {
        #region Constructors

        public MIVONEXDocumentDefinitionException() { }

        public MIVONEXDocumentDefinitionException(string message) : base(message) { }

        public MIVONEXDocumentDefinitionException(string message, Exception innerException)
            : base(message, innerException)
        { }


        protected MIVONEXDocumentDefinitionException(
           SerializationInfo info,
           StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
