/*
 * Adds a ProgressMessage to MIVONEXException and round-trips it through serialization under the
 * "ProgressMessage" key, written after the base data in GetObjectData and read in the protected
 * constructor. The constructors taking a progress message set it; the remaining public ones leave
 * it null.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXSyncAccessRightsException : MIVONEXException
    {
        public string ProgressMessage { get; set; }

        public MIVONEXSyncAccessRightsException() { }

        // This constructor is needed for serialization.
        protected MIVONEXSyncAccessRightsException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // The key must equal the one used in GetObjectData; if it is absent GetString throws
            // SerializationException and the instance is not rebuilt.
            ProgressMessage = info.GetString("ProgressMessage");
        }

        public MIVONEXSyncAccessRightsException(string message)
            : base(message)
        {
        }

        public MIVONEXSyncAccessRightsException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Argument order is progress message first, then the exception message that goes to the
        /// base.
        /// </summary>
        public MIVONEXSyncAccessRightsException(string progressMessage, string message) : base(message)
        {
            ProgressMessage = progressMessage;
        }
        public MIVONEXSyncAccessRightsException(string progressMessage, string message, Exception innerException)
            : base(message, innerException)
        {
            ProgressMessage = progressMessage;
        }

        // This method is called on serialization.
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ProgressMessage", ProgressMessage);
        }
    }
}
