/*
 * Declares an exception that adds no members to MIVONEXException; its constructors only forward,
 * so it keeps the base's message, inner exception and ErrorCode handling and is useful only for
 * being caught by type.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXUpgradeProcessException : MIVONEXException
    {
        #region Constructors

        public MIVONEXUpgradeProcessException() { }

        protected MIVONEXUpgradeProcessException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        public MIVONEXUpgradeProcessException(string message) : base(message) { }

        public MIVONEXUpgradeProcessException(string message, Exception innerException)
            : base(message, innerException)
        { }




        #endregion
    }
}
