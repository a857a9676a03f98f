/*
 * Declares a MIVONEXException subtype whose extra (code, message) constructor also sets the
 * inherited ErrorCode; the other constructors leave ErrorCode at its default.
 */
using System;
using System.Runtime.Serialization;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXLicenseException : MIVONEXException
    {
        #region Constructors

        public MIVONEXLicenseException() { }
        public MIVONEXLicenseException(ErrorCode code, string message) : base(message)
        {
            // Assigned after the base constructor has run, because the base exposes ErrorCode only
            // as a property.
            ErrorCode = code;
        }

        public MIVONEXLicenseException(string message) : base(message) { }

        public MIVONEXLicenseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        protected MIVONEXLicenseException(
           SerializationInfo info,
           StreamingContext context)
            : base(info, context)
        {
        }
        #endregion
    }
}
