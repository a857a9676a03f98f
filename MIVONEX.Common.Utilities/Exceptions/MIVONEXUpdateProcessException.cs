/*
 * Adds a ProgressMessage string to MIVONEXException and preserves it through serialization,
 * written under "ProgressMessage" in GetObjectData and read back in the protected constructor. The
 * (progressMessage, message) and (progressMessage, message, inner) constructors set it; every
 * other constructor leaves it null.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXUpdateProcessException : MIVONEXException
    {
        public string ProgressMessage { get; set; }

        public MIVONEXUpdateProcessException() { }

        // This constructor is needed for serialization.
        protected MIVONEXUpdateProcessException(
           SerializationInfo info,
           StreamingContext context)
            : base(info, context)
        {
            // The key has to match the one in GetObjectData; without it GetString throws
            // SerializationException.
            ProgressMessage = info.GetString("ProgressMessage");
        }

        public MIVONEXUpdateProcessException(string message)
            : base(message)
        {
        }

        public MIVONEXUpdateProcessException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Progress message first, exception message second; only the second is passed to the base
        /// as Message.
        /// </summary>
        public MIVONEXUpdateProcessException(string progressMessage, string message) : base(message)
        {
            ProgressMessage = progressMessage;
        }
        public MIVONEXUpdateProcessException(string progressMessage, string message, Exception innerException)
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
