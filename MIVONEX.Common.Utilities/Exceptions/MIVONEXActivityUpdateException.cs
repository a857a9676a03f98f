/*
 * Declares a MIVONEXException subtype with no fields of its own; the constructors forward to the
 * base, and the GetObjectData override adds only a SerializationFormatter permission demand before
 * delegating, so the serialized payload is exactly what the base writes.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXActivityUpdateException : MIVONEXException
    {
        #region Constructors

        public MIVONEXActivityUpdateException() { }

        // This constructor is needed for serialization.
        protected MIVONEXActivityUpdateException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
        }

        public MIVONEXActivityUpdateException(string message)
            : base(message)
        {
        }

        public MIVONEXActivityUpdateException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion

        // This method is called on serialization.
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            // Nothing extra is stored; a field added to this class would need an AddValue call
            // after this line and a matching read in the protected constructor.
            base.GetObjectData(info, context);
        }
    }
}
