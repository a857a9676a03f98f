/*
 * Carry a token introspection exchange: the request holds the token text, and the response holds
 * whether it is active, its issue and expiry times as raw 64-bit epoch numbers, and a list of
 * type/value claims.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;

namespace MIVONEX.Common.Utilities.OAuth
{
    public class InternalClaim
    {
        public string Type { get; set; }
        public string Value { get; set; }
    }

    public class IntrospectionRequest
    {
        public IntrospectionRequest() {
            Token = string.Empty;
        }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
    public class IntrospectionResponse
    {
        /// <summary>
        /// Defaults give an inactive response with an empty, non-null claim list.
        /// </summary>
        public IntrospectionResponse() {
            IsActive = false;
            Claims = new List<InternalClaim>();
        }

        [JsonProperty("active")]
        public bool IsActive { get; set; }

        [JsonProperty("exp")]
        public Int64 ExpirationEpochTime { get; set; }

        [JsonProperty("iat")]
        public Int64 IssuedEpochTime { get; set; }

        public IList<InternalClaim> Claims { get; set; }
    }
}
