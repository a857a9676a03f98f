/*
 * Specialises MIVONEXPublishProcessException for cancellation and marks every instance with
 * UserRequestedCanellation set to true, since each constructor, including the deserialization one,
 * assigns it. The parameterless constructor also supplies the message "Cancel requested".
 * ProgressMessage is left null here except when restored by the base on deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXPublishCancelException : MIVONEXPublishProcessException
    {
        public bool UserRequestedCanellation { get; set; }

        public MIVONEXPublishCancelException() : base("Cancel requested")
        {
            UserRequestedCanellation = true;
        }

        // This constructor is needed for serialization.
        protected MIVONEXPublishCancelException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // Set directly rather than read from info, so the restored flag is true whatever value
            // was serialized.
            UserRequestedCanellation = true;
        }

        public MIVONEXPublishCancelException(string message)
            : base(message)
        {
            UserRequestedCanellation = true;
        }

        public MIVONEXPublishCancelException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
            UserRequestedCanellation = true;
        }

        // This method is called on serialization.
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The key is the property name exactly as spelled; any reader of this entry has to use
            // the same string.
            info.AddValue("UserRequestedCanellation", this.UserRequestedCanellation);
        }
    }
}
