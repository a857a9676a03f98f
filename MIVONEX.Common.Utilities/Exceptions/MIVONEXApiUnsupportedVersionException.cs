/*
 * Carries the requested API version and the versions a server supports along with the message, and
 * keeps both across serialization: GetObjectData stores them under two keys and the protected
 * constructor reads the same keys back. The parameterless, message and message-plus-inner
 * constructors leave both properties null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace MIVONEX.Common.Utilities.Exceptions
{
    [Serializable]
    public class MIVONEXApiUnsupportedVersionException : MIVONEXException
    {
        public string ApiVersion { get; private set; }
        public IEnumerable<string> SupportedVersions { get; private set; }

        public MIVONEXApiUnsupportedVersionException() { }

        // This constructor is needed for serialization.
        protected MIVONEXApiUnsupportedVersionException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context)
        {
            ApiVersion = info.GetString("ApiVersion");
            // The key must match the one written in GetObjectData exactly, including the space in
            // "Supported Versions"; a missing key makes GetValue throw SerializationException. The
            // stored object is cast back to IEnumerable<string>, so the concrete collection passed
            // in must itself be serializable.
            SupportedVersions = (IEnumerable<string>)info.GetValue("Supported Versions", typeof(IEnumerable<string>));
        }

        public MIVONEXApiUnsupportedVersionException(string message)
            : base(message)
        {
        }

        public MIVONEXApiUnsupportedVersionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public MIVONEXApiUnsupportedVersionException(string apiVersion, IEnumerable<string> supportedVersions, string message)
            : base(message)
        {
            ApiVersion = apiVersion;
            SupportedVersions = supportedVersions;
        }
        public MIVONEXApiUnsupportedVersionException(string apiVersion, IEnumerable<string> supportedVersions, string message, Exception innerException)
            : base(message, innerException)
        {
            ApiVersion = apiVersion;
            SupportedVersions = supportedVersions;
        }

        // This method is called on serialization.
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Checked first so a null info fails with an ArgumentNullException naming the
            // parameter rather than a NullReferenceException on the first AddValue.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("ApiVersion", ApiVersion);
            info.AddValue("Supported Versions", SupportedVersions);

            base.GetObjectData(info, context);
        }
    }
}
