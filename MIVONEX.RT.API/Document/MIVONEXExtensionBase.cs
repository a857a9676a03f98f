using System;
using Newtonsoft.Json;

namespace MIVONEX.RT.API.Document
{
    /// <summary>
    /// Base object for classes that require extension serialization
    /// </summary>    
    public class MIVONEXExtensionBase
    {
        /// <summary>
        /// Gets or sets the whether or not to use file stream storage.
        /// </summary>
        /// <value>
        ///   <c>true</c> if use file stream storage; otherwise, <c>false</c>.
        /// </value>
        [JsonIgnore()]
        public Boolean UseFileStreamStorage { get; set; }
    }
}
