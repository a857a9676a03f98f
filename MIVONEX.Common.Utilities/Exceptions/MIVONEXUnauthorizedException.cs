/*
 * Extends MIVONEXCommunicationException with Error and ErrorDescription strings, writing both to
 * the serialization stream and reading both back. OwinServiceExceptionHelper creates it for 401
 * responses, with Error "Unknown", and for 400 responses whose body has an error field.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXUnauthorizedException : MIVONEXCommunicationException
    {
        /// <summary>
        /// Starts as "unknown" for constructors that don't set it; the (error, errorDescription)
        /// constructor overwrites it, even with null.
        /// </summary>
        public string Error { get; set; } = "unknown";
        #region Constructors

        public MIVONEXUnauthorizedException() { }

        public MIVONEXUnauthorizedException(string message) : base(message) { }

        public MIVONEXUnauthorizedException(string message, Exception innerException)
            : base(message, innerException)
        { }


        protected MIVONEXUnauthorizedException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            Error = info.GetString("Error");
            ErrorDescription = info.GetString("ErrorDescription");
        }

        /// <summary>
        /// Calls the parameterless base constructor, so Message is the default text Exception
        /// supplies, not the description.
        /// </summary>
        public MIVONEXUnauthorizedException(string error, string errorDescription)
        {
            ErrorDescription = errorDescription;
            Error = error;
        }

        public string ErrorDescription { get; set; }
        #endregion

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Error", Error);
            info.AddValue("ErrorDescription", ErrorDescription);
        }
    }
}
