using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Newtonsoft.Json;

namespace MIVONEX.Common.DTO.Configuration
{
    /// <summary>
    /// A model object used to register an active runtime service with Giulia Archetech. This model represents the data used to connect to the service,
    /// and when the service was registered
    /// </summary>
    public class DtoRuntimeServiceRegistration 
    {
        /// <summary>
        /// The primary key for the registration instance
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// A globally unique identifier for the registration instance.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// The name of the service.
        /// </summary>
        public string ServiceName { get; set; }
        /// <summary>
        /// The hostname that the service was registered from.
        /// </summary>
        public string Hostname { get; set; }

        /// <summary>
        /// The endpoint uri that the service is bound to.
        /// </summary>
        public string Endpoint { get; set; }

        /// <summary>
        /// The version of the Giulia Archetech model used by the service (All services should use the same model).
        /// </summary>
        public string GiuliaVersion { get; set; }

        /// <summary>
        /// Information about the host and it's capacity
        /// </summary>
        private DtoHostInfo _converted;

        /// <summary>
        /// Backing field
        /// </summary>
        private int _hash;

        /// <summary>
        /// Serialized info about host
        /// </summary>
        public string HostInfoText { get; set; }

        /// <summary>
        /// Always up-to-date host info which is automatically deserialized
        /// </summary>
        [JsonIgnore]
        public DtoHostInfo HostInfo
        {
            // The text is re-parsed only when its hash differs from the one recorded at the last
            // parse or set. Repeated reads are cheap, and a new HostInfoText is still picked up on
            // the next read.
            get
            {
                // Null check
                if (HostInfoText == null || this._hash == HostInfoText.GetHashCode())
                {
                    // When HostInfoText is null, the cached object is returned as it is. That
                    // object is null until a parse or set has happened.
                    return this._converted;
                }

                // Deserialize
                this._converted = JsonConvert.DeserializeObject<DtoHostInfo>(HostInfoText);
                // The hash is recorded after parsing, so later reads skip deserialization until
                // the text changes.
                this._hash = HostInfoText.GetHashCode();

                return this._converted;
            }

            set
            {
                // Null is rejected here; the host info is never cleared through this setter.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Update
                this._converted = value;
                // Text, cache and hash are updated together, so the next get returns this same
                // instance without re-parsing.
                HostInfoText = JsonConvert.SerializeObject(value);
                this._hash = HostInfoText.GetHashCode();
            }
        }

        /// <summary>
        /// The date and time of the original registration.
        /// </summary>
        public DateTime RegisteredAt { get; set; }

        /// <summary>
        /// The last date and time of an update to the registration record.
        /// </summary>
        public DateTime UpdatedAt { get; set; }
    }
}
