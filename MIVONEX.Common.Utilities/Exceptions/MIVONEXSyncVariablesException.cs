/*
 * Extends MIVONEXException with a ProgressMessage that survives serialization: GetObjectData
 * appends it under "ProgressMessage" after the base data and the protected constructor reads the
 * same key. Only the constructors whose first string is a progress message set it; the others
 * leave it null.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXSyncVariablesException : MIVONEXException
    {
        public string ProgressMessage { get; set; }

        public MIVONEXSyncVariablesException() { }

        // This constructor is needed for serialization.
        protected MIVONEXSyncVariablesException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            // Must read the same key GetObjectData writes; a missing key makes GetString throw
            // SerializationException.
            ProgressMessage = info.GetString("ProgressMessage");
        }

        public MIVONEXSyncVariablesException(string message)
            : base(message)
        {
        }

        public MIVONEXSyncVariablesException(
            string message,
            Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The first string is stored as ProgressMessage and only the second becomes the
        /// exception's Message.
        /// </summary>
        public MIVONEXSyncVariablesException(string progressMessage, string message) : base(message)
        {
            ProgressMessage = progressMessage;
        }
        public MIVONEXSyncVariablesException(string progressMessage, string message, Exception innerException)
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
